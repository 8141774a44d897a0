/*
 * On Start, hands the assigned LocalModel to the ModelView on the same object.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
	public class LocalModelLoader : BaseMonoBehaviour
	{
		public LocalModel model;
		
		void Start()
		{
			GetComponent<ModelView>().model = model;
		}
	}
}
