/*
 * ScriptableObject asset gathering build-time settings: game version and cloud parameters, scene
 * list, default orientation, a mobile log switch, and per-platform iOS, Android and Facebook
 * settings held in nested serializable classes. The static current field is a single shared
 * reference to a definition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TELVOVIO.Engine;

namespace TELVOVIO{
    public class BuildDefinition : ScriptableObject 
    {
        public static BuildDefinition current;
            
        public GameVersionParameters gameVersionParameters;
        public CloudBuilderParameters cloudBuilderParameters;

        public List<SceneDefinition> scenes = new List<SceneDefinition>();
        public bool disableLogsOnMobile;

        public GameOrientation DefaultOrientation;
        
        public IosSettings           Ios;
        public AndroidSettings       Android;
        /// <summary>
        /// Serialized but hidden from the default inspector.
        /// </summary>
        [SerializeField, HideInInspector] public FacebookSettings      Facebook;
        
        [Serializable]
        public class IosSettings
        {   
            /// <summary>
            /// Icon textures are hidden from the default inspector but still serialized.
            /// </summary>
            [HideInInspector]
            public Texture2D DefaultIcon;
            [HideInInspector]
            public Texture2D[] ScaledIcons;
            /// <summary>
            /// iOS build number.
            /// </summary>
            public int Build;
        }
        
        [Serializable]
        public class AndroidSettings
        {
            [HideInInspector]
            public Texture2D DefaultIcon;
            [HideInInspector]
            public Texture2D[] ScaledIcons;

            /// <summary>
            /// Android version code for the bundle.
            /// </summary>
            public int BundleVersionCode;

            /// <summary>
            /// Signing keystore and alias credentials stored in the asset.
            /// </summary>
            public string KeystoreName;
            public string KeystorePass;
            public string KeyaliasName;
            public string KeyaliasPass;
        }
        
        [Serializable]
        public class FacebookSettings
        {
            public string        AppId;
            public string        AppName;
            [SerializeField]
            public FacebookAndroidSettings Android;
            [SerializeField]
            public FacebookiOSSettings     iOS;

            /// <summary>
            /// Example: null, empty and "0" all give false; "123" gives true.
            /// </summary>
            public bool      IsValidAppId { get { return AppId != null && AppId.Length > 0 && !AppId.Equals("0"); } }
        }
        
        [Serializable]
        public class FacebookAndroidSettings
        {
            public string Package;
            public string Class;
            public string KeyHash;
        }
        
        [Serializable]
        public class FacebookiOSSettings
        {
            public string URLScheme;
        }
		
    }

	[Serializable]
	public class SceneDefinition
	{
		
	}
}
