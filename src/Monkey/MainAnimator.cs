/*
 * Drives a monkey character's Animator: the parameterless methods fire spin, win and bonus
 * triggers, while each frame the total bet (bet times lines) sets a static helmet flag and a
 * seven-second countdown plays a random idle trigger. Because the flag is static, every instance
 * shares the last value written.
 */
namespace Monkey
{
	using UnityEngine;

	public class MainAnimator : MonoBehaviour
	{
		public static bool IsHelmetActive { get; private set; }
		private const int MinSumBetForHelmet = 1;
		private const float idleSwitchPeriod = 7;
		private float idleSwitchTimer;
		private double sumBet;
		private Animator animator;

		private void Awake()
		{
			this.animator = this.GetComponent<Animator>();
		}

		private void OnEnable()
		{
			// Before any nonzero total has been read, the helmet and reset are skipped.
			if (this.sumBet > 0)
			{
				this.animator.SetBool("helmet", IsHelmetActive);
				this.animator.SetTrigger("Reset");
			}
			UnitySlot.SoundManager.Instance.Stop("bonus:door:music");
			UnitySlot.SoundManager.Instance.Stop("main:bonus:start_music");
		}

		private void SpinStartMessage()
		{
			this.animator.SetTrigger("StartSpin");
		}

		private void WinMessage()
		{
			this.animator.SetTrigger("WinMessage");
		}

		private void BonusMessage()
		{
			this.animator.SetTrigger("SuperGame");
			UnitySlot.SoundManager.Instance.Play("main:bonus:start_music");
		}

		private void SpinCompleteMessage()
		{
			this.animator.SetTrigger("EndSpin");
		}

		private void Update()
		{
			this.sumBet = UnitySlot.GameState.CurrentGame.Bet * UnitySlot.GameState.CurrentGame.Lines;
			// A zero total leaves the flag unchanged; a total of 20 sets it, and only a positive
			// total under 1 clears it.
			if (this.sumBet != 0 && IsHelmetActive != (this.sumBet >= MainAnimator.MinSumBetForHelmet))
			{
				MainAnimator.IsHelmetActive = this.sumBet >= MainAnimator.MinSumBetForHelmet;
				this.animator.SetBool("helmet", IsHelmetActive);
			}

			// The timer starts at zero, so the first idle trigger fires on the first frame.
			this.idleSwitchTimer -= Time.deltaTime;
			if (this.idleSwitchTimer < 0)
			{
				this.idleSwitchTimer = idleSwitchPeriod;
				this.SetIdleAnimation();
			}
		}

		private void SetIdleAnimation()
		{
			// The integer overload excludes the maximum, giving 0 to 3, one per case.
			int animationNumber = UnityEngine.Random.Range(0, 4);
			switch (animationNumber)
			{
				case 0:
					this.animator.SetTrigger("EyesClose");
					break;
				case 1:
					this.animator.SetTrigger("EyesRotate");
					break;
				case 2:
					this.animator.SetTrigger("WrithingFace");
					break;
				case 3:
					this.animator.SetTrigger("CarriesBanana");
					break;
			}
		}
	}
}
