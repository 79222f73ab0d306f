/*
 * Runs the five-card double-up round. The dealer card in slot 0 opens first, then a tap on one of
 * four cards sends that pick to the server. The step result opens the chosen card and, a moment
 * later, the rest. A flag accepts taps only between the dealer card opening and a request being
 * sent, so one pick goes out per step. Every revealed value is read from the current game state,
 * not from the tapped card.
 */
using UnityEngine;
using System.Linq;

public class FiveCardsRiskController : RiskController
{
	public UnitySlot.CharacterAnimator animator;

	public AbstractCardController[] Cards;

	public RiskPickersController pickerController;

	/// <summary>
	/// Set true by OpenDealerCard and false by makeRequest; the tap handlers ignore taps while it
	/// is false.
	/// </summary>
	private bool canOpenCard;

	public override void InitScene()
	{
		base.InitScene();

		if(animator != null){
			animator.ResetState();
		}

		// The dealer card opens half a second after the scene is set up, and taps stay blocked
		// until then.
		Invoke("OpenDealerCard", 0.5f);
	}

	private void OpenDealerCard()
	{
		UnitySlot.SoundManager.Instance.Play("risk:open");
		Cards[0].card = UnitySlot.CardDescriptor.FromIndex(UnitySlot.GameState.CurrentGame.DealerDoubleCard);
		Cards[0].openCard = true;

		canOpenCard = true;
	}

	private void ShowPlayerChoice()
	{
		// The index comes from game state, so the card revealed is the one the server reports.
		var selectedCardIndex = UnitySlot.GameState.CurrentGame.DoubleSelectedCardIndex;
		Cards[selectedCardIndex].card = UnitySlot.CardDescriptor.FromIndex(UnitySlot.GameState.CurrentGame.DoubleCards[selectedCardIndex]);
		Cards[selectedCardIndex].openCard = true;
	}

	private void ShowFullStepResult()
	{
		try
		{
			// Starts at 1 because slot 0 holds the dealer card, which opened earlier.
			for(int i = 1; i < UnitySlot.GameState.CurrentGame.DoubleCards.Length; i++)
			{
				int card = UnitySlot.GameState.CurrentGame.DoubleCards[i];
				Cards[i].card = UnitySlot.CardDescriptor.FromIndex(card);
				Cards[i].openCard = true;
			}
		}
		catch(System.NullReferenceException)
		{
			var game = UnitySlot.GameState.CurrentGame;
			string cards = "empty";
			string problemPoint = "unknown";
			if(game == null)
				problemPoint = "CurrentGame";
			else
			{
				if(game.DoubleCards == null)
					problemPoint = "DoubleCards";
				else
				{
					cards = string.Join(",", game.DoubleCards.Select(x => x.ToString()).ToArray());

					if(Cards == null)
						problemPoint = "Cards";
					else
						problemPoint = Cards.ToList().IndexOf(null).ToString() + " card";
				}
			}

			var gameType = (game == null) ? "null" : (game.Game ?? "empty");
			string message = string.Format("{0} is null with {1} cards in {2} slot by [{3}]", problemPoint, cards, gameType,GamePrefs.GetString("credentialLogin"));

			throw new System.NullReferenceException(message);
		}
	}

	private void SetAnimatorState()
	{
		// A forward win and a loss both play "risk:open"; only a plain win plays "risk:win".
		if(UnitySlot.GameState.CurrentGame.IsDoubleWin)
		{
			if(UnitySlot.GameState.CurrentGame.IsDoubleForward)
			{
				UnitySlot.SoundManager.Instance.Play("risk:open");
				if(animator != null){
					animator.RiskWinForward();
				}
			}
			else
			{
				UnitySlot.SoundManager.Instance.Play("risk:win");
				if(animator != null){
					animator.RiskWinAnimate();
				}
			}
		}
		else
		{
			UnitySlot.SoundManager.Instance.Play("risk:open");
			if(animator != null){
				animator.RiskLoseAnimate();
			}
		}
	}

	protected override float ShowStepResult()
	{
		SetAnimatorState();
		ShowPlayerChoice();
		// The chosen card opens at once and the other cards follow 0.7 s later.
		Invoke("ShowFullStepResult", 0.7f);
		return 2.7f;
	}

	protected override void PrepareNextStep()
	{
		OpenDealerCard();
	}

	private void makeRequest(int cardnum)
	{
		// A mismatch is only logged, and the request is still sent.
		if(slotController.doubleType != SlotController.RiskSettings.FiveCards)
			LogUtil.E(this, "risk settings on SlotController do not match the assigned component!!", gameObject);
	
		// Cleared before sending, so a second tap cannot start another request.
		canOpenCard = false;
		SendRequest(callback => 
		            UnitySlot.ServerHelper.DoubleFiveCardsGameRequest(cardnum, callback));
	}

	public void FirstCardTapped()
	{
		if(canOpenCard)
		{
			pickerController.Activate1();
			makeRequest(1);
		}
	}

	public void SecondCardTapped()
	{
		if(canOpenCard)
		{
			pickerController.Activate2();
			makeRequest(2);
		}
	}

	public void ThirdCardTapped()
	{
		if(canOpenCard)
		{
			pickerController.Activate3();
			makeRequest(3);
		}
	}

	public void FouthCardTapped()
	{
		if(canOpenCard)
		{
			pickerController.Activate4();
			makeRequest(4);
		}
	}

	protected override void ResetState()
	{
		pickerController.ResetState();
		foreach(var card in Cards)
			card.openCard = false;
	}
}
