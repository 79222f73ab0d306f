using UnityEngine;

namespace UnitySlot
{
    /// <summary>
    /// Plays the slot's sounds by clip name from the SoundPlayer objects of the scene and of the
    /// slot (tag "SoundPlayer"); a clip that none has is skipped.
    /// </summary>
    public class SoundManager
    {
        private static readonly SoundManager instance = new SoundManager();

        public static SoundManager Instance
        {
            get { return instance; }
        }

        public bool IsClipExists(string clip)
        {
            return Find(clip) != null;
        }

        public void Play(string clip)
        {
            var controller = Find(clip);
            if (controller != null)
            {
                controller.Play();
            }
        }

        public void Stop(string clip)
        {
            var controller = Find(clip);
            if (controller != null)
            {
                controller.Stop();
            }
        }

        private static AudioController Find(string clip)
        {
            foreach (var holder in GameObject.FindGameObjectsWithTag(SoundPlayer.Tag))
            {
                var player = holder.GetComponent<SoundPlayer>();
                var controller = player != null ? player.GetClip(clip) : null;
                if (controller != null)
                {
                    return controller;
                }
            }
            return null;
        }
    }
}
