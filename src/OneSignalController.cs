/*
 * Starts OneSignal push with the Android project id and the Google project number. The player id
 * is stored in GamePrefs under "oneSignalID" once the SDK reports it. The handler receives
 * notifications but has an empty body.
 */
using UnityEngine;
using System.Collections.Generic;
using UnitySlot;
using Core.Server;

public class OneSignalController : MonoBehaviour {

	#region Public fields

	public string GoogleProjectNumber;
	public string ProjectIdIOS;
	public string ProjectIdAndroid;

	#endregion


	#region Unity life circle

	void Start() {
		OneSignal.Init(ProjectIdAndroid, GoogleProjectNumber, HandleNotification);
		OneSignal.IdsAvailable((playerId, pushToken) => GamePrefs.Add("oneSignalID", playerId));
	}

	#endregion


	#region Main functions

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {

	}

	#endregion
	

}
