/*
 * While active and the game is running, every m_delayBeforeClue seconds this finds the first grid
 * item of the currently wanted type and plays a clue effect on it. The effect component is added
 * by name if missing, and m_cluesOn stops the same item from being hinted twice. A good click
 * removes the effect from the tracked item of the same type and restarts the timer, and game over
 * stops every effect. The booster never calls End itself, and the static Detective subscriptions
 * live from Awake until DisposeBooster.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using CasualUtilities;

public class ClueBooster : Booster
{
	public float m_delayBeforeClue;
	
	public EffectID m_clueEffectID;

	private float m_timer;

	private List<Item> m_cluesOn;

	private string m_clueEffectName;

	#region Booster implementation

	protected override void ActivateBooster()
	{
		m_timer = 0.0f;
		m_cluesOn.Clear();
	}

	protected override void InitializeBooster()
	{		
		Detective.OnItemClicked += ItemClickedListener;
		Detective.OnGameOver += EndOfGameListener;
		m_cluesOn = new List<Item>();
	}

	protected override void UpdateBooster()
	{
		if(Detective.GameRunning==false){return;}

		// The timer is checked before it is incremented, so with a delay of 5 the first clue comes
		// after about 5 seconds. A missing effect name or target still resets the timer, so the
		// next try waits another full delay.
		if(m_timer >= m_delayBeforeClue)
		{
			m_timer=0.0f;
			m_clueEffectName = Effect.Identify(m_clueEffectID);
			// Gives up for this cycle when the effect ID resolves to no component name.
			if(m_clueEffectName == null || m_clueEffectName.Length <= 0){return;}
			
			Item targetItem = GetFirstWantedItem();
			if(targetItem == null){return;}
			
			if(!m_cluesOn.Contains(targetItem))
			{
				Effect clueEffect = targetItem.gameObject.GetComponent(m_clueEffectName) as Effect;
				if(!clueEffect)
				{
					clueEffect = targetItem.gameObject.AddComponent(m_clueEffectName) as Effect;
					if(!clueEffect){return;}
				}
				{
					clueEffect.Play();
					
					Singleton<SoundManager>.Instance.Play("ObjectHint", false);
					
					m_cluesOn.Add(targetItem);
				}
			}
		}
		
		m_timer+=Time.deltaTime;
	}

	protected override void DisposeBooster()
	{
		Detective.OnItemClicked -= ItemClickedListener;
		
		Detective.OnGameOver -= EndOfGameListener;
		
		m_cluesOn.Clear();
		m_cluesOn=null;
	}

	#endregion

	#region Events

	private void ItemClickedListener (Item p_clicked, bool p_goodclick)
	{
		if(p_goodclick)
		{
			RemoveEffectFromItem(p_clicked);
		}
	}

	#endregion

	private void RemoveEffectFromItem(Item p_target)
	{
		m_timer=0.0f;
		// Matches on item Type, not identity, so any good click of that type clears the hinted
		// item.
		Item itemWithClue = m_cluesOn.Find(x => x.Type == p_target.Type);
		if(itemWithClue)
		{
			m_cluesOn.Remove(itemWithClue);
			Effect cleClueEffect = itemWithClue.GetComponent(m_clueEffectName) as Effect;
			if(cleClueEffect)
			{
				cleClueEffect.Stop();
			}
		}
	}

	private Item GetFirstWantedItem()
	{
		List<Item> items = Grid.Instance.GetAllItemsOfType(Detective.CurrentItemType);
		return items.Count > 0 ? items[0] : null;
	}

	private void EndOfGameListener ()
	{
		m_timer=0.0f;
		// Null items are skipped, because tracked items may have been destroyed by the time the
		// game ends.
		foreach(Item itm in m_cluesOn)
		{
			if(itm)
			{
				Effect clueEffect = itm.GetComponent(m_clueEffectName) as Effect;
				if(clueEffect)
				{
					clueEffect.Stop();
				}
			}
		}
		m_cluesOn.Clear();
	}
}
