/*
 * Shows its GameObject only until the IsFirstNYPopupShowed preference is true, checking every
 * frame; once the object is deactivated, Update stops running, so it stays hidden.
 */
using UnityEngine;

public class NewYearButtonBlink : MonoBehaviour
{
    private void Start()
    {
        SetButtonState();
    }

    // Update is called once per frame
    private void Update()
    {
        SetButtonState();
    }

    private void SetButtonState()
    {
        if (GamePrefs.GetBool("IsFirstNYPopupShowed", false))
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
