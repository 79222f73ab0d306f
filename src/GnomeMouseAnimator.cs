/*
 * Drives the character's Animator. It sets the Umbrella flag one second after start and again on
 * every re-enable, fires Blink at random 3 to 5 second gaps, and fires Wave when a spin starts.
 */
using System.Collections;
using UnityEngine;

public class GnomeMouseAnimator : MonoBehaviour
{
    private Animator _anim;
    private float nextIdleTime = 5;

    void OnEnable()
    {
        // On the first enable Start has not yet cached the Animator, so only later re-enables set
        // the flag here.
        if (_anim != null)
        {
            _anim.SetBool("Umbrella", true);
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        _anim = GetComponent<Animator>();

        yield return new WaitForSeconds(1.0f);

        _anim.SetBool("Umbrella", true);
    }

    // Update is called once per frame
    void Update()
    {
        if( Time.time < nextIdleTime) return;

        // The integer overload of Random.Range excludes the maximum, so the gap is 3, 4 or 5
        // seconds.
        nextIdleTime = Time.time + Random.Range(3, 6);
        _anim.SetTrigger("Blink");
    }



    private void SpinStartMessage()
    {
        _anim.SetTrigger("Wave");
    }

    private void SpinCompleteMessage()
    {
       
    }
}
