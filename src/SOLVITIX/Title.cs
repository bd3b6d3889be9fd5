/*
 * Runs the title screen. Awake starts the purchase manager and analytics, asks the web server for
 * the config that the ads follow, logs in again if the save data says so, and may start the music.
 * Start then waits at least four seconds of real time.
 * A player with no score on stage 1 goes straight to level 1 through the loading scene. Everyone
 * else gets the menu, which loads in the background during the wait and is activated only once
 * both the wait and the loading are finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

namespace SOLVITIX
{
    public class Title : MonoBehaviour
    {
        [SerializeField]
        private AudioClip mAudioClip;

        private void Awake()
        {
            Singleton<IAPMgr>.Instance.Init(false, "YOUR_IAP_KEY", IAP.GetPIDs().ToArray(), IAP.GetPrices().ToArray());
            Flurry.Init(false, "YOUR_FLURRY_API_KEY");
            GameBoost.Instance.GetConfig();

            if (User.SAVE_DATA.is_login)
            {
				User.LoginGameCenter(null);
            }

            if (User.SAVE_DATA.is_bgm)
            {
                // The title music plays once, without looping, at the default music volume.
                Singleton<SndMgr>.Instance.PlayBgm(mAudioClip, false);
            }
        }

        private void OnDestroy()
        {
            // Stops the title music and empties every clip cache when this scene is left.
            Singleton<SndMgr>.Instance.FreeClip();
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        private IEnumerator Start()
        {
            float t = Time.realtimeSinceStartup;
            // A score of 0 or less on stage 1 counts as a first play.
            if (Stage.GetScore(1) <= 0)
            {
                while (Time.realtimeSinceStartup - t < 4f)
                {
                    yield return null;
                }
                Menu.IsWillShowInterstitial = true;
                PlayerPrefs.SetInt("OpenLevel", 1);
                PlayerPrefs.SetInt("TestMode", 0);
                User.UseFreeContinueCnt = 0;
                Loading.LoadScene("Game");
            }
            else
            {
                Menu.IsWillShowInterstitial = false;
                AsyncOperation async = SceneManager.LoadSceneAsync("Menu");
                async.allowSceneActivation = false;
                // While allowSceneActivation is false, progress stops at 0.9, so 0.9 marks a
                // loaded scene.
                while (Time.realtimeSinceStartup - t < 4f || async.progress < 0.9f)
                {
                    yield return null;
                }
                async.allowSceneActivation = true;
            }
        }
    }
}
