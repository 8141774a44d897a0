/*
 * Runs every onClick delegate when OnClick is called, but only while this component is enabled;
 * subclasses may override it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
public class Button3D : BaseMonoBehaviour
{
	[HideInInspector]
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

}
