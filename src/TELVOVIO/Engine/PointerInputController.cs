/*
 * Common base of the pointer managers (mouse, touch), one at a time through
 * Singleton<PointerInputController>. A manager reads its device each frame and reports presses,
 * releases and drags with the pointer id and its screen position, y counted from the top; the
 * reports go to the listeners of the matching event.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	public abstract class PointerInputController : Singleton<PointerInputController>
	{
		public delegate void PointerDelegate(int id, Vector2 position);

		public event PointerDelegate onPointerDown;
		public event PointerDelegate onPointerUp;
		public event PointerDelegate onPointerDrag;

		public abstract Vector2 getPointerPosition(int id);

		protected void _sendPointerDown(int id, Vector2 pos)
		{
			if (onPointerDown != null)
			{
				onPointerDown(id, pos);
			}
		}

		protected void _sendPointerUp(int id, Vector2 pos)
		{
			if (onPointerUp != null)
			{
				onPointerUp(id, pos);
			}
		}

		protected void _sendPointerDrag(int id, Vector2 pos)
		{
			if (onPointerDrag != null)
			{
				onPointerDrag(id, pos);
			}
		}
	}
}
