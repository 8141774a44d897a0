using UnityEngine;

namespace TELVOVIO.Engine
{
public class ForceDepth : BaseMonoBehaviour 
{
	public UIWidget m_targetDepth;
	public int m_offset;
	
	private UIWidget m_widget;

	// Use this for initialization
	private void Start () 
	{
		m_widget = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(m_targetDepth != null && m_widget != null && 
		   m_targetDepth != m_widget && 
		   m_widget.depth != m_targetDepth.depth + m_offset)
			m_widget.depth = m_targetDepth.depth + m_offset;
	}
}

}
