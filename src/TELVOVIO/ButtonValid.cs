/*
 * A component that also runs in edit mode, with empty OnEnable and Update bodies.
 */
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO
{

	[ExecuteInEditMode]
	public class ButtonValid : BaseMonoBehaviour
	{
		private static ButtonValidParameters buttonParameters = null;
		
		void OnEnable()
		{
		}
		
		void Update()
		{
		}
	}
}
