/*
 * Plays a full-screen handheld movie whose path comes from the menu parameters, unless the shared
 * alreadyViewed flag is already set. PlayMovie sets that flag and starts the Play coroutine. After
 * a successful start, Play waits for the end of a frame, then hides the fader's overlay if a fader
 * is assigned.
 */
using UnityEngine;
using System.Collections;
using TELVOVIO;


public class Movie : MonoBehaviour
{
	public TELVOVIO.Engine.ResumeFader fader;
	/// <summary>
	/// Static, so one play through any instance blocks later plays from every other instance while
	/// the flag stays set.
	/// </summary>
	public static bool alreadyViewed;
	[TELVOVIO.ReadOnly]
	public string filename = string.Empty;
	public FullScreenMovieScalingMode mode = FullScreenMovieScalingMode.AspectFit;
	
	void Start()
	{
		filename = MenuParameters.Get().moviePath;
	}
	
	public void PlayMovie()
	{
		if(!filename.IsNullOrEmpty() && !alreadyViewed)
		{
			alreadyViewed = true;
			StartCoroutine("Play");	
		}
	}
	
	private IEnumerator Play()
	{
		//FullScreenMovieControlMode.CancelOnInput prevents player from skipping video by touching screen during delay at start //http://docs.unity3d.com/Documentation/ScriptReference/FullScreenMovieControlMode.CancelOnInput.html
		bool success = Handheld.PlayFullScreenMovie(filename, Color.black, FullScreenMovieControlMode.CancelOnInput, mode);
		if (success)
		{
			yield return new WaitForEndOfFrame();
		}
		if(fader != null)
		{
			fader.m_overlayTweener.Hide(false);
		}
		
		yield return null;
	}
}
