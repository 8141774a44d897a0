/*
 * On activation, collects every grid item of the current wanted type, locks item input, and clicks
 * one item every DelayBetweenItemsRemoval seconds in list order. It unlocks input and ends after
 * the last click, ends at once when there are no items, and unlocks on abort.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using CasualUtilities;

public class JokerBooster : Booster
{
	public float DelayBetweenItemsRemoval = 1.5f;

	private float m_wait;
	private List<Item> m_items;
	private int m_remaining;

	#region Booster implementation

	protected override void ActivateBooster()
	{
		m_items = Grid.Instance.GetAllItemsOfType(Detective.CurrentItemType);
		if(m_items == null || m_items.Count <= 0){End(); return;}
		
		Item.AllLocked = true;

		m_remaining = m_items.Count;

		m_wait = 0.0f;

		Singleton<CasualUtilities.SoundManager>.Instance.Play("BoosterJoker", false);
	}

	protected override void InitializeBooster()
	{
		
	}

	protected override void UpdateBooster()
	{
		if(m_remaining <= 0){return;}

		m_wait +=  Time.deltaTime;
		if(m_wait >= DelayBetweenItemsRemoval)
		{
			// Subtracting keeps any leftover time, so the clicks stay evenly paced.
			m_wait-=DelayBetweenItemsRemoval;
			// With 3 items, m_remaining goes 3, 2, 1, which maps to indexes 0, 1, 2.
			Detective.ItemClicked(m_items[m_items.Count - m_remaining]);
			m_remaining--;
			if(m_remaining <= 0)
			{
				Item.AllLocked=false;
				End();
			}
		}
	}

	protected override void AbortBooster()
	{
		Item.AllLocked = false;
		base.AbortBooster();
	}

	protected override void DisposeBooster()
	{
		
	}

	#endregion
}
