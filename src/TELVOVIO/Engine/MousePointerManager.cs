/*
 * Turns the left mouse button into pointer 0 for PointerInputController, sending down and up on
 * each change of button state and drag on each move while held. Positions are flipped so y runs
 * down from the top of the screen.
 */
using TELVOVIO.Engine;
using UnityEngine;

namespace TELVOVIO.Engine
{
	/// <summary>
	/// Mouse pointer manager, for use preferentialy on a desktop computer.
	/// </summary>
	[Manager]
	public class MousePointerManager : PointerInputController
	{
		private bool _isPressed = false;
		private Vector2 _curPos;
				
		void Start() {
			_reset();
		}
		
		void Update() {
			Vector2 pos = Input.mousePosition;
			// Example: with a 1080-pixel screen, mouse y 0 (bottom) becomes 1079 and y 1079
			// becomes 0.
			pos.y = Screen.height - pos.y - 1;

			bool isPressed = Input.GetMouseButton(0);

			if(isPressed != _isPressed) {
				if(isPressed) {
					_sendPointerDown(0, pos);
				}
				else {
					_sendPointerUp(0, pos);
				}
				_isPressed = isPressed;
				_curPos = pos;
			}
			else if(isPressed && (pos != _curPos)) {
				_sendPointerDrag(0, pos);
				_curPos = pos;
			}
		}
		
		public override Vector2 getPointerPosition(int id) 
		{
			// The id is ignored; only one pointer exists here.
			return _curPos;
		}
		
		private void _reset() {
			_isPressed = false;
			_curPos = Input.mousePosition;
			_curPos.y = Screen.height - _curPos.y - 1;
		}
	}

}
