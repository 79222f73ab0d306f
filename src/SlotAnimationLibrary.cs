using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Обертка аниматоров, для уменьшения связанности
/// </summary>
public class SlotAnimationLibrary : MonoBehaviour
{
    /// <summary>
    /// Получить аниматор по имени клипа
    /// </summary>
    public SlotAnimation GetAnimation(string clipName)
    {
        // Children are searched on every call, so animators added later are found. With duplicate
        // clip names the first one found wins; null is returned when none match.
        var anims = gameObject.GetComponentsInChildren<SlotAnimation>();

        return anims.Where(a => a.ClipName == clipName).FirstOrDefault();
    }

    /// <summary>
    /// Вернуть список имен всех клипов
    /// </summary>
    public IEnumerable<string> GetAnimations()
    {
        var anims = gameObject.GetComponentsInChildren<SlotAnimation>();

        // Returns a new list, so later changes to the hierarchy do not alter it.
        return anims.Select(a => a.ClipName).ToList();
    }
}
