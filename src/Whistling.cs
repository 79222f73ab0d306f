/*
 * Plays the whistling sound through the shared SoundManager when called.
 */
using UnityEngine;
using UnitySlot;

public class Whistling : MonoBehaviour
{
    public void PlayWhistlingSound()
    {
        SoundManager.Instance.Play("whistling");
    }
}
