using UnityEngine;

/// <summary>
/// Keeps the help animation's active state equal to whether this renderer is enabled, so the
/// animation does not render while its screen is hidden.
/// </summary>
public class InfoScreenAnimationHook : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer thisRenderer;

    [SerializeField]
    private GameObject helpAnimation;

    /// <summary>
    /// this hook needs to disable unnecessary rendering of help animation
    /// </summary>
    private void Update()
    {
        // following GameObject's SpriteRendererState
        if (helpAnimation.activeSelf != thisRenderer.enabled)
        {
            helpAnimation.SetActive(thisRenderer.enabled);
        }
    }
}
