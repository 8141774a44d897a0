/*
 * Builds an NGUI avatar from prefabAvatar under this object and shows either a picture loaded from
 * a URL or a shared default texture. Init runs once in play mode and caches the child's
 * PictureLoader and loading indicator, and each public method calls it while the loader is still
 * null.
 */
using UnityEngine;
using System;
using TELVOVIO.Engine;

//NGUI AVATAR LOADING
[ExecuteInEditMode]
public class ProfileAvatar : BaseMonoBehaviour
{
	/// <summary>
	/// Shared by every instance and loaded from Resources on the first SetDefaultAvatar call.
	/// </summary>
	protected static Texture2D defaultAvatar = null;
	public Texture2D textureBorder = null;

	public GameObject prefabAvatar = null;
	public bool m_cacheDevice = true;
	
	// Is Default Texture
	public bool isDefault = false;
	
	protected PictureLoader pictureLoader = null;
	protected GameObject loading = null;
	
	void Update(){
		
	}
	
	void Awake()
	{
		Init(true);
	}

	void Init(bool useDefaultAvatar = false)
	{
		// Outside play mode Init returns before creating anything, so the getters return null
		// there.
		if (!Application.isPlaying)
			return;

		if(pictureLoader != null)
			return;

		// destroy children
		if(transform.childCount > 0){
			// Destroy only takes effect at the end of the frame, so childCount stays fixed and the
			// loop reaches every old child.
			for(int i=0; i < transform.childCount; i++){
				Destroy(transform.GetChild(i).gameObject);
			}
		}
		
		GameObject go = NGUITools.AddChild(this.gameObject, prefabAvatar);
		
		
		// WIDGET AJUSTEMENT
		UIWidget widget = go.GetComponent<UIWidget>();
		// Relative 0 and 1 with absolute 0 on all four sides make the new widget fill this
		// object's bounds.
		widget.leftAnchor.target = widget.rightAnchor.target = widget.topAnchor.target = widget.bottomAnchor.target = this.transform;
		widget.leftAnchor.relative = 0.0f;
		widget.leftAnchor.absolute = 0;
		widget.rightAnchor.relative = 1.0f;
		widget.rightAnchor.absolute = 0;
		widget.bottomAnchor.relative = 0.0f;
		widget.bottomAnchor.absolute = 0;
		widget.topAnchor.relative = 1.0f;
		widget.topAnchor.absolute = 0;
		
		this.pictureLoader = go.transform.Find("AvatarPic").GetComponent<PictureLoader>();
		this.pictureLoader.m_cacheDevice = m_cacheDevice;
		this.loading = go.transform.Find("AvatarLoading").gameObject;

		if(useDefaultAvatar)
			SetDefaultAvatar();
	}
	
	public PictureLoader GetPictureLoader()
	{
		if(pictureLoader == null)
			Init();
		
		return pictureLoader;
	}

	public GameObject GetLoading()
	{
		if(pictureLoader == null)
			Init();
		
		return loading;
	}
	
	public void SetAvatar(string _url)
	{
		if(pictureLoader == null)
			Init();
		
		// A URL equal to the current one is still applied while the default is showing, so a
		// failed URL can be retried.
		if(pictureLoader.pictureUrl == _url && !isDefault)
			return;
		
		ApplyAvatar(_url);
	}
	
	
	public void SetDefaultAvatar()
	{
		isDefault = true;
		
		if(pictureLoader == null)
			Init();

		pictureLoader.ResetLoader();
		if(defaultAvatar == null)
			defaultAvatar = Resources.Load("Avatars/avatar_empty_img") as Texture2D;
		
		pictureLoader.textureWidget.mainTexture = defaultAvatar;
		loading.SetActive(false);
	}
	
	void ApplyAvatar(string _url)
	{
		isDefault = false;
		pictureLoader.enabled = true;
		
		bool isActive = this.gameObject.activeSelf;
		// The object is forced active while the loader is set up, then returned to its prior
		// active state.
		this.gameObject.SetActive(true);

		try
		{
			// A completed load hides the loading object, and a failed load falls back to the
			// default texture.
			EventDelegate.Add(pictureLoader.onLoadComplete, new EventDelegate(delegate() {
				loading.SetActive(false);
			}));

			EventDelegate.Add(pictureLoader.onLoadFailed, new EventDelegate(delegate() {
				SetDefaultAvatar();
			}));
			
			pictureLoader.textureWidget.mainTexture = null;

			if(!string.IsNullOrEmpty(_url))
			{
				pictureLoader.pictureUrl = _url;
			} else {
				SetDefaultAvatar();
			}
			
			this.gameObject.SetActive(isActive);
		}
		catch(System.Exception)
		{
		}
	} 
}
