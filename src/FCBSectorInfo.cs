/*
 * A component that holds only a public integer symbol code.
 */
using UnityEngine;
using UnitySlot;

public class FCBSectorInfo : MonoBehaviour {

    public int symbolCode;
}
