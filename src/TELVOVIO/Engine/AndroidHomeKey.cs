/*
 * On Android only, runs the assigned action in the frame the Home key goes down; elsewhere it does
 * nothing.
 */
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO.Engine
{
public class AndroidHomeKey : BaseMonoBehaviour
{
	public EventDelegate action;
	
	void Update() 
	{
		if(Application.platform == RuntimePlatform.Android && 
		   Input.GetKeyDown (KeyCode.Home) &&
		   action != null)
		{
			action.Execute();
		}
	}
}

}
