/*
 * On screens with aspect 1.5 or more, resizes the attached UITexture to a square whose side is the
 * root's active height minus offsetGrid twice; e.g. 640 and 15 give 610.
 */
using UnityEngine;

public class GridResize : MonoBehaviour
{
    private UITexture gridTexture;
    private Settings itemSettings;
    public int offsetGrid = 15;
    // Use this for initialization
    void Start()
    {
        gridTexture = GetComponent<UITexture>();

        UIRoot root = NGUITools.FindInParents<UIRoot>(gridTexture.transform);
        if (Camera.main.aspect >= 1.5)
        {
            int size = root.activeHeight - 2 * offsetGrid;
            gridTexture.SetDimensions(size, size);
        }
    }

    void Update()
    {
    }
}
