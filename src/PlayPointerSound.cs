/*
 * Plays a click when an object whose name contains PointerContainer enters this trigger while the
 * wheel spins, at most once per 0.2 s window.
 */
using System;
using UnityEngine;

public class PlayPointerSound : MonoBehaviour
{
    public RotateWheel Basis;
    private AudioController audioController;
    private bool isPlayed;

    void Start ()
    {
        if (gameObject.GetComponent<AudioController>() != null)
        {
            audioController = gameObject.GetComponent<AudioController>();
        }
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (audioController != null && other.name.Contains("PointerContainer") && !Basis.IsAnimatedStopped() && !isPlayed)
        {
            audioController.Play();
            // isPlayed blocks further plays until the coroutine given 0.2f runs the lambda that
            // clears it.
            isPlayed = true;
            StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => isPlayed = false, 0.2f));
        }
    }
    void OnTriggerEnter(Collision collision)
    {
        Debug.Log("NAME2: " + gameObject.name);
    }

}
