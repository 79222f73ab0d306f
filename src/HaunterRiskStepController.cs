using UnityEngine;

public class HaunterRiskStepController : RiskStepController
{
	[SerializeField]
	private GameObject[] stepNumbers;

	protected override void DoubleNextStepMessage()
	{
		base.DoubleNextStepMessage();
		// Only the current step's number is shown, so step 1 shows element 0. Steps past the end
		// of the array leave the display as it was.
		if (this.step - 1 < this.stepNumbers.Length)
		{
			for (int i = 0; i < this.stepNumbers.Length; i++)
			{
				this.stepNumbers[i].SetActive(i == this.step - 1);
			}
		}
	}
}
