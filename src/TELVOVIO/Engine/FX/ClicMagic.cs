/*
 * On each left mouse press, spawns prefab at the pointer just beyond the camera's near plane and
 * scales it to 0.2. The camera defaults to one on the same GameObject, and nothing spawns without
 * a prefab or a camera.
 */
using UnityEngine;

namespace TELVOVIO.Engine.FX
{
	public class ClicMagic : MonoBehaviour 
	{
		public GameObject prefab;
		public Camera m_camera;
	    
        
        void Start()
		{
			if(m_camera == null)
				m_camera = gameObject.GetComponent<Camera>();
		}

		void AddLighningRing()
		{
			if(prefab == null || m_camera == null)
				return;


			
			Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_camera.nearClipPlane + 0.01f);
			
			pos = m_camera.ScreenToWorldPoint(pos);
			
			GameObject go = (GameObject) Instantiate(prefab, pos, Quaternion.identity);
			
			Transform t = go.GetComponent<Transform>();
			
			t.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		}

        void Update() 
		{		
			if (Input.GetMouseButtonDown (0)) 
			{
				AddLighningRing();
			}
        }
	}
}
