/*
 * Starts the bonus music on a bonus message, while the bet and lines messages play nothing.
 */
using UnityEngine;

public class GnomeSoundsMain : MonoBehaviour
{
    public void BetMessage()
    {
    }

    public void LinesMessage()
    {
    }

    public void BonusMessage()
    {
        UnitySlot.SoundManager.Instance.Play("bonus:music");
    }
}
