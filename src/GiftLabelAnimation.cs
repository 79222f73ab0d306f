using System;
using UnityEngine;

/// <summary>
/// The "+sum" of a collected gift: it rises from the row's button and fades out, then runs the
/// callback and goes.
/// </summary>
public class GiftLabelAnimation : MonoBehaviour
{
    public UILabel SumLabel;
    public float Duration = 0.6f;
    public float Rise = 60f;

    private Vector3 startPosition;

    public void SetStartPosition(Vector3 startPosition)
    {
        this.startPosition = startPosition;
    }

    public void SetBonusSum(long sum)
    {
        SumLabel.text = "+" + StringUtil.FormatMoney(sum);
    }

    public void StartAnimation(Action animationCompleteAction)
    {
        transform.localPosition = startPosition;
        TweenPosition.Begin(gameObject, Duration, startPosition + new Vector3(0, Rise, 0));
        TweenAlpha.Begin(gameObject, Duration, 0f).AddOnFinished(() =>
        {
            if (animationCompleteAction != null)
                animationCompleteAction();
            Destroy(gameObject);
        });
    }
}
