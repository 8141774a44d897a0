/*
 * When the pop-up starts, it asks AccountManager for the current contest. Once that arrives, it
 * copies the contest's title, description and media URL into a new Dream and hands it to the model
 * view. At that point it also shows the title and description labels and hides the loading label.
 * Nothing happens if no AccountManager exists, and no error callback is given.
 */
using UnityEngine;
using TELVOVIO.Engine;
using TELVOVIO;

public class SocialPopUp : MonoBehaviour {
	public 		ModelView 	m_socialDream;

	public 		GameObject 	m_loadingLabel;
	public 		GameObject 	m_titleLabel;
	public 		GameObject 	m_descriptionLabel;

	public 		UIPanel 	m_dreamBorderMask;
	public 		UIPanel 	m_dreamBorderPanel;

	void Start () {
		if(Singleton<AccountManager>.Instance != null) {
			Dream socialDream = new Dream();
			Singleton<AccountManager>.Instance.CheckCurrentContest(()=> { 
				socialDream.titleLocalization = (string) Singleton<AccountManager>.Instance.currentContest.titleLocalization;
				socialDream.descriptionLocalization = (string) Singleton<AccountManager>.Instance.currentContest.descriptionLocalization;
				m_titleLabel.SetActive(true);

				m_descriptionLabel.SetActive(true);
				m_loadingLabel.SetActive(false);
				socialDream.mediaURL = (string) Singleton<AccountManager>.Instance.currentContest.mediaURL;
				m_socialDream.SetModel(socialDream);
			}, null);
		}
	}

}
