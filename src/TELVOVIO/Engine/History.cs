/*
 * Keeps back and forward navigation over the models shown by a ModelView. While enabled it listens
 * to OnSetModel, pushes each new model onto the back stack and clears the forward stack, so the
 * top of the back stack follows the current model. GoBack and GoForward move the top entry between
 * the two stacks and show the new top. When going back is not possible, the onBackExhausted
 * delegates run instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace TELVOVIO.Engine
{
	public class History : BaseMonoBehaviour
	{
		public delegate void OnBackDelegate(Model a_model);
		[HideInInspector] public List<EventDelegate> onBackExhausted = new List<EventDelegate>();
		public OnBackDelegate onBackDelegate;
		public ModelView modelView;
		public UIScrollView scrollView;

		[System.NonSerialized] Stack<Model> backStack;
		[System.NonSerialized] Stack<Model> forwardStack;
		
		
		public History() {
			backStack = new Stack<Model>();
			forwardStack = new Stack<Model>();
		}
		
		
		public void OnEnable() {
			if(modelView!=null) {
				modelView.OnSetModel += OnNewModelSetted;
			}	
			Reset();
		}
		
		public void OnDisable() {
			if(modelView!=null) {
				modelView.OnSetModel -= OnNewModelSetted;
			}		
		}						
		
		public void OnDestroy() {
			if(modelView!=null) {
				modelView.OnSetModel -= OnNewModelSetted;
			}			
		}						
		
		public void Reset()
		{
			backStack.Clear();
			forwardStack.Clear();
		}
		
		
		public bool CanGoBack()
		{
			// More than one entry is needed because the top is the model now shown, and going back
			// needs one beneath it.
			return modelView!=null && backStack.Count>1;
		}
		
		
		public bool CanGoForward()
		{
			return modelView!=null && forwardStack.Count>0;
		}
		
		
		[ContextMenu("Go Back")]
		public void GoBack()
		{
			if(CanGoBack())
			{
				forwardStack.Push(backStack.Pop());
				
				if(scrollView != null)
				{
					scrollView.ResetPosition();
				}
				
				if(onBackDelegate != null)
				{
					onBackDelegate(backStack.Peek());
				}
				else
				{
					// With no delegate the view is set directly; a delegate instead receives the
					// previous model and must show it itself.
					modelView.model = backStack.Peek();					
				}
			}
			else {
				foreach(EventDelegate e in onBackExhausted) {
					e.Execute();
				}
			}
		}
		
		
		[ContextMenu("Go Forward")]
		public void GoForward()
		{
			if(CanGoForward())
			{
				backStack.Push(forwardStack.Pop());
				modelView.model = backStack.Peek();	
				
				if(scrollView != null)
				{
					scrollView.ResetPosition();
				}
			}
		}
		
		
		private void OnNewModelSetted()
		{
			if(modelView!=null)
			{
				// Setting the model that is already on top, as GoBack and GoForward do, skips the
				// push, so the forward stack survives navigation.
				if(backStack.Count == 0 || modelView.model!=backStack.Peek())
				{
					backStack.Push(modelView.model);
					forwardStack.Clear();
				}
			}
		}
	}
}
