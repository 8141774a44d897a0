/*
 * Debug panel drawn with IMGUI. A corner icon toggles a centered window with sliders for
 * registered float parameters, toggles for listed GameObjects, and buttons to save the values or
 * mail them. Each parameter is read and written through its IValueHandler, and listeners are told
 * when the panel opens or closes. Saved tweaks are loaded into the records on the first Update, so
 * a parameter must be registered before then to receive its saved value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
	public class InGameTweaker: Singleton<InGameTweaker>
	{
		public bool _bDisplayInterface = false;
		
		public Texture2D _SettingTexture ;

		public bool      _bFirstUpdate = true;
		List<ValueRecord> _RecordList = new List<ValueRecord>();
		List<Listener>   _ListenerList = new List<Listener>();
		
		public DisplayPosition _DisplayPosition = DisplayPosition.LowerRight;
		public float _fIconSize = 1.0f;

		public List<GameObject> _ActivableObjectList = new List<GameObject>();

		

		private Vector2 _fScroolValue = Vector2.zero;
		
		public enum DisplayPosition
		{
			UpperLeft,
			UpperRight,
			LowerLeft,
			LowerRight,
		}
		
		public void RegisterParam(float p_iMin, float p_iMax, string p_Name, IValueHandler p_handler)
		{
			// Records stay in registration order, which is both the slider order and the mail
			// order.
			_RecordList.Add( new ValueRecord(p_iMin, p_iMax, p_Name, p_handler));
		}
		
		public void RegisterListener(Listener p_Listener)
		{
			_ListenerList.Add( p_Listener );
		}
		
		public void UnregisterListener(Listener p_Listener)
		{
			_ListenerList.Remove( p_Listener );
		}

		protected void sendDisplayTweak()
		{
			foreach(Listener listen in _ListenerList)
			{
				listen.onDisplayTweak();
			}
		}

		protected void sendHideTweak()
		{
			foreach(Listener listen in _ListenerList)
			{
				listen.onHideTweak();
			}
		}
		
		void OnGUI()
		{
			Rect tweakButton = new Rect();
			// The icon side is _fIconSize percent of screen height: 1.0 on a 1080-pixel screen
			// gives a 10.8-pixel square.
			float iSize = Screen.height*_fIconSize/100;
			
			switch (_DisplayPosition)
			{
			case DisplayPosition.UpperLeft:
				tweakButton = new Rect(0.0f,0.0f,iSize,iSize);
				break;
			case DisplayPosition.UpperRight:
				tweakButton = new Rect(Screen.width-iSize,0.0f,iSize,iSize);
				break;
			case DisplayPosition.LowerLeft:
				tweakButton = new Rect(0.0f,Screen.height-iSize,iSize,iSize);
				break;
			case DisplayPosition.LowerRight:
				tweakButton = new Rect(Screen.width-iSize,Screen.height-iSize,iSize,iSize);
				break;
			}

			// An empty GUIStyle draws only the texture, with no button background.
			if (GUI.Button(tweakButton, _SettingTexture, new GUIStyle()) )
			{
				// Each click flips the panel and tells listeners its new state.
				_bDisplayInterface = !_bDisplayInterface;
				
				if (_bDisplayInterface)
				{
					sendDisplayTweak();
				}
				else
				{
					sendHideTweak();
				}
			}

			if(_bDisplayInterface)
			{
				// The window is half the screen height wide and 1.3 times that tall, centered: 540
				// by 702 on a 1080-pixel screen.
				float iWidth = Screen.height*0.5f;
				float iHeight = iWidth*1.3f;
				
				Rect WindowRect = new Rect( Screen.width/2-iWidth/2, Screen.height/2-iHeight/2, iWidth, iHeight );
				// The rect returned by GUILayout.Window is discarded, so the window is re-centered
				// every frame.
				GUILayout.Window(0, WindowRect, OnWindowGUI, "Debug Settings");
			}
		}

		

		private void OnWindowGUI(int windowID)
		{
			_fScroolValue = GUILayout.BeginScrollView(_fScroolValue);
			// These are the shared skin styles, not copies, so the sizes set here also apply to
			// later GUI drawing with the default skin.
			GUIStyle lableStyle = GUI.skin.label;
			// Label font is 2.25 percent of screen height, giving 24 on a 1080-pixel screen after
			// truncation.
			lableStyle.fontSize = (int) ( Screen.height*2.25f/100);
			
			GUIStyle sliderStyle = GUI.skin.horizontalSlider;
			GUIStyle sliderStyle_thumb = GUI.skin.horizontalSliderThumb;
			
			float iShortCarreSize = Screen.height*0.022f;
			sliderStyle_thumb.fixedWidth = iShortCarreSize;
			sliderStyle_thumb.fixedHeight = iShortCarreSize;
			sliderStyle.fixedHeight = iShortCarreSize;

			foreach(ValueRecord record in _RecordList)
			{
				GUILayout.Label(record.name+" : "+record.handler.getValue());
				// The handler's current value seeds the slider each frame, so the handler remains
				// the source of truth.
				float iCurrentValue = GUILayout.HorizontalSlider(record.handler.getValue(), record.fMin, record.fMax,sliderStyle, sliderStyle_thumb);
				
				// Writes back only when the slider moved; integer handlers get the value truncated
				// toward zero, so 3.8 becomes 3.
				if (iCurrentValue != record.handler.getValue())
				{
					if (record.handler.DisplayInt())
					{
						record.handler.setValue((int)iCurrentValue);
					}
					else
					{
						record.handler.setValue(iCurrentValue);
					}
				}
			}

			GUILayout.Space(Screen.height*0.03f);
			//Draw Possible activable Object
			onDrawActivableObject();
			GUILayout.Space(Screen.height*0.03f);

			if ( GUILayout.Button("Save Tweaks") )
			{
				TweakerSaveLoad.SaveTweaks(_RecordList);
			}

			if ( GUILayout.Button("Send Mail") )
			{
				sendMail();
			}

			GUILayout.EndScrollView();

		}

		//Draw all GameObject link to the InGameTweak script
		private void onDrawActivableObject()
		{
			GUILayout.Label("List of activatable object : ");
			foreach(GameObject go in _ActivableObjectList)
			{
				// Destroyed or unset entries are skipped.
				if(go!= null)
				{
					// The toggle starts from activeSelf, and SetActive is applied with its
					// result every frame.
					bool bActif = GUILayout.Toggle(go.activeSelf, go.name );
                    go.SetActive(bActif);
				}
			}
		}

		public SendMail.Mail mail;
		public SendMail.Credentials creds;
		public SendMail.SMTPServer server;

		private void sendMail()
		{
			// The body has one "name : value" line per record, in registration order.
			string message = string.Empty;

			foreach(ValueRecord record in _RecordList)
			{
				message += record.name+" : "+record.handler.getValue().ToString()+"\n";
			}

			mail.body = message;

			// Uses the mail, credentials and server set on this component.
			SendMail.sendMail(mail, creds, server,string.Empty);
		}

		/// <summary>
		/// This structure allow to link the slider of the In Game Tweak to a concret variable
		/// </summary>
		public abstract class IValueHandler
		{
			/// <summary>
			/// Decides whether slider results are truncated to whole numbers before setValue.
			/// </summary>
			public abstract bool DisplayInt();
			public abstract void setValue(float iv);
			public abstract float getValue();
		}
		
		public class ValueRecord
		{
			public string name;
			public float fMin;
			public float fMax;
			public IValueHandler handler;
			
			public ValueRecord(float p_fMin, float p_fMax, string p_Name, IValueHandler p_Handler)
			{
				fMin = p_fMin;
				fMax = p_fMax;
				name = p_Name;
				handler = p_Handler;
			}
		}
		
		/// <summary>
		/// Listener to know when the tweak panel appear and dissappear
		/// </summary>
		/// 
		public interface Listener
		{
			/// <summary>
			/// Called when the panel is opened from its icon; onHideTweak is called when it is
			/// closed.
			/// </summary>
			void onDisplayTweak();
			void onHideTweak();
		}
		
		public void Update()
		{
			
			// Loading runs once, on the first Update, after the Awake and Start of objects already
			// in the scene have had their chance to register parameters.
			if (_bFirstUpdate)
			{
				_bFirstUpdate = false;
				
				if ( TweakerSaveLoad.IsThereTweakSave() )
				{
					TweakerSaveLoad.LoadTweaks(_RecordList);
				}
			}
		}


		
	}
}
