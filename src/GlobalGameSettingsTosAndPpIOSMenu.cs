using UnityEngine;
using TELVOVIO.Engine;

public class GlobalGameSettingsTosAndPpIOSMenu : MonoBehaviour {

    [SerializeField]
    UILabel messageLabel;

    // Use this for initialization
    void Start () {
        // on IOS we have a global menu but each game must name itself
        // there so we must modify its content
        messageLabel.text = string.Format(LocalizationManager.Get("TermsOServicePrivacyPolicyTextIOS"), AccountManager.Instance.gameVersionParameters.productName);
    }
}
