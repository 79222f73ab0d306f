/*
 * After the base step update, only the step-number object at index step − 1 stays active; for
 * example, step 3 shows element 2.
 */
using UnityEngine;

public class HaunterRiskStepController : RiskStepController
{
	[SerializeField]
	private GameObject[] stepNumbers;

	protected override void DoubleNextStepMessage()
	{
		base.DoubleNextStepMessage();
		if (step - 1 < stepNumbers.Length)
		{
			for (int i = 0; i < stepNumbers.Length; i++)
			{
				stepNumbers[i].SetActive(i == step - 1);
			}
		}
	}
}
