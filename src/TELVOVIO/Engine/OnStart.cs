/*
 * On Awake, sets the object's active state to m_active unless a Tweener on it is in a non-Hidden
 * state.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class OnStart : BaseMonoBehaviour {
		public bool m_active = false;

		void Awake() {
			Tweener tweener = GetComponent<Tweener>();
			if(tweener != null
			&& tweener.state != Tweener.State.Hidden) {
				return;
			}
			gameObject.SetActive(m_active);
		}
	}
}
