/*
 * Keeps one shared MonoBehaviour per type T. Instance returns an existing T from the scene, or
 * creates a GameObject to hold a new one. Awake destroys any duplicate and keeps the surviving
 * object across scene loads. Subclasses put their setup in OnInit and their cleanup in OnFree, and
 * OnFree is skipped while the application is quitting and for a destroyed duplicate.
 */
using UnityEngine;

namespace SOLVITIX
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T mInst = null;
        private static bool mIsQuit = false;

        public static T Instance
        {
            get
            {
                if (Singleton<T>.mInst == null)
                {
                    mInst = FindObjectOfType(typeof(T)) as T;
                    if (Singleton<T>.mInst == null)
                    {
                        GameObject tg = new GameObject(typeof(T).ToString());
                        mInst = tg.AddComponent<T>();
                    }
                }
                return mInst;
            }
        }

        private void Awake()
        {
            // Instance returns whichever T was found or registered first. If that is not this
            // component, this object is a duplicate and is destroyed without running OnInit.
            T inst = Singleton<T>.Instance; // create if not ready
            if (inst != GetComponent<T>())
            {
                Destroy(gameObject);
                Singleton<T>.mInst = inst;
                return;
            }
            name = typeof(T).ToString();
            if (Application.isPlaying) 
            {
                DontDestroyOnLoad(gameObject);
            }
            OnInit();
        }

        protected virtual void OnInit() { }

        private void OnApplicationQuit()
        {
            Singleton<T>.mIsQuit = true;
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            CancelInvoke();
            // During quit, or for a duplicate that Awake destroyed, mInst keeps its value and OnFree
            // does not run.
            if (Singleton<T>.mIsQuit || !ReferenceEquals(Singleton<T>.mInst, this))
            {
                return;
            }
            mInst = null;
            OnFree();
        }

        protected virtual void OnFree() { }
    }
}
