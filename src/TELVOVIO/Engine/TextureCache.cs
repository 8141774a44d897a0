/*
 * Keeps a process-wide list of downloaded textures keyed by picture URL, each with the objects
 * currently using it. Requesting a texture registers the caller, and releasing it unregisters the
 * caller. Adding past the recommended size destroys and drops every texture that no object uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine{
	public class TextureCache : BaseMonoBehaviour {
		public const int RECOMMENDED_CACHE_SIZE = 20;

		/// <summary>
		/// Static, so all instances share it; each URL appears at most once.
		/// </summary>
		public static List<TextureCacheData> m_cache = new List<TextureCacheData>();

		public class TextureCacheData {
			public string pictureUrl;
			public Texture2D texture;
			public List<GameObject> referencedBy;

			public TextureCacheData(string pPictureUrl,Texture2D pTexture) {
				pictureUrl = pPictureUrl;
				texture = pTexture;
				referencedBy = new List<GameObject>();
			}

		}

		/// <summary>
		/// A URL already present keeps its existing entry, and the new texture is not stored. Above
		/// 20 entries, every unreferenced texture except the one just added is destroyed: 21
		/// entries with 5 in use leaves 6.
		/// </summary>
		public static void AddToCache(string pPictureUrl,Texture2D pTexture) {
			bool alreadyInCache = false;
			for(int i=0;i<m_cache.Count;++i) {
				TextureCacheData textureCacheData = m_cache[i];
				if(textureCacheData.pictureUrl == pPictureUrl) {
					alreadyInCache = true;
				}
			}
			if(!alreadyInCache) {
				m_cache.Add(new TextureCacheData(pPictureUrl,pTexture));
				if(m_cache.Count>RECOMMENDED_CACHE_SIZE) {
					for(int i=0;i<m_cache.Count;++i) {
						TextureCacheData textureCacheData = m_cache[i];
						if(textureCacheData.referencedBy.IsNullOrEmpty() && textureCacheData.pictureUrl != pPictureUrl) {
							Destroy(textureCacheData.texture);
							textureCacheData.texture = null;
						}
					}
					m_cache.RemoveAll((TextureCacheData data) => { return data.texture == null; });
				}
			}
		}

		/// <summary>
		/// Adds the caller once, even if it asks several times, and returns null for an unknown URL
		/// without recording anything.
		/// </summary>
		public static Texture2D RequestTextureFromCache(GameObject pRequestedBy,string pPictureUrl) {
			TextureCacheData data = GetData(pPictureUrl);
			if(data!=null) {
				if(!data.referencedBy.Contains(pRequestedBy)) {
					data.referencedBy.Add(pRequestedBy);
				}
				return data.texture;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Unknown URLs or textures are ignored, and a caller that was never registered is simply
		/// not found in the list.
		/// </summary>
		public static void ReleaseTexture(GameObject pReleasedBy,string pPictureUrl) {
			ReleaseTexture(pReleasedBy,GetData(pPictureUrl));
		}

		public static void ReleaseTexture(GameObject pReleasedBy,Texture2D pTexture) {
			ReleaseTexture(pReleasedBy,GetData(pTexture));
		}

		static void ReleaseTexture(GameObject pReleasedBy,TextureCacheData pData) {
			if(pData != null) {
				pData.referencedBy.Remove(pReleasedBy);
			}
		}

		static TextureCacheData GetData(string pPictureUrl) {
			for(int i=0;i<m_cache.Count;++i) {
				if(m_cache[i].pictureUrl == pPictureUrl) {
					return m_cache[i];
				}
			}
			return null;
		}

		static TextureCacheData GetData(Texture2D pTexture) {
			for(int i=0;i<m_cache.Count;++i) {
				if(m_cache[i].texture == pTexture) {
					return m_cache[i];
				}
			}
			return null;
		}
	}
}
