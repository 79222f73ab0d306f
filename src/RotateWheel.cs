/*
 * Spins an object by a per-frame angle and brings it to rest on a target angle in three phases.
 * StartPlay lets Update rotate by GetRotateSpeed. StopPlay sets the target and asks for a slow
 * stop, which FixedUpdate begins only from the far side of the target. Once the speed drops under
 * 8, an iTween rotation finishes the turn, and its completion resets every flag through
 * SetStartValue. Other components poll IsAnimatedStopped and GetSpeed.
 */
using UnityEngine;

public class RotateWheel : MonoBehaviour
{
    public float RotateSpeed;
    public float SlowStopSpeed = 0.1f;
    public bool IsMainWheel;

    private bool IsPlaying;
    private bool IsSlowStop;
    private bool IsStartStop;
    private bool IsLastStep;
    private bool IsStartLastStep;
    private float MinSpeed = -0.3f;
    private float TempSpeed;
    private float WinAngle;
    private float StopWay;
    private float TempAngle;
    private float GettingSpeed;

    void Start()
    {
        SetStartValue();
        SetStartPosition();
    }

    void FixedUpdate()
    {
        var rotateAngle = Mathf.Abs( Mathf.DeltaAngle(transform.localEulerAngles.z, WinAngle));
        // Deceleration starts only when the wheel is more than 150 degrees from WinAngle and the
        // signed difference is negative.
        if (IsSlowStop && rotateAngle > 150)
        {
            if (Mathf.DeltaAngle(transform.localEulerAngles.z, WinAngle) < 0)
            {
                IsStartStop = true;
            }
        }
        if (!IsLastStep && rotateAngle > 160 && Mathf.Abs(TempSpeed) < 8)
        {
            if (Mathf.DeltaAngle(transform.localEulerAngles.z, WinAngle) < 0)
            {
                IsLastStep = true;
                if (!IsStartLastStep)
                {
                    IsStartLastStep = true;
                    // The tween takes the rest of the turn while Update stops rotating, and
                    // IsStartLastStep keeps it from starting twice. Its time is 3 + (6 -
                    // |TempSpeed|), which gives 3 s at speed 6 and 2 s at speed 7.
                    iTween.RotateTo(gameObject, iTween.Hash( "rotation", new Vector3( 0, 0, WinAngle ), "easetype", "easeOutQuad", "time", 3.0f + (6 - Mathf.Abs(TempSpeed)), "oncomplete", "SetStartValue"));
                }


            }
        }
    }

    void Update()
    {
        if (IsPlaying)
        {
            var rotateSpeed = GetRotateSpeed();
            if (!IsLastStep)
            {
                transform.Rotate(0, 0, rotateSpeed);
            }
        }
        else
        {
            // The flags are cleared on every idle frame, so a StopPlay made before StartPlay is
            // wiped, though WinAngle is kept.
            SetStartValue();
        }

        // This is the per-frame change of z. During the tween it becomes GettingSpeed, because
        // GetRotateSpeed is no longer called then.
        var tempAng = transform.eulerAngles.z - TempAngle;
        TempAngle = transform.eulerAngles.z;
        if (IsStartLastStep)
        {
            GettingSpeed = tempAng;
        }
    }

    public void StartPlay()
    {
        IsPlaying = true;
    }

    public void StopPlay()
    {
        IsSlowStop = true;
    }

    public void StopPlay(float WinAngle)
    {
        IsSlowStop = true;
        this.WinAngle = WinAngle;
    }

    public float GetAngle()
    {
        return transform.localEulerAngles.z;
    }
    public float GetSpeed()
    {
        // Clamps and stores the value: anything above -0.3 becomes -0.3, so a stopped or
        // forward-turning wheel still reports -0.3.
        if (GettingSpeed > MinSpeed)
        {
            GettingSpeed = MinSpeed;
        }
        return GettingSpeed;

    }

    public float GetRotateSpeed()
    {
        if (IsSlowStop && IsStartStop)
        {
            // Each call takes SlowStopSpeed off the magnitude, floored at 6. With RotateSpeed 10
            // and SlowStopSpeed 0.1 it goes 9.9, 9.8 and so on down to 6, and the sign is then
            // restored from RotateSpeed.
            if (Mathf.Abs(TempSpeed) - SlowStopSpeed >= 6)
            {
                TempSpeed = Mathf.Abs(TempSpeed) - SlowStopSpeed;
            }
            else
            {
                TempSpeed = 6;
            }

            if (TempSpeed <= 0)
            {
                return 0;
            }

            if (RotateSpeed < 0)
            {
                TempSpeed = -Mathf.Abs(TempSpeed);
            }
        }

        GettingSpeed = TempSpeed;
        return TempSpeed;
    }

    /// <summary>
    /// Tween completion calls this by name through "oncomplete"; it clears IsPlaying, which the
    /// pointer and controller read as stopped, and readies the last step for the next spin.
    /// </summary>
    private void SetStartValue()
    {
        TempSpeed = RotateSpeed;
        IsPlaying = false;
        IsSlowStop = false;
        IsStartStop = false;
        IsLastStep = false;
        IsStartLastStep = false;
    }

    private void SetStartPosition()
    {
        transform.Rotate(new Vector3(0, 0, 0));
    }

    public bool IsAnimatedStopped()
    {
        return !IsPlaying;
    }
}
