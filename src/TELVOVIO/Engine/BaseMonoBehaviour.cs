/*
 * Base component that hides Unity's transform and gameObject with lazily cached references, and
 * adds world-space position and rotation shortcuts that go through the cached transform.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class BaseMonoBehaviour : MonoBehaviour
	{
	
		new protected Transform m_transform;
		new protected GameObject m_gameObject;

		new public Transform transform
		{
			get
			{
				// Looked up only on first access; later reads return the stored reference.
				if (m_transform == null)
				{
					m_transform = GetComponent<Transform>();
				}
				return m_transform;
			}
		}

		new public GameObject gameObject
		{
			get
			{
				if (m_gameObject == null)
				{
					m_gameObject = base.gameObject;
				}
				return m_gameObject;
			}
		}

		public Vector3 position
		{
			get
			{
				return this.transform.position;
			}
			set
			{
				this.transform.position = value;
			}
		}

		public Quaternion rotation
		{
			get
			{
				return this.transform.rotation;
			}
			set
			{
				this.transform.rotation = value;
			}
		}
	}
}
