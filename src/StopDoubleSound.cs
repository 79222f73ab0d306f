/*
 * Stops the risk waiting sound whenever the object is enabled and on each spin message.
 */
using UnitySlot;

public class StopDoubleSound : UnityEngine.MonoBehaviour
{
    void OnEnable()
    {
        SoundManager.Instance.Stop("risk:wait");
    }

    private void SpinMessage()
    {
        SoundManager.Instance.Stop("risk:wait");
    }
}
