/*
 * Plays music and sound effects through pools of AudioSource components on the manager's own
 * object, with one list for music (index 0) and one for effects (index 1). Clips come from
 * Resources, where each is loaded once and cached by path. They can also come from a file path,
 * read by a coroutine and cached separately. Each play reuses the first free source in the
 * matching list and adds a new source only when every source is busy. Stop clears a source's clip
 * so the source can be reused, and FreeClip stops everything, empties both caches and destroys the
 * clips read from files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace SOLVITIX
{
    public class SndMgr : Singleton<SndMgr>
    {
        /// <summary>
        /// The volumes are static, and the setters keep them between 0 and 1. They are the default
        /// volume for each new sound, and the overloads that take a volume use their own value for
        /// that one sound.
        /// </summary>
        private static float mBmgVolume = 1f;
        private static float mEffVolume = 1f;

        public static float BGM_VOLUME { get { return mBmgVolume; } }
        public static float EFF_VOLUME { get { return mEffVolume; } }

        /// <summary>
        /// These are indexes into mAudioSources, one for the music list and one for the effects
        /// list.
        /// </summary>
        private const byte TYPE_BGM = 0;
        private const byte TYPE_EFF = 1;

        //	1)	Resource에 적재된 파일로부터 로딩
        private const byte CLIP_RES = 0;

        //	2)	별도의 read/write 폴더로부터 로딩.
        private const byte CLIP_EXTERNAL = 1;

        //	BGM, Eff를 구분해 AudioSource생성
        private static List<AudioSource>[] mAudioSources = new List<AudioSource>[2];

        //	Resource와 외부 파일에서 로딩한 음원을 경로별로 보관한다.
        private static Dictionary<string, AudioClip>[] mAudioClips = new Dictionary<string, AudioClip>[2];

        //	AudioSource가 붙을 게임 오브젝트
        private GameObject mGo;

        /// <summary>
        /// An AudioListener is added only when the scene has none, so sounds are heard even without
        /// a listener elsewhere. The static lists and caches are rebuilt here, so a new manager
        /// starts with empty pools, and one source of each kind is created up front.
        /// </summary>
        protected override void OnInit()
        {
            mGo = gameObject;

            if (FindObjectOfType<AudioListener>() == null)
            {
                mGo.AddComponent<AudioListener>();
            }

            for (int i = 0; i < mAudioSources.Length; ++i)
            {
                mAudioSources[i] = new List<AudioSource>();
            }

            for (int i = 0; i < mAudioClips.Length; ++i)
            {
                mAudioClips[i] = new Dictionary<string, AudioClip>();
            }

            AddAudioSource(TYPE_EFF, null, EFF_VOLUME, false);
            AddAudioSource(TYPE_BGM, null, BGM_VOLUME, false);
        }

        /// <summary>
        /// Drops the cached clips and forgets the sources. The AudioSource components are removed
        /// together with the destroyed object.
        /// </summary>
        protected override void OnFree()
        {
            FreeClip();
            if (mAudioSources != null)
            {
                for (int i = 0; i < mAudioSources.Length; ++i)
                {
                    if (mAudioSources[i] != null)
                    {
                        mAudioSources[i].Clear();
                    }
                }
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// playOnAwake is false so the new component does not start playing on its own.
        /// </summary>
        private AudioSource AddAudioSource(byte _type, AudioClip _clip, float _volume, bool _loop)
        {
            AudioSource audio = mGo.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.mute = false;
            audio.clip = _clip;
            audio.volume = _volume;
            audio.loop = _loop;
            mAudioSources[_type].Add(audio);
            return audio;
        }

        /// <summary>
        /// The first source with no clip, or with a clip that is not playing, is reused. isPlaying
        /// is false for a paused source, so a music track paused by PauseBgm can be taken over by
        /// the next sound. For example, if both effect sources are busy, a third PlayEff adds a
        /// third source, and the list never shrinks.
        /// </summary>
        private AudioSource GetAudioSource(byte _type, AudioClip _clip, float _volume, bool _loop)
        {
            AudioSource audio = null;
            for (int i = 0; i < mAudioSources[_type].Count; ++i)
            {
                audio = mAudioSources[_type][i];
                if (audio.clip == null || !audio.isPlaying)
                {
                    audio.clip = _clip;
                    audio.volume = _volume;
                    audio.loop = _loop;
                    return audio;
                }
            }
            return AddAudioSource(_type, _clip, _volume, _loop);
        }

        /// <summary>
        /// Clamps the music volume and applies it to every music source, including sources started
        /// with their own volume. For example, 1.3 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public void SetBgmVolume(float _volume)
        {
            mBmgVolume = _volume;
            if (mBmgVolume <= 0f)
            {
                mBmgVolume = 0f;
            }
            else if (mBmgVolume >= 1f)
            {
                mBmgVolume = 1f;
            }
            for (int i = 0; i < mAudioSources[TYPE_BGM].Count; ++i)
            {
                mAudioSources[TYPE_BGM][i].volume = mBmgVolume;
            }
        }

        /// <summary>
        /// Works the same way as SetBgmVolume, but for the effects list.
        /// </summary>
        public void SetEffVolume(float _volume)
        {
            mEffVolume = _volume;
            if (mEffVolume <= 0f)
            {
                mEffVolume = 0f;
            }
            else if (mEffVolume >= 1f)
            {
                mEffVolume = 1f;
            }
            for (int i = 0; i < mAudioSources[TYPE_EFF].Count; ++i)
            {
                mAudioSources[TYPE_EFF][i].volume = mEffVolume;
            }
        }

        private void Play(byte _type, AudioClip _clip, float _volume, bool _loop)
        {
            AudioSource audio = GetAudioSource(_type, _clip, _volume, _loop);
            audio.Play();
        }

        /// <summary>
        /// These paths go to Resources.Load, so they are relative to a Resources folder and have no
        /// extension. Music loops by default, while effects default to playing once.
        /// </summary>
        public void PlayBgm(string _filepath, bool _loop = true) { Play(TYPE_BGM, GetResClip(_filepath), BGM_VOLUME, _loop); }
        public void PlayBgm(string _filepath, float _volume, bool _loop = true) { Play(TYPE_BGM, GetResClip(_filepath), _volume, _loop); }
        public void PlayBgm(AudioClip _clip, bool _loop = true) { Play(TYPE_BGM, _clip, BGM_VOLUME, _loop); }
        public void PlayBgm(AudioClip _clip, float _volume, bool _loop = true) { Play(TYPE_BGM, _clip, _volume, _loop); }
        /// <summary>
        /// When _external is true, the path is read as a file by a coroutine. Playback then starts
        /// a frame or more later, and nothing plays if the read fails.
        /// </summary>
        public void PlayBgm(bool _external, string _filepath, bool _loop = true)
        {
            if (_external)
            {
                StartCoroutine(PlayExternal(TYPE_BGM, _filepath, BGM_VOLUME, _loop));
            }
            else
            {
                Play(TYPE_BGM, GetResClip(_filepath), BGM_VOLUME, _loop);
            }
        }
        public void PlayBgm(bool _external, string _filepath, float _volume, bool _loop = true)
        {
            if (_external)
            {
                StartCoroutine(PlayExternal(TYPE_BGM, _filepath, _volume, _loop));
            }
            else
            {
                Play(TYPE_BGM, GetResClip(_filepath), _volume, _loop);
            }
        }

        public void PlayEff(string _filepath, bool _loop = false) { Play(TYPE_EFF, GetResClip(_filepath), EFF_VOLUME, _loop); }
        public void PlayEff(string _filepath, float _volume, bool _loop = false) { Play(TYPE_EFF, GetResClip(_filepath), _volume, _loop); }
        public void PlayEff(AudioClip _clip, bool _loop = false) { Play(TYPE_EFF, _clip, EFF_VOLUME, _loop); }
        public void PlayEff(AudioClip _clip, float _volume, bool _loop = false) { Play(TYPE_EFF, _clip, _volume, _loop); }
        public void PlayEff(bool _external, string _filepath, bool _loop = false)
        {
            if (_external)
            {
                StartCoroutine(PlayExternal(TYPE_EFF, _filepath, EFF_VOLUME, _loop));
            }
            else
            {
                Play(TYPE_EFF, GetResClip(_filepath), EFF_VOLUME, _loop);
            }
        }
        public void PlayEff(bool _external, string _filepath, float _volume, bool _loop = false)
        {
            if (_external)
            {
                StartCoroutine(PlayExternal(TYPE_EFF, _filepath, _volume, _loop));
            }
            else
            {
                Play(TYPE_EFF, GetResClip(_filepath), _volume, _loop);
            }
        }

        /// <summary>
        /// Matches sources by clip name, not by path. For a Resources clip this is the asset name,
        /// and for a file clip it is the bare file name that PlayExternal sets. Every matching
        /// source in both lists is stopped.
        /// </summary>
        public void Stop(string _name)
        {
            StopBgm(_name);
            StopEff(_name);
        }

        public void StopBgm(string _name) { Stop(TYPE_BGM, _name); }
        public void StopEff(string _name) { Stop(TYPE_EFF, _name); }
        private void Stop(byte _type, string _name)
        {
            List<AudioSource> listAudioSource = mAudioSources[_type];
            for (int i = 0; i < listAudioSource.Count; ++i)
            {
                AudioSource audio = listAudioSource[i];
                if (audio.clip != null && audio.clip.name.Equals(_name))
                {
                    audio.Stop();
                    audio.clip = null;
                }
            }
        }

        public void Stop()
        {
            StopBgm();
            StopEff();
        }

        public void StopBgm() { Stop(TYPE_BGM); }
        public void StopEff() { Stop(TYPE_EFF); }
        /// <summary>
        /// Clearing the clip is what marks a source as free for GetAudioSource.
        /// </summary>
        private void Stop(byte _type)
        {
            List<AudioSource> listAudioSource = mAudioSources[_type];
            for (int i = 0; i < listAudioSource.Count; ++i)
            {
                AudioSource audio = listAudioSource[i];
                if (audio.clip != null)
                {
                    audio.Stop();
                    audio.clip = null;
                }
            }
        }

        /// <summary>
        /// Pauses only the first music source whose clip has this name.
        /// </summary>
        public void PauseBgm(string _name)
        {
            List<AudioSource> listAudioSource = mAudioSources[TYPE_BGM];
            for (int i = 0; i < listAudioSource.Count; ++i)
            {
                AudioSource audio = listAudioSource[i];
                if (audio.clip != null && audio.clip.name.Equals(_name))
                {
                    audio.Pause();
                    break;
                }
            }
        }
        /// <summary>
        /// Returns true when a music source with this clip name is found, whether or not that
        /// source was paused.
        /// </summary>
        public bool ResumeBgm(string _name)
        {
            List<AudioSource> listAudioSource = mAudioSources[TYPE_BGM];
            for (int i = 0; i < listAudioSource.Count; ++i)
            {
                AudioSource audio = listAudioSource[i];
                if (audio.clip != null && audio.clip.name.Equals(_name))
                {
                    audio.UnPause();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A path that has no clip is cached as null, so later calls return null without trying to
        /// load it again.
        /// </summary>
        private AudioClip GetResClip(string _filepath)
        {
            if (!mAudioClips[CLIP_RES].ContainsKey(_filepath))
            {
                mAudioClips[CLIP_RES].Add(_filepath, Resources.Load(_filepath, typeof(AudioClip)) as AudioClip);
            }
            return mAudioClips[CLIP_RES][_filepath];
        }
        /// <summary>
        /// Stops everything first, so no source is still playing a clip that is about to be
        /// destroyed. Resources clips are only dropped from the cache and left for
        /// Resources.UnloadUnusedAssets. Clips read from files were created at runtime, so they are
        /// destroyed here.
        /// </summary>
        public void FreeClip()
        {
            Stop();
            List<string> listKey = new List<string>(mAudioClips[CLIP_RES].Keys);
            foreach (string key in listKey)
            {
                mAudioClips[CLIP_RES][key] = null;
            }
            mAudioClips[CLIP_RES].Clear();
            listKey = new List<string>(mAudioClips[CLIP_EXTERNAL].Keys);
            foreach (string key in listKey)
            {
                if (mAudioClips[CLIP_EXTERNAL][key] != null)
                {
                    UnityEngine.Object.Destroy(mAudioClips[CLIP_EXTERNAL][key]);
                }
                mAudioClips[CLIP_EXTERNAL][key] = null;
            }
            mAudioClips[CLIP_EXTERNAL].Clear();
        }

        private IEnumerator PlayExternal(byte _type, string _filepath, float _volume, bool _loop = false)
        {
            if (mAudioClips[CLIP_EXTERNAL].ContainsKey(_filepath))
            {
                Play(_type, mAudioClips[CLIP_EXTERNAL][_filepath], _volume, _loop);
            }
            else
            {
                using (WWW www = new WWW("file:///" + _filepath))
                {
                    yield return www;
                    if (www != null)
                    {
                        // On an error, nothing is played or cached, so the next call for the same
                        // path tries the read again.
                        if (string.IsNullOrEmpty(www.error) && www.GetAudioClip() != null)
                        {
                            AudioClip clip = www.GetAudioClip();
                            // For example, music/title.ogg becomes title.ogg and then title. This
                            // gives the clip the name that Stop, PauseBgm and ResumeBgm look for.
                            string name = _filepath;
                            int i = name.LastIndexOf('/');
                            if (i >= 0)
                            {
                                name = name.Substring(i + 1);                         //	파일명.확장자
                            }
                            i = name.LastIndexOf('.');
                            if (i >= 0)
                            {
                                name = name.Remove(i);                                  //	파일명
                            }
                            clip.name = name;
                            mAudioClips[CLIP_EXTERNAL][_filepath] = clip;
                            Play(_type, clip, _volume, _loop);
                        }
                        www.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Only Resources clips that were loaded before are known here. The method takes the cached
        /// clip's name and reports isPlaying for the first music source whose clip has that name.
        /// Paths that were never played, and file clips, give false.
        /// </summary>
        public bool IsPlayingBgm(string _filepath)
        {
            if (!mAudioClips[CLIP_RES].ContainsKey(_filepath))
            {
                return false;
            }
            if (mAudioClips[CLIP_RES][_filepath] == null)
            {
                return false;
            }
            AudioSource audio = null;
            string name = mAudioClips[CLIP_RES][_filepath].name;
            for (int i = 0; i < mAudioSources[TYPE_BGM].Count; ++i)
            {
                audio = mAudioSources[TYPE_BGM][i];
                if (audio.clip != null && audio.clip.name.Equals(name))
                {
                    return audio.isPlaying;
                }
            }
            return false;
        }
    }
}
