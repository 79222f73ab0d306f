/*
 * Every frame writes the left and right label texts, joined by a space, into its own label.
 */
using UnityEngine;

public class HidenText : MonoBehaviour {

    [SerializeField] private UILabel self;
    [SerializeField] private UILabel left;
    [SerializeField] private UILabel right;

    private void Update() {
        self.text = left.text + " " + right.text;
    }
}
