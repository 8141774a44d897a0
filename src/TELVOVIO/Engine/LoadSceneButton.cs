/*
 * On click, loads the named scene directly, or asynchronously through a spawned transition object
 * that receives the load operation when a transition prefab is set.
 */
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO.Engine
{
public class LoadSceneButton : BaseMonoBehaviour
{
	public string sceneName;
	public GameObject transitionPrefab;

	public void OnClick()
	{
		if(transitionPrefab != null)
		{
			GameObject sceneTransitionObject = GameObject.Instantiate(transitionPrefab) as GameObject;
			SceneTransition transition = sceneTransitionObject.GetComponent<SceneTransition>();
			transition.Operation = SceneLoader.LoadSceneAsync(sceneName);
		}
		else
		{
			SceneLoader.LoadScene(sceneName);
		}
	}

}

}
