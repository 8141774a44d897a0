/*
 * Abstract base for a one-shot or passive game power-up: the base class tracks the state flags and
 * raises events, and subclasses supply the initialize, activate, update and dispose hooks. Awake
 * copies m_passive into Passive and calls InitializeBooster, and Update drives UpdateBooster only
 * while Activated. Activate succeeds only when the booster is not already active and is not
 * Inactive, Locked or Used. End clears Activated, raises OnEnd, then lets EndBooster mark it Used.
 * Abort reports OnAbortion only if AbortBooster actually cleared Activated, which by default never
 * happens for passive boosters.
 */
using UnityEngine;

namespace CasualUtilities
{
	public abstract class Booster : MonoBehaviour
	{
		/// <summary>
		/// Indicate if the booster should be activated.
		/// If false, somewhere in the code must call booster.Activate();
		/// </summary>
		public bool m_passive = false;
		public string m_iconName;
		public string m_type;

		public bool Locked{get;set;}

		public bool Activated{get;protected set;}

		public bool Inactive{get;set;}

		public bool Passive{get;protected set;}

		public bool Used{get;protected set;}

		#region Events Definition

		public delegate void BoosterEventsHandler(Booster p_booster);

		public event BoosterEventsHandler OnActivation;
		public event BoosterEventsHandler OnAbortion;
		public event BoosterEventsHandler OnEnd;
		public event BoosterEventsHandler OnDispose;

		#endregion



		private void SafeEventCallback(BoosterEventsHandler p_event)
		{
			if(p_event != null){p_event(this);}
		}



		#region Booster-Specific Implementation

		protected abstract void InitializeBooster();

		protected abstract void ActivateBooster();

		protected abstract void UpdateBooster();

		protected abstract void DisposeBooster();

		#endregion



		#region Booster API
		
		public bool Activate()
		{
			// When Locked or Used, the next line leaves Activated false and the method returns
			// false.
			if(Activated || Inactive == true){return false;}
			Activated = Locked == false && Used == false;
			// OnActivation fires before ActivateBooster, so a subclass that calls End() inside
			// ActivateBooster makes listeners see OnActivation and then OnEnd, in that order.
			if(Activated){SafeEventCallback(OnActivation); ActivateBooster();return true;}
			return false;
		}
		
		public void ActivateWithoutFeedback()
		{
			// Same as Activate, with the success flag discarded.
			Activate();
		}

		public void Dispose()
		{
			DisposeBooster();
			SafeEventCallback(OnDispose);
		}

		public bool Abort()
		{			
			// Captures the state before the hook runs, so abortion is reported only on a real
			// true-to-false transition.
			bool temp = Activated;
			AbortBooster();
		
			if(temp && Activated == false)
			{				
				SafeEventCallback(OnAbortion);
				return true;
			}
			return false;
		}

		public void End()
		{
			// Makes End a no-op when not active, so a second call raises no second OnEnd.
			if(Activated == false){return;}
			
			Activated = false;
			
			SafeEventCallback(OnEnd);

			EndBooster();
		}

		#endregion



		#region Unity Handling

		private void Update()
		{
			if(Activated)
			{
				UpdateBooster();
			}
		}

		private void Awake()
		{
			// Passive is read once here, so changing m_passive after Awake has no effect.
			Passive = m_passive;
			Inactive = false;
			InitializeBooster();
		}

		#endregion

		/// <summary>
		/// By default, end the booster.
		/// </summary>
		protected virtual void EndBooster()
		{
			Used = true;
		}

		/// <summary>
		/// By defautl, free the booster.
		/// All passive boosters must re-activate themself on abortion.
		/// </summary>
		protected virtual void AbortBooster()
		{
			// A passive booster stays Activated, so Abort returns false for it and raises no
			// OnAbortion.
			if(Passive == false){Activated = false;}
		}
	}
}
