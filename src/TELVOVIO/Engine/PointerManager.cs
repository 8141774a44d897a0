using UnityEngine;

namespace TELVOVIO.Engine
{
	/// <summary>
	/// Pointer manager. This class handle the different input methods to give a consistante value through a common interface PointerInputController.
	/// </summary>
	public class PointerManager : BaseMonoBehaviour
	{

		/// <summary>
		/// The handled pointer type modes.
		/// </summary>
		[System.Serializable]
		public enum EPointerType {
			mouse,
			touch,
			tuio,
			fingerGestures
		}
		public EPointerType pointerType = EPointerType.touch;
		public bool enforceMouseOnDesktop = true;
		public bool enforceTouchOnMobile = true;
				
		void Awake() {
			if(Singleton<PointerInputController>.Instance != null) {
				DestroyImmediate(this);
				// This single is a singleton, so no need to going further.
				return;
			}
						
			PointerInputController controller = null;

			#if  UNITY_IPHONE ||  UNITY_ANDROID || UNITY_BLACKBERRY || UNITY_WP8
			enforceTouchOnMobile = true;
			if(enforceTouchOnMobile && (pointerType == EPointerType.mouse)) {
				pointerType = EPointerType.touch;
			}
			#else
			if(enforceMouseOnDesktop && (pointerType == EPointerType.touch)) {
				pointerType = EPointerType.mouse;
			}
			#endif
			switch (pointerType) {
			case EPointerType.mouse:
				gameObject.AddComponent<MousePointerManager>();
				controller = gameObject.GetComponent<MousePointerManager>();
				break;
			case EPointerType.touch:
				gameObject.AddComponent<TouchPointerManager>();
				controller = gameObject.GetComponent<TouchPointerManager>();
				break;
			case EPointerType.tuio:
				break;
			case EPointerType.fingerGestures:
				break;
			default:
				break;
			}
		}
	}
}
