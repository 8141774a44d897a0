/*
 * Plays the end-of-game animation. Start subscribes GameOver to Detective.OnGameOver. GameOver
 * unsubscribes, enables the Animator, activates every child, shows the overlay at 0.7 alpha and
 * schedules HideAnim. HideAnim stops the animator, hides the overlay and starts a TweenAlpha whose
 * finish event calls DeactivateMe.
 */
using UnityEngine;


public class EndAnimScript : MonoBehaviour {

    private EventDelegate onFinishEvent;
	Animator m_animator;
    UITexture overlay;

	// Use this for initialization
	void Start () {
		
		
        Detective.OnGameOver += GameOver;
        onFinishEvent = new EventDelegate();
        onFinishEvent.Set(this, "DeactivateMe");
		m_animator = GetComponent<Animator>();
        overlay = GameObject.Find("Overlay").GetComponent<UITexture>();
	}

	public void GameOver()
	{
		if(m_animator == null)
		    return;
        Detective.OnGameOver -= GameOver;
		m_animator.enabled = true;

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);            
            child.gameObject.SetActive(true);
        }

        if (overlay != null)
        {
            overlay.alpha = 0.7f;
            overlay.enabled = true;
        }

        // HideAnim fires half a second before WaitBeforeScoreAnim. A value of 0.3 gives -0.2,
        // which is clamped to 0, so HideAnim runs at once.
        float t = Settings.Get().Detective.WaitBeforeScoreAnim - 0.5f;

        Invoke("HideAnim", t > 0 ? t : 0);
	}


	public void HideAnim()
	{
        if (m_animator == null)
            return;
        m_animator.enabled = false;

		TweenAlpha tween = GetComponent<TweenAlpha>();
        if (tween == null)
            return;
        tween.enabled = true;
        overlay.enabled = false;
		tween.SetOnFinished(onFinishEvent);
	}

	public void DeactivateMe()
	{
        gameObject.SetActive(false);
	}
}
