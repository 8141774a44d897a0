/*
 * Shows a picture from a URL on a UITexture widget, on a material's main texture, or both. Update
 * watches pictureUrl and, on a change, releases the old texture and tries three sources in order:
 * the in-memory TextureCache, a file stored by OfflineModeManager under domain, then a WWW
 * download. Downloads can be saved to the device and added to the memory cache. Successful loads
 * end in onLoadComplete, while a download error fires onLoadFailed. loadingPictureUrl records the
 * URL already handled, so each change starts one load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace TELVOVIO.Engine
{
	public class PictureLoader : BaseMonoBehaviour
	{
		public string pictureUrl;
		public Texture2D textureLoaded;
		public UITexture textureWidget;
		public Material material;
		
		public bool m_cacheData = true;
		public bool m_cacheDevice = true;
		public string domain= "YOUR_COTC_DOMAIN" ;
		

		[System.NonSerialized]
		string loadingPictureUrl = string.Empty;
		
		
		[HideInInspector] public List<EventDelegate> onLoadComplete = new List<EventDelegate>();
		[HideInInspector] public List<EventDelegate> onLoadFailed = new List<EventDelegate>();
		

		void OnDestroy()
		{
			// The release passes gameObject, the same owner given when the texture was requested
			// from the cache.
			if(textureLoaded)
			{
				TextureCache.ReleaseTexture(gameObject,textureLoaded);
				textureLoaded = null;
			}
		}
		
		
		void Update()
		{
			// An empty URL clears loadingPictureUrl, so setting a URL again later starts a fresh
			// load.
			if(pictureUrl.IsNullOrEmpty())
			{
				loadingPictureUrl = string.Empty;
				HideTexture();
			}
			else
			if(pictureUrl != loadingPictureUrl)
			{
				loadingPictureUrl = pictureUrl;
				if(textureLoaded)
				{
					TextureCache.ReleaseTexture(gameObject,textureLoaded);
					textureLoaded = null;
				}
				
				Texture2D cached_texture = TextureCache.RequestTextureFromCache(gameObject,pictureUrl);
				
				if(cached_texture != null)
				{
					textureLoaded = cached_texture;
					if(textureWidget != null)
					{
						SetTextureToWidget(cached_texture);
					}
					
					if(material != null)
					{
						material.SetTexture("_MainTex",cached_texture);
					}

					EventDelegate.Execute(onLoadComplete);
				}
				else if(this.m_cacheDevice && OfflineModeManager.PictureExists(domain,pictureUrl))
				{
					Texture2D cachedFile = OfflineModeManager.GetPictureFromFile(domain, pictureUrl).value as Texture2D;
					// A stored entry that does not yield a Texture2D falls back to downloading.
					if(cachedFile!=null)
						OnLoadComplete(cachedFile);
					else
						StartCoroutine(LoadPicture());
				}
				else
				{
					StartCoroutine(LoadPicture());
				}
			}
		}

		
		/// <summary>
		/// Clearing both URLs and disabling stops Update, so nothing loads until the component is
		/// re-enabled; the current texture is not released here.
		/// </summary>
		public void ResetLoader() {
			loadingPictureUrl = string.Empty;
			pictureUrl = string.Empty;
			enabled = false;
		}

		private void HideTexture()
		{
			if(textureWidget != null)
			{
				textureWidget.mainTexture = null;
				textureWidget.aspectRatio = textureWidget.width;
			}
			
			if(material != null)
			{
				material.SetTexture("_MainTex",null);
			}
			
			if(textureLoaded)
			{
				TextureCache.ReleaseTexture(gameObject,textureLoaded);
				textureLoaded = null;
			}			
			
		}
		
		
		IEnumerator LoadPicture()
		{
			WWW loader = new WWW(pictureUrl);
			
			yield return loader;
			
			if(loader!=null && loader.error != null)
			{
				EventDelegate.Execute (onLoadFailed);
				loader.Dispose();

			}
			else if(loadingPictureUrl == pictureUrl)
			{
				// LoadImageIntoTexture resizes this 1x1 texture to the downloaded image's size.
				Texture2D texture = new Texture2D(1,1);
				loader.LoadImageIntoTexture(texture);
				
				if(m_cacheDevice)
				{
					OfflineModeManager.SetPictureToFile(texture, pictureUrl, domain );// cache image for offline
				}
				
				OnLoadComplete(texture);
	
				loader.Dispose();
				loader = null;
			}
			else if(loader != null)
			{
				loader.Dispose();
			}
		}

		private void OnLoadComplete(Texture2D texture)
		{
			// HideTexture releases the texture held so far and clears both outputs before the new
			// one is applied.
			HideTexture();
			
			if(m_cacheData)
			{
				// The texture is requested back through the cache with gameObject as owner,
				// matching the cache-hit path in Update and the later release.
				TextureCache.AddToCache(pictureUrl,texture);
				texture = TextureCache.RequestTextureFromCache(gameObject,pictureUrl);
			}
			
			if(textureWidget != null)
			{
				SetTextureToWidget(texture);
			}
			
			
			if(material != null)
			{
				material.SetTexture("_MainTex",texture);
			}
			
			textureLoaded = texture;
			EventDelegate.Execute (onLoadComplete);
		}

		void SetTextureToWidget(Texture2D a_Texture)
		{
			if(textureWidget != null)
			{
				textureWidget.mainTexture = a_Texture;
				textureWidget.mainTexture.mipMapBias = -10;
				textureWidget.mainTexture.wrapMode = TextureWrapMode.Clamp;
				// Width over height, e.g. 512 by 256 gives 2; a zero height gives 1.
				textureWidget.aspectRatio = a_Texture.height!=0?(float)a_Texture.width/(float)a_Texture.height:1; // comment this line if you want to use default values of texture
			}			
		}
	}
}
