/*
 * Loads the game hall scene behind a loading bar. Start unloads any asset bundle held in
 * SessionData, then the Load coroutine starts the scene load with activation held back, fills the
 * bar, and lets the scene activate once loading reaches 0.9.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;

public class LoadGameHall : MonoBehaviour
{
	private LoadingProgressBar progressBar;

    private void Start()
    {
        progressBar = gameObject.GetComponent<LoadingProgressBar>();

        if (SessionData.Instance.Bundle != null)
        {
            SessionData.Instance.Bundle.Unload(true);
            SessionData.Instance.Bundle = null;
        }

        StartCoroutine(Load());
    }

	private IEnumerator Load()
	{
		LogUtil.D(this, "Loading gamehall...");

		Resources.UnloadUnusedAssets();
		var ao = SessionData.Instance.LoadGamehall();
        // With activation held, Unity's reported progress stops at 0.9, so the check below waits
        // for 0.9 rather than 1.
        if (ao != null) ao.allowSceneActivation = false;

		LogUtil.D(this, "Filling progress bar...");
		// The bar gains 0.01 per frame, so starting from zero it takes about 99 frames to pass
		// 0.98.
		while (progressBar.SceneLoadProgress <= 0.98f)
		{
			progressBar.SceneLoadProgress += 0.01f;
            yield return new WaitForEndOfFrame();
		}
		LogUtil.D(this, "Filling progress bar...ok");

	    if (ao != null)
	        while (!ao.isDone)
	        {
	            if (ao.progress >= 0.9f)
	            {
					progressBar.SceneLoadProgress = 1f;
					LogUtil.D(this, "Loading gamehall scene...ok");
					ao.allowSceneActivation = true;

                    NGUITools.Destroy(gameObject);
                    
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
	            }

	            yield return 0;
	        }
    }
}
