/*
 * When enabled, waits for two end-of-frame points, then writes this object's world x into the
 * sprite material's _xMax, or into _xMin when max is true.
 */
using UnityEngine;
using System.Collections;

public class CutSpriteController : MonoBehaviour
{
    public SpriteRenderer sr;
    public bool max;

    void OnEnable()
    {
        StartCoroutine(cut());
    }

    System.Collections.IEnumerator cut()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Material m = sr.material;
        m.SetFloat(!max ? "_xMax" : "_xMin", transform.position.x);
        sr.material = m;
    }
}
