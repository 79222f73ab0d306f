using UnityEngine;

/// <summary>
/// Text drawn in a bitmap font: the label beside it shows what SetText gives.
/// </summary>
public class SpriteFont : MonoBehaviour
{
    public string text { get; private set; }

    public void SetText(string value)
    {
        text = value;
        var label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = value;
        }
    }
}
