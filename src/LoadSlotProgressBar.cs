using UnityEngine;

public class LoadSlotProgressBar : MonoBehaviour
{
	public UIProgressBar ProgressBar;
	public UILabel ProgressLabel;
	float slotMenuLoadProgress;

	void Awake()
	{
		// Shows 0% before the first progress message arrives.
		slotMenuLoadProgress = 0;
		SetProgress();
	}

	// set percentValue to text label
	private string FormatPercent(float percent)
	{
		// Progress is a 0..1 fraction; 0.456 shows as "46%".
		return string.Format("{0}%", Mathf.RoundToInt(percent*100));
	}

	// Set value of progress bar
	private void SetProgress()
	{
		// Save progress value
		float progress = slotMenuLoadProgress;

		// Try find progress bar, if it is not set
		if (!ProgressBar) {
			// When the fields are unassigned, the children must be named exactly "Progress Bar"
			// and "Label".
			ProgressBar = gameObject.transform.Find("Progress Bar").gameObject.GetComponent<UIProgressBar>();
		}

		// Try find text label, if it is not set
		if (!ProgressLabel) {
			ProgressLabel = gameObject.transform.Find("Label").gameObject.GetComponent<UILabel>();
		}

		if (ProgressBar && ProgressLabel) {
			ProgressBar.value = progress;
			ProgressLabel.text = FormatPercent(progress);
		}

	}

	// message from LobbyLoader script
	public void SetSlotMenuLoadProgress(float percent)
	{
		slotMenuLoadProgress = percent;
		SetProgress();
	}
}
