/*
 * Counts SaleSeconds down by frame time and shows it as HH:MM:SS in the child labels Hours,
 * Minutes and Seconds, which Start must find. The GameObject is hidden once the count drops below
 * zero.
 */
using UnityEngine;

public class SaleCountdownTimer : MonoBehaviour
{
    public float SaleSeconds = 180f;

    private UILabel _hours;
    private UILabel _minutes;
    private UILabel _seconds;

    void Start()
    {
        _hours = gameObject.transform.FindChild("Hours").GetComponent<UILabel>();
        _minutes = gameObject.transform.FindChild("Minutes").GetComponent<UILabel>();
        _seconds = gameObject.transform.FindChild("Seconds").GetComponent<UILabel>();
    }

    private void Update()
    {
        SaleSeconds -= Time.deltaTime;
        if (SaleSeconds < 0f)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // For 3725.4 seconds, hours is 1, minutes is 125.4/60 floored to 2, and seconds is
            // 3725 % 60 = 5, so the labels read 01:02:05.
            var hoursValue = Mathf.FloorToInt(SaleSeconds / 3600);
            var minutesValue = Mathf.FloorToInt(SaleSeconds % 3600 / 60);
            var secondsValue = Mathf.FloorToInt(SaleSeconds) % 60;

            _hours.text = hoursValue.ToString("00");
            _minutes.text = minutesValue.ToString("00");
            _seconds.text = secondsValue.ToString("00");
        }
    }
}
