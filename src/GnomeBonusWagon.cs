/*
 * A wagon in the bonus game whose GameObject name, parsed as an integer, is matched against the
 * chosen lever number. A win or lose broadcast for its number triggers the gem or slime drop.
 * Animation events at the end of those clips broadcast the matching completion message to the
 * container, and a gem also writes Coef into the child SpriteFont, whose text the controller's
 * countdown reads later.
 */
using UnityEngine;

public class GnomeBonusWagon : MonoBehaviour
{
    private Animator _anim;
    private float nextIdleTime;

    private SpriteFont _spriteFont;

    // Use this for initialization
    void Start()
    {
        _anim = GetComponent<Animator>();
        _spriteFont = GetComponentInChildren<SpriteFont>();
        // The first shine comes 5 to 7 seconds into play, because integer Random.Range leaves out
        // 8. Later shines keep the same spacing.
        nextIdleTime = Random.Range(5, 8);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time < nextIdleTime)
            return;

        _anim.SetTrigger("Shine");
        nextIdleTime = Time.time + Random.Range(5, 8);
    }

    void ResetState()
    {
        if (_anim != null)
            _anim.SetTrigger("Reset");

        // Clearing the text makes a later countdown parse it as 0.
        if (_spriteFont != null)
            _spriteFont.SetText(string.Empty);
    }

    public void BonusGameStart()
    {
        ResetState();
    }

    public void GemAnimationComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("BonusGameGnomeWagonWinCompleteMessage", SendMessageOptions.DontRequireReceiver);
        ShowCoef();
    }

    public void SlimeAnimationComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("BonusGameGnomeWagonLoseCompleteMessage", SendMessageOptions.DontRequireReceiver);
    }

    public void SlimeProtectedAnimationComplete()
    {
        var bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        bonusGameContainer.BroadcastMessage("BonusGameGnomeWagonLoseProtectedCompleteMessage",
                                            SendMessageOptions.DontRequireReceiver);
    }

    public void BonusGameWagonLoseMessage(int wagonNum)
    {
        if (int.Parse(name) != wagonNum)
            return;

        _anim.SetTrigger("DropSlime");
    }

    public void BonusGameWagonWinMessage(int wagonNum)
    {
        if (int.Parse(name) != wagonNum)
            return;

        _anim.SetTrigger("DropGem");
    }

    void ShowCoef()
    {
        _spriteFont.SetText(UnitySlot.GameState.BonusGame.Coef + string.Empty);
    }
}
