/*
 * Fills the status labels assigned in the inspector from the session's status list. For the
 * Diamond status, it hides the progress bar container and shows the diamond object instead.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StatusesLabel
{
	public Core.Server.StatusType statusType;
	public UILabel statusName;
	public UILabel statusPoints;
}

public class StatusShortController : MonoBehaviour
{
	public GameObject ProgressBarContainer;
	public GameObject Diamond;
	public List<StatusesLabel> statusesLabel;

	void Start()
	{

		SetStatusesList ();

		if (UnitySlot.User.CurrentStatus.Equals (Core.Server.StatusType.Diamond)) 
		{
			ProgressBarContainer.SetActive (false);
			Diamond.SetActive (true);
		} 
		else 
		{
			ProgressBarContainer.SetActive (true);
			Diamond.SetActive (false);
		}
	}

	private void SetStatusesList ()
	{
		Core.Server.SessionData data = Core.Server.SessionData.Instance;

		if(data.StatusesListItem.Count > 0)
		{
			// Each session item is checked against every label of the same status type; a repeated
			// status leaves the last item's text.
			foreach(Core.Server.StatusesListItem  item in data.StatusesListItem)
			{
				foreach(StatusesLabel statlabel in statusesLabel)
				{
					if(statlabel.statusType.Equals(item.Status))
					{
						statlabel.statusName.text = StringUtil.GetEnumValue(item.Status);
						// The points text is left blank for zero or negative points.
						statlabel.statusPoints.text = item.Points > 0 ? StringUtil.FormatMoney(item.Points)+" "+"ОС" : string.Empty;
					}
				}
			}
		}
	}
}
