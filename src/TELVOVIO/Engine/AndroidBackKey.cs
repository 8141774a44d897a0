/*
 * On Android only, runs the assigned action in the frame the Escape key, which Unity reports for
 * the back button, goes down.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
public class AndroidBackKey : BaseMonoBehaviour
{
	public EventDelegate action;
	
	void Update() 
	{
		if(Application.platform == RuntimePlatform.Android && 
		   Input.GetKeyDown (KeyCode.Escape) &&
		   action != null)
		{
			action.Execute();
		}
	}
}

}
