/*
 * Mirrors a load progress fraction onto a progress bar and a percent label. Setting
 * SceneLoadProgress updates both, and Start applies StartProgressPosition.
 */
using UnityEngine;

public class LoadingProgressBar : MonoBehaviour
{
    public UIProgressBar ProgressBar;
    public UILabel ProgressLabel;
    public float StartProgressPosition;
	private float _sceneLoadProgress;

    public float SceneLoadProgress
    {
        get
        {
            return _sceneLoadProgress;
        }
        set
        {
            _sceneLoadProgress = value;

            ProgressBar.value = _sceneLoadProgress;

            ProgressLabel.text = FormatPercent(_sceneLoadProgress);
        }
    }

    private void Start()
    {
        SceneLoadProgress = StartProgressPosition;
    }

    /// <summary>
    /// Treats the value as a 0..1 fraction: 0.456 becomes 45.6, which rounds to "46%".
    /// </summary>
    private string FormatPercent(float percent)
    {
        return string.Format("{0}%", Mathf.RoundToInt(percent * 100));
    }
}
