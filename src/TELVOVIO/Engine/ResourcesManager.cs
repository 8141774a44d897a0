/*
 * Looks up a path first among the manager's preset GameObjects by exact name match, and falls back
 * to Resources.Load when no manager exists or nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
[Manager]
public class ResourcesManager : Singleton<ResourcesManager> {

	public List<GameObject> resources = new List<GameObject>();	


	public static Object Load(string path)
	{
		if(Singleton<ResourcesManager>.Instance == null)
			return Resources.Load(path);

		foreach(GameObject res in Singleton<ResourcesManager>.Instance.resources)
		{
			if(res.name == path)
				return res;
		}
		return Resources.Load(path);
	}
}

}
