/*
 * Toggles pause. OnClick, which is also registered with AndroidKeysManager, switches between
 * PauseGame and Resume while the game runs. Pausing sets Detective.GamePause and Timer.Paused,
 * shows the overlay, hides every grid item and opens PopupPause with Resume as its callback.
 * Resuming undoes each of those steps. Sending the app to the background pauses it too, unless it
 * is already paused.
 */
using UnityEngine;



public class PauseButton : MonoBehaviour {

    /// <summary>
    /// Chooses the branch the next click takes. Resume clears it, so closing the popup keeps the
    /// toggle in step.
    /// </summary>
    private bool isPush;
    private GameObject gameManager;
    UITexture overlay;

	// Use this for initialization
	void Start () 
    {
        isPush = false;
        overlay = GameObject.Find("Overlay").GetComponent<UITexture>();
        TELVOVIO.Engine.AndroidKeysManager.PushMethod(new TELVOVIO.SuccessDelegate(OnClick), false);
	}

    void OnDestroy()
    {
        // A delegate for the same method and target is passed, to remove the one pushed in Start.
        TELVOVIO.Engine.AndroidKeysManager.RemoveMethod(new TELVOVIO.SuccessDelegate(OnClick));
    }
	
    // Fonction du boutton pause
    public void OnClick()
    {
        if (!Detective.GameRunning)
            return;

        if (!isPush)
        {
            isPush = true;
            PauseGame();

        }
        else
        {
            isPush = false;
            Resume();
        }
        
    }

    public void PauseObjects()
    {
        Detective.GamePause = true;
        Timer.Paused = true;
        overlay.enabled = true;

        foreach (Item item in TELVOVIO.Engine.Singleton<Grid>.Instance.Items)
            item.gameObject.SetActive(false);
    }

    void PauseGame()
    {
        PauseObjects();
        TELVOVIO.Engine.PopupPause.Toggle(Resume);
    }

    public void OnClickAchatBooster()
    {

    }

    // Fonction du boutton resume
    public void Resume()
    {
        isPush = false;
        Detective.GamePause = false;
        Timer.Paused = false;
        overlay.enabled = false;

        foreach (Item item in TELVOVIO.Engine.Singleton<Grid>.Instance.Items)
            item.gameObject.SetActive(true);
    }

    public void OnApplicationPause(bool pStatus)
    {
        if (Detective.GamePause)
            return;
        if (pStatus)
            PauseGame();
    }
}
