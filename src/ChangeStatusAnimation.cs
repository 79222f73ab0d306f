using System.Collections;
using UnityEngine;

/// <summary>
/// Animates a status icon's change: it shrinks, takes the new status's skin (SetStatusIcon of the
/// StatusIcon or StatusButton beside it) and grows back.
/// </summary>
public class ChangeStatusAnimation : MonoBehaviour
{
    public float Duration = 0.3f;

    public void ChangeStatus()
    {
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        TweenScale.Begin(gameObject, Duration, Vector3.zero);
        yield return new WaitForSeconds(Duration);
        SendMessage("SetStatusIcon", SendMessageOptions.DontRequireReceiver);
        TweenScale.Begin(gameObject, Duration, Vector3.one);
    }
}
