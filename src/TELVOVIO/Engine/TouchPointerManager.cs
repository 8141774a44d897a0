using UnityEngine;

namespace TELVOVIO.Engine
{
	/// <summary>
	/// Touch pointer manager, for use preferentialy on a handheld computer like a iPhone, iPad or smartphone.
	/// </summary>
	public class TouchPointerManager : PointerInputController
	{
				
		void Start() {
			_reset();
		}
		
		void Update() {
			int nbTouch = Input.touchCount;
			for(int i=0; i<nbTouch; i++) {
				Touch touch = Input.GetTouch(i);
				int id = touch.fingerId;
				Vector2 pos = touch.position;
				pos.y = Screen.height - pos.y - 1;

				switch(touch.phase) {
				case TouchPhase.Began:
					_sendPointerDown(id, pos);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					_sendPointerUp(id, pos);
					break;
				case TouchPhase.Moved:
					_sendPointerDrag(id, pos); // just in case
					break;
				}
			}
		}
		
		public override Vector2 getPointerPosition(int id) 
		{
			for(int i=0; i<Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.fingerId == id) {
					Vector2 pos = touch.position;
					pos.y = Screen.height - pos.y - 1;
					return pos;
				}
			}
			return Vector2.zero;
		}
		
		private void _reset() {
		}
	}

}
