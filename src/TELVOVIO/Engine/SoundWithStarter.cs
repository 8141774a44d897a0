/*
 * Plays an intro clip once and then a looping clip on the audio DSP clock, so the loop starts
 * exactly when the intro ends. Play, and OnStart when play-on-awake is set, set the schedule time
 * to the current dspTime and queue the intro. Each PlaySound call puts a clip on the next source
 * in the rotation, schedules it at nextEventTime and moves that time on by the clip's length.
 * Update queues the looped clip once, when the schedule time is less than 0.1 s away.
 */
using UnityEngine;

namespace TELVOVIO.Engine{
	/// <summary>
	/// Sound with starter.
	/// </summary>
	public class SoundWithStarter : SoundElement {

		public AudioClip	StarterSound;
		public AudioClip	LoopedSound;

		/// <summary>
		/// DSP time at which the next queued clip should start; each scheduled clip adds its length
		/// to it.
		/// </summary>
		private double 		nextEventTime ;
		private bool 		_bStarted = false;

		protected override void OnStart() {
			currentAudioSourceIndex = 0;

			if(_PlayOnAwake)
			{
				_bStarted = true;
				nextEventTime = AudioSettings.dspTime;
				PlaySound(StarterSound, true);
			}
		}

		void Update()
		{
			if (!_bStarted)
				return ;
			double time = AudioSettings.dspTime ;
			// Queues ahead by 0.1 s: a 4 s intro started at dspTime 10.0 sets this to 14.0, so the
			// loop is queued once dspTime passes 13.9. The looped clip then repeats on its own
			// source, so it is queued only once.
			if (time + 0.1f >  nextEventTime)
			{
				PlaySound(LoopedSound, false);
				_bStarted = false;
			}
		}

		AudioSource PlaySound(AudioClip p_Audio, bool p_bStarter)
		{
			InitializeSources();
			sources[currentAudioSourceIndex].clip = p_Audio;
			// Only active sources are scheduled, but nextEventTime still advances, so the timeline
			// stays the same when a source is inactive.
			if (sources[currentAudioSourceIndex].gameObject.activeInHierarchy)
				sources[currentAudioSourceIndex].PlayScheduled(nextEventTime);

			// The intro plays once, and the looped clip repeats on its own source.
			sources[currentAudioSourceIndex].loop = !p_bStarter;
			nextEventTime += p_Audio.length ;
			// Register sound to check when to mute music
			if (Singleton<AudioSourceManager>.Instance)
				Singleton<AudioSourceManager>.Instance.RegisterSound(sources[currentAudioSourceIndex]);

			AudioSource scheduledSource = sources[currentAudioSourceIndex];
			++currentAudioSourceIndex;
			if (currentAudioSourceIndex >= channelCount)
				currentAudioSourceIndex = 0;
			
			return scheduledSource;
		}

		public override AudioSource Play()
		{
			nextEventTime = AudioSettings.dspTime;
			_bStarted = true;
			return PlaySound(StarterSound, true);
		}

		public override void OnStop(){
			_bStarted = false;
		}
			
	}
}
