/*
 * A lever the player clicks in the bonus game, identified by its GameObject name parsed as an
 * integer. A click broadcasts that number and disables the lever's collider. When the lever
 * animation starts, every lever is disabled and the chosen one sets "No". After the wagon
 * completes, only levers not yet "Activated" become clickable again.
 */
using UnityEngine;

public class GnomeBonusLever : MonoBehaviour {

    private Animator _anim;

	// Use this for initialization
	void Start ()
	{
	    _anim = GetComponent<Animator>();
	}
	
    public void OnSwitch()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("BonusGameChooseWagonMessage", int.Parse(name), SendMessageOptions.DontRequireReceiver);
        GetComponent<Collider>().enabled = false;
    }

    public void BonusGameStart()
    {
        ResetState();
    }

    public void BonusGameLeverStartMessage(int wagonNum)
    {
        GetComponent<Collider>().enabled = false;
        
        if (int.Parse(name) == wagonNum)
            _anim.SetBool("No", true);
    }

    public void BonusGameWagonWinMessage(int wagonNum)
    {
        // A win and a loss mark the chosen lever in the same way.
        BonusGameWagonLoseMessage(wagonNum);
    }

    public void BonusGameWagonLoseMessage(int wagonNum)
    {
        if (int.Parse(name) != wagonNum)
            return;

        _anim.SetBool("No", false);
        _anim.SetBool("Activated", true);
    }

    public void BonusGameGnomeWagonCompleteMessage()
    {
        if (_anim.GetBool("Activated"))
            return;

        GetComponent<Collider>().enabled = true;
    }

    void ResetState()
    {
        GetComponent<Collider>().enabled = true;
        if (_anim != null)
        {
            _anim.SetBool("No", false);
            _anim.SetBool("Activated", false);
        }
    }
}
