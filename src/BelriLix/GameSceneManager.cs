/*
 * Drives a scene change through SceneTransitionEffect.LoadLevel and reports its stages to
 * subscribers as (current, next) scene-name pairs. A caller sets the target with
 * PerformTransition(toScene), which raises OnBegin, starts the load, then raises OnExit and
 * OnEnter. OnEnterCompleted comes later, from the load's completion callback, after which the next
 * scene becomes the current one.
 */
using System;
using UnityEngine;

namespace BelriLix
{
    public class GameSceneManager : Singleton<GameSceneManager>
    {
        public float TransitionDuration = 1.0f;
        public Color TransitionColor = Color.black;

        private string m_currentScene = string.Empty;
        public string m_nextScene = string.Empty;

        public event Action<string, string> OnBegin;
        public event Action<string, string> OnEnter;
        public event Action<string, string> OnEnterCompleted;
        public event Action<string, string> OnExit;

        public string CurrentScene
        {
            get { return m_currentScene; }
        }

        public string NextScene
        {
            get { return m_nextScene; }
        }

        public void PerformTransition()
        {

            if (OnBegin != null)
                OnBegin(CurrentScene, NextScene);

            // OnExit and OnEnter are raised as soon as this call returns, whether or not the load
            // has finished; completion arrives separately through OnTransitionCompleted.
            SceneTransitionEffect.LoadLevel(NextScene, TransitionDuration, TransitionColor, OnTransitionCompleted);

            if (OnExit != null)
                OnExit(CurrentScene, NextScene);

            if (OnEnter != null)
                OnEnter(CurrentScene, NextScene);
        }

        public void PerformTransition(string toScene)
        {
            m_nextScene = toScene;
            PerformTransition();
        }

        private void OnTransitionCompleted()
        {
            Resources.UnloadUnusedAssets();
            if (OnEnterCompleted != null)
            {
                OnEnterCompleted(CurrentScene, NextScene);
            }

            // Updated only after OnEnterCompleted has run, so its handlers still see the previous
            // scene as CurrentScene.
            m_currentScene = NextScene;
        }
    }

}
