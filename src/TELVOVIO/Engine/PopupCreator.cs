/*
 * Builds an NGUI popup from a JSON description. The constructor makes a dialog box, then applies
 * optional flags for the close and valid buttons, background and entry tween. It adds each entry
 * in "objects" as a remote picture, localized label or effect, and wires any "actions" to public
 * static methods found by reflection. Remote pictures are counted in loadingPictures, and each
 * completed or failed load lowers the count. The popup starts after 0.1 s when there are no
 * pictures, or when the last picture has finished. The prefab and font are loaded lazily into
 * static fields shared by all popups.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TELVOVIO.Engine;
using System.Reflection;
using LitJson;

namespace TELVOVIO.Engine
{
public class PopupCreator
{
	/// <summary>
	/// These values are compared with each object's "type"; any other type is skipped.
	/// </summary>
	public const string TYPE_UITextureWithPictureLoader = "UITextureWithPictureLoader";
	public const string TYPE_Effect = "Effect";
	public const string TYPE_UILabel = "UILabel";

	public class Action
	{
		public string className = "className";
		public string methodName = "methodName";
		public object[] args;

		/// <summary>
		/// Produces the same className, methodName and args shape that the constructor reads back;
		/// args is omitted when null.
		/// </summary>
		public JsonData toJsonData()
		{
			JsonData data = new JsonData();
			data["className"] = className;
			data["methodName"] = methodName;
			if(args != null)
			{
				data["args"] = new JsonData();
				foreach(object p in args)
				{
					data["args"].Add(p);
				}
			}
			return data;
		}
	}

	public class Animation
	{

	}

	public static GameObject prefabPopup;
	public static Font font;

	private PopUp popup;
	private JsonData data;
	/// <summary>
	/// Pending remote picture loads; UITextureWithPictureLoader increments it and
	/// DecreaseLoadingPictures decrements it.
	/// </summary>
	private int loadingPictures;

	public static PopUp Create (string json)
	{
		JsonData obj = JsonMapper.ToObject(json);
		return Create(obj);
	}

	public static PopUp Create (JsonData _data, bool fromEditor = false)
	{
		PopupCreator creator = new PopupCreator(_data, fromEditor);
		return creator.popup;
	}

	public PopupCreator (JsonData _data, bool fromEditor = false)
	{
		data = _data;

		// The flag is cleared before the dialog box is built; the popup is started later, by
		// SelfStart or StartPopup.
		PopUpTools.m_startImmediatly = false;

		if(prefabPopup == null)
		{
			prefabPopup = Resources.Load("PopupCreatorPrefab") as GameObject;
		}

		popup = PopUpTools.CreateDialogBox(string.Empty,
		                                   string.Empty,
		                                   null,
		                                   null,
		                                   null,
		                                   string.Empty,
		                                   true,
		                                   null
		                                   );

		// Puts the content container one depth step above the background.
		popup.m_container.GetComponent<UIWidget>().depth = popup.m_background.depth + 1;

		if(fromEditor)
		{
			// Editor previews are soft-clipped to a fixed 450 x 775 region.
			float sx = 450;
		    float sy = 775;
			
			UIPanel panel = popup.GetComponent<UIPanel>();
		    panel.clipping = UIDrawCall.Clipping.SoftClip;
		    panel.baseClipRegion = new Vector4(0, 0, sx, sy);
		    Bounds PositionConstrains = new Bounds(Vector3.zero, new Vector3(sx, sy));
		    panel.ConstrainTargetToBounds(panel.transform, ref PositionConstrains, true);

			popup.m_container.GetComponent<WidgetScreenOrientation>().rootPanel = panel;
			popup.m_container.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		}

		// Each of these flags must be a JSON boolean for the explicit cast to succeed.
		if(data.Keys.Contains("closeButton"))
		{
			popup.m_closeButton.SetActive((bool) data["closeButton"]);
		}
		if(data.Keys.Contains("validButton"))
		{
			bool validButton = (bool) data["validButton"];
			popup.m_validButton.SetActive(validButton);
			// on background click = close
			if(!validButton)
			{
				popup.m_container.transform.Find("Overlay").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => {
					popup.CloseButton();
				}));
			}
		}
		if(data.Keys.Contains("background"))
		{
			popup.m_backgroundTexture.SetActive((bool) data["background"]);
			popup.m_background.gameObject.SetActive((bool) data["background"]);
		}
		if(data.Keys.Contains("backgroundSprite"))
		{
			PopUpTools.SetBackgroundSprite(popup, (string) data["backgroundSprite"]);
		}
		if(data.Keys.Contains("backgroundUrl"))
		{
			PopUpTools.SetBackgroundTexture(popup, (string) data["backgroundUrl"]);
		}

		if(data.Keys.Contains("tweenEntreeType"))
		{
			// Enum.Parse needs an exact member name; an unknown name throws.
			popup.m_container.GetComponent<Tweener>().type = (Tweener.TweenerType) Enum.Parse(typeof(Tweener.TweenerType),data["tweenEntreeType"].ToString());
		}
		if(data.Keys.Contains("tweenEntreeDirection"))
		{
			popup.m_container.GetComponent<Tweener>().direction = (TweenManager.Direction) Enum.Parse(typeof(TweenManager.Direction), data["tweenEntreeDirection"].ToString());
		}

		if(data.Keys.Contains("objects"))
		{
			foreach(JsonData args in data["objects"])
			{
				string type = args["type"].ToString();
				GameObject gameObject = null;

				if(type == TYPE_UITextureWithPictureLoader)
				{
					// Passing this lets the picture loader report back and count toward
					// loadingPictures.
					gameObject = UITextureWithPictureLoader(args, popup.m_container, this);
				}
				else if(type == TYPE_UILabel)
				{
					gameObject = UILabel(args, popup.m_container);
				}
				else if(type == TYPE_Effect)
				{
					gameObject = Effect(args, popup.m_container);
				}

				if(gameObject != null && args.Keys.Contains("actions"))
				{
					JsonData actions = args["actions"];

					if(actions.Count > 0)
					{
						// A widget without a trigger gets a collider that resizes with it, so it
						// can receive clicks.
						UIEventTrigger eventTrigger = gameObject.GetComponent<UIEventTrigger>();
						if(eventTrigger == null)
						{
							eventTrigger = gameObject.AddComponent<UIEventTrigger>();
							gameObject.AddComponent<BoxCollider>();
							gameObject.GetComponent<UIWidget>().autoResizeBoxCollider  = true;			
						}

						foreach(JsonData action in actions)
						{
							// Type.GetType with a namespace-qualified name, such as
							// "TELVOVIO.Engine.PopupCreator" with methodName "OpenURL", resolves
							// to a type in this assembly. Types from other assemblies are
							// rejected.
							Type theType = Type.GetType((string) action["className"]);
							if(theType != null && theType.Assembly == typeof(PopupCreator).Assembly) {
								MethodInfo theMethod = theType.GetMethod((string) action["methodName"], BindingFlags.Public | BindingFlags.Static);
								if(theMethod != null) {
									ParameterInfo[] parameters = theMethod.GetParameters();
									JsonData actionArgs = action.Keys.Contains("args") ? action["args"] : null;

									List<object> methodArgs = new List<object>();
									// Each JSON arg is read as text and converted to the matching
									// parameter type, e.g. "3" to int 3 for an int parameter. The
									// conversion happens once, while the popup is being built.
									for (var i = 0; i < parameters.Length; ++i) {
										var p = parameters[i];
										string parameterData = actionArgs[i].ToString();
										methodArgs.Add(Convert.ChangeType(parameterData, p.ParameterType));
									}

									// Each iteration declares fresh locals, so each delegate keeps
									// its own method and arguments.
									eventTrigger.onClick.Add(new EventDelegate(() => {
										theMethod.Invoke(null, methodArgs.ToArray());
									}));
								}
							}
						}

						// ButtonTween is only added to objects that have at least one action.
						if(args.Keys.Contains("bounceOnClick"))
						{
							gameObject.AddComponent<ButtonTween>();
						}
					}
				}
			}
		}

		// starts popup when all pictures loaded
		if(loadingPictures <= 0)
		{
			// With no pictures to wait for, the popup starts itself shortly after creation.
			popup.Invoke("SelfStart", 0.1f);
      	}
      	else
      	{
			// Otherwise the container is hidden at once but kept active so the loaders can run;
			// DecreaseLoadingPictures starts the popup later.
			popup.m_container.GetComponent<Tweener>().deactivateOnHidden = false;
			popup.m_container.GetComponent<Tweener>().showOnEnable = false;
			popup.m_container.GetComponent<Tweener>().Hide(true);
			popup.m_container.SetActive(true);
		}
	}

	/// <summary>
	/// Returns null, and counts nothing, unless a non-empty pictureUrl and bounds are given. Data
	/// and device caching are turned off for the picture.
	/// </summary>
	public static GameObject UITextureWithPictureLoader (JsonData data, GameObject container, PopupCreator instance)
	{
		if(data == null)
			return null;

		if(!data.Keys.Contains("pictureUrl") || data["pictureUrl"] == null || string.IsNullOrEmpty(data["pictureUrl"].ToString()))
			return null;

		if(!data.Keys.Contains("bounds") || data["bounds"] == null)
			return null;

		GameObject o = NGUITools.AddChildNoPrefab(container, new GameObject());
		UITexture texture = o.AddComponent<UITexture>();
		PictureLoader loader = o.AddComponent<PictureLoader>();
		if(instance != null)
		{
			loader.onLoadComplete.Add(new EventDelegate(instance.OnLoadPictureComplete));
			loader.onLoadFailed.Add(new EventDelegate(instance.OnLoadPictureFailed));
		}
		loader.m_cacheData = false;
		loader.m_cacheDevice = false;
		o.name = "UITexture";

		SetBounds(data, container, o);

		if(data.Keys.Contains("color"))
		{
			texture.color = ToColor(data["color"]);
		}

		string url = data["pictureUrl"].ToString();
		loader.textureWidget = texture;
		loader.pictureUrl = url;

		if(instance != null)
		{
			instance.loadingPictures ++;
		}

		return o;
	}

	public void OnLoadPictureComplete()
	{
		DecreaseLoadingPictures();
	}
	
	public void OnLoadPictureFailed()
	{
		DecreaseLoadingPictures();
	}

	/// <summary>
	/// Failures count too, so a broken picture still lets the popup start once every load has
	/// finished.
	/// </summary>
	public void DecreaseLoadingPictures()
	{
		loadingPictures --;
		if(loadingPictures <= 0)
		{
			PopUpTools.StartPopup(popup);
		}
	}

	public static GameObject UILabel (JsonData data, GameObject container)
	{
		if(data == null)
			return null;
		
		if(!data.Keys.Contains("bounds") || data["bounds"] == null)
			return null;
		
		GameObject o = NGUITools.AddChildNoPrefab(container, new GameObject());
		UILabel label = o.AddComponent<UILabel>();
		o.name = TYPE_UILabel;
		
		SetBounds(data, container, o);

		// keyText is looked up in the remote localization and every '#' is removed, e.g. "#Hi#"
		// becomes "Hi".
		label.text = TELVOVIO.Engine.Singleton<TELVOVIO.Engine.LocalizationManager>.Instance.GetRemoteLocalization(data["keyText"].ToString()).Replace("#", "");
		
		// font is never null here, because SetBounds above loads it on first use.
		label.trueTypeFont = font;
		
		if(data.Keys.Contains("effect"))
		{
			label.effectStyle = (UILabel.Effect) Enum.Parse(typeof(UILabel.Effect),data["effect"].ToString());
			label.effectColor = ToColor(data["effectColor"]);
		}

		if(data.Keys.Contains("fontSize"))
		{
			label.fontSize = (int)data["fontSize"];
		}
		
		if(data.Keys.Contains("color"))
		{
			label.color = ToColor(data["color"]);
		}
		
		return o;
	}

	public static GameObject Effect(JsonData data, GameObject container)
	{
		if(data == null)
			return null;
		
		if(!data.Keys.Contains("bounds") || data["bounds"] == null)
			return null;

		if(!data.Keys.Contains("typeEffect") || data["typeEffect"] == null)
			return null;
		
		// The prefab comes from Resources under "Effects/" plus typeEffect. The color tints a
		// UISprite and/or a ParticleSystem, whichever the prefab has.
		GameObject o = Resources.Load("Effects/" + data["typeEffect"].ToString()) as GameObject;
		o = NGUITools.AddChild(container, o);
		o.name = data["typeEffect"].ToString();
		
		SetBounds(data, container, o);

		if(data.Keys.Contains("color"))
		{
			if(o.GetComponent<UISprite>() != null)
			{
				o.GetComponent<UISprite>().color = ToColor(data["color"]);
			}
			if(o.GetComponent<ParticleSystem>() != null)
			{
				o.GetComponent<ParticleSystem>().startColor = ToColor(data["color"]);
			}
		}
		
		return o;
	}


	/// <summary>
	/// Anchors all four sides of the widget to the container, using the relative values from
	/// "bounds". Any missing side, or a missing rotation, defaults to 0. Example: left 0.1, right
	/// 0.9, bottom 0.2, top 0.8 span the middle of the container. Rotation is in degrees about the
	/// z axis. Depth is the container's depth plus "depth", or plus 1 when "depth" is absent.
	/// </summary>
	static void SetBounds(JsonData data, GameObject container, GameObject o)
	{
		UIWidget widget = o.GetComponent<UIWidget>();
		
		float left = data["bounds"].Keys.Contains("left") && data["bounds"]["left"] != null ? float.Parse(data["bounds"]["left"].ToString()) : 0;
		float right = data["bounds"].Keys.Contains("right") && data["bounds"]["right"] != null ? float.Parse(data["bounds"]["right"].ToString()) : 0;
		float top = data["bounds"].Keys.Contains("top") && data["bounds"]["top"] != null ? float.Parse(data["bounds"]["top"].ToString()) : 0;
		float bottom = data["bounds"].Keys.Contains("bottom") && data["bounds"]["bottom"] != null ? float.Parse(data["bounds"]["bottom"].ToString()) : 0;
		float rotation = data["bounds"].Keys.Contains("rotation") && data["bounds"]["rotation"] != null ? float.Parse(data["bounds"]["rotation"].ToString()) : 0;

		o.transform.localRotation = Quaternion.AngleAxis(rotation, Vector3.forward);

		widget.leftAnchor.target = widget.rightAnchor.target = widget.bottomAnchor.target = widget.topAnchor.target = container.transform;
		
		widget.leftAnchor.relative = left;
		widget.topAnchor.relative = top;
		widget.rightAnchor.relative = right;
		widget.bottomAnchor.relative = bottom;


		if(data["bounds"].Keys.Contains("depth"))
		{
			widget.depth = container.GetComponent<UIWidget>().depth  + (int)data["bounds"]["depth"];
		}
		else
		{
			widget.depth = container.GetComponent<UIWidget>().depth + 1;
		}
		
		if(data["bounds"].Keys.Contains("pivot") && data["bounds"]["pivot"] != null)
		{
			widget.pivot = (UIWidget.Pivot) Enum.Parse(typeof(UIWidget.Pivot),data["bounds"]["pivot"].ToString());
		}

		if(font == null)
		{
			font = Resources.Load("Fonts/Leelawadee Bold") as Font;
		}
	}

	/// <summary>
	/// Expects at least four numbers, read as r, g, b, a, e.g. [1,0,0,1] for red. A null or shorter
	/// array gives white, and any extra entries are ignored.
	/// </summary>
	static Color ToColor(JsonData data)
	{
		if(data == null || data.Count < 4)
			return Color.white;

		return new Color(float.Parse(data[0].ToString()), float.Parse(data[1].ToString()), float.Parse(data[2].ToString()), float.Parse(data[3].ToString()));
	}

	/// <summary>
	/// Public static methods here can be named as popup click actions.
	/// </summary>
	public static void OpenDjinnhouse()
	{
		AppDetector.LaunchOrProposeInstallDjinnHouse();
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
}
