/*
 * On Android only, runs the assigned action in the frame the Menu key goes down; with no action
 * set, nothing happens.
 */
using UnityEngine;
using TELVOVIO.Engine;
namespace TELVOVIO.Engine
{
public class AndroidMenuKey : BaseMonoBehaviour
{
	public EventDelegate action;
	
	void Update() 
	{
		if(Application.platform == RuntimePlatform.Android && 
		   Input.GetKeyDown (KeyCode.Menu) &&
		   action != null)
		{
			action.Execute();
		}
	}
}

}
