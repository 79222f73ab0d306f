/*
 * Shows the arrow sprite at bonus start and on reset, and hides it once any chest is chosen. The
 * null checks cover messages that arrive before Start has cached the renderer.
 */
using UnityEngine;

public class GnomeSuperArrow : MonoBehaviour
{
    private SpriteRenderer _sprite;

    // Use this for initialization
    private void Start()
    {
        _sprite = GetComponent<SpriteRenderer>();
    }

    public void BonusGameStart()
    {
        ResetState();
    }

    public void SuperGameResetMessage()
    {
        ResetState();
    }

    private void ResetState()
    {
        if (_sprite != null)
        {
            _sprite.enabled = true;
        }
    }

    public void SuperGameChooseChestMessage(int chestId)
    {
        if (_sprite != null)
        {
            _sprite.enabled = false;
        }
    }
}
