/*
 * Runs a dice bonus round. Clicking a die sends a bonus request; the reply's dice value moves the
 * barrel highlight, and the reply symbol picks a gem colour. Each reward raises that colour's gem
 * count and adds the reply score to that colour's win animation. When no lives remain, the score
 * animations play and the bonus ends. Input stays blocked from the click until ResetState runs.
 */
using UnityEngine;
using UnitySlot;

namespace Pirate
{
	public class BarrelsBonusController : MonoBehaviour
	{
		[SerializeField]
		private BonusChanger bonusChanger;

		private Animator currentDice;
		[SerializeField]
		private Animator selector;
		[SerializeField]
		private Animator gems;
		[SerializeField]
		private Animator cannon;

		[SerializeField]
		private Barrels barrels;

		[SerializeField]
		private Animator rightDice;
		[SerializeField]
		private Animator leftDice;

		enum JewelColors
		{
			Green,
			Blue,
			Red,
			Silver
		};

		[SerializeField]
		private Sprite[] gemsNumberSprites;

		[SerializeField]
		private SpriteRenderer[] gemsNumberRenderers;

		private int[] gemNumbers;

		[SerializeField]
		private BonusWinAnimation[] winAnimations;

		/// <summary>
		/// The info bar win captured when the round is enabled; it is written back to the bar at
		/// each gem reward.
		/// </summary>
		ulong startScore = 0;

		private void PlayGemsAnimations()
		{
			var gemColor = ColorFromReward(lastSymbol);
			this.gems.Play(gemColor);
			// winAnimations Coef and gemNumbers grow together, so gemsNumberSprites needs an entry
			// for every count that can be reached.
			this.winAnimations[lastSymbol].Coef++;
			CommonHelper.SlotMenuInfoBar.Win = startScore;
			this.winAnimations[lastSymbol].Score += GameState.BonusGame.Score;
			this.gemsNumberRenderers[lastSymbol].sprite = gemsNumberSprites[++gemNumbers[lastSymbol]];
		}

		int lastSymbol = 0;

		private void Awake()
		{
			// Sized once from the renderers, so winAnimations must be at least as long.
			gemNumbers = new int[gemsNumberRenderers.Length];
		}

		private void OnEnable()
		{
			if (CommonHelper.SlotMenuInfoBar != null)
				startScore = CommonHelper.SlotMenuInfoBar.Win;
			for (int i = 0; i < gemNumbers.Length; ++i)
			{
				gemNumbers[i] = 0;
				this.gemsNumberRenderers[i].sprite = this.gemsNumberSprites[0];
				this.winAnimations[i].Score = 0;
				this.winAnimations[i].Coef = 0;
			}
			this.winScoreAnimationPlaying = false;
			this.ResetState();
		}

		private void StartScoreAnimation()
		{
			this.winScoreAnimationPlaying = true;
			// Sent down the hierarchy without requiring a receiver; from then on, Update mirrors
			// each animation's Coef in the gem number sprites.
			base.BroadcastMessage("PlayWinAnimationMessage", SendMessageOptions.DontRequireReceiver);
		}

		private string ColorFromReward(int symbol)
		{
			// A negative symbol gives an empty colour, which Barrels treats as a loss.
			if (symbol < 0)
			{
				return string.Empty;
			}
			// Symbols 0 to 3 map to Green, Blue, Red and Silver in enum order.
			return ((JewelColors)symbol).ToString();
		}

		bool inputBlocked;

		bool winScoreAnimationPlaying = false;

		void Update()
        {
			if (winScoreAnimationPlaying)
            {
				for (int i = 0; i < gemNumbers.Length; ++i)
				{
					this.gemsNumberRenderers[i].sprite = this.gemsNumberSprites[winAnimations[i].Coef];
				}
			}
        }

		public void SendRequest(Animator diceAnimator)
		{
			if (this.inputBlocked)
			{
				return;
			}
			this.inputBlocked = true;

			ServerHelper.SafeBonusGameRequest(() =>
			{
				SoundManager.Instance.Play("bonus:barrel:dice:stop");
				// The reply symbol is 1-based, so 3 becomes index 2, Red. It is saved for
				// PlayGemsAnimations, which runs later through Invoke.
				int symbol = GameState.BonusGame.Symbol - 1;
				lastSymbol = symbol;
				Animator notActiveDice = rightDice;
				if (diceAnimator == rightDice)
				{
					selector.Play("right");
					notActiveDice = leftDice;
				}
				else
				{
					selector.Play("left");
				}
				diceAnimator.SetBool("Active", true);
				diceAnimator.SetInteger("Dice", GameState.BonusGame.Dice);

				// The other die gets a random face from 1 to 6, because Random.Range's int maximum
				// is exclusive.
				notActiveDice.SetInteger("Dice", UnityEngine.Random.Range(1, 7));
				// wait is the length of the barrel sequence, so the follow-up calls start once the
				// highlight has landed.
				float wait = barrels.SelectBarrel(GameState.BonusGame.Dice, ColorFromReward(symbol));
				if (GameState.BonusGame.Lives == 0)
				{
					// On the last life the score animations start when the barrels finish, and the
					// bonus ends 5.5 s later.
					Invoke("StartScoreAnimation", wait);
					Invoke("BonusGameEnded", wait + 5.5f);
				}
				else
				{
					Invoke("PlayGemsAnimations", wait);
					SoundManager.Instance.Play("bonus:barrel:gun");
					cannon.Play("CannonShot");
					// Input is released 1 s after the barrel sequence, so the next die can be
					// clicked.
					Invoke("ResetState", wait + 1.0f);
				}

			},
			() =>
			{
				// In the second callback, pending timed calls are cancelled so none of them runs
				// after the bonus has ended.
				CancelInvoke();
				BonusGameEnded();
			});

		}

		/// <summary>
		/// Unblocks input and sets both dice back to inactive with value 0 before rolling them
		/// again.
		/// </summary>
		public void ResetState()
		{
			this.inputBlocked = false;
			this.selector.Play("choice");
			this.rightDice.SetBool("Active", false);
			this.rightDice.SetInteger("Dice", 0);

			this.leftDice.SetBool("Active", false);
			this.leftDice.SetInteger("Dice", 0);

			this.rightDice.SetTrigger("Roll");
			this.leftDice.SetTrigger("Roll");
		}

		public void BonusGameEnded()
		{
			this.bonusChanger.EndBonus();
		}
	}
}
