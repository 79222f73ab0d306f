/*
 * Drives the gnome in the bonus game by turning bonus-game broadcasts into Animator parameters,
 * and sends its own broadcasts back to the "BonusGameContainer"-tagged object when animation
 * events fire. When a lever is chosen, the gnome moves to that lever's anchor and pulls it. The
 * end of the lever and wagon animations is passed on to the container, and the wagon's gem or
 * slime result selects Win or Lose. "Lives" is refreshed from game state, and Update fires a
 * random idle trigger every few seconds.
 */
using UnityEngine;

public class GnomeBonusAnimator : MonoBehaviour
{
    private Animator _anim;
    /// <summary>
    /// Time.time of the next idle trigger. The first fires 3 seconds into play, and later ones come
    /// 5 or 6 seconds apart.
    /// </summary>
    private float nextIdleTime = 3.0f;
    public Transform[] leversAnchors;

    /// <summary>
    /// Set by the two lose handlers and sent with the slime-sound broadcast, so the sound can tell
    /// a protected loss from a final one.
    /// </summary>
    bool lastSlimeWithProtect;
    string[] triggersIdle = new string[] { "Blink", "PointUp", "PointUp2" };
	
	// Use this for initialization
	void Start ()
	{
	    _anim = GetComponent<Animator>();
	}

    void OnEnable()
    {
        if (_anim != null)
            _anim.SetInteger("Lives", 2);
    }

    void BonusGameChangeLivesMessage()
    {
        if (_anim != null)
            _anim.SetInteger("Lives", UnitySlot.GameState.FreeGame.Lives);
    }
    
    /// <summary>
    /// wagonNum indexes leversAnchors directly, so lever numbers must be 0-based indices inside
    /// that array.
    /// </summary>
    public void BonusGameLeverStartMessage(int wagonNum)
    {
        transform.position = leversAnchors[wagonNum].position;
        _anim.SetTrigger("Lever");
    }

    void BonusGameGnomeLeverComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("BonusGameGnomeLeverCompleteMessage", SendMessageOptions.DontRequireReceiver);
    }

    public void BonusGameGnomeWagonWinCompleteMessage()
    {
        _anim.SetTrigger("Win");
    }

    public void BonusGameGnomeWagonLoseCompleteMessage()
    {
        // Plays Lose only when no lives remain. The protected handler below plays it only when
        // lives remain.
        if (UnitySlot.GameState.BonusGame.Lives < 1)
        {
            lastSlimeWithProtect = false;
            _anim.SetTrigger("Lose");
        }
    }

    public void BonusGameGnomeWagonLoseProtectedCompleteMessage()
    {
        if (UnitySlot.GameState.BonusGame.Lives > 0)
        {
            lastSlimeWithProtect = true;
            _anim.SetTrigger("Lose");
        }
    }

    public void BonusGameGnomeWagonComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("BonusGameGnomeWagonCompleteMessage", SendMessageOptions.DontRequireReceiver);
    }

    public void BonusGameGnomeWagonCompleteMessage()
    {
        _anim.SetInteger("Lives", UnitySlot.GameState.BonusGame.Lives);
    }

    public void BonusGameLoseMessage()
    {
    }

    public void BonusGameStart()
    {
        ResetState();
        BonusGameChangeLivesMessage();
    }

    void Update()
    {
        if (Time.time < nextIdleTime) return;

        AnimateRandom(triggersIdle);
    }

    void AnimateRandom(string[] arr)
    {
        if (arr.Length < 1) return;

        var rnd = Random.Range(0, arr.Length);
        _anim.SetTrigger(arr[rnd]);

        nextIdleTime = Time.time + Random.Range(5, 7);
    }

    void ResetAnimation()
    {
        var stateInfo = _anim.GetCurrentAnimatorStateInfo(0);
        var nameHash = stateInfo.nameHash;
        _anim.Play(nameHash, -1, 0f);
    }

    void ResetState()
    {
        if (_anim != null)
        _anim.SetTrigger("Reset");
    }
    public void PlayGemSound()
    {
      var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
		bonusGameContainer.BroadcastMessage("BonusGameGemSoundMessage", SendMessageOptions.DontRequireReceiver);
    }
    
    public void PlaySlimeSound()
    {
      var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
		bonusGameContainer.BroadcastMessage("BonusGameSlimeSoundMessage", lastSlimeWithProtect, SendMessageOptions.DontRequireReceiver);
	}
    
}
