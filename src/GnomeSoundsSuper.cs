/*
 * Maps each super game and bonus game message to one SoundManager clip key. Both wagon outcomes
 * share one key, and the two wagon-complete handlers play nothing.
 */
using UnitySlot;
using UnityEngine;

public class GnomeSoundsSuper : MonoBehaviour
{
    public void SuperGameShowScoreMessage()
    {
        SoundManager.Instance.Play("super:show:win");
    }

    public void SuperGameChooseChestMessage()
    {
        SoundManager.Instance.Play("super:open");
    }

    public void SuperGameChestWinMessage()
    {
        SoundManager.Instance.Play("super:win");
    }

    public void SuperGameChestLoseMessage()
    {
        SoundManager.Instance.Play("super:lose");
    }

    public void BonusGameLeverStartMessage()
    {
        SoundManager.Instance.Play("bonus:pull");
    }

    public void BonusGameWagonLoseMessage()
    {
        SoundManager.Instance.Play("bonus:open");
    }

    public void BonusGameWagonWinMessage()
    {
        SoundManager.Instance.Play("bonus:open");
    }

    public void BonusGameSlimeSoundMessage(bool protect)
    {
        // With protect true the key becomes "bonus:lose:umb"; otherwise it is plain "bonus:lose".
        SoundManager.Instance.Play("bonus:lose" + (protect?":umb":string.Empty));
    }

    public void BonusGameGemSoundMessage()
    {
        SoundManager.Instance.Play("bonus:win");
    }

    public void BonusGameGnomeWagonCompleteMessage()
    {
    }

    public void zzzBonusGameGnomeWagonCompleteMessage()
    {
    }
}
