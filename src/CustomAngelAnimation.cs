/*
 * For each wild position in the free game, moves an angel from the respawn point sideways to above
 * that reel icon and then down onto it. There it swaps the heart-carrying visual for the plain
 * one, writes the heart symbol into the current reel symbols and redraws the reels. It then flies
 * the angel sideways to the exit. Icon positions are cached once in Start, so Play needs Start to
 * have run first. Each leg lasts its distance divided by speed, and wilds are handled one after
 * another because the coroutine only moves on once every leg has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

public class CustomAngelAnimation : CustomSlotAnimation
{
    [SerializeField]
    private Transform angelParent;

    [SerializeField]
    private GameObject angel;

    [SerializeField]
    private GameObject angelWithHeart;

    [SerializeField]
    private WinningIcon[] winningIcons;

    /// <summary>
    /// World positions of winningIcons, captured in Start and indexed by wild position minus one.
    /// </summary>
    private Vector3[] icons;

    [SerializeField]
    private Transform respawn;

    [SerializeField]
    private Transform exit;

    [SerializeField]
    private float speed;

    [SerializeField]
    private int heartIndex = 10;

    void Start()
    {
        icons = new Vector3[winningIcons.Length];

        for (int i = 0; i < winningIcons.Length; ++i)
        {
            icons[i] = winningIcons[i].transform.position;
        }
    }

    public override IEnumerator Play()
    {
        var wildPositions = GameState.FreeGame.WildPositions;

        foreach (int wildPos in wildPositions)
        {
            SoundManager.Instance.Play("freespin:fly");

            angelParent.position = respawn.position;
            angelWithHeart.SetActive(true);

            // Wild positions are 1-based, so a position of 1 reads icons[0].
            Vector3 iconPosition = icons[wildPos - 1];

            // go to symbol y
            Vector3 targetPosition = iconPosition;
            targetPosition.y = respawn.position.y;

            float time = 0;
            // The leg's duration is the x distance over speed: respawn x 10, target x 4 and speed
            // 2 give 3 seconds. If the result is zero or negative the loop is skipped and the next
            // leg starts straight from targetPosition.
            float timeLimit = (respawn.position.x - targetPosition.x) / speed;

            while (time < timeLimit)
            {
                time += Time.deltaTime;
                // On the last frame time/timeLimit can pass 1, but Vector3.Lerp clamps t to 0..1,
                // so the angel stops exactly on the target.
                angelParent.position = Vector3.Lerp(respawn.position, targetPosition, time / timeLimit);
                yield return new WaitForEndOfFrame();
            }

            // go down to symbol
            time = 0;
            // The descent only runs when the respawn height is above the icon, because otherwise
            // the duration is not positive.
            timeLimit = (targetPosition.y - iconPosition.y)/ speed;

            while (time < timeLimit)
            {
                time += Time.deltaTime;
                angelParent.position = Vector3.Lerp(targetPosition, iconPosition, time / timeLimit);
                yield return new WaitForEndOfFrame();
            }

            angelWithHeart.SetActive(false);

            angel.SetActive(true);

            // Writing heartIndex (10 unless set otherwise) into the 0-based ReelSymbols slot makes
            // the redraw show the heart in place of the wild.
            GameState.CurrentGame.ReelSymbols[wildPos - 1] = heartIndex;
            CommonHelper.SlotController.SlotReelsManager.RedrawReels();

            yield return new WaitForSeconds(1);

            // fly away
            time = 0;
            targetPosition = exit.position;
            targetPosition.y = iconPosition.y;
            // The exit leg keeps the icon's height and runs only while the exit lies left of the
            // icon, so that the x difference stays positive.
            timeLimit = (iconPosition.x - targetPosition.x) / speed;

            while (time < timeLimit)
            {
                time += Time.deltaTime;
                angelParent.position = Vector3.Lerp(iconPosition, targetPosition, time / timeLimit);
                yield return new WaitForEndOfFrame();
            }
            angel.SetActive(false);

            yield return new WaitForSeconds(2);

            // The fly sound is started and stopped inside the loop, so it restarts for every wild.
            SoundManager.Instance.Stop("freespin:fly");
        }
    }
}
