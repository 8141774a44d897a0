using UnityEngine;
using System;


namespace TELVOVIO.Engine
{
	public class TypedView : BaseMonoBehaviour
	{
		public ModelView modelView;
		
		[EnumSubType(typeof(Model))]
		public string expectedTypeName;
		public GameObject targetView;
		
		[System.NonSerialized] Type expectedType;
		
		public bool reverse;
		
		void Update()
		{
			if(Application.isPlaying)
			{
				Model model = modelView!=null?modelView.model:null;
				
				if(targetView != null)
				{
					UpdateExpectedType();
					
					//if there is no expected type, but we set reverse, we have to hide.
					if(expectedType == null)
					{
						if(reverse == false)
						{
							Tweener.ForceShow(targetView);
						}
						else
						{
							Tweener.ForceHide(targetView);
						}	
					}
					else
					//if we dont have any model
					if(model == null)
					{
						//hide if only we dont set reverse
						if(reverse == false)
						{
							Tweener.ForceHide(targetView);
						}
						else
						{
							Tweener.ForceShow(targetView);
						}						
					}
					else
					{
						Type model_used = model.GetType();
						bool showView = model_used == expectedType || model_used.IsSubclassOf(expectedType);
												
						if(reverse == true)
						{
							showView = !showView;
						}

						if(!showView)//if model used is different to the expected model type and we not use reverse, hide
						{
							Tweener.ForceHide(targetView);					
						}
						else//show
						{
							Tweener.ForceShow(targetView);					
						}
					}
				}
			}
		}
		
		
		private void UpdateExpectedType()
		{
			if(string.IsNullOrEmpty(expectedTypeName))
			{
				expectedType = null;
			}
			else
			if(expectedType==null || expectedType.FullName!=expectedTypeName)
			{
				expectedType = Type.GetType(expectedTypeName);
			}
		}
	}
}
