using UnityEngine;
using TELVOVIO.Engine;

[ExecuteInEditMode]
public class Billboard : BaseMonoBehaviour
{
    public Camera        m_camera;

    private Transform    m_billboardCameraTransform;

    public Vector3       offestRotation = Vector3.zero;

    // Use this for initialization
	public void Start ()
    {
        m_billboardCameraTransform = m_camera == null? Camera.main.transform : m_camera.transform;
    }

    // Update is called once per frame
	public void Update () 
    {
        transform.LookAt(transform.position + m_billboardCameraTransform.forward, Vector3.up);

        // Add custom offest
        transform.rotation *= Quaternion.Euler(offestRotation);
    }
}
