using UnityEngine;
using Core.Server;

public class AddTopBar : MonoBehaviour
{
	public float funTopBarHeight;

	void Awake()
	{	
        // Marks the current scene as not the game hall. PopupManager chooses its analytics source
        // from this flag.
        SessionData.Instance.IsGameHall = false;

        LogUtil.D(this, "Get top container...");
        GameObject topContainer = Resources.Load("Prefabs/Common/TopContainer") as GameObject;
		LogUtil.D(this, "Get top container...ok");

		GameObject topBar = NGUITools.AddChild(gameObject, topContainer);

		UIWidget TopContainer = topBar.GetComponent<UIWidget>();

		// Set anchor
		TopContainer.SetAnchor(gameObject);

		// The pixel-based offset relative to topAnchor
		TopContainer.bottomAnchor.Set(1f, -funTopBarHeight);

		// Update the anchors, applying the y offset
		TopContainer.UpdateAnchors();
	}
}
