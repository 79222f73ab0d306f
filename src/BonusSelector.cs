/*
 * On each enable, shows the bonus object and hides the superbonus object.
 */
using UnityEngine;

public class BonusSelector : MonoBehaviour {
    
    [SerializeField]
    private GameObject bonus;
    [SerializeField]
    private GameObject superbonus;

    void OnEnable() {
        superbonus.SetActive(false);
        bonus.SetActive(true);
    }
}
