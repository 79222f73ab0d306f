using UnityEngine;

/// <summary>
/// The slot engine on the SlotMenuGameContainer; here only what Reconnect calls when a lost
/// session ends a risk or bonus round.
/// </summary>
public class SlotController : MonoBehaviour
{
    public void RiskGameEnded()
    {
    }

    public void BonusGameEnded()
    {
    }
}
