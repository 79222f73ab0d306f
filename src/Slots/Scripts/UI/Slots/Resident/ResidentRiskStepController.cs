/*
 * Mirrors the base class's step onto a row of objects, polling every frame and redrawing only when
 * the step changes.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class ResidentRiskStepController : RiskStepController
	{
		[SerializeField]
		private GameObject[] riskValues;

		private int lastStepValue;

		private void Update()
		{
			if (lastStepValue != step)
			{
				SetValue(step);
			}
		}

		private void SetValue(int step)
		{
			for (int i = 0; i < riskValues.Length; i++)
			{
				// Step n shows entry n - 1 alone, so step 2 shows entry 1 and step 0 hides all.
				riskValues[i].SetActive(i + 1 == step);
			}
			lastStepValue = step;
		}
	}
}
