/*
 * When the screen width or height changes, stores the new size and sends "UpdateAnchors" to this
 * object and all its children, with a receiver required.
 */
using UnityEngine;

public class UpdateAnchorsAfterResize : MonoBehaviour
{   
    int ScreenWidth;
    int ScreenHeight;

    void Start()
    {
        SetScreenSize();
    }

    void Update()
    {
        if (ScreenWidth != Screen.width || ScreenHeight != Screen.height)
        {
            SetScreenSize();
            gameObject.BroadcastMessage("UpdateAnchors", SendMessageOptions.RequireReceiver);
        }
    }

    void SetScreenSize()
    {
        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;
    }
}
