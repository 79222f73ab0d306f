/*
 * Moves one spawned coin in a straight line from the collect button to the finish object at
 * coinSpeed units per second, then credits it through CumulativeBonus.AddCoins and destroys
 * itself.
 */
using UnityEngine;
using Core.Utils;

public class CumulativeBonusCoin : MonoBehaviour
{
	public float coinSpeed;

	Vector3 startPosition;
	Vector3 endPosition;
	float startTime;

	void Start ()
	{
		startPosition = CumulativeBonus.Instance.GetBonusButton.transform.position;
		endPosition = CumulativeBonus.Instance.FlyingCoinFinishObject.transform.position;
		startTime = Time.time;
	}

	void Update()
	{
		if (Vector3.Distance (gameObject.transform.position, endPosition) < 0.1) {
			CumulativeBonus.Instance.AddCoins ();
			NGUITools.Destroy (gameObject);
		} else {
			// fraction is elapsed time times coinSpeed over total distance, e.g. distance 5 at
			// speed 2.5 reaches 1 after 2 s; Vector3.Lerp clamps above 1, so the coin settles on
			// endPosition and the 0.1 check fires.
			float distanceCovered = (Time.time - startTime)*coinSpeed;
			float fraction = distanceCovered / Vector3.Distance(startPosition, endPosition);
			transform.position = Vector3.Lerp (startPosition, endPosition, fraction);
		}			
	}

    public void DestroyCoin()
    {
        NGUITools.Destroy(gameObject);
    }
}
