/*
 * Plays the shoot sound through the shared SoundManager when called.
 */
using UnityEngine;
using UnitySlot;

public class Shoot : MonoBehaviour
{
    public void PlayShootSound()
    {
        SoundManager.Instance.Play("shoot");
    }
}
