/*
 * Round length in seconds, the remaining-seconds warning threshold, and the normal and warning
 * label colors.
 */
using UnityEngine;
using System;

[Serializable]
public class TimerSettings : ScriptableObject
{
	public int Duration = 90;
	public int WarningTreshold = 5;
	public Color32 WarningColor = new Color32(255, 0, 0, 255);
	public Color32 NormalColor = new Color32(88, 55, 35, 255);
}
