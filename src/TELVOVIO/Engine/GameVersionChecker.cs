using UnityEngine;
using System.Collections;
using TELVOVIO;
using TELVOVIO.Engine;
using System.Collections.Generic;
using System;

namespace TELVOVIO.Engine
{
public class GameVersionChecker : BaseMonoBehaviour
{
	[Serializable]
	public class LocalizationKeys
	{
		[LocalizationKeyAttribute] public string VersionCheckingFailedTitle = "VersionCheckingFailedTitle";
		[LocalizationKeyAttribute] public string VersionCheckingFailedMessage = "VersionCheckingFailedMessage";
	}
	public LocalizationKeys localizationKeys = new LocalizationKeys();

	[SceneName(true)]
	public string _nextScene;

	// Loader ----------------------->
	public UITweener _loaderTweener;
	public UITweener _installTweener;

	public GameObject _sceneTransitionPrefab;
	private GameObject _sceneTransition;
	
	// Check network / internet connection and preload game in background
	// If no network connection or not able to ping preload and launch game
	private void Start()
	{
		// Hide loader
		_loaderTweener.gameObject.SetActive(false);

		_installTweener.gameObject.SetActive(false);

		GameVersionCheckerParameters parameters = GameVersionCheckerParameters.Get();
		_nextScene = parameters.nextScene;
		_useTransition = parameters.useTransition;

		ConnexionChecker _connexionChecker = new GameObject("ConnexionChecker").AddComponent<ConnexionChecker>();
		_connexionChecker.Ping( 
			OnPingSuccess,
			OnPingFailed
		);
	}
	
	private void OnPingSuccess()
	{
		// Preload main scene
		StartCoroutine(PreloadGame());

		// Check current game version
		CheckVersion();		
	}
	
	private void OnPingFailed(string _errorMessage)
	{
		// Preload main scene if no internet connection
		StartCoroutine(PreloadGame());

		// If no connection continue
		OnCheckVersionFail(_errorMessage);

		OfflineModeManager.SetOffline(true);

	}
	
	
	private void CheckVersion()
	{
		// Show loader
		_loaderTweener.gameObject.SetActive(true);
		_loaderTweener.PlayForward();
		Singleton<AccountManager>.Instance.CheckVersionMin(OnCheckVersionFinished, onNewVersion, OnCheckVersionFail);
	}
	
	// Preloading of the next scene in async mode
	private IEnumerator PreloadGame()
	{
		_async = SceneLoader.LoadSceneAsync(_nextScene);
		// Block loading scene 
		_async.allowSceneActivation = false;
		// Wait Preloading end
		yield return _async;
	}
	
	
	// If Network is online you can load next scene in background
	private void OnCheckVersionFinished()
	{
		_loaderTweener.AddOnFinished(OnLoadNextScene);
		_loaderTweener.PlayReverse();
	}

	private bool _useTransition = false;
	private AsyncOperation _async;
	
	private void OnLoadNextScene()
	{
		if(_useTransition)
		{
			_sceneTransition = GameObject.Instantiate(_sceneTransitionPrefab) as GameObject;
			var transition = _sceneTransition.GetComponent<SceneTransition>();
			transition.Operation = _async;
		}
		else
		{
			_async.allowSceneActivation = true;
		}
	}
	
	private void onNewVersion()
	{
		_loaderTweener.PlayReverse();

		_installTweener.gameObject.SetActive(true);
		_installTweener.ResetToAbsoluteBeginning();
		_installTweener.PlayForward();
	}
	
	private void OnCheckVersionFail(string _errorMessage)
	{
		OnLoadNextScene();
	}


	public void OpenStore()
	{
		Singleton<AccountManager>.Instance.OpenAppStore();
	}

}

}
