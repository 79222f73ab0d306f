/*
 * Shows the user's progress between the previous and next status thresholds as an NGUI bar, with a
 * "current/next" points label. Start caches the three point values. Update rewrites the label and
 * the bar whenever their computed values differ from what is displayed.
 */
using UnityEngine;

public class StatusProgressBar : MonoBehaviour
{
	private UIProgressBar _progressBar = null;
	private UILabel _pointsLabel = null;

	private double _prevStatusPoints;
	private double _currentStatusPoints;
	private double _nextStatusPoints;
	private float _progressBarValue;
	/// <summary>
	/// Lower bound applied by GetProgress; no upper bound is applied.
	/// </summary>
	private float _minProgressBarValue = 0.03f;

	void Start ()
	{
		_currentStatusPoints = UnitySlot.User.CurrentStatusPoints;
		_nextStatusPoints = UnitySlot.User.NextStatusPoints;
		_prevStatusPoints = UnitySlot.User.PreviousStatusPoints;

		_progressBar = gameObject.GetComponent<UIProgressBar> ();

		// label
		_pointsLabel = transform.FindChild ("PointsLabel").GetComponent<UILabel> ();
		_pointsLabel.text = GetLabelText();
		_progressBar.value = GetProgress();
	}

	void Update ()
	{
		// The points are re-read when they change, the previous threshold with them.
		if (_currentStatusPoints != UnitySlot.User.CurrentStatusPoints ||
			_nextStatusPoints != UnitySlot.User.NextStatusPoints) 
		{
			_currentStatusPoints = UnitySlot.User.CurrentStatusPoints;
			_nextStatusPoints = UnitySlot.User.NextStatusPoints;
			_prevStatusPoints = UnitySlot.User.PreviousStatusPoints;
		}

		if (_pointsLabel.text != GetLabelText())
		{
			_pointsLabel.text = GetLabelText();
		}

		if (_progressBar.value != GetProgress())
		{
			_progressBar.value = GetProgress ();
		}
	}

	public float GetProgress()
	{
		// Previous 1000, next 5000, current 3000 gives 2000/4000 = 0.5; current 1100 gives 0.025,
		// which is raised to 0.03. Equal thresholds divide by zero in double arithmetic, which
		// yields infinity or NaN rather than an exception.
		float progress = (float)((_currentStatusPoints - _prevStatusPoints) / (_nextStatusPoints - _prevStatusPoints));

		if (progress < _minProgressBarValue)
		{
			progress = _minProgressBarValue;
		}

		return progress;
	}

	private string GetLabelText()
	{
		// Both values are rounded to whole points before formatting, so 1499.6 against 5000 shows
		// as 1500/5000.
		double cPoints = System.Math.Round(_currentStatusPoints, 0);
		double nPoints = System.Math.Round(_nextStatusPoints, 0);
		return StringUtil.FormatMoney(cPoints) + "/" + StringUtil.FormatMoney(nPoints);
	}
}
