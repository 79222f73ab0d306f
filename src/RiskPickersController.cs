using UnityEngine;

/// <summary>
/// The markers over the four cards of the five-card risk game: the picked card's shows.
/// </summary>
public class RiskPickersController : MonoBehaviour
{
    public SpriteRenderer[] pickers;

    public void Activate1() { Activate(0); }

    public void Activate2() { Activate(1); }

    public void Activate3() { Activate(2); }

    public void Activate4() { Activate(3); }

    public void ResetState()
    {
        foreach (var picker in pickers)
        {
            picker.enabled = false;
        }
    }

    private void Activate(int index)
    {
        pickers[index].enabled = true;
    }
}
