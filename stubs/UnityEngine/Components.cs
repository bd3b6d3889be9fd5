/*
 * Stand-in for Unity's engine components that the game drives: Animator, AudioSource,
 * AudioListener and ParticleSystem. They keep the state the game sets and reports, and show or
 * play nothing. Every animation state lasts a fixed time, and a sound plays for its clip's length.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float mLength;
        public float length { get { return mLength; } }
    }

    public class Animator : Behaviour
    {
        /// <summary> How long every state plays, in seconds. </summary>
        internal const float StateLength = 1f;

        private readonly Dictionary<string, bool> mBools = new Dictionary<string, bool>();
        private readonly HashSet<string> mTriggers = new HashSet<string>();
        private string mState = string.Empty;

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { mTriggers.Add(name); }
        public void ResetTrigger(string name) { mTriggers.Remove(name); }
        public void SetBool(string name, bool value) { mBools[name] = value; }

        public void Play(string stateName) { Play(stateName, -1); }
        public void Play(string stateName, int layer) { mState = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { mLength = StateLength };
        }
    }

    /// <summary> Keeps its clip and settings; it plays in real time until stopped, or for one clip length unless it loops. </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        private bool mPlaying;
        private bool mPaused;
        private float mStart;
        private float mPausedAt;

        public bool isPlaying
        {
            get
            {
                if (!mPlaying || mPaused || !clip) return false;
                return loop || Time.realtimeSinceStartup - mStart < clip.length;
            }
        }

        public void Play()
        {
            mPlaying = true;
            mPaused = false;
            mStart = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            mPlaying = false;
            mPaused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            mPaused = true;
            mPausedAt = Time.realtimeSinceStartup - mStart;
        }

        public void UnPause()
        {
            if (!mPaused) return;
            mPaused = false;
            mStart = Time.realtimeSinceStartup - mPausedAt;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary> How long a blank system emits, in seconds. </summary>
        internal const float BlankDuration = 1f;

        public struct MainModule
        {
            internal float mDuration;
            public float duration { get { return mDuration; } }
        }

        public MainModule main { get { return new MainModule { mDuration = BlankDuration }; } }

        public void Play() { }
    }
}

namespace UnityEngine.PostProcessing
{
    /// <summary> The camera's post-processing; the game imports its namespace and draws nothing with it. </summary>
    internal class PostProcessingBehaviour : Behaviour
    {
    }
}
