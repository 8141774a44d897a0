/*
 * On-screen FPS readout drawn with IMGUI. It refreshes its sampled frame time only every
 * frameDropCount frames so the number stays readable.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class FrameRateDisplay : Singleton<FrameRateDisplay>
	{
		public int frameDropCount = 0;
		public int fontSize = 20;
		public Color displayColor = Color.white;
		public Vector2 displayPosition = new Vector2(10,5);
		
		private GUIStyle _style = new GUIStyle();
		private float _fps = 0f;
		private float _dtMs = 0f;
		private int _frameDrop = 0;
		
		// Use this for initialization
		void Start () {
			_frameDrop = 0;
		}
		
		// Update is called once per frame
		void Update () {
			// Samples when the countdown reaches zero: frameDropCount 3 samples on frames 1, 4 and
			// 7, while 0 and 1 both sample every frame.
			if(_frameDrop == 0) 
			{
				var dt = Time.deltaTime;
				// A 0.016 s frame gives 62.5 FPS and 16 ms after the integer cast in OnGUI.
				_fps = 1 / dt;
				_dtMs = dt * 1000f;
				_frameDrop = frameDropCount;	
			}
			
			if(_frameDrop != 0)
				_frameDrop--;
		}
		
		void OnGUI () {
			var display = _fps.ToString("0.00") + "FPS (" + (int)_dtMs + " ms)";
			var textSize = _style.CalcSize(new GUIContent(display));
			
			_style.fontSize = fontSize;
			_style.normal.textColor = displayColor;
			GUI.Label(new Rect(displayPosition.x, displayPosition.y, textSize.x, textSize.y), display, _style);
		}
	}
}
