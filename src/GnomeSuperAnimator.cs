/*
 * Moves and animates the super game character. Choosing a chest places it at that chest's point
 * and fires KeyOpen, and KeyAnimationComplete then broadcasts to the bonus container so the
 * controller can pick the open-chest outcome. Win and Lose triggers end in completion calls that
 * both broadcast SuperGameCompleteMessage. Reset returns the character to points[0], and the Lives
 * parameter follows the free game's lives.
 */
using UnitySlot;
using UnityEngine;

public class GnomeSuperAnimator : MonoBehaviour
{
    public Transform[] points;
    private Animator _anim;
    private float nextIdleTime = 3;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    private readonly string[] triggersIdle = {"PointLeft", "PointRight"};

    // Use this for initialization
    void Start()
    {
        _anim = GetComponent<Animator>();
    }

    private void BonusGameChangeLivesMessage()
    {
        _anim.SetInteger("Lives", GameState.FreeGame.Lives);
    }

    private void ResetState()
    {
        // BonusGameStart can arrive before Start has cached the Animator.
        if (_anim != null)
        {
            _anim.SetTrigger("Reset");
        }

        // points[0] is the starting spot, and chest ids index points directly, so there must be an
        // entry for every chest id.
        transform.position = points[0].position;
    }

    public void BonusGameStart()
    {
        ResetState();
        BonusGameChangeLivesMessage();
    }

    public void SuperGameChooseChestMessage( int chestId)
    {
        transform.position = points[chestId].position;
        _anim.SetTrigger("KeyOpen");
    }

    public void KeyAnimationComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        // DontRequireReceiver keeps the broadcast from raising an error when no object under the
        // container handles it.
        bonusGameContainer.BroadcastMessage("SuperGameKeyAnimationCompleteMessage", SendMessageOptions.DontRequireReceiver);    
    }


    public void SuperGameChestWinMessage()
    {
        _anim.SetTrigger("Win");
    }

    public void SuperGameChestLoseMessage()
    {
        _anim.SetTrigger("Lose");
    }

    public void LoseAnimationComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("SuperGameCompleteMessage", SendMessageOptions.DontRequireReceiver);
    }

    public void WinAnimationComplete()
    {
 
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("SuperGameCompleteMessage", SendMessageOptions.DontRequireReceiver);
    }

    public void SuperGameResetMessage()
    {
        ResetState();
    }
}
