/*
 * Grid size in cells, cell spacing and fill-step parameters for the item grid settings asset.
 */
using System;
using UnityEngine;

[Serializable]
public class GridSettings : ScriptableObject
{
	public int Width = 9;
	public int Height = 9;
    public Vector2 CellSpacing = new Vector2(0.1f, 0.1f);
    public int StepsToFill = 10;
    public float StartFillPercentage = 0.5f;
}
