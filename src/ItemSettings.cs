/*
 * Item prefabs to pick from, plus item size, collider scale factors and the rotation step applied
 * to placed items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemSettings : ScriptableObject
{
	public List<GameObject> AvailableItems = new List<GameObject>();
	public Vector2 Size = new Vector2(1, 1);
	public Vector2 ColliderScaleFactor = new Vector2(1, 1);
	public int RotationStep = 90;
}
