/*
 * Drives one booster's icon button. Each frame it polls the booster's flags to choose the button
 * colours and shows or hides an optional shop button. A click activates the booster or aborts it,
 * and a looping spin plays while a non-passive booster is active. RegisterBooster must run after
 * Awake has found the UIButton and before any Update, because UpdateColor reads m_booster. It
 * wires the booster events, the click delegate and the sprite.
 */
using System;
using UnityEngine;

namespace CasualUtilities
{
	public class BoosterUI : MonoBehaviour 
	{
		protected Booster m_booster;
		protected UIButton m_buttonComponent;
		public GameObject m_shopButton;

		void Awake()
		{
			m_buttonComponent = gameObject.GetComponent<UIButton>();
		}

		public virtual void Update()
		{
			UpdateColor();
		}
		
		protected void UpdateColor()
		{		
			if(!m_buttonComponent){return;}
			if(m_shopButton != null)
			{
				// The shop button is shown only when the booster is Inactive and the account
				// manager reports that the game started with boosters enabled.
				m_shopButton.SetActive(m_booster.Inactive && TELVOVIO.Engine.AccountManager.Instance.gameStartedWithBoostersEnabled);
			}

			// Precedence: an active passive booster is checked first, then Locked or Inactive,
			// then Used, then the normal state. Only the Used branch also stops the spin.
			if(m_booster.Passive && !m_booster.Inactive)
			{
				Color tmpOpaqueColor = new Color(0.32f,0.23f,0.26f, 0.6f);
				m_buttonComponent.hover = tmpOpaqueColor;
				m_buttonComponent.pressed = tmpOpaqueColor;
				m_buttonComponent.disabledColor = tmpOpaqueColor;
				m_buttonComponent.defaultColor = tmpOpaqueColor;
			}
			else
			{
				Color tmpDisable = new Color(0.32f,0.23f,0.26f);
				Color tmpEnable = new Color(1f,1f,1f, 0.85f);
				Color tmpOpaqueColor = new Color(0.5f,0.5f,0.5f, 0.6f);
				
				if(m_booster.Locked || m_booster.Inactive)
				{
					m_buttonComponent.hover = tmpOpaqueColor;
					m_buttonComponent.pressed = tmpOpaqueColor;
					m_buttonComponent.disabledColor = tmpOpaqueColor;
					m_buttonComponent.defaultColor = tmpOpaqueColor;
				}
				else if(m_booster.Used)
				{
					m_buttonComponent.hover = tmpDisable;
					m_buttonComponent.pressed = tmpDisable;
					m_buttonComponent.disabledColor = tmpDisable;
					m_buttonComponent.defaultColor = tmpDisable;
					
					StopTweening();
				}
				else
				{
					m_buttonComponent.hover = tmpEnable;
					// In the normal state only the pressed colour differs, giving press feedback.
					m_buttonComponent.pressed = tmpDisable;
					m_buttonComponent.disabledColor = tmpEnable;
					m_buttonComponent.defaultColor = tmpEnable;
				}
			}
		}
		
		public void BoosterClicked()
		{			
			// A click toggles the booster: an inactive one is activated, and an active one is
			// aborted, which by default does nothing for passive boosters.
			if(m_booster.Activated == false)
			{
				m_booster.ActivateWithoutFeedback();
			}
			else
			{
				m_booster.Abort();
			}
		}
		
		public void ActivationListener(Booster p_booster)
		{
			if(p_booster.Passive == false)
			{
				// Spins 360 degrees around local z with an expo ease, looping until StopTweening.
				// Passive boosters get no spin.
				iTween.RotateAdd(gameObject, iTween.Hash("z",360f, "easetype", iTween.EaseType.easeInOutExpo, "looptype", iTween.LoopType.loop, "name", "boosterRotation","islocal", true));
			}
		}
		
		public void EndOrAbortListener(Booster p_booster)
		{
			StopTweening();
		}
		
		public string boosterType
		{
			get
			{
				// Returns an empty string before a booster is registered.
				return m_booster != null ? m_booster.m_type : string.Empty;
			}
		}

		public virtual void RegisterBooster(Booster booster, UIAtlas atlas, int width, int height)
		{		
			m_booster = booster;
			m_booster.OnActivation += ActivationListener;
			m_booster.OnAbortion += EndOrAbortListener;
			m_booster.OnEnd += EndOrAbortListener;
			
			// NGUI binds this by method name, so renaming BoosterClicked breaks the click.
			EventDelegate del = new EventDelegate(this, "BoosterClicked");
			m_buttonComponent.onClick.Add(del);
			
			m_buttonComponent.normalSprite = m_booster.m_iconName;
			// A zero duration makes colour changes apply instantly, replacing the 0.2 set in
			// CreateBoosterUI.
			m_buttonComponent.duration = 0.0f;
			
			if(atlas != null)
			{
				UISprite sprite = gameObject.GetComponent<UISprite>();
				if(sprite)
				{
					sprite.atlas = atlas;
					sprite.spriteName = m_booster.m_iconName;
					sprite.width = width;
					sprite.height = height;
					sprite.type = UIBasicSprite.Type.Simple;
					sprite.flip = UIBasicSprite.Flip.Nothing;
					sprite.color = m_buttonComponent.defaultColor;
				}
			}
			
			UpdateColor();
			// After UpdateColor picks the colours, forcing the Normal state applies them
			// immediately.
			m_buttonComponent.SetState(UIButtonColor.State.Normal, true);
		}
		
		private void StopTweening()
		{
			iTween.Stop(gameObject);
			// iTween.Stop leaves the icon at whatever angle it had reached, so its rotation is
			// reset explicitly.
			transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}
}
