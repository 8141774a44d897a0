/*
 * Shows progress towards the current contest's goal on a bar, with a cursor placed at the filled
 * edge. It fetches the contest and then its progress, and sets the fraction reached, capped at
 * one. Errors from either request are ignored, and the bar keeps its previous value.
 */
using UnityEngine;
using TELVOVIO.Engine;
using TELVOVIO;

public class SocialProgressBar : MonoBehaviour {
	public UIWidget 	m_cursor;
	private float 		m_value;
	public GameObject 	m_labelComplete;
	public UIProgressBar 	ProgressBar;
	public void Start() {
		if(Singleton<AccountManager>.Instance != null) {
			Singleton<AccountManager>.Instance.CheckCurrentContest(()=> { 
				Singleton<AccountManager>.Instance.GetSocialDreamProgress(()=> { 
						// A goal of zero skips the update, which also avoids dividing by zero. The
						// value is capped, so 150 of a goal of 100 becomes 1 and shows the
						// complete label.
						if(Singleton<AccountManager>.Instance.currentContest.dreamGoal != 0) {
							SetValue(Mathf.Min(1, (float)Singleton<AccountManager>.Instance.currentContest.dreamValue / (float)Singleton<AccountManager>.Instance.currentContest.dreamGoal));
						}
				
							   },
				                     (string error)=> { });
			},
			                 (string error)=> { });
		}
	}

	public void Update() {
		// The cursor moves across 93% of the bar's width, centred on the foreground widget. With
		// width 400 the span is 372, so value 0 gives center - 186 and value 0.5 gives the center.
		m_cursor.transform.localPosition = new Vector3(ProgressBar.foregroundWidget.transform.localPosition.x - (ProgressBar.foregroundWidget.width *0.93f*0.5f) + (ProgressBar.foregroundWidget.width*0.93f)*m_value,m_cursor.transform.localPosition.y,m_cursor.transform.localPosition.z);
	}
	public void SetValue(float value) {
		m_value = value;
		ProgressBar.value = value;
		// Exact equality: the label appears only for a value of exactly 1, which the cap in Start
		// produces once the goal is reached.
		if(value == 1) {
			m_labelComplete.SetActive(true);
		}
		m_cursor.transform.localPosition = new Vector3(ProgressBar.foregroundWidget.transform.localPosition.x - (ProgressBar.foregroundWidget.width *0.93f*0.5f) + (ProgressBar.foregroundWidget.width*0.93f)*value,m_cursor.transform.localPosition.y,m_cursor.transform.localPosition.z);
	}
}
