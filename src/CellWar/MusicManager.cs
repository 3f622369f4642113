/*
 * Plays background music through one persistent source and short effects through pooled sources.
 * Init builds the persistent holder and must run before PlayBGM, SetMusicVolume or PauseMusic,
 * which all use that source. PlayBGM keeps a BGMData per track name and saves the playback time
 * when switching away, so a later return resumes there. PlayAudio takes a pooled object, plays a
 * clip on it and hands AudioSourceCtrl a callback that returns it to the pool; the shared
 * MusicPause flag holds that callback back while music is paused.
 */
using UnityEngine;
using System.Collections.Generic;
using MonoEngine;
using System;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// Polls its AudioSource each frame. It runs PlayEndAction on every frame where a clip is
    /// assigned, the clip is not playing and music is not paused, so the action has to clear the
    /// clip to fire only once.
    /// </summary>
    public class AudioSourceCtrl : MonoBehaviour
    {
        public AudioSource audio;
        public Action PlayEndAction;
        void Awake()
        {
            audio = GetComponent<AudioSource>();
        }

        void Update()
        {
            if (audio.clip != null && !audio.isPlaying && !MusicManager.Instance.MusicPause)
            {
                if (PlayEndAction != null)
                    PlayEndAction();
            }
        }
    }

    public class MusicManager : Singleton<MusicManager>
    {
        private AudioSourceCtrl bgmSource;
        private float musicVolume = 1;
        private float audioVolume = 1;
        private bool musicPause;
        private Dictionary<string, BGMData> bgmDic = new Dictionary<string, BGMData>();

        private BGMData curBgm;

        public AudioSourceCtrl BGMSource { get { return bgmSource; } }

        public float MusicVolume
        {
            get
            {
                return musicVolume;
            }
        }

        public float AudioVolume
        {
            get
            {
                return audioVolume;
            }
        }

        public bool MusicPause
        {
            get
            {
                return musicPause;
            }
        }
        
        public void Init()
        {
            // Repeat calls do nothing once the source exists.
            if (bgmSource == null)
            {
                GameObject node = new GameObject();
                GameObject.DontDestroyOnLoad(node);
                node.name = "MusicManager";
                GameObject go = LoadBundlePrefabTool.Instance.LoadPrefabGameObject("music", "BackGroundMusic", node.transform);
                go.name = go.name.Replace("(Clone)", string.Empty);
                bgmSource = go.AddComponent<AudioSourceCtrl>();
            }
        }

        public void PlayBGM(string name)
        {
            // The same track that has ended restarts from zero; switching to another track stores
            // where the current one stopped.
            if (curBgm != null)
            {
                if (curBgm.name.Equals(name) && !bgmSource.audio.isPlaying)
                {
                    bgmDic[curBgm.name].progress = 0;
                }
                else if (!curBgm.name.Equals(name))
                {
                    bgmDic[curBgm.name].progress = bgmSource.audio.time;
                }
            }
            // Asking for the track that is already playing changes nothing.
            if (curBgm == null || !curBgm.name.Equals(name) || !bgmSource.audio.isPlaying)
            {
                curBgm = GetBGMClip(name);
                // curBgm has already been switched at this point, so a track whose clip failed to
                // load becomes current without playing.
                if (curBgm.clip == null)
                {
                    return;
                }
                bgmSource.audio.clip = curBgm.clip;
                bgmSource.audio.time = curBgm.progress;
                bgmSource.audio.Play();
                bgmSource.audio.loop = true;
            }
        }

        public GameObject PlayAudio(string name)
        {
            if (!PoolManager.Has("EffectAudio"))
            {
                PoolManager.CreatePool("music", "EffectAudio", 10);
            }

            GameObject go = PoolManager.TakeOut("EffectAudio");
            if (!PoolManager.HasComponent<AudioSourceCtrl>(go))
            {
                PoolManager.AddComponent<AudioSourceCtrl>(go);
            }
            AudioSourceCtrl audioCtrl = PoolManager.GetComponent<AudioSourceCtrl>(go);
            AudioClip clip = GetSourceClip(name);
            audioCtrl.audio.clip = clip;
            // Volume is read once at start, so SetAudioVolume does not reach effects that are
            // already playing.
            audioCtrl.audio.volume = AudioVolume;
            audioCtrl.audio.Play();
            // Clearing the clip stops AudioSourceCtrl from calling this again on later frames
            // after the object is back in the pool.
            audioCtrl.PlayEndAction = () =>
            {
                PoolManager.TakeIn(go);
                audioCtrl.audio.clip = null;
            };
            return go;
        }

        public void ClearAudio(GameObject go)
        {
            PoolManager.TakeIn(go);
        }

        /// <summary>
        /// Results are cached by name together with their saved progress, including a null clip
        /// when loading fails.
        /// </summary>
        private BGMData GetBGMClip(string name)
        {
            if (bgmDic.ContainsKey(name))
            {
                return bgmDic[name];
            }
            BGMData data = new BGMData();
            data.name = name;
            data.clip = BundleManager.Instance.LoadAsset<AudioClip>("music", name);
            data.progress = 0;
            bgmDic.Add(name, data);
            return data;
        }

        private AudioClip GetSourceClip(string name)
        {
            // Effect clips are not cached here and are requested from the bundle on every
            // PlayAudio.
            AudioClip clip = BundleManager.Instance.LoadAsset<AudioClip>("music", name);
            return clip;
        }
        
        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            // Applied to the music source at once, unlike the effect volume.
            bgmSource.audio.volume = musicVolume;
        }

        public void SetAudioVolume(float volume)
        {
            audioVolume = volume;
        }

        public void PauseMusic(bool pause)
        {
            musicPause = pause;

            if (pause)
            {
                bgmSource.audio.Pause();
            }
            else
            {
                bgmSource.audio.Play();
            }
        }

        public void StopMusic()
        {
            // With curBgm cleared, the next PlayBGM saves no progress for the stopped track and
            // starts the requested one.
            curBgm = null;
            if (bgmSource.audio != null)
                bgmSource.audio.Stop();
        }

        public void ClickAudioEvent(EventTriggerBase btn)
        {
            // Each call adds another handler, so registering the same button twice plays the click
            // twice.
            btn.onUp += (a, b) =>
            {
                PlayAudio("Audio_UI_Click");
            };
        }
    }

    public class BGMData
    {
        public string name;
        public AudioClip clip;
        /// <summary>
        /// Playback position in seconds, taken from AudioSource.time.
        /// </summary>
        public float progress;
    }
}
