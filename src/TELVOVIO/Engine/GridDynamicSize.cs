/*
 * Keeps a grid's cell size equal to a sample item widget and repositions the grid only when the
 * width or height actually changed. After each reposition, the grid's panel clipping is shifted by
 * one item width.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
[ExecuteInEditMode]
[RequireComponent(typeof(UIGrid))]
public class GridDynamicSize : BaseMonoBehaviour
{
    private UIGrid m_grid;

	public UIWidget m_item;

    // Use this for initialization
    void Start()
    {
        m_grid = GetComponent<UIGrid>();

        m_grid.onReposition += UpdateGridOffset;
    }

	
    // Update is called once per frame
    void Update()
    {
		if(m_item == null)
			return;
		
		bool needReposit = false;
		
		if(m_grid.cellWidth != m_item.width)
		{
			m_grid.cellWidth = m_item.width;
			needReposit = true;
		}
	
		if(m_grid.cellHeight != m_item.height)
		{
			m_grid.cellHeight = m_item.height;
			needReposit = true;
		}
	
		if(needReposit)
			m_grid.Reposition();

    }

    public void UpdateGridOffset()
    {
        UIPanel panel = m_grid.GetComponent<UIPanel>();
        if (panel == null || m_item == null)
            return;
        // With an item 200 wide, clipOffset becomes (200, 0) and the grid moves to x = -200,
        // keeping its y and z.
        panel.clipOffset = new Vector2(m_item.width, 0);
        m_grid.transform.localPosition = new Vector3(-panel.clipOffset.x, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);
    }
}

}
