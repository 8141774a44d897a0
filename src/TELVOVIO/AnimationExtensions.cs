/*
 * Plays Animation clips in reverse and toggles them between forward and backward play. PlayToggle
 * reads playAutomatically together with the state's speed to tell whether the last play ran
 * forward.
 */
using UnityEngine;

namespace TELVOVIO
{
	public static class AnimationExtensions
	{
		public static bool PlayBackward(this Animation _this)
		{
			return _this.clip != null && _this.PlayBackward(_this.clip.name);
		}

		public static bool PlayBackward(this Animation _this, string _animation)
		{
			if (_this[_animation] != null)
			{
				// Starting at the last frame with speed -1 runs the clip from end to start. The
				// method returns Play's result, or false when no state has that name.
				_this[_animation].normalizedTime = 1;
				_this[_animation].speed = -1;

				bool t_result = _this.Play(_animation);

				return t_result;
			}

			return false;
		}

		public static bool PlayToggle(this Animation _this, bool _blend = true)
		{
			return _this.clip != null && _this.PlayToggle(_this.clip.name, _blend);
		}

		public static bool PlayToggle(this Animation _this, string _animation, bool _blend = true)
		{
			if (_this[_animation] != null)
			{
				float t_time = 0.0f;

				// The current time is kept only while playing, so with _blend true a toggle
				// mid-animation resumes from the same point instead of jumping to an end.
				if (_this.isPlaying)
				{
					t_time = _this[_animation].time;
				}

				if (_this[_animation].speed == 1.0f && _this.playAutomatically)
				{
					_this.PlayBackward(_animation);

					if (t_time != 0f)
						if (_blend)
							_this[_animation].time = t_time;

					return true;
				}
				else
				{
					_this.playAutomatically = true;
					if (_this.clip != null)
						_this.Blend(_this.clip.name);
					_this[_animation].normalizedTime = 0f;
					_this[_animation].speed = 1.0f;
					_this.Play(_animation);


					if (t_time != 0f)
						if (_blend)
							_this[_animation].time = t_time;

					return true;
				}
			}

			return false;
		}
	}
}
