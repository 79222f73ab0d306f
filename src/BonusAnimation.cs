/*
 * Keeps at most one bonus-sum label alive under this object. Every public overload funnels into
 * the private StartLabelAnimation, which destroys the previous label, instantiates LabelPrefab as
 * a child, and configures its BonusLabelAnimation with position, sum and delay before starting it.
 * Instance is assigned in Awake, so code reaching this through the static property needs Awake to
 * have run first.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows a won bonus sum rising over the screen: one BonusLabelAnimation made from the prefab
/// under this object at a time.
/// </summary>
public class BonusAnimation : MonoBehaviour
{
    public static BonusAnimation Instance { get; private set; }

    public GameObject LabelPrefab;

    private GameObject current;

    void Awake()
    {
        // Each Awake overwrites Instance, so with several such objects the last one woken is the
        // one reached.
        Instance = this;
    }

    public void StartLabelAnimation(int sum, Action onComplete)
    {
        StartLabelAnimation(sum, Vector3.zero, 0f, onComplete);
    }

    public void StartLabelAnimation(int sum, Vector3 startPosition)
    {
        StartLabelAnimation(sum, startPosition, 0f, null);
    }

    public void StartLabelAnimation(int sum, float delay)
    {
        StartLabelAnimation(sum, Vector3.zero, delay, null);
    }

    public void StartLabelAnimation(int sum, float delay, Action onComplete)
    {
        StartLabelAnimation(sum, Vector3.zero, delay, onComplete);
    }

    public void DestroyAnimation()
    {
        if (current != null)
        {
            NGUITools.Destroy(current);
        }
    }

    private void StartLabelAnimation(int sum, Vector3 startPosition, float delay, Action onComplete)
    {
        // Destroying first keeps the one-label rule; current is then replaced with the new child.
        DestroyAnimation();
        current = NGUITools.AddChild(gameObject, LabelPrefab);
        // LabelPrefab must carry BonusLabelAnimation, otherwise GetComponent returns null and the
        // next line throws.
        var label = current.GetComponent<BonusLabelAnimation>();
        label.SetStartPosition(startPosition);
        label.SetBonusSum(sum);
        label.SetDelay(delay);
        // A null onComplete becomes an empty delegate, so StartAnimation always receives a
        // callable action.
        label.StartAnimation(onComplete ?? delegate { });
    }
}
