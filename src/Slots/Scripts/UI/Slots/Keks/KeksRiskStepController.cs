/*
 * Extends the base risk step handling so it also shows the current step count on a sprite number.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Keks
{
	public class KeksRiskStepController : RiskStepController
	{
		[SerializeField]
		private SpriteNumber stepNumber;
		
		protected override void DoubleNextStepMessage()
		{
			base.DoubleNextStepMessage();
			
			stepNumber.Value = (ulong) step;
		}
	}
}
