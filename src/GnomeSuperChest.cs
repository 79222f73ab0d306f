/*
 * Represents one chest in the super game, identified by chestId. OnOpen broadcasts this id to the
 * bonus container, and every chest that gets SuperGameChooseChestMessage disables its collider, so
 * no second choice can be made. The later open, win and lose messages carry the chosen id, so only
 * the matching chest plays those animations. Its OpenAnimationComplete moves the controller on,
 * and a reset turns the collider back on.
 */
using UnityEngine;

public class GnomeSuperChest : MonoBehaviour
{

    public int chestId;
	private Animator _anim;

	// Use this for initialization
	private void Start ()
	{
	    _anim = GetComponent<Animator>();
	}

    public void OnOpen()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        // The chosen id travels with every later broadcast of the round.
        bonusGameContainer.BroadcastMessage("SuperGameChooseChestMessage", chestId, SendMessageOptions.DontRequireReceiver);

        GetComponent<Collider>().enabled = false;  
    }

    public void SuperGameChooseChestMessage(int choosedChestId)
    {
        GetComponent<Collider>().enabled = false;  
    }
    
    public void BonusGameStart()
    {
        ResetState();
    }

    private void ResetState()
    {
        GetComponent<Collider>().enabled = true;  
        
        if (_anim != null)
        {
            _anim.SetTrigger("Reset");
        }
    }

	public void SuperGameOpenChestWinMessage(int choosedChestId)
	{
	    // Chests whose id does not match ignore the message.
	    if (choosedChestId == chestId)
	    {
		   _anim.SetTrigger("Win");
	    }
	}
	
	public void SuperGameOpenChestLoseMessage(int choosedChestId)
	{
        if (choosedChestId == chestId)
        {
		    _anim.SetTrigger("Lose");
        }

    }

    public void OpenAnimationComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("SuperGameOpenAnimationCompleteMessage", SendMessageOptions.DontRequireReceiver);
    }

    public void SuperGameChestWinMessage(int choosedChestId)
    {
        if (choosedChestId == chestId)
        {
            // This chest's Open trigger is set only here, when SuperGameChestWinMessage names its
            // id.
            _anim.SetTrigger("Open");
        }
	}
    
    public void SuperGameResetMessage()
    {
        ResetState();
    }

}
