/*
 * Scales the object to 1.15 on wide screens and to 1 otherwise, in the editor as well, and
 * recomputes whenever the screen width changes.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ScaleForScreenSize : MonoBehaviour
{
    float screenWidth;
    float screenHeight;

    float normalScale = 1f;
    float bigScale = 1.15f;

    float screenSizeLimit = 1.7f;

	void Start ()
    {
        SetScale();
	}

    void Update()
    {
        if (screenWidth != Screen.width)
        {
            SetScale();
        }
    }

    void SetScale()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        float coef = screenWidth / screenHeight;

        // A 1920x1080 screen gives about 1.78, which is at least 1.7, so the big scale applies;
        // 1024x768 gives about 1.33, so the normal scale applies.
        if (coef >= screenSizeLimit)
        {
            gameObject.transform.localScale = new Vector3(bigScale, bigScale, bigScale);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(normalScale, normalScale, normalScale);
        }
    }
}
