using UnityEngine;

/// <summary>
/// The slot's own settings on its prefab (tag "SlotContainer"): the symbol sprites (index symbol
/// - 1), the cell mask of each pay line, the reel speed in units a second, the pause between win
/// lines, its risk game, the symbol of each of its super games, and the objects the engine
/// switches: the reels' parent, the main screen and the paytable page.
/// </summary>
public class CurrentSlotInfo : MonoBehaviour
{
    public Sprite[] icons;

    public int[] linesIndex;

    public float slotSpeed = 20f;

    public float lineDelay = 1f;

    public SlotController.RiskSettings doubleType;

    public BonusGameData[] superGames;

    public Transform reels;

    public GameObject mainGame;

    public GameObject infoPage;
}
