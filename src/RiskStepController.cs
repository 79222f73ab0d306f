/*
 * Shows the current risk step as text and as sprite digits, and ends the risk game once the step
 * passes the allowed number of doubles.
 */
using UnityEngine;
using UnitySlot;

public class RiskStepController : MonoBehaviour
{
    public static int MAX_DOUBLES_COUNT = 5;
    public UILabel label;
    public SpriteNumber value;
    public int step;
    public int MaxDoublesCount = MAX_DOUBLES_COUNT;


    protected virtual void Update()
    {
        if (label != null)
        {
            label.text = step.ToString();
        }
        if (value != null)
        {
            value.Value = (ulong)step;
        }
    }
    
    protected virtual void DoubleNextStepMessage()
    {
        // With the default of 5, step 6, reached after five wins, ends the game.
        if (step == (MaxDoublesCount + 1)) 
        {
            CommonHelper.SlotController.RiskGameEnded();
        }
    }
}
