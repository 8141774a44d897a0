/*
 * Two orientations whose values equal Unity's ScreenOrientation values, so a cast between them
 * keeps its meaning.
 */
using UnityEngine;

public enum ScreenOrientationRotated
{
    Portrait = ScreenOrientation.Portrait,
    Landscape = ScreenOrientation.LandscapeLeft
}
