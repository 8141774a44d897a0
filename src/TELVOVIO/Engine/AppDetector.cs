using UnityEngine;

namespace TELVOVIO.Engine
{
    public class AppDetector
    {
        public static string GetInstallURL(string id)
        {
            return string.Format("market://details?id={0}", id);
        }

        public static string GetReviewURL(string id)
        {
            return string.Format("market://details?id={0}", id);
        }

        public static void LaunchOrProposeInstall(string appIdentifier, string installURL)
        {
            if (AppDetectorPlugin.IsApplicationInstalled(appIdentifier))
            {
                AppDetectorPlugin.LaunchApplication(appIdentifier);
            }
            else
            {
                Install(appIdentifier, installURL);
            }
        }
        
        public static void LaunchOrProposeInstallBothPlatform(string appIdentifier, string installURLAndroid, string installURLIOS)
        {
            if (AppDetectorPlugin.IsApplicationInstalled(appIdentifier))
            {
                AppDetectorPlugin.LaunchApplication(appIdentifier);
            }
            else
            {
                // Only the iOS player gets the iOS URL; every other platform, the editor included,
                // gets the Android one.
                Install(appIdentifier, Application.platform == RuntimePlatform.IPhonePlayer ? installURLIOS : installURLAndroid);
            }
        }

        public static void Install(string appIdentifier, string installURL)
        {
            AppDetectorPlugin.ProposeInstallation(appIdentifier, installURL);
        }
        
        public static void LaunchOrProposeInstallDjinnHouse()
        {
            // The same package identifier is used for the installed check and to build the store
            // link.
            LaunchOrProposeInstall("com.ralverex.djinnhouse", GetInstallURL("com.ralverex.djinnhouse"));
        }
    }
}
