/*
 * Sets the Animator's "Work" bool to true when a spin starts and to false when it completes.
 */
using UnityEngine;

public class GearAnimator : MonoBehaviour {

	private Animator _anim;

	void Start () {
		_anim = GetComponent<Animator>();
	}

	void SpinStartMessage()
	{
		_anim.SetBool("Work", true);
	}

    void SpinCompleteMessage()
    {
        _anim.SetBool("Work", false);
    }
	
}
