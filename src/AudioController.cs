using Core.Server;
using UnityEngine;

/// <summary>
/// One named sound: plays the AudioSource beside it while sounds are on.
/// </summary>
public class AudioController : MonoBehaviour
{
    [SerializeField]
    private string clipName;

    public string ClipName
    {
        get { return clipName; }
    }

    public void Play()
    {
        var source = GetComponent<AudioSource>();
        if (source != null && SessionData.Instance.IsPlaySound)
        {
            source.Play();
            LogUtil.D(this, "Play " + clipName);
        }
    }

    public void Stop()
    {
        var source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.Stop();
        }
    }
}
