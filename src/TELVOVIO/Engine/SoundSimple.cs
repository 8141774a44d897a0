/*
 * A sound of one clip: Play, and PlaySound, play that clip on the next source of the rotation.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class SoundSimple : SoundElement
	{
		public AudioClip clip;

		public override AudioSource Play()
		{
			return PlayClip(clip);
		}
	}
}
