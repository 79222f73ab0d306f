/*
 * Swings a pointer as the wheel turns past it. Entering a collider whose name contains
 * CircleCollider kicks the pointer forward by an amount taken from the wheel's speed, leaving one
 * pulls it back at a fixed rate, and a stopped wheel puts it at rest. The trigger handlers only
 * set speed and isExit, and SetPointerRotate, run every frame from Update, reads them to turn the
 * transform.
 */
using UnityEngine;

public class AnimatePointer : MonoBehaviour
{
    private float speed;
    public RotateWheel Basis;
    private AudioController audioController;
    float backSpeed = -5;
    string currentCollider;
    private bool isExit = true;
    private bool isSettingNewColliderSize;

    void Start () {
        if (gameObject.GetComponent<AudioController>() != null) {
            audioController = gameObject.GetComponent<AudioController>();
        }
    }

    void Update ()
    {

        // GetSpeed also writes the wheel's GettingSpeed and returns at most -0.3.
        // isSettingNewColliderSize is set but never cleared here, so the collider grows once.
        if (!Basis.IsAnimatedStopped() && Mathf.Abs(Basis.GetSpeed()) < 1 && !isSettingNewColliderSize)
        {
            isSettingNewColliderSize = true;
            gameObject.GetComponent<BoxCollider>().size = new Vector3(19,35, 5);
            
        }
        SetPointerRotate();
    }
    void SetPointerRotate()
    {

        if (!Basis.IsAnimatedStopped())
        {
            if (isExit)
            {
                // Past zero the angle wraps. At -3 degrees z reads 357 and DeltaAngle gives 3, so
                // the swing goes on; at 352 it gives 8 and the pointer snaps to rest.
                if (Mathf.DeltaAngle(transform.eulerAngles.z, 0) > 5 || transform.eulerAngles.z == 0)
                {
                    transform.rotation = Quaternion.identity;
                }
                else
                {

                    if (speed > 0)
                    {
                        if (transform.eulerAngles.z + speed > 30)
                        {
                            speed = 0;
                            transform.eulerAngles = new Vector3(0, 0, 50);
                        }
                    }
                    transform.Rotate(0, 0, speed);
                }
            }
            else if (speed > 0)
            {
                if (transform.eulerAngles.z + speed > 30)
                {
                    speed = 0;
                    transform.eulerAngles = new Vector3(0, 0, 50);
                }
                transform.Rotate(0, 0, speed);
            }
            else
            {
                transform.Rotate(0, 0, speed);
            }
        }
        else
        {
            transform.rotation = Quaternion.identity;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.name.Contains("CircleCollider"))
        {
            // Since GetSpeed is at most -0.3, speed here is at least 1.5; a wheel speed of -2
            // gives 10 degrees per frame.
            speed = -Basis.GetSpeed() * 5;
            isExit = false;
        }
        Log(other.name, Basis.GetSpeed(), "ENTER");
    }
    void OnTriggerExit(Collider other)
    {
        if (other.name.Contains("CircleCollider"))
        {
            speed = backSpeed;
            isExit = true;
        }
        // During a slow stop each GetRotateSpeed call lowers the wheel's TempSpeed, so this call
        // also advances the deceleration.
        Log(other.name, Basis.GetRotateSpeed(), "EXIT");
    }
    void Log(string name, float speed, string actionName)
    {
        if (name.Contains("CircleCollider"))
        {
        }
    }
}
