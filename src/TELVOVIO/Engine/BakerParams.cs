/*
 * Holds baking settings as a scriptable object: the shader to bake with, a source transform hidden
 * from the inspector, and texture size limits with the reference used to pick a size.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
	public class BakerParams : BaseScriptableObject
	{
		[HideInInspector] public Transform bakeSource;
		public Shader     bakingShader;
		public bool        limitTextureSize = false;
		public bool        forceTextureSize=false;
		public SizeReference sizeReference = SizeReference.diffuse;
		public int         minTextureSize=32;
		public int         maxTextureSize=512;
		public enum SizeReference
		{
			biggest,
			diffuse,
			lightMap
		}
	}
}
