/*
 * Plain C# registry that collects boosters and republishes their events. AddBooster subscribes to
 * each booster's four events. Activation adds the booster to ActivatedBoosters, end or abort
 * removes it, and disposal removes it from m_boosters. Every end or abort is announced twice:
 * first by its specific event, then by BoosterEndedOrAborted. The API methods lock, unlock or
 * activate boosters in bulk by iterating the internal list.
 */
using UnityEngine;

using System.Collections.Generic;

namespace CasualUtilities
{
	public class BoostersManager
	{
		#region Events Callback Definition

		public delegate void BoosterEventHandler(Booster p_booster);

		public event BoosterEventHandler BoosterAdded;
		public event BoosterEventHandler BoosterRemoved;
		public event BoosterEventHandler BoosterActivated;
		public event BoosterEventHandler BoosterAborted;
		public event BoosterEventHandler BoosterEnded;
		public event BoosterEventHandler BoosterEndedOrAborted;

		#endregion



		/// <summary>
		/// The currently managed boosters.
		/// </summary>
		protected List<Booster> m_boosters;

		public List<Booster> Boosters{get
			{
				// Returns a copy, so callers may dispose boosters while iterating it without
				// touching the manager's list.
				return new List<Booster>(m_boosters);
			}

			private set
			{
				m_boosters = value;
			}
		}

		/// <summary>
		/// Holders of all the active boosters.
		/// </summary>
		public List<Booster> ActivatedBoosters{get;set;}

		public BoostersManager()
		{
			m_boosters = new List<Booster>();
			ActivatedBoosters = new List<Booster>();
		}

		#region Event Raising, Redirection and Handling 

		protected virtual void RaiseBoosterEvent(BoosterEventHandler p_event, Booster p_booster)
		{
			if(p_event != null){p_event(p_booster);}
		}

		private void BoosterActivationListener (Booster p_booster)
		{
			ActivatedBoosters.Add(p_booster);
			RaiseBoosterEvent(BoosterActivated, p_booster);
		}
		
		private void BoosterAbortionListener(Booster p_booster)
		{	
			// Removing a booster that is not in the list is a no-op.
			ActivatedBoosters.Remove(p_booster);
			RaiseBoosterEvent(BoosterAborted, p_booster);
			RaiseBoosterEvent(BoosterEndedOrAborted, p_booster);
		}
		
		private void BoosterEndListener(Booster p_booster)
		{	
			ActivatedBoosters.Remove(p_booster);
			RaiseBoosterEvent(BoosterEnded, p_booster);
			RaiseBoosterEvent(BoosterEndedOrAborted, p_booster);
		}

		private void BoosterDisposedListener(Booster p_booster)
		{
			// This changes m_boosters, so disposing a booster from inside one of the loops below
			// would invalidate that loop's enumerator; iterate Boosters instead.
			m_boosters.Remove(p_booster);
			RaiseBoosterEvent(BoosterRemoved, p_booster);
		}
		#endregion

		#region API

		// Good candidate for various implementations.
		public virtual void ApplyPassiveBoosters()
		{
			foreach(Booster booster in m_boosters)
			{
				// Activate still refuses boosters that are locked, used, inactive or already
				// active.
				if(booster.Passive){booster.Activate();}
			}
		}

		// Block all boosters.
		public virtual void LockAll()
		{
			foreach(Booster booster in m_boosters)
			{
				booster.Locked = true;
			}
		}
		
		// Unlock all boosters even unused ones.
		public virtual void UnlockAll()
		{
			foreach(Booster booster in m_boosters)
			{
				booster.Locked = false;
			}
		}
	
		/// <summary>
		/// There is no duplicate check: adding the same booster twice subscribes every listener
		/// twice.
		/// </summary>
		public virtual void AddBooster(Booster p_booster)
		{		
			m_boosters.Add(p_booster);
			
			p_booster.OnActivation += BoosterActivationListener;
			p_booster.OnAbortion += BoosterAbortionListener;
			p_booster.OnEnd += BoosterEndListener;
			p_booster.OnDispose += BoosterDisposedListener;

			RaiseBoosterEvent(BoosterAdded, p_booster);
		}

		#endregion
	}
}
