// Stand-in for the Unity engine's Camera: an orthographic view, looking along its forward axis, that
// maps screen points (pixels of Screen.width by Screen.height) to world points and back. Nothing is
// drawn. Camera.main is the first enabled camera tagged "MainCamera".
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_aspect = -1f;

		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in UnityHost.LiveObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera camera = go.GetComponent<Camera>();
						if (camera != null && camera.enabled)
							return camera;
					}
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		// The orthographic view's half width and half height map to 1.
		public Matrix4x4 projectionMatrix { get { return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f / (orthographicSize * aspect), 1f / orthographicSize, 1f)); } }
		public Matrix4x4 worldToCameraMatrix { get { return transform.worldToLocalMatrix; } }

		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; }
			set { m_aspect = value; }
		}

		// Nothing is drawn.
		public void Render() { }

		// z of a screen point is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
			float y = (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = (local.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width;
			float y = (local.y / (2f * orthographicSize) + 0.5f) * Screen.height;
			return new Vector3(x, y, local.z);
		}
	}
}
