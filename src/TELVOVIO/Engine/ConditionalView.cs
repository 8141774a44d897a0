/*
 * Each frame shows targetView when a ModelView on the same object holds a model and hides it
 * otherwise; reverse swaps the two outcomes.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
	public class ConditionalView : BaseMonoBehaviour
	{
		public GameObject targetView;
		public bool reverse;
		
		[System.NonSerialized] ModelView modelView;


		private void Start()
		{
			modelView = GetComponent<ModelView>();
		}
		
		
		void Update()
		{
			bool showView = modelView!=null && modelView.model != null;
			if(reverse)
				showView = !showView;
			
			if(!showView)
				Tweener.ForceHide(targetView);
			else
				Tweener.ForceShow(targetView);
		}
	}
}
