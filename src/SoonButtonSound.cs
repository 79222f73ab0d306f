/*
 * Silences this object once the session reports the follow bonus as obtained, by destroying its
 * AudioController and AudioSource; Update repeats the check every frame.
 */
using Core.Server;
using UnityEngine;

public class SoonButtonSound : MonoBehaviour
{
    private AudioController audioController;
    private AudioSource audioSource;

    private void Start ()
    {
	    audioController = gameObject.GetComponent<AudioController>();
	    audioSource = gameObject.GetComponent<AudioSource>();
	    CheckAndRemoveSound();
	}

    private void Update()
    {
        CheckAndRemoveSound();
    }

    private void CheckAndRemoveSound()
    {
        if (SessionData.Instance.IsOkFollowBonusObtained)
        {
            RemoveSound();
        }
    }

    private void RemoveSound()
    {
        // Destroyed components compare equal to null in Unity, so later frames skip these calls.
        if (audioController != null)
        {
            Destroy(audioController);
        }

        if (audioSource != null)
        {
            Destroy(audioSource);
        }
    }
}
