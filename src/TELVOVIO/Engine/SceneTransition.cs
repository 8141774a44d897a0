/*
 * Covers a scene change with a full-screen fade and a spinning loader drawn in OnGUI. Start fades
 * out along FadeOutAlpha, and the AsyncOperation given to Operation is held back until that fade
 * ends, so Operation must be set before then. The object survives the load, waits half a second
 * after the new level arrives, then fades in along FadeInAlpha and destroys itself.
 */
using UnityEngine;
using System.Collections;

namespace TELVOVIO.Engine 
{
	public class SceneTransition : BaseMonoBehaviour 
	{
		Color col;
		private enum fade
		{
			IN,
			OUT,
			IDLE
		}
	
		fade state = fade.OUT;
	
		public Texture2D BlackTexture;
		public float FadeTime = 2;
	
		public Color LoaderColor;
		public Vector2 LoaderPivot;
		public float LoaderAlpha;
		public Rect LoaderRect;
		public float LoaderSpeed;
		public Texture2D LoaderTexture;
	
		public AnimationCurve FadeOutAlpha;
		public AnimationCurve FadeInAlpha;
	
		float FadeTimeLeft;
		bool FadeOutDone;
		bool NeedToFadeIn;

		AsyncOperation operation;

		public AsyncOperation Operation {
			get {
				return operation;
			}
			set {
				operation = value;
				// Holding activation keeps the new scene from appearing while the screen is still
				// fading to black.
				operation.allowSceneActivation = false;
			}
		}
		
		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
		}
	
		// Use this for initialization
		void Start() 
		{
			// The 80 by 80 loader sits 20 pixels in from the bottom-right corner, pivoting on its
			// centre.
			LoaderRect = new Rect(Screen.width - 100,Screen.height - 100, 80, 80);
			LoaderPivot = new Vector2(LoaderRect.x + LoaderRect.width * 0.5f, LoaderRect.y + LoaderRect.height * 0.5f);
			LoaderAlpha = 0;LoaderColor.a = 0;
			LaunchTransitionOut();
		}
	
		void Update(){
			switch (state){
			case fade.IDLE:
				// Fade-in waits for both the finished fade-out and the post-load delay, whichever
				// comes last.
				if (NeedToFadeIn && FadeOutDone)
					LaunchTransitionIn();
				break;
			case fade.OUT://fade out during FadeTime
				UpdateFadeOut();
				break;
			case fade.IN://fade in during FadeTime
				UpdateFadeIn();
				break;
			}
		}

	void OnGUI() {
		Color previous = GUI.color;
		Matrix4x4 oldMatrix = GUI.matrix;
		GUI.color = col;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), BlackTexture);
		GUI.color = LoaderColor;
		// The angle grows with real time, so the loader turns at LoaderSpeed degrees per second
		// even when timeScale is zero.
		GUIUtility.RotateAroundPivot(Time.realtimeSinceStartup * LoaderSpeed ,LoaderPivot);
		GUI.DrawTexture(LoaderRect,LoaderTexture);
		GUI.matrix = oldMatrix;
		GUI.color = previous;
		}

	
		void UpdateFadeOut(){
			//update time
			FadeTimeLeft -= Time.deltaTime;
			//evaluate alpha value
			if (FadeTimeLeft <= 0)
				FinishedTransitionOut();
			else{
				// Progress runs from 0 to 1; with FadeTime 2 and 0.5 left, the curve is read at (2
				// - 0.5) / 2 = 0.75.
				col.a = FadeOutAlpha.Evaluate((float)(FadeTime - FadeTimeLeft)/ (FadeTime));
				LoaderColor.a = col.a;
			}
		}
		void UpdateFadeIn(){//same but with FadeInAlpha
			FadeTimeLeft -= Time.deltaTime;
			if (FadeTimeLeft <= 0)
				FinishedTransitionIn();
			else{
				col.a = FadeInAlpha.Evaluate((float)(FadeTime - FadeTimeLeft)/ (FadeTime));
				LoaderColor.a = col.a;
			}
		}
		void LaunchTransitionIn(){
			state = fade.IN;
			NeedToFadeIn = false;
			col = new Color(1,1,1,1);
			FadeTimeLeft = FadeTime;
		}
		void LaunchTransitionOut(){
			state = fade.OUT;
			col = new Color(1,1,1,0);
			FadeTimeLeft = FadeTime;
		}
		IEnumerator OnLevelWasLoaded(int p_iLevel){
			yield return new WaitForSeconds(0.5f);
			NeedToFadeIn = true;
		}
		public void FinishedTransitionIn(){
			col.a = 0;
			FadeTimeLeft = 0;
			Destroy(this.gameObject);
		}
		public void FinishedTransitionOut(){
			col.a = 1;
			FadeTimeLeft = 0;
			FadeOutDone = true;
			state = fade.IDLE;
			Operation.allowSceneActivation = true;
		}
	}
}
