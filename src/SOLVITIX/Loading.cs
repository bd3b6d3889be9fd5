/*
 * Runs the loading scene. LoadScene remembers the scene to open and switches to the loading scene,
 * which then loads that scene in the background and opens it once it is ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace SOLVITIX
{
    public class Loading : MonoBehaviour
    {
        private static string mNextScene;

        public static void LoadScene(string _name)
        {
            mNextScene = _name;
            SceneManager.LoadScene("Loading");
        }

        private IEnumerator Start()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(mNextScene);
            while (!async.isDone)
            {
                yield return null;
            }
        }
    }
}
