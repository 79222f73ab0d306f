/*
 * Keeps a lives count and, whenever it is assigned, writes the new value as text into every label
 * in the labels array.
 */
using UnityEngine;

public class FCBLivesController : MonoBehaviour {

    public UILabel[] labels;

    private int _lives; 
    public int lives
    {
        get { return _lives; }
        set
        {
            _lives = value;

            foreach (var label in labels)
            {
                label.text = _lives.ToString();
            }
        }
    }
}
