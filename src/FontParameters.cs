/*
 * Loads the FontParameters asset from Resources on the first Get call and keeps it in a static
 * cache.
 */
using UnityEngine;	

public class FontParameters : TELVOVIO.Engine.BaseScriptableObject
{
    public Font defaultFont;

	private static FontParameters _params = null;

	public static FontParameters Get ()
	{		
		if (_params == null)
		{
			_params = Resources.Load ("FontParameters") as FontParameters;
		}
		return _params;
	}
}
