/*
 * Plays and stops sounds by name, using the child AudioController whose ClipName matches. Each
 * call scans the children again, and unknown names are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс-обертка над клипами
/// </summary>
[ExecuteInEditMode]
public class SoundPlayer : MonoBehaviour
{
    public const string Tag = "SoundPlayer";
	/// <summary>
	/// Проверка на наличие клипа по имени
	/// </summary>
	public bool Exists(string clipname)
	{
		return gameObject.GetComponentsInChildren<AudioController>().Any(c => c.ClipName == clipname);
	}

	public void Play(string clipname)
	{
		var contr = GetClip(clipname);

        if (contr != null)
		    contr.Play();
	}

    public void Stop(string clipname)
    {
        var contr = GetClip(clipname);

        if (contr != null)
            contr.Stop();
    }

    /// <summary>
	/// Вернуть имена клипов
	/// </summary>
	public List<string> GetClipNames()
	{
		return gameObject.GetComponentsInChildren<AudioController>().Select(c => c.ClipName).ToList();
	}

	public AudioController GetClip(string clipname)
	{
		// If two clips share a name, the first component found is used.
		return gameObject.GetComponentsInChildren<AudioController>().Where(c => c.ClipName == clipname).FirstOrDefault();
	}

    void Start()
    {
        // The tag lets other code find this object with FindGameObjectWithTag; the tag must exist
        // in the project's tag list.
        gameObject.tag = Tag;
    }
}
