/*
 * Gives a UI object a show/hide state machine driven by tweens made through TweenManager. Show and
 * Hide only set request flags and activate the object. Update turns a pending request into
 * starting the in or out tween group, but only while no tween is running. When a tween finishes,
 * its callback (Shown or Hidden) sets the final state, runs the listeners, and on Hidden may
 * deactivate the object. The tweens are built lazily on first use according to type and direction.
 * The static ForceShow and ForceHide pick between a tweened change and switching the object on or
 * off directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine{
	public class Tweener : BaseMonoBehaviour {
		public bool debug = false;

		public enum State {None, Hidden, Hidding, Showing, Shown }

		public enum TweenerType { POSITION, ALPHA, SCALE }

		/// <summary>
		/// When true, the show delay follows TweenManager's outDuration; when false, m_showDelay
		/// keeps its own value.
		/// </summary>
		[SerializeField][HideInInspector] private bool m_autoDelay = true;

		[HideInInspector] public float m_offsetDelay = 0f;
		[HideInInspector] public float m_showDelay = 0f;

		[HideInInspector] public TweenerType type = TweenerType.POSITION;
		[HideInInspector] public TweenManager.Direction direction = TweenManager.Direction.TOP;

		/// <summary>
		/// Keeps the tweens from being built more than once per instance.
		/// </summary>
		private bool m_tweensAdded = false;

		[HideInInspector]
		public List<EventDelegate> callbackOnShown = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> callbackOnHidden = new List<EventDelegate>();

		public bool resetOnStart = true;
		public bool showOnEnable = false;
		public bool deactivateOnHidden = true;
		
		[Range(0.1f, 2f)]
		public float coeffInDuration = 1f;
		[Range(0.1f, 2f)]
		public float coeffOutDuration = 1f;

		/// <summary>
		/// Local-space speed per second, measured each frame from the change in position.
		/// </summary>
		public Vector3 speed = Vector3.zero;

		[ReadOnly]
		private State m_state = State.None;

		protected List<UITweener> m_UITweeners = new List<UITweener>();
		
		/// <summary>
		/// Pending requests that Update consumes. They are kept while a tween is running and acted
		/// on once it ends.
		/// </summary>
		bool m_wantToShow = false;
		bool m_wantToHide = false;

		public State state{ get { return m_state; } set { m_state = value; } }

		protected Vector3 previousPos;

		public bool m_ignoreTimeScale = true;  // Make tween ignore Time.timeScale

		void OnEnable() {
			if( showOnEnable ) {
				WantToShow(true);
			}
		}

		/// <summary>
		/// An object disabled mid-tween never gets its finish callback, so the listeners that the
		/// finish would have triggered are run here.
		/// </summary>
		void OnDisable() {
			if( m_state == State.Hidding ) {
				EventDelegate.Execute(callbackOnHidden);
			}
			if( m_state == State.Showing ) {
				EventDelegate.Execute(callbackOnShown);
			}
		}

		void Start() {
			AddTweensIfNeeded();

			UpdateShowDelay();

			if( resetOnStart ) {
				ResetInTweens();
			}

			previousPos = transform.localPosition;
		}

		public void ResetInTweens() {
			AddTweensIfNeeded();
			
			for( int i=0; i<m_UITweeners.Count; i++ ) {
				if( m_UITweeners[i].tweenGroup == TweenManager.Instance.tweenInGroup ) {
					m_UITweeners[i].ResetToAbsoluteBeginning();
				}
			}
		}
		
		public void ResetOutTweens() {
			AddTweensIfNeeded();
			
			for( int i=0; i<m_UITweeners.Count; i++ ) {
				if( m_UITweeners[i].tweenGroup == TweenManager.Instance.tweenOutGroup ) {
					m_UITweeners[i].ResetToAbsoluteBeginning();
				}
			}
		}

		void Update() {
			AddTweensIfNeeded();
			speed = Time.deltaTime > 0f ? (transform.localPosition - previousPos) / Time.deltaTime : Vector3.zero;
			previousPos = transform.localPosition;

			// A request is held while a tween is in progress. A show waits m_showDelay plus
			// m_offsetDelay: with AutoDelay, outDuration 1.0 and an offset of 0.2, it starts after
			// 1.2 s. Because the state becomes Showing, a hide requested in the same frame waits
			// its turn.
			if(m_wantToShow && m_state != State.Hidding && m_state != State.Showing)
			{
				TweenManager.StartTweenIn( m_UITweeners, m_showDelay + m_offsetDelay );
				WantToShow(false);
				m_state = State.Showing;
			}
			if(m_wantToHide && m_state != State.Hidding && m_state != State.Showing)
			{
				TweenManager.StartTweenOut( m_UITweeners, 0f );
				WantToHide(false);
				m_state = State.Hidding;
			}
		}

		public void WantToHide(bool a_value)
		{
			m_wantToHide = a_value;
		}
		public void WantToShow(bool a_value)
		{
			m_wantToShow = a_value;
		}

		/// <summary>
		/// Does nothing if a show is already pending or running, or if the object is shown and no
		/// hide is pending. The tweened path activates the object so Update can run. With
		/// a_withoutTween, it jumps to the end of the in tweens and is Shown at once, without
		/// calling the callbacks.
		/// </summary>
		public void Show(bool a_withoutTween = false)
		{
			if (m_wantToShow || m_state == State.Showing || (m_state == State.Shown && !m_wantToHide))
				return;

			if( !a_withoutTween ) {
				WantToShow(true);
				WantToHide(false);
				AddTweensIfNeeded();
				gameObject.SetActive(true);
			} else {
				WantToHide(false);
				WantToShow(false);
				TweenManager.SetToEndTweenIn( m_UITweeners );
				m_state = State.Shown;
				gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Same guards as Show, reversed. Without a tween, the in tweens are reset to their start
		/// and the object is deactivated immediately, without calling the hidden callbacks.
		/// </summary>
		public void Hide(bool a_withoutTween = false)
		{
			if ( m_wantToHide || m_state == State.Hidding || (m_state == State.Hidden  && !m_wantToShow))
				return;
			if( !a_withoutTween ) {
				WantToHide(true);
				WantToShow(false);
				AddTweensIfNeeded();
				gameObject.SetActive(true);
			} else {
				WantToHide(false);
				WantToShow(false);
				ResetInTweens();
				m_state = State.Hidden;
				gameObject.SetActive(false);
			}
		}

		public bool Toggle(bool a_withoutTween = false) {
			if(InHiddenState) {
				Show(a_withoutTween);
				return true;
			} else {
				Hide(a_withoutTween);
				return false;
			}
		}

		public void ToValue(bool value) {
			if( value ) {
				Show(false);
			} else {
				Hide(false);
			}
		}

		/// <summary>
		/// An object that has never been shown (state None) counts as hidden unless a show is
		/// already pending.
		/// </summary>
		public bool InHiddenState
		{
			get { return m_wantToHide || m_state == State.Hidden || m_state == State.Hidding || (m_state == State.None && !m_wantToShow); }
		}

		void Shown() {
			m_state = State.Shown;
			EventDelegate.Execute(callbackOnShown);
		}
		
		/// <summary>
		/// If a show was asked for while hiding, the object stays active so Update can start the in
		/// tween. Otherwise deactivateOnHidden decides whether the object is switched off.
		/// </summary>
		void Hidden() {
			m_state = State.Hidden;
			EventDelegate.Execute(callbackOnHidden);

			if( m_wantToShow ) {
				gameObject.SetActive(true);
			} else {
				if( deactivateOnHidden ) {
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// The tween list is taken after the tweens are added, so it includes every UITweener on
		/// the object. The Start methods still filter that list by group.
		/// </summary>
		void AddTweensIfNeeded() {
			if( !m_tweensAdded ) {
				switch( type ) {
					case TweenerType.POSITION:
						TweenManager.AddTweensPosition( gameObject, direction, m_ignoreTimeScale, Shown, Hidden );
						break;
					case TweenerType.ALPHA:
						TweenManager.AddTweensAlpha( gameObject, m_ignoreTimeScale, Shown, Hidden );
						break;
					case TweenerType.SCALE:
						TweenManager.AddTweensScale( gameObject, m_ignoreTimeScale, Shown, Hidden );
						break;
				}

				m_tweensAdded = true;

				m_UITweeners = new List<UITweener>(gameObject.GetComponents<UITweener>());
				
				if( resetOnStart ) {
					ResetInTweens();
				}
			}
		}

		/// <summary>
		/// Removes only the tweens in the in and out groups and keeps any other tweeners on the
		/// object.
		/// </summary>
		public void ResetTweens() {
			UITweener[] currentTweeners = GetComponents<UITweener>();
			
			for( int i=0; i<currentTweeners.Length; i++ ) {
				if( currentTweeners[i].tweenGroup == TweenManager.Instance.tweenInGroup || currentTweeners[i].tweenGroup == TweenManager.Instance.tweenOutGroup ) {
					Destroy(currentTweeners[i]);
				}
			}

			m_tweensAdded = false;
			AddTweensIfNeeded();
			m_UITweeners.RemoveAll( t => Array.IndexOf( currentTweeners, t ) >= 0 && ( t.tweenGroup == TweenManager.Instance.tweenInGroup || t.tweenGroup == TweenManager.Instance.tweenOutGroup ) );
		}

		public bool AutoDelay {
			get { return m_autoDelay; }
			set { m_autoDelay = value; 
				UpdateShowDelay();
			}
		}

		/// <summary>
		/// With AutoDelay, e.g. outDuration 1.0 gives a show delay of 1.0 s; otherwise the current
		/// value is kept.
		/// </summary>
		public void UpdateShowDelay() {
			m_showDelay = AutoDelay ? TweenManager.Instance.outDuration : m_showDelay;
		}

		/// <summary>
		/// For an inactive object that shows on enable, activating it is enough, because OnEnable
		/// asks for the show. In every other case with a Tweener, Show(false) runs the tweened
		/// show.
		/// </summary>
		public static void ForceShow( GameObject a_gameObject ) {
			Tweener tweener = a_gameObject.GetComponent<Tweener>();
			if( tweener != null && !a_gameObject.activeSelf ) {
				if( !a_gameObject.activeSelf && tweener.showOnEnable ) {
					a_gameObject.SetActive(true);
				} else {
					tweener.Show( false );
				}
			} else {
				a_gameObject.SetActive(true);
				if( tweener != null ) {
					tweener.Show( false );
				}
			}
		}
		/// <summary>
		/// A tweened hide is used only when the object is active and will deactivate at the end.
		/// Otherwise it is switched off at once and the hidden listeners are run directly.
		/// </summary>
		public static void ForceHide( GameObject a_gameObject ) {
			Tweener tweener = a_gameObject.GetComponent<Tweener>();
			if( tweener != null ) {
				if( a_gameObject.activeSelf && tweener.deactivateOnHidden ) {
					tweener.Hide( false );
				} else {
					bool wasActive = a_gameObject.activeSelf;
					a_gameObject.SetActive(false);
					if( wasActive ) {
						EventDelegate.Execute(tweener.callbackOnHidden);
					}
				}
			} else {
				a_gameObject.SetActive(false);
			}
		}
	}
}
