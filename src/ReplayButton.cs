/*
 * Replay loads the scene named ShopScene.
 */
using UnityEngine;

public class ReplayButton : MonoBehaviour {

	public void Replay()
	{
        Application.LoadLevel("ShopScene");
	}
}
