/*
 * Builds NGUI tweens that move, scale or fade a widget in and out, and starts or finishes them by
 * group. Each Add method puts one "in" and one "out" tween on an object. The two are told apart
 * only by tweenGroup, and their durations come from the shared in/out durations times the
 * coefficients on the object's Tweener component. The screen size used to place widgets off screen
 * is read once from the first UIRoot, so tween placement needs a UI root to exist. The Start and
 * SetToEnd methods then act only on tweens whose group matches, and leave any other tweens on the
 * object alone.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace TELVOVIO.Engine{
	[Manager]
	public class TweenManager : Singleton<TweenManager> {

		/// <summary>
		/// Group numbers that tag tweens built here as "in" or "out". Tweens with other group
		/// values are ignored by every method here.
		/// </summary>
		public int					tweenInGroup = 13;
		public int					tweenOutGroup = 14;

		public AnimationCurve		horizontalInCurve;
		public AnimationCurve		horizontalOutCurve;
		public AnimationCurve		verticalInCurve;
		public AnimationCurve		verticalOutCurve;
		public AnimationCurve		alphaInCurve;
		public AnimationCurve		alphaOutCurve;

		public float				inDuration = 1.0f;
		public float				outDuration = 1.0f;

		private float				screenWidth;
		private float				screenHeight;

		/// <summary>
		/// How far beyond the screen edge a widget is placed, in multiples of its own size.
		/// </summary>
		public static float 		margeTweenPosition = 1.5f;

		/// <summary>
		/// Fills the cached screen size the first time: the width of the first UIRoot's UIPanel and
		/// its active height. After that the values are reused.
		/// </summary>
		public static void CheckInit() {
			if( Singleton<TweenManager>.Instance.screenWidth == 0f || Singleton<TweenManager>.Instance.screenHeight == 0f ) {
				UIPanel panel = UIRoot.list[0].GetComponent<UIPanel>();
				Singleton<TweenManager>.Instance.screenWidth = panel.width;
				Singleton<TweenManager>.Instance.screenHeight = UIRoot.list[0].activeHeight; 
			}
		}

		public static void StartTweenIn( GameObject a_go, float a_delay = 0f ) {
			List<UITweener> tweeners = new List<UITweener>(a_go.GetComponents<UITweener>());
			StartTweenIn( tweeners, a_delay );
		}
		/// <summary>
		/// Resetting to the absolute beginning makes a tween that was already played, or stopped
		/// partway, start again from its "from" value after the delay.
		/// </summary>
		public static void StartTweenIn( List<UITweener> a_tweeners, float a_delay = 0f ) {
			foreach( UITweener tweener in a_tweeners ) {
					if( tweener.tweenGroup == Singleton<TweenManager>.Instance.tweenInGroup ) {
						tweener.enabled = true;
						tweener.delay = a_delay;
						tweener.ResetToAbsoluteBeginning();
						tweener.PlayForward();
					}
			}
		}

		/// <summary>
		/// Jumps the in tweens straight to their final values, which shows the object without
		/// animating.
		/// </summary>
		public static void SetToEndTweenIn( GameObject a_go ) {
			List<UITweener> tweeners = new List<UITweener>(a_go.GetComponents<UITweener>());
			SetToEndTweenIn( tweeners );
		}
		public static void SetToEndTweenIn( List<UITweener> a_tweeners ) {
			foreach( UITweener tweener in a_tweeners ) {
				if( tweener.tweenGroup == Singleton<TweenManager>.Instance.tweenInGroup ) {
					tweener.enabled = true;
					tweener.ResetToAbsoluteEnd();
				}
			}
		}

		public static void StartTweenOut( GameObject a_go, float a_delay = 0f ) {
			List<UITweener> tweeners = new List<UITweener>(a_go.GetComponents<UITweener>());
			StartTweenOut( tweeners, a_delay );
		}
		public static void StartTweenOut( List<UITweener> a_tweeners, float a_delay = 0f ) {
			foreach( UITweener tweener in a_tweeners ) {
				if( tweener.tweenGroup == Singleton<TweenManager>.Instance.tweenOutGroup ) {
					tweener.enabled = true;
					tweener.delay = a_delay;
					tweener.ResetToAbsoluteBeginning();
					tweener.PlayForward();
				}
			}
		}

		/// <summary>
		/// Expects a Tweener component on the same object, whose coeffInDuration scales the
		/// duration: inDuration 1.0 × coefficient 0.5 gives 0.5 s. The tween is added disabled, so
		/// it waits until a Start method enables it.
		/// </summary>
		public static T AddTweenIn<T>(GameObject a_go, AnimationCurve a_curve, EventDelegate.Callback a_callback = null) where T : UITweener {
			CheckInit();
			T tween = a_go.AddComponent<T>();
			tween.duration = Singleton<TweenManager>.Instance.inDuration * a_go.GetComponent<Tweener>().coeffInDuration;
			tween.animationCurve = a_curve;
			tween.tweenGroup = Singleton<TweenManager>.Instance.tweenInGroup;
			tween.enabled = false;
			EventDelegate.Add( tween.onFinished, a_callback );
			return tween;
		}

		/// <summary>
		/// Same as AddTweenIn, using outDuration, coeffOutDuration and the out group, and it adds
		/// the callback only when one is given.
		/// </summary>
		public static T AddTweenOut<T>(GameObject a_go, AnimationCurve a_curve, EventDelegate.Callback a_callback = null) where T : UITweener {
			T tween = a_go.AddComponent<T>();
			tween.duration = Singleton<TweenManager>.Instance.outDuration * a_go.GetComponent<Tweener>().coeffOutDuration;
			tween.animationCurve = a_curve;
			tween.tweenGroup = Singleton<TweenManager>.Instance.tweenOutGroup;
			tween.enabled = false;
			if( a_callback != null ) {
				EventDelegate.Add( tween.onFinished, a_callback );
			}
			
			return tween;
		}

		public enum Direction {
			LEFT,
			RIGHT,
			TOP,
			BOTTOM
		}
	

		/// <summary>
		/// The in tween moves from visiblePos, which is placed off screen on the chosen side, to
		/// the object's current local position; the out tween moves back. Example with LEFT,
		/// screenWidth 1280 and widget width 200: visiblePos.x = -640 - 200 × 1.5 = -940. The
		/// current position is read at this moment, so it must already be the resting position.
		/// </summary>
		public static void AddTweensPosition( GameObject a_go, Direction a_direction, bool a_ignoreTimeScale, EventDelegate.Callback a_inCallback = null, EventDelegate.Callback a_outCallback = null)
		{
			Vector3 visiblePos = Vector3.zero;
			Vector3 hiddenPos = Vector3.zero;
			AnimationCurve inCurve = new AnimationCurve();
			AnimationCurve outCurve = new AnimationCurve();
			
			CheckInit();
			switch( a_direction )
			{
				case Direction.LEFT:
					visiblePos = a_go.transform.localPosition;
					visiblePos.x = -Singleton<TweenManager>.Instance.screenWidth / 2f - a_go.GetComponent<UIWidget>().width * margeTweenPosition;
					hiddenPos = a_go.transform.localPosition;
					inCurve = Singleton<TweenManager>.Instance.horizontalInCurve;
					outCurve = Singleton<TweenManager>.Instance.horizontalOutCurve;
					break;
				case Direction.RIGHT:
					visiblePos = a_go.transform.localPosition;
					visiblePos.x = Singleton<TweenManager>.Instance.screenWidth / 2f + a_go.GetComponent<UIWidget>().width * margeTweenPosition;
					hiddenPos =a_go.transform.localPosition;
					inCurve = Singleton<TweenManager>.Instance.horizontalInCurve;
					outCurve = Singleton<TweenManager>.Instance.horizontalOutCurve;
					break;
				case Direction.TOP:
					visiblePos = a_go.transform.localPosition;
					visiblePos.y = Singleton<TweenManager>.Instance.screenHeight / 2f + a_go.GetComponent<UIWidget>().height * margeTweenPosition;
					hiddenPos = a_go.transform.localPosition;
					inCurve = Singleton<TweenManager>.Instance.verticalInCurve;
					outCurve = Singleton<TweenManager>.Instance.verticalOutCurve;
					break;
				case Direction.BOTTOM:
					visiblePos = a_go.transform.localPosition;
					visiblePos.y = -Singleton<TweenManager>.Instance.screenHeight / 2f - a_go.GetComponent<UIWidget>().height * margeTweenPosition;
					hiddenPos = a_go.transform.localPosition;
					inCurve = Singleton<TweenManager>.Instance.verticalInCurve;
					outCurve = Singleton<TweenManager>.Instance.verticalOutCurve;
					break;
			}
			
			TweenPosition tweenIn = AddTweenIn<TweenPosition>(a_go, inCurve, a_inCallback);
			tweenIn.from = visiblePos;
			tweenIn.to = hiddenPos;
			tweenIn.ignoreTimeScale = a_ignoreTimeScale;
			
			TweenPosition tweenOut = AddTweenOut<TweenPosition> (a_go, outCurve, a_outCallback);
			tweenOut.from = hiddenPos;
			tweenOut.to = visiblePos;
			tweenOut.ignoreTimeScale = a_ignoreTimeScale;
		}
		
		/// <summary>
		/// Scales between zero and one using the vertical curves. The resting scale is therefore
		/// always one, whatever scale the object had.
		/// </summary>
		public static void AddTweensScale(GameObject a_go, bool a_ignoreTimeScale, EventDelegate.Callback a_inCallback = null, EventDelegate.Callback a_outCallback = null)
		{
			Vector3 small = Vector3.zero;
			Vector3 big = Vector3.one;
			
			CheckInit();

			// Show
			TweenScale tweenIn = AddTweenIn<TweenScale>(a_go, Singleton<TweenManager>.Instance.verticalInCurve, a_inCallback);
			tweenIn.from = small;
			tweenIn.to = big;
			tweenIn.ignoreTimeScale = a_ignoreTimeScale;
			
			// Hide
			TweenScale tweenOut = AddTweenOut<TweenScale>(a_go, Singleton<TweenManager>.Instance.verticalOutCurve, a_outCallback);
			tweenOut.from = big;
			tweenOut.to = small;
			tweenOut.ignoreTimeScale = a_ignoreTimeScale;
		}

		/// <summary>
		/// The faded-in alpha is taken from the widget's current alpha when the tweens are built,
		/// so a widget that is already at alpha 0.5 fades between 0 and 0.5.
		/// </summary>
		public static void AddTweensAlpha(GameObject a_go, bool a_ignoreTimeScale, EventDelegate.Callback a_inCallback = null, EventDelegate.Callback a_outCallback = null)
		{
			Single transparent = 0.0f;
			Single visible =  a_go.GetComponent<global::UIRect>().alpha;
			CheckInit();
			
			// Show
			TweenAlpha tweenIn = AddTweenIn<TweenAlpha>(a_go, Singleton<TweenManager>.Instance.alphaInCurve, a_inCallback);
			tweenIn.from = transparent;
			tweenIn.to = visible;
			tweenIn.ignoreTimeScale = a_ignoreTimeScale;
			
			// Hide
			TweenAlpha tweenOut = AddTweenOut<TweenAlpha>(a_go, Singleton<TweenManager>.Instance.alphaOutCurve, a_outCallback);
			tweenOut.from = visible;
			tweenOut.to = transparent;
			tweenOut.ignoreTimeScale = a_ignoreTimeScale;
		}
	}
}
