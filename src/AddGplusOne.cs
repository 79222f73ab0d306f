/*
 * Runs the Google+ +1 flow. AddGplus records where the request came from, logs a confirm event and
 * opens the native popup. onGetGooglePlusResult receives the result string: "success" logs a +1
 * event, requests a reward and animates any nonzero amount, while "AlreadyJoined" sends a reward
 * request with false and shows nothing. Both results mark the Google+ bonus as obtained.
 */
using UnityEngine;
using System;
using Core.Server.Request;
using Core.Server.Handlers;
using Frankfort.Threading;
using Core.Server;
using Core.Server.Response;
using UnitySlot;

public class AddGplusOne : MonoBehaviour {

	private string source;

	public void AddGplus(string source)
	{
		// A null argument keeps the previous source, so the events fall back to the last non-null
		// value.
		if(source != null)
		{
			this.source = source;
		}
		
		LogUtil.D (this,"AddGplus | source: " + source);
		switch (this.source) {
		case "Gifts":
		case "InviteFriends":
			EventTracker.SimpleAction ("GPLUS_INVITE_CONFIRM");
			break;
		case "GooglePlusRate":
			EventTracker.SimpleAction ("GPLUS_POPUP_CONFIRM");
			break;
		}

		
		PhoneUtils.ShowGooglePlusPopup(name);
	}

	private void onGetGooglePlusResult(string result)
	{
		LogUtil.D(this, "Unity > onGetGooglePlusResult " + result);


		if (result.Equals("success")) {

			switch (source) {
			case "Gifts":
			case "InviteFriends":
				EventTracker.SimpleAction ("GPLUS_INVITE_PLUS1");
				break;
			case "GooglePlusRate":
				EventTracker.SimpleAction ("GPLUS_PLUS1");
				break;
			}
		
			BaseJsonHandler<RewardRequest, RewardResponse> handler = new RewardByLikeHandler(new RewardRequest("likeGPlus", true));
			handler.AddOkListener(delegate(RewardResponse response) {

				Loom.DispatchToMainThread(delegate {
					// A reward of zero produces no animation and no resource-flow event.
					if (Math.Abs(response.Reward) > 0) {
						BonusAnimation.Instance.StartLabelAnimation(response.Reward, 0.5f);
						EventTracker.ResourceFlowEvent(ResourceFlowType.Source, response.Reward, "group", "g1");
					}
				});
			});
			handler.DoRequest();

			SessionData.Instance.IsGooglePlusBonusObtained = true;
		}

		if (result.Equals("AlreadyJoined")) {
			
			// The request is sent with no listeners, so its outcome is ignored.
			new RewardByLikeHandler(new RewardRequest("likeGPlus", false)).DoRequest();

			SessionData.Instance.IsGooglePlusBonusObtained = true;
		}

	}
}
