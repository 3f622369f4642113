using System.Collections;
using UnityEngine;

namespace MonoEngine
{
    /// <summary>
    /// A MonoBehaviour with an overridable Update and an UpdatePerSecond that runs every
    /// updatePerSecondFrequency seconds, whether or not a subclass's Update calls the base.
    /// </summary>
    public class MonoBehaviourBase : MonoBehaviour
    {
        /// <summary>
        /// Seconds between two UpdatePerSecond calls.
        /// </summary>
        public float updatePerSecondFrequency = 1f;

        protected virtual void Update()
        {
        }

        protected virtual void UpdatePerSecond()
        {
        }

        /// <summary>
        /// The timer runs as a coroutine, which stops while the behaviour is disabled.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(UpdatePerSecondTimer());
        }

        private IEnumerator UpdatePerSecondTimer()
        {
            while (true)
            {
                yield return new WaitForSeconds(updatePerSecondFrequency);
                UpdatePerSecond();
            }
        }
    }
}
