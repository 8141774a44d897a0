/*
 * Holds the list of avatar URLs for AvatarChoose and fetches it from a cloud key-value entry.
 * StartPreloadAvatars keeps out repeat requests. GetAvatars reads the entry, parses it as a JSON
 * array of strings, appends it to files, starts preloading through pictureLoader and tells a child
 * AvatarChoose to lay out the grid. LoadNextImage and OnImageLoaded step through files one URL at
 * a time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TELVOVIO;
using TELVOVIO.Engine;
using TELVOVIO.ClanOfTheCloud;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_GameObjects;
using LitJson;

public class AvatarChooseLoading : Singleton<AvatarChooseLoading>
{
    /// <summary>
    /// Index of the next URL that LoadNextImage hands to pictureLoader.
    /// </summary>
    public int indexLoading = 0;

    /// <summary>
    /// Set while a fetch runs and reset only on error; after a success, files being non-empty keeps
    /// further calls out.
    /// </summary>
    public bool loading = false;

    public List<string> files = new List<string>();

    public List<string> avatarsParams = new List<string>();

    public PictureLoader pictureLoader;
    public GameObject check;

    public void OnImageLoaded()
    {
        // Each finished image starts the next, so preloading runs in sequence.
        StartCoroutine(LoadNextImage());
    }

    public IEnumerator LoadNextImage()
    {
        if (indexLoading >= files.Count)
        {
            // After the last URL, the PictureLoader component on this object is destroyed, ending
            // the preload chain.
            Destroy(GetComponent<PictureLoader>());
            yield break;
        }

        // No yield comes before this assignment, so it happens within the StartCoroutine call.
        pictureLoader.pictureUrl = files[indexLoading];
        indexLoading++;        
    }

    protected void GetAvatars()
    {
        CloudBuilder_Game.KeyValueRead("YOUR_KEY_VALUE_DOMAIN_KEY",
                                       CloudBuilderManager.Instance.keyValuesKeys.avatars,
                                       delegate(KeyValueReadResult _keyValueReadResult)
        {
            SetJsonToParams((string)_keyValueReadResult.value);
            files.AddRange(avatarsParams);
            StartCoroutine(LoadNextImage());
            AvatarChoose avatarChoose = GetComponentInChildren<AvatarChoose>();
            if (avatarChoose != null)
            {
                avatarChoose.LookForPhotos();
            }
        },
            delegate(string _errorMessage)
        {
            Debug.LogWarning(_errorMessage);
            // Clearing the flag lets a later StartPreloadAvatars call retry.
            loading = false;
        }
        );
    }

    public static void StartPreloadAvatars()
    {
        // Returns early when URLs are already present or a fetch is in flight.
        if (Instance.files.Count > 0 ||
            Instance.loading == true)
        {
            return;
        }
        Instance.loading = true;
        Instance.GetAvatars();        
    }

    // ====================================================================================================
    // Json
    // ====================================================================================================
    protected void SetJsonToParams(string json)
    {
        // LitJson parses a JSON array of URL strings, replacing the previous avatarsParams.
        avatarsParams = JsonMapper.ToObject<List<string>>(json);
    }

    // ====================================================================================================
    // Quitter l'application
    // ====================================================================================================
    public void QuitApplication()
    {
        Application.Quit();
    }
}
