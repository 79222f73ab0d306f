/*
 * Alternates two objects every blinkTime seconds, so when blinkShow is active blinkHide is
 * inactive and the other way round. Play starts from defaultEnableFirst, and Stop restores that
 * state and halts.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Garage
{
    public class GameObjectsBlinker : MonoBehaviour
    {
        [SerializeField]
        private GameObject blinkShow;
        [SerializeField]
        private GameObject blinkHide;
        [SerializeField]
        private bool defaultEnableFirst = true;
        [SerializeField]
        private float blinkTime = 0.5f;

        /// <summary>
        /// Holds the time of the last switch; the value 0 means stopped.
        /// </summary>
        private float timer;

        bool nowEnableFlag = true;
        
        void Start()
        {
            Play();
        }

        void Update()
        {
            if (timer == 0) return;

            if (Time.time - timer >= blinkTime)
            {
                timer = Time.time;
                // For example, a blinkTime of 0.5 switches twice a second.
                Show(!nowEnableFlag);
            }
        }

        public void Stop()
        {
            Show(defaultEnableFirst);
            timer = 0;
        }

        public void Play()
        {
            Show(defaultEnableFirst);
            timer = Time.time;
        }


        void Show(bool flag)
        {
            nowEnableFlag = flag;
            // Either object may be left unset.
            if (blinkShow != null)
            {
                blinkShow.SetActive(nowEnableFlag);
            }
            if (blinkHide != null)
            {
                blinkHide.SetActive(!nowEnableFlag);
            }
        }
    }
}
