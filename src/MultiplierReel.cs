/*
 * Animates a bottle overlay over the fifth reel, where each overlay renderer follows one icon of
 * that reel and shows an empty or full bottle sprite. Start collects the reel's icons after an
 * end-of-frame wait. Special starts Spin, which scrolls those icons down for three seconds, while
 * Special itself flies a sprite onto random overlay positions five times. LateUpdate moves every
 * overlay onto its icon each frame and refills it at random while spinEnd is false; once
 * SetIconMessage queues a result, it puts the real symbol's bottle on one slot. SpinStartMessage
 * turns the random refills back on.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MultiplierReel : MonoBehaviour
{
    [SerializeField]
    Transform ReelsParent;
    [SerializeField]
    SpriteRenderer specialRenderer;
    Transform specialTransform;
    [SerializeField]
    Sprite[] specialIcons;
    [SerializeField]
    SpriteRenderer[] iconOverlay;
    [SerializeField]
    Transform[] iconOvervayTransform;
    [SerializeField]
    Sprite[] fullBottles;
    [SerializeField]
    Sprite[] emptyBottles;
    [SerializeField]
    Sprite[] multipliersIcon;

    /// <summary>
    /// Keys are symbol ids read from ReelSymbols, and values index multipliersIcon and fullBottles,
    /// so both arrays need five entries. Any id not listed here shows an empty bottle in
    /// LateUpdate.
    /// </summary>
    Dictionary<int, int> mapping = new Dictionary<int, int>()
        {
            {2, 0},
            {3, 1},
            {5, 2},
            {10, 3},
            {20, 4},
        };
    /// <summary>
    /// Children of ReelsParent's fifth child, in child order; entry i pairs with iconOverlay[i] and
    /// iconOvervayTransform[i].
    /// </summary>
    List<Transform> reel4Icons = new List<Transform>();

    /// <summary>
    /// Set by SetIconMessage and cleared by SpinStartMessage; while it is true, LateUpdate makes no
    /// random refills.
    /// </summary>
    bool spinEnd = false;

    /// <summary>
    /// One-shot flag that the next LateUpdate reads and clears; indexSet holds the ReelSymbols
    /// index to show.
    /// </summary>
    bool iconHasSet = false;

    int indexSet;

    /// <summary>
    /// index must be a key of mapping, or the Dictionary indexer throws KeyNotFoundException; for
    /// example, GetIcon(5) returns multipliersIcon[2].
    /// </summary>
    public Sprite GetIcon(int index)
    {
        return multipliersIcon[mapping[index]];
    }

    void Awake()
    {
        for (int i = 0; i < iconOverlay.Length; i++)
        {
            // Filled here rather than in the Inspector, so iconOvervayTransform needs at least as
            // many slots as iconOverlay.
            iconOvervayTransform[i] = iconOverlay[i].transform;
        }

    }

    [SerializeField]
    CurrentSlotInfo slotInfo;

    IEnumerator Start()
    {
        specialTransform = specialRenderer.transform;

        yield return new WaitForEndOfFrame();

        // GetChild(4) is the fifth child and must exist; iconOverlay needs an entry for each of
        // its children.
        Transform reel4 = ReelsParent.GetChild(4);

        for (int i = 0; i < reel4.childCount; i++)
        {
            reel4Icons.Add(reel4.GetChild(i));
            // Int Range(0, 5) excludes 5 and gives 0 to 4, so emptyBottles needs five sprites.
            iconOverlay[i].sprite = emptyBottles[UnityEngine.Random.Range(0, 5)];
        }

    }

    public IEnumerator Special()
    {
        specialTransform.gameObject.SetActive(true);
        // Spin runs alongside this loop and is not awaited here.
        StartCoroutine(Spin());
        for (int i = 0; i < 5; i++)
        {

            // rnd indexes both specialIcons and iconOvervayTransform, so specialIcons must not be
            // longer than the overlay array.
            int rnd = UnityEngine.Random.Range(0, specialIcons.Length);
            Vector3 end = iconOvervayTransform[rnd].localPosition;
            specialTransform.localPosition = new Vector3(-4f, 0f, 0f);
            specialRenderer.sprite = specialIcons[rnd];

            while (specialTransform.localPosition.x < end.x)
            {
                Vector3 pos = specialTransform.localPosition;
                yield return new WaitForEndOfFrame();
                // The speeds cover the span from x = -4 to the target in 0.5 s. For a target of
                // (1, 2), x moves 10 units and y 4 units per second, with y starting from 0.
                pos.x += (end.x + 4f) / 0.5f * Time.deltaTime;
                pos.y += end.y / 0.5f * Time.deltaTime;
                specialTransform.localPosition = pos;
            }

            // Snaps to the exact target, because the last frame step can overshoot. The position
            // is read again because LateUpdate keeps moving overlays with their icons during the
            // flight.
            specialTransform.localPosition = iconOvervayTransform[rnd].localPosition;

            UnitySlot.SoundManager.Instance.Play("freegame:start:anim");
        }

        specialTransform.gameObject.SetActive(false);
    }

    void LateUpdate()
    {

        // Tracks the icon with the lowest world y this frame, which decides the slot that receives
        // a queued symbol.
        float min = Mathf.Infinity;

        int minChild = 0;

        for (int i = 0; i < reel4Icons.Count; i++)
        {
            Vector3 pos = reel4Icons[i].position;

            if (pos.y < min)
            {
                min = pos.y;
                minChild = i;
            }

            // An icon that is higher than its overlay's last position has wrapped from bottom to
            // top, so its overlay gets a new random bottle before following it.
            if (pos.y > iconOvervayTransform[i].position.y && !spinEnd)
            {
                UpdateIcon(iconOverlay[i]);
            }

            iconOvervayTransform[i].position = pos;
        }

        if (iconHasSet)
        {
            iconHasSet = false;
            // Picks the slot before the lowest one in a five-slot cycle: lowest 0 gives 4, and
            // lowest 3 gives 2.
            minChild = (minChild + 4) % 5;

            int icon = 1;

            // An out-of-range index falls back to 1, which shows an empty bottle.
            if (indexSet < UnitySlot.GameState.CurrentGame.ReelSymbols.Count)
            {
                icon = UnitySlot.GameState.CurrentGame.ReelSymbols[indexSet];
            }

            if (icon == 1 || !mapping.ContainsKey(icon))
            {
                iconOverlay[minChild].sprite = emptyBottles[UnityEngine.Random.Range(0, 5)];
            }
            else
            {
                iconOverlay[minChild].sprite = fullBottles[mapping[icon]];
            }
        }

    }

    IEnumerator Spin()
    {
        float delta = float.NaN;
        float min = Mathf.Infinity;
        float max = Mathf.NegativeInfinity;
        float prev = float.NaN;

        // Finds the smallest gap between neighbouring icons and the lowest and highest positions.
        // Then it widens the range by half a gap on each side so an icon wraps once it is fully
        // out of view.
        for (int i = 0; i < reel4Icons.Count; i++)
        {
            float pos = reel4Icons[i].localPosition.y;

            if (float.IsNaN(prev))
            { 
                prev = pos;
            }
            else
            {
                if (float.IsNaN(delta))
                {
                    delta = Mathf.Abs(pos - prev);
                }
                else
                {
                    delta = Mathf.Min(delta, Mathf.Abs(pos - prev));
                }

                prev = pos;
            }

            min = Mathf.Min(min, pos);
            max = Mathf.Max(max, pos);
        }

        // Example: icons at y 0, 1 and 2 give a delta of 1, so icons wrap below -0.5 and land at
        // 2.5. With fewer than two icons delta stays NaN, so the wrap test is never true.
        min = min - delta / 2f;

        max = max + delta / 2f;

        float dt = 0f;

        while (dt < 3f)
        {
            for (int i = 0; i < reel4Icons.Count; i++)
            {
                Vector3 pos = reel4Icons[i].localPosition;

                pos.y -= slotInfo.slotSpeed * Time.deltaTime;

                if (pos.y < min)
                {
                    UpdateIcon(iconOverlay[i]);
                    // Jumps to max exactly and discards any distance moved past min.
                    pos.y = max;
                }

                reel4Icons[i].localPosition = pos;

            }
            yield return new WaitForEndOfFrame();
            // dt grows after the yield, so the loop runs until about three seconds of frame time
            // have passed.
            dt += Time.deltaTime;
        }


    }

    void UpdateIcon(SpriteRenderer place)
    {
        // Range(0, 4) gives 0 to 3, so three values in four pick an empty bottle and one picks a
        // full one.
        bool isEmpty = UnityEngine.Random.Range(0, 4) > 0;
        int bottle = UnityEngine.Random.Range(0, 5);
        if (isEmpty)
        {
            place.sprite = emptyBottles[bottle];
        }
        else
        {
            place.sprite = fullBottles[bottle];
        }
    }

    void SetIconMessage(int index)
    {
        // Only indexes above 11 belong to the last reel. They stop the random refills and queue
        // the real symbol for the next LateUpdate: the k-th icon set lands on row 2 - k.
        if (index > 11)
        {
            spinEnd = true;
            // Reverses the row within the column: 12 gives 14, 13 gives 13, and 14 gives 12.
            indexSet = index / 3 * 3 + 2 - index % 3;
            iconHasSet = true;
        }
    }

    void SpinStartMessage()
    {
        spinEnd = false;
    }

}
