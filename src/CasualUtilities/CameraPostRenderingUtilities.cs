/*
 * After the camera on this object renders, raises OnCameraRendered and then renders each listed
 * camera by hand. Awake can disable those cameras so they render only through these manual calls,
 * in list order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CasualUtilities
{
	public class CameraPostRenderingUtilities : MonoBehaviour 
	{
		public List<Camera> m_cameraToPostRender;
		public bool m_disableCamerasToPostRender = true;
		
		public delegate void OnCameraRenderedHandler();
		public event OnCameraRenderedHandler OnCameraRendered;

		void Awake ()
		{
			if(m_disableCamerasToPostRender == true)
			{
				foreach(Camera cam in m_cameraToPostRender){cam.enabled = false;}
			}
		}

		void OnPostRender ()
		{
			if(OnCameraRendered != null){OnCameraRendered();}

			foreach(Camera cam in m_cameraToPostRender){cam.Render();}
		}
	}
}
