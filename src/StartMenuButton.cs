/*
 * Start-menu button that hides its sprite and fades it in over half a second, starting 8.5 seconds
 * after Start. StartGameScene loads gameScene.
 */
using UnityEngine;

public class StartMenuButton : MonoBehaviour {

    void Start()
    {
	    // at the beginning, we set sprite transparency to 0
        UISprite sprite = GetComponent<UISprite>();
        if (sprite)
        {
            sprite.alpha = 0;
        }
		//starting to fade up 8.5 seconds after start of the scene
		float duration = 8.5f;
		Invoke("FadeIn", duration);
	}

	public void StartGameScene()
	{
		Application.LoadLevel("gameScene");
	}

	public void FadeIn()
    {
        // Each call adds another TweenAlpha component.
        TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
        tween.from = 0;
        tween.to = 1;
        tween.duration = .5f;
        tween.method = UITweener.Method.EaseIn;
    }

}
