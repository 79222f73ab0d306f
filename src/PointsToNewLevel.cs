/*
 * Shows the rounded number of points still needed for the next status, checking every frame but
 * rewriting the label only when that number changes.
 */
using System;
using UnitySlot;
using UnityEngine;

public class PointsToNewLevel : MonoBehaviour {
    private  UILabel             _label;
    private double different;
    private double newDifferent;
    
    void Start () {
        _label = gameObject.GetComponent<UILabel>();
        different = Math.Round(User.NextStatusPoints - User.CurrentStatusPoints);
        _label.text = StringUtil.FormatNumber(different);
        newDifferent = different;
    }
	
	void Update () {
        newDifferent = Math.Round(User.NextStatusPoints - User.CurrentStatusPoints);
        // Rounded values are compared, so a change that keeps the rounding leaves the text alone:
        // 120.2 and 120.4 both give 120.
        if (!different.Equals(newDifferent)) {
            different = newDifferent;
            _label.text = StringUtil.FormatNumber(different);

        }
	}
}
