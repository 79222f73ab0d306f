/*
 * Keeps the info bar's win, bet per line and line count, and rewrites their labels on every set:
 * Win updates only its own label, while Bet and Lines both go through Refresh, which rewrites the
 * bet, lines and total labels together.
 */
using UnityEngine;

/// <summary>
/// The slot's info bar (tag "InfoBarSlotMenu"): the win, the bet per line, the lines and the total
/// bet.
/// </summary>
public class SlotMenuInfoBar : MonoBehaviour
{
    public UILabel winLabel;
    public UILabel betLabel;
    public UILabel linesLabel;
    public UILabel betSumLabel;

    private ulong win;
    private int bet;
    private int lines;

    public ulong Win
    {
        get { return win; }
        set
        {
            win = value;
            winLabel.text = StringUtil.FormatMoney(value);
        }
    }

    public int Bet
    {
        get { return bet; }
        set
        {
            bet = value;
            Refresh();
        }
    }

    public int Lines
    {
        get { return lines; }
        set
        {
            lines = value;
            Refresh();
        }
    }

    public long BetSum
    {
        // The bet is widened to long before multiplying, so the product cannot overflow int; e.g.
        // a bet of 100 on 20 lines gives 2000.
        get { return (long)bet * lines; }
    }

    private void Refresh()
    {
        betLabel.text = bet.ToString();
        linesLabel.text = lines.ToString();
        // FormatMoney groups thousands with spaces, so a total of 1500000 shows as "1 500 000".
        betSumLabel.text = StringUtil.FormatMoney(BetSum);
    }
}
