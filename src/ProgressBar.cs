/*
 * Mirrors CurrentValue onto the NGUI UIProgressBar on the same object and writes a caption,
 * formatted by _progressType, into the UILabel on the label object. Start must find the
 * UIProgressBar before FixedUpdate uses it, and FixedUpdate refreshes both on every physics step.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    private UIProgressBar _progressBar;

    public GameObject label;
    public float _progressBarValue = 0.0f;
    public ProgressBarForegroundType _progressType = ProgressBarForegroundType.Percentage;

    public float MaxValue = 100;
    public float CurrentValue
    {
        get { return _progressBarValue; }
        set { _progressBarValue = value; }
    }

    public enum ProgressBarForegroundType
    {
        None,
        Percentage,
        AbsoluteValue,
        AbsoluteValueMaxValue
    }


    void Start()
    {
        _progressBar = gameObject.GetComponent<UIProgressBar>();
        _progressBar.value = 0;
    }

    /// <summary>
    /// Clamps number into the range from min to max; for example, 1.4 with bounds 0 and 1 gives 1.
    /// </summary>
    float guardNumber(float number, float min, float max)
    {
        return System.Math.Max(min, System.Math.Min(max, number));
    }


    void FixedUpdate()
    {       
        string resultText;
        switch (_progressType)
        {
            case ProgressBarForegroundType.Percentage:
                // CurrentValue 37.5 with MaxValue 50 gives 0.75, which is shown as "75%". Any
                // value above MaxValue stays at "100%".
                resultText = ((int)(guardNumber(CurrentValue / MaxValue, 0, 1) * 100)) + "%";
                break;
                
            case ProgressBarForegroundType.AbsoluteValue:
                resultText = ((int)(guardNumber(CurrentValue, 0, MaxValue))).ToString();
                break;
                
            case ProgressBarForegroundType.AbsoluteValueMaxValue:
                resultText = string.Format("{0} / {1}", ((int)(guardNumber(CurrentValue, 0, MaxValue))).ToString(),
                                                  ((int)MaxValue).ToString());
                break;

            default:
                resultText = string.Empty;
                break;
        }

        // The bar fill uses the unclamped ratio, while the caption above is clamped.
        _progressBar.value = (CurrentValue / MaxValue);
        label.GetComponent<UILabel>().text = resultText;
    }

}
