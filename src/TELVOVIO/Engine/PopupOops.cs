/*
 * Sets the text of an error popup's toggle label to a localized show or hide string, depending on
 * the toggle's state.
 */
namespace TELVOVIO.Engine
{
    public class PopupOops : BaseMonoBehaviour
    {
        /*****************************************************************************
         * PUBLIC MEMBERS
         * ***************************************************************************/       
        public LocalizationKeys localizationKeys = new LocalizationKeys();

        /*****************************************************************************
         * PUBLIC METHODS
         * ***************************************************************************/   
        public void UpdateToggleLabel(UIToggle pToggle)
        {
            // Reads the UILabel on the toggle's own object, so the toggle and its label must share
            // one GameObject. A checked toggle shows the show text and an unchecked one shows the
            // hide text.
            pToggle.GetComponent<UILabel>().text = LocalizationManager.Get(pToggle.value ? localizationKeys.PopupErrorToggleShow : localizationKeys.PopupErrorToggleHide);
        }

        /*****************************************************************************
         * LOCALIZATION KEYS CLASS
         * ***************************************************************************/
        [System.Serializable]
        public class LocalizationKeys
        {
            /// <summary>
            /// The defaults equal the key names, and since the class is serializable the keys can
            /// be changed per instance in the inspector.
            /// </summary>
            [LocalizationKey]
            public string PopupErrorToggleShow = "PopupErrorToggleShow";

            [LocalizationKey]
            public string PopupErrorToggleHide = "PopupErrorToggleHide";
        }
    }
}
