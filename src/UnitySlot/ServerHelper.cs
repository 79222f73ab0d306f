/*
 * Wraps game server calls in request handlers, attaches success and error listeners that
 * Loom.DispatchToMainThread runs on the Unity main thread, and then starts each request with
 * DoRequest. Success listeners copy response fields into the shared GameState (current game, free
 * game, bonus game) and SessionData singletons and add winnings to CurrentGame.TotalWinScore
 * before the caller's callback runs. Most error listeners mark CurrentGame as done and in error,
 * call the error callback, and store the exception text in LastResponse. Spin and free-spin
 * responses stage pre-designed bonus steps, which ApplyNextPreDesignedData then replays one per
 * call. Shared helpers copy temporary balance, level and experience, fire level-up and
 * resource-flow analytics, and the remaining requests load user data, merge social profiles, fetch
 * bonuses and read configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using MintSocial;
using UnityEngine;

namespace UnitySlot
{
    /// <summary>
    /// Holds no instance state: every result reaches callers through GameState and SessionData, so
    /// callers read those after their callback or after an IsDone flag turns true.
    /// </summary>
    public static class ServerHelper
    {
        /// <summary>
        /// Builds the free-game handler but does not start it; FreeSpin calls DoRequest. The
        /// callback runs only after all GameState fields below are written, so it sees the finished
        /// result.
        /// </summary>
        private static BaseHandler GetFreeGameHandler(FreeGameRequest spinRequest, Action<FreeGameResponse> callback, Action errorCallback)
        {
            return new FreeGameHandler(spinRequest).AddOkListener(response => 
Loom.DispatchToMainThread(() =>
            {
                GameState.CurrentGame.LastResponse = response.Origin;
                GameState.CurrentGame.WinLines = response.WinLines;
                GameState.CurrentGame.WinLinesLength = response.WinLinesLength;
                GameState.CurrentGame.ReelSymbols = response.Symbols;
                GameState.CurrentGame.IsDone = true;
                GameState.CurrentGame.DealerDoubleCard = response.CardForDouble;
                // The wild bonus is replaced only by a non-negative value, so a negative response
                // value keeps the previous bonus; Spin assigns it unconditionally.
                if (response.WildBonus >= 0)
                {
                    GameState.FreeGame.WildBonus = response.WildBonus;
                }
                // Free games keep the wild positions the server sends, whereas Spin resets them to
                // an empty list.
                GameState.FreeGame.WildPositions = response.WildPositions;
                GameState.FreeGame.ScatterScore = response.ScatterScore;
                // The scatter win counts toward TotalWinScore only when positive.
                if (GameState.FreeGame.ScatterScore > 0d)
                {
                    GameState.CurrentGame.TotalWinScore += GameState.FreeGame.ScatterScore;
                }
                GameState.FreeGame.FreeLines = response.FreeLines;
                GameState.FreeGame.FgScores = response.FgScores;
                // All free-game scores are summed into the total when the list has entries; for
                // example [10, 5] adds 15.
                if (GameState.FreeGame.FgScores.Count > 0)
                {
                    GameState.CurrentGame.TotalWinScore += GameState.FreeGame.FgScores.Sum();
                }
                // Each win line is paired with the score at the same index in Scores, so Scores
                // must be at least as long as WinLines; lines [3, 7] with scores [20, 40] add 60
                // to TotalWinScore.
                if (response.WinLines != null && response.WinLines.Count > 0)
                {
                    for (var i = 0; i < response.WinLines.Count; i++)
                    {
                        GameState.CurrentGame.LinesScore.Add(response.WinLines[i], response.Scores[i]);
                        GameState.CurrentGame.TotalWinScore += response.Scores[i];
                    }
                }
                // A fresh list replaces the staged steps on every response, so steps left over
                // from an earlier spin are dropped before the new ones are staged.
                GameState.CurrentGame.PreDesignedBonusData = new List<CurrentGameState.PreDisignedState>();
                if (response.PreDesignedBonusData.Count > 0)
                {
                    foreach (var bonusStepData in response.PreDesignedBonusData)
                    {
                        // Each step's score list is collapsed to its sum, so [5, 15] is stored as
                        // 20; these scores are added to the total only later, as
                        // ApplyNextPreDesignedData replays each step.
                        GameState.CurrentGame.PreDesignedBonusData.Add(new CurrentGameState.PreDisignedState
                        {
                            MidSymbols = bonusStepData.MidSymbols,
                            NewPosition = bonusStepData.NewPosition,
                            Score = bonusStepData.Score.Sum()
                        });
                    }
                    // Queues a super game entry with symbol 9 whenever steps were staged, so that
                    // the bonus round is launched from CurrentSuperGames.
                    GameState.CurrentGame.CurrentSuperGames.Add(new BonusGameData
                    {
                        Keyword = "preDesignedBonus",
                        Symbol = 9
                    });
                }
                // When any super game is queued, from this response or an earlier one, free-game
                // state is reset and lives become the count of symbol 9 on the reels minus two:
                // four such symbols give 2 lives and three give 1. ApplyNextPreDesignedData starts
                // from this value.
                if (GameState.CurrentGame.CurrentSuperGames.Count > 0)
                {
                    GameState.FreeGame.Clear();
                    GameState.FreeGame.Lives = GameState.CurrentGame.ReelSymbols.Count(i => i == 9) - 2;
                }

                // Updates balance, level and experience but not the user status, which Spin also
                // copies through SetTempUserData.
                SetTempUserBalanceAndLevel(response);
                SetNewLevelData(response);

                // The resource flow is logged only on the response flagged as the last free spin,
                // so the whole free-game round is reported once with the accumulated
                // TotalWinScore.
                if (response.LastFreeSpin == 1)
                {
                    LogResourceFlow("freegame");
                }

                if (callback != null)
                {
                    callback(response);
                }
            }, false, true)).AddErrorListener(exception =>
Loom.DispatchToMainThread(() =>
            {
                // IsDone is set on failure too, so code waiting on IsDone stops waiting and can
                // tell the failure apart through IsError.
                GameState.CurrentGame.IsDone = true;
                GameState.CurrentGame.IsError = true;
                if (errorCallback != null)
                {
                    errorCallback();
                }
                // LastResponse is written after the error callback, so the callback still sees the
                // previous response text.
                GameState.CurrentGame.LastResponse = ExcToString(exception);
            }, false, true));
        }

        /// <summary>
        /// The fruit free game takes no success callback. Callers learn of the result through
        /// GameState.FreeGame.IsDone, which FreeSpin clears before the request is sent.
        /// </summary>
        private static BaseHandler GetFreeGameFruitHandler(FreeGameRequest spinRequest, Action errorCallback)
        {
            return new FruitFreegameHandler(spinRequest).AddOkListener(response =>
Loom.DispatchToMainThread(() =>
            {
                GameState.CurrentGame.LastResponse = response.Origin;
                GameState.FreeGame.Balance = response.Balance;
                GameState.FreeGame.Lives = response.Lives;
                GameState.FreeGame.MidSymbols = response.MidSymbols;
                GameState.FreeGame.NewPosition = response.NewPosition;
                GameState.FreeGame.Score = response.Score;
                GameState.FreeGame.IsDone = true;
                // Each fruit step's score is added to the running total as it arrives.
                GameState.CurrentGame.TotalWinScore += response.Score;

                SetTempUserBalanceAndLevel(response);
                SetNewLevelData(response);

                // Lives reaching zero ends the fruit free game, so the resource flow is logged
                // once at that point.
                if (response.Lives == 0)
                {
                    LogResourceFlow("freegame");
                }
            }, false, true)).AddErrorListener(exception =>
Loom.DispatchToMainThread(() =>
            {
                GameState.CurrentGame.IsDone = true;
                GameState.CurrentGame.IsError = true;
                if (errorCallback != null)
                {
                    errorCallback();
                }
                GameState.CurrentGame.LastResponse = ExcToString(exception);
            }, false, true));
        }

        /// <summary>
        /// Produces "Type:Message : stack trace" for storing in LastResponse after a failed
        /// request.
        /// </summary>
        private static string ExcToString(Exception e) => $"{e.GetType()}:{e.Message} : {StackTraceUtility.ExtractStringFromException(e)}";

        /// <summary>
        /// Replays staged pre-designed bonus steps from front to back, one per call, into
        /// GameState.FreeGame.
        /// </summary>
        public static void ApplyNextPreDesignedData()
        {
            // Lives are read before Clear so the count carried over from the spin survives the
            // reset.
            var lives = GameState.FreeGame.Lives;
            GameState.FreeGame.Clear();
            // With no steps left, the free-game state stays cleared and the saved lives are not
            // written back.
            if (GameState.CurrentGame.PreDesignedBonusData.Count > 0)
            {
                var disignedState = GameState.CurrentGame.PreDesignedBonusData[0];
                GameState.FreeGame.MidSymbols = disignedState.MidSymbols;
                GameState.FreeGame.NewPosition = disignedState.NewPosition;
                GameState.FreeGame.Score = disignedState.Score;
                GameState.FreeGame.IsDone = true;
                // Landing on one of these four positions costs a life; for example, 2 lives and a
                // new position of 13 leave 1.
                if (new[]{ 0, 7, 13, 20 }.Contains(GameState.FreeGame.NewPosition))
                {
                    lives--;
                }
                GameState.FreeGame.Lives = lives;
                // Removing the head means the next call takes the following step.
                GameState.CurrentGame.PreDesignedBonusData.RemoveAt(0);

                // The step's score joins the total only when the step is replayed, not when it was
                // staged.
                GameState.CurrentGame.TotalWinScore += GameState.FreeGame.Score;
            }
        }

        /// <summary>
        /// Sends a normal spin and writes reels, win lines, scores and pre-designed bonus steps
        /// into GameState before calling back.
        /// </summary>
        public static void Spin(Action<SpinResponse> callback, Action errorCallback)
        {
            var spinRequest = new SpinRequest();
            var spinHandler = new SpinHandler(spinRequest).AddOkListener(response => 
Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.LastResponse = response.Origin;
                    GameState.CurrentGame.WinLines = response.WinLines;
                    GameState.CurrentGame.WinLinesLength = response.WinLinesLength;
                    GameState.CurrentGame.ReelSymbols = response.Symbols;
                    GameState.CurrentGame.IsDone = true;
                    GameState.CurrentGame.DealerDoubleCard = response.CardForDouble;
                    // Unlike the free-game path, the wild bonus is overwritten even when negative.
                    GameState.FreeGame.WildBonus = response.WildBonus;
                    GameState.FreeGame.ScatterScore = response.ScatterScore;
                    // A normal spin starts with no wild positions.
                    GameState.FreeGame.WildPositions = new List<int>();
                    if (GameState.FreeGame.ScatterScore > 0d)
                    {
                        GameState.CurrentGame.TotalWinScore += GameState.FreeGame.ScatterScore;
                    }
                    if (response.WinLines != null && response.WinLines.Count > 0)
                    {
                        for (var i = 0; i < response.WinLines.Count; i++)
                        {
                            GameState.CurrentGame.LinesScore.Add(response.WinLines[i], response.Scores[i]);
                            GameState.CurrentGame.TotalWinScore += response.Scores[i];
                        }
                    }
                    GameState.CurrentGame.PreDesignedBonusData = new List<CurrentGameState.PreDisignedState>();
                    if (response.PreDesignedBonusData.Count > 0)
                    {
                        foreach (var bonusStepData in response.PreDesignedBonusData)
                        {
                            GameState.CurrentGame.PreDesignedBonusData.Add(new CurrentGameState.PreDisignedState
                            {
                                MidSymbols = bonusStepData.MidSymbols,
                                NewPosition = bonusStepData.NewPosition,
                                Score = bonusStepData.Score.Sum()
                            });
                        }
                        GameState.CurrentGame.CurrentSuperGames.Add(new BonusGameData { Keyword = "preDesignedBonus", Symbol = 9 });
                    }
                    if (GameState.CurrentGame.CurrentSuperGames.Count > 0)
                    {
                        GameState.FreeGame.Clear();
                        GameState.FreeGame.Lives = GameState.CurrentGame.ReelSymbols.Count(i => i == 9) - 2;
                    }
                    // Also copies the user status, which the free-game and bonus paths leave as
                    // they were.
                    SetTempUserData(response);
                    SetNewLevelData(response);

                    // Every spin logs a resource flow that compares TotalWinScore with the bet
                    // times the line count.
                    LogResourceFlow("spin");

                    if (callback != null)
                    {
                        callback(response);
                    }
                }, false, true));

            // As on the other paths, a failed spin is done with an error, so the waiting reels stop.
            spinHandler.AddErrorListener(exception =>
                Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.IsDone = GameState.CurrentGame.IsError = true;
                    errorCallback?.Invoke();
                    GameState.CurrentGame.LastResponse = ExcToString(exception);
                }, false, true));

            // The request starts only after both listeners are attached.
            spinHandler.DoRequest();
        }

        /// <summary>
        /// Clears FreeGame.IsDone first so pollers wait for this response. It then picks the
        /// handler from the saved "selectedSlot" preference; the "fruit" path ignores the success
        /// callback.
        /// </summary>
        public static void FreeSpin(Action<FreeGameResponse> callback, Action errorCallback)
        {
            GameState.FreeGame.IsDone = false;
            var spinRequest = new FreeGameRequest();
            if (GamePrefs.GetString("selectedSlot").Equals("fruit"))
            {
                GetFreeGameFruitHandler(spinRequest, errorCallback).DoRequest();
            }
            else
            {
                GetFreeGameHandler(spinRequest, callback, errorCallback).DoRequest();
            }
        }


        /// <summary>
        /// Plays the five-card double. The dealer card index is captured before ClearLocal runs, so
        /// the closure compares against the value present when the request was made.
        /// </summary>
        public static void DoubleFiveCardsGameRequest(int cardnum, Action callback)
        {
            var oldCardIndex = GameState.CurrentGame.DealerDoubleCard;
            GameState.CurrentGame.ClearLocal();

            var request = new CardsDoubleRequest(cardnum);

            var handler = new FiveCardsDoubleHandler(request).AddOkListener((response) =>
Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.LastResponse = response.Origin;

                    // The player's card comes from DoubleCards at the chosen index when the
                    // response arrives, so those cards must already be in GameState by then.
                    var playerCardValue = CardDescriptor.FromIndex(GameState.CurrentGame.DoubleCards[cardnum]).IntValue;
                    var dealerCardValue = CardDescriptor.FromIndex(oldCardIndex).IntValue;

                    // Equal card values count as a forward: a win that leaves the total unchanged.
                    var isDoubleForward = playerCardValue == dealerCardValue;

                    GameState.CurrentGame.IsDoubleWin = response.IsWin;
                    GameState.CurrentGame.IsDoubleForward = isDoubleForward;
                    GameState.CurrentGame.DoubleSelectedCardIndex = cardnum;

                    // With a total of 50, a win against a different value gives 100, a win with
                    // equal values keeps 50, and a loss gives 0.
                    if (response.IsWin)
                    {
                        if (!isDoubleForward)
                        {
                            GameState.CurrentGame.TotalWinScore *= 2;
                        }
                    }
                    else
                    {
                        GameState.CurrentGame.TotalWinScore = 0;
                    }
                    // Only the balance is refreshed; level and experience are left as they were.
                    SetTempUserBalance(response);

                    // The callback runs before the resource flow is logged here, while the
                    // red/black variant logs first.
                    if (callback != null)
                    {
                        callback();
                    }

                    LogResourceFlow("double");
                }, false, true));

            // Failure invokes the same callback as success, so callers tell the two apart only
            // through GameState.CurrentGame.IsError.
            handler.AddErrorListener(exception =>
Loom.DispatchToMainThread(() =>
            {
                GameState.CurrentGame.IsDone = true;
                GameState.CurrentGame.IsError = true;
                if (callback != null)
                {
                    callback();
                }
                GameState.CurrentGame.LastResponse = ExcToString(exception);
            }, false, true));

            handler.DoRequest();
        }

        /// <summary>
        /// Plays the red/black double with a request that carries no card index, through the same
        /// five-card handler; a win always doubles the total and a loss sets it to 0.
        /// </summary>
        public static void DoubleRedBlackGameRequest(Action callback)
        {
            GameState.CurrentGame.ClearLocal();

            var request = new CardsDoubleRequest();

            var handler = new FiveCardsDoubleHandler(request).AddOkListener(response =>
Loom.DispatchToMainThread(() =>
        {
            GameState.CurrentGame.LastResponse = response.Origin;
            GameState.CurrentGame.IsDoubleWin = response.IsWin;

            if (response.IsWin)
            {
                GameState.CurrentGame.TotalWinScore *= 2;
            }
            else
            {
                GameState.CurrentGame.TotalWinScore = 0;
            }
            SetTempUserBalance(response);

            LogResourceFlow("double");

            if (callback != null)
            {
                callback();
            }
        }, false, true));

            handler.AddErrorListener(exception =>
Loom.DispatchToMainThread(() =>
        {
            GameState.CurrentGame.IsDone = true;
            GameState.CurrentGame.IsError = true;
            if (callback != null)
            {
                callback();
            }
            GameState.CurrentGame.LastResponse = ExcToString(exception);
        }, false, true));

            handler.DoRequest();
        }

        /// <summary>
        /// Plays one step of the safe bonus. BonusGame is cleared before sending, so its fields
        /// hold defaults while the request is in flight; errorCallback is optional.
        /// </summary>
        public static void SafeBonusGameRequest(Action callback, Action errorCallback = null)
        {
            GameState.BonusGame.Clear();

            var emptyRequest = new BonusSafeRequest();
            var safeHandler = new BonusSafeHandler(emptyRequest).AddOkListener(response =>
Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.LastResponse = response.Origin;
                    GameState.BonusGame.Coef = response.Coef;
                    GameState.BonusGame.Lives = response.Lives;
                    GameState.BonusGame.Score = response.Score;
                    // Only a StartDoor value of 1 starts the door game; any other value leaves it
                    // off.
                    GameState.BonusGame.StartDoorGame = response.StartDoor == 1;
                    GameState.BonusGame.Item = response.Item;
                    GameState.BonusGame.Dice = response.Dice;
                    GameState.BonusGame.Symbol = response.Symbol;
                    // The step's score is added to the running total before the balance and level
                    // helpers run.
                    GameState.CurrentGame.TotalWinScore += response.Score;

                    SetTempUserBalance(response);
                    SetTempUserLevelAndExp(response);
                    SetNewLevelData(response);

                    // Zero lives ends the bonus, which is logged as a "freegame" resource flow.
                    if (response.Lives == 0)
                    {
                        LogResourceFlow("freegame");
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                }, false, true));

            safeHandler.AddErrorListener(exception =>
Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.IsDone = true;
                    GameState.CurrentGame.IsError = true;
                    if (errorCallback != null)
                    {
                        errorCallback();
                    }
                    GameState.CurrentGame.LastResponse = ExcToString(exception);
                }, false, true));

            safeHandler.DoRequest();
        }

        /// <summary>
        /// Requests a door bonus step with the door2 flag set.
        /// </summary>
        public static void Door2BonusGameRequest(Action callback, Action errorCallback)
        {
            DoorBonusGameRequestInternal(callback, errorCallback, true);
        }

        /// <summary>
        /// Requests a door bonus step with the door2 flag cleared.
        /// </summary>
        public static void DoorBonusGameRequest(Action callback, Action errorCallback)
        {
            DoorBonusGameRequestInternal(callback, errorCallback, false);
        }

        /// <summary>
        /// Shares one flow between both door variants; the flag is passed only to the handler, and
        /// the response is read the same way either way.
        /// </summary>
        private static void DoorBonusGameRequestInternal(Action callback, Action errorCallback, bool door2request)
        {
            GameState.BonusGame.Clear();

            var doorHandler = new BonusDoorHandler(new BonusDoorRequest(), door2request);
            doorHandler.AddOkListener(response =>
Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.LastResponse = response.Origin;
                    GameState.BonusGame.Coef = response.Coef;
                    GameState.BonusGame.Score = response.Score;
                    GameState.BonusGame.Lives = response.Lives;
                    // As in the safe bonus, only a StartDoor value of 1 starts the door game.
                    GameState.BonusGame.StartDoorGame = response.StartDoor == 1;
                    GameState.CurrentGame.TotalWinScore += response.Score;

                    SetTempUserBalance(response);
                    SetTempUserLevelAndExp(response);
                    SetNewLevelData(response);

                    // Zero lives ends the door bonus and triggers the "freegame" resource-flow
                    // log.
                    if (response.Lives == 0)
                    {
                        LogResourceFlow("freegame");
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                }, false, true));
            doorHandler.AddErrorListener(exception =>
Loom.DispatchToMainThread(() =>
                {
                    GameState.CurrentGame.IsDone = true;
                    GameState.CurrentGame.IsError = true;

                    if (errorCallback != null)
                    {
                        errorCallback();
                    }
                    GameState.CurrentGame.LastResponse = ExcToString(exception);
                }, false, true));

            doorHandler.DoRequest();
        }

        /// <summary>
        /// Copies balance, level, experience and status: the full set of temporary user values.
        /// </summary>
        private static void SetTempUserData(BaseResponse response)
        {
            SetTempUserBalanceAndLevel(response);
            SetTempUserStatus(response);
        }

        /// <summary>
        /// Copies level and experience first and then the balance; status is left alone.
        /// </summary>
        private static void SetTempUserBalanceAndLevel(BaseResponse response)
        {
            SetTempUserLevelAndExp(response);
            SetTempUserBalance(response);
        }

        private static void SetTempUserBalance(BaseResponse response)
        {
            SessionData.Instance.TempUserBalance = response.Balance;
        }

        /// <summary>
        /// These Temp* values let GetUserData keep spin-reported progress instead of overwriting it
        /// with profile data.
        /// </summary>
        private static void SetTempUserLevelAndExp(BaseResponse response)
        {
            var session = SessionData.Instance;
            session.TempUserLevel = response.Level;
            session.TempUserExperience = response.Exp;
            session.TempUserMinExperience = response.MinExperience;
            session.TempUserMaxExperience = response.MaxExperience;
        }

        private static void SetTempUserStatus(BaseResponse response)
        {
            SessionData.Instance.TempUserStatus = response.Status;
        }

        private static void SetNewLevelData(SpinResponse response)
        {
            SetNewLevelData(response.Bets, response.NextLvBonus, response.NextSlot, response.Level);
        }

        private static void SetNewLevelData(FruitFreeGameResponse response)
        {
            SetNewLevelData(response.Bets, response.NextLvBonus, response.NextSlot, response.Level);
        }

        private static void SetNewLevelData(BonusSafeResponse response)
        {
            SetNewLevelData(response.Bets, response.NextLvBonus, response.NextSlot, response.Level);
        }

        /// <summary>
        /// Replaces the bets only with a non-empty list. The method then fires one NewLevel event
        /// for each level gained: with User.Level 5 and level 8 it fires 6, 7 and 8. Equal or lower
        /// levels, and levels of 0 or below, fire nothing. User.Level itself is not changed here.
        /// </summary>
        private static void SetNewLevelData(List<int> bets, int newLevelBonus, string nextSlotName, long level)
        {
            if (bets != null && bets.Count > 0)
            {
                SessionData.Instance.Bets = bets;
            }

            if (level > 0)
            {
                if (level - User.Level == 1)
                {
                    EventTracker.NewLevel((int)level);
                }
                else if (level - User.Level > 1)
                {
                    for (var i = User.Level + 1; i < level + 1; i++)
                    {
                        EventTracker.NewLevel((int)i);
                    }
                }
            }

            // A level bonus is added to the running NextLevelBonus and clears NextSlotName.
            if (newLevelBonus > 0)
            {
                SessionData.Instance.NextLevelBonus += newLevelBonus;
                SessionData.Instance.NextSlotName = null;
            }

            // A non-empty slot name is applied after the bonus step, so a response that carries
            // both ends with this name set.
            if (nextSlotName != null && !String.IsNullOrEmpty(nextSlotName))
            {
                SessionData.Instance.NextSlotName = nextSlotName;
            }
        }

        /// <summary>
        /// Loads the wheel items into SessionData; with no error listener, a failure leaves the
        /// previous items in place.
        /// </summary>
        public static void GetWheelOfFortune()
        {
            var handler = new WheelOfFortuneHandler().AddOkListener(response =>
Loom.DispatchToMainThread(() =>
                {
                    SessionData.Instance.WheelOfFortuneItems = response.WheelOfFortuneItems.Items;
                }, false, true));
            handler.DoRequest();
        }

        /// <summary>
        /// Loads the user profile into User and SessionData. The stored credential is copied into
        /// the session before the request is built.
        /// </summary>
        public static void GetUserData(Action<UserDataResponse> successListener = null, Action<Exception> failedListener = null)
        {
            SessionData.Instance.Credential = GamePrefs.GetString("credential");
            var userDataHandler = new UserDataHandler(new EmptyRequest()).AddOkListener(response =>
                    Loom.DispatchToMainThread(() =>
                    {
                        // Development builds only: shows the saved login on a "DebugLogin" label
                        // when that object exists in the scene.
                        if (Debug.isDebugBuild)
                        {
                            var credentialLogin = GamePrefs.GetString("credentialLogin");
                            var debugLogin = GameObject.Find("DebugLogin");
                            if (debugLogin != null)
                            {
                                debugLogin.GetComponent<UILabel>().text = credentialLogin;
                            }
                        }

                        var session = SessionData.Instance;
                        session.IsLoggedIn = true;

                        LogUtil.D("Success user data");
                        User.CurrentStatus = response.Status;
                        // The server level is taken only when no temporary level is held or the
                        // temporary level equals the current one; each experience field is
                        // likewise taken only when its temporary value is 0 or below.
                        if (session.TempUserLevel <= 0 || session.TempUserLevel.Equals(User.Level))
                            User.Level = response.Level;
                        if (session.TempUserExperience <= 0)
                            User.Experience = response.Exp;
                        if (session.TempUserMinExperience <= 0)
                            User.MinExperience = response.MinExperience;
                        if (session.TempUserMaxExperience <= 0)
                            User.MaxExperience = response.MaxExperience;
                        User.ID = response.ID;
                        User.MergedReferences = response.MergedReferences;
                        User.ProfileReferences = response.ProfileReferences;
                        User.Coins = response.Balance;
                        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                        var isSlotScene = scene.name.Equals("slotMenu");
                        // In the "slotMenu" scene the shown coins leave out winnings still
                        // pending: a balance of 1000 with a total win of 150.7 and a level bonus
                        // of 50 shows 1000 − 150 − 50 = 800, because the long cast drops the
                        // fraction.
                        if (isSlotScene)
                        {
                            User.Coins = response.Balance - (long)GameState.CurrentGame.TotalWinScore;
                            if (session.NextLevelBonus > 0)
                            {
                                User.Coins -= session.NextLevelBonus;
                            }
                        }
                        // Cashbox bonuses are enabled exactly when the server does not report them
                        // as unavailable.
                        session.IsBonusCashboxEnabled = !response.BonusProductsUnavailable;
                        if (TopBar.Instance != null)
                        {
                            TopBar.Instance.RefreshCoinLabel();
                        }
                        // Each recognised bonus key sets its session flag; unknown keys are
                        // ignored, and no flag is ever cleared here.
                        if(response.ObtainedBonuses != null && response.ObtainedBonuses.Count > 0){
                            foreach (var bonus in response.ObtainedBonuses)
                            {
                                switch(bonus)
                                {
                                    case "likeVK":
                                        session.IsVkFollowBonusObtained = true;
                                        break;
                                    case "likeOK":
                                        session.IsOkFollowBonusObtained = true;
                                        break;
                                    case "likeMM":
                                        session.IsMmFollowBonusObtained = true;
                                        break;
                                    case "likeGPlus":
                                        session.IsGooglePlusBonusObtained = true;
                                        break;
                                }
                            }
                        }
                        // The success listener runs before the analytics and crash-report tags are
                        // set.
                        if (successListener != null)
                        {
                            successListener(response);
                        }

                        var userProps = new Dictionary<string, object> {
           { "user_id",  response.ID},
        };
                        Amplitude.Instance.setUserProperties(userProps);

                        Bugsnag.AddToTab("user", "id", response.ID.ToString());
                        Bugsnag.AddToTab("user", "public_id", StringUtil.FormatUserID(response.ID));
                        Bugsnag.AddToTab("user", "login", response.ID.ToString());
                        Bugsnag.AddToTab("user", "level", response.Level.ToString());
                        Bugsnag.AddToTab("user", "status", response.Status.ToString());
                        // Every successful load sets the crash reporter's release stage to
                        // "production".
                        Bugsnag.ReleaseStage = "production";
                        // Push tags and iOS notification setup run only when notifications are
                        // enabled for the session.
                        if (session.IsShowNotification)
                        {
                            OneSignal.SendTag("User_ID", response.ID.ToString());
                            NotificationCenter.Instance.InitForIOS(GamePrefs.GetString("oneSignalID"));
                        }
                    }, false, true));

            // On failure the error is only logged and forwarded; IsLoggedIn and User keep their
            // previous values.
            userDataHandler.AddErrorListener(exception =>
                    Loom.DispatchToMainThread(() =>
                    {
                        LogUtil.D("Failed user data = " + exception.Message);
                        if (failedListener != null)
                        {
                            failedListener(exception);
                        }
                    }, false, true));
            userDataHandler.DoRequest();
        }

        /// <summary>
        /// Links the current social session to the account. The whole flow runs on the main thread,
        /// and a system popup opened at the start is closed on every branch below.
        /// </summary>
        public static void BindSocialProfile(Provider provider, string afterMergePopup = null, Action mergeCompleteAction = null)
        {
            Loom.DispatchToMainThread(() =>
            {
                PopupManager.OpenSystemPopup();
                if (SocialProfile.IsSessionValid(provider))
                {
                    // The merge is keyed on the "ok" reference and sent as SocialType.Ok, whatever
                    // provider is passed.
                    if (!User.MergedReferences.Contains("ok"))
                    {
                        var socialId = SocialProfile.GetProfileID(provider);
                        var token = SocialUtil.GetAccessToken(provider);
                        LogUtil.D("socialId:" + socialId);
                        // The access token is ASCII-encoded and then Base64-encoded for the
                        // request; for example, "abc" becomes "YWJj".
                        var base64String = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(token));
                         var mergeRequest = new MergeAccountRequest(socialId, SocialType.Ok, base64String);
                        var mergeHandler = new MergeAccountHandler(mergeRequest).AddOkListener(response => 
                                Loom.DispatchToMainThread(() =>
                                {
                                    // After the merge the profile is reloaded, so MergedReferences
                                    // and the gift count reflect the merged account. A failed
                                    // reload closes the system popup and completes all the same.
                                    GetUserData(resp =>
                                        Loom.DispatchToMainThread(() =>
                                        {
                                            PopupManager.CloseSystemPopup();
                                            SetGiftsNum();
                                            if (mergeCompleteAction != null)
                                            {
                                               mergeCompleteAction();
                                            }
                                        }, false, true),
                                    error =>
                                        {
                                            PopupManager.CloseSystemPopup();
                                            if (mergeCompleteAction != null)
                                            {
                                               mergeCompleteAction();
                                            }
                                        });
                                }, false, true));
                        mergeHandler.AddErrorListener(exception =>
                                Loom.DispatchToMainThread(() =>
                                {
                                    {
                                        PopupManager.CloseSystemPopup();
                                        // When the server refuses the merge, the provider session
                                        // is logged out. The MergeDenied popup opens only when a
                                        // completion action was given, and that action then runs.
                                        if (exception.Message == "PROFILE_MERGE_IS_NOT_AVAILABLE")
                                        {
                                            SocialProfile.Logout(provider);
                                            if (mergeCompleteAction != null)
                                            {
                                                PopupManager.Open("MergeDenied");
                                                mergeCompleteAction();
                                            }
                                        }
                                        else
                                        {
                                            if (mergeCompleteAction != null)
                                            {
                                                mergeCompleteAction();
                                            }
                                            
                                        }

                                        // The stack trace is logged for every merge failure,
                                        // whichever branch ran.
                                        LogUtil.D(exception.StackTrace);
                                    }
                                }, false, true));
                        mergeHandler.DoRequest();
                    }
                    else
                    {
                        PopupManager.CloseSystemPopup();
                        // When the account already holds a different "ok" profile ID,
                        // MergedAlready is shown and the provider session is logged out; otherwise
                        // the completion action runs.
                        if(User.ProfileReferences != null && !String.IsNullOrEmpty(User.ProfileReferences["ok"]) && User.ProfileReferences["ok"] != SocialProfile.GetProfileID(provider))
                        {
                            PopupManager.Open("MergedAlready");
                            SocialProfile.Logout(provider);
                        }
                         else 
                            if (mergeCompleteAction != null)
                            {
                                mergeCompleteAction();
                            } 
                    }
                }
                else
                {
                    PopupManager.CloseSystemPopup();
                }
            });
        }

            /// <summary>
            /// Reports an already-joined group to the reward endpoint with "likeOK" for Ok and
            /// "likeVK" for any other type. Only the Ok flag is set on success, and no error
            /// listener is attached.
            /// </summary>
            public static void SendAlreadyJoinedState(SocialType socialType)
            {
                LogUtil.D("Send already joined state");
                var providerTmp = "likeVK";
                if (socialType.Equals(SocialType.Ok))
                    providerTmp = "likeOK";
                var rewardedHandler = new RewardByLikeHandler(new RewardRequest(providerTmp, false)).AddOkListener(response => Loom.DispatchToMainThread(() =>
                                 {
                                     switch (socialType)
                                     {
                                         case SocialType.Ok:
                                             SessionData.Instance.IsOkFollowBonusObtained = true;
                                             break;
                                     }
                                 }, false, true));
                rewardedHandler.DoRequest();
            }

            /// <summary>
            /// Checks group membership only while the Ok follow bonus has not been obtained, so a
            /// reward is reported at most until that flag is set.
            /// </summary>
            public static void CheckUserJoinedGroup()
            {
                if (!SessionData.Instance.IsOkFollowBonusObtained && SocialProfile.IsAlreadyJoinedGroup(Provider.ODNOKLASSNIKI, "52014816559297"))
                {
                    SendAlreadyJoinedState(SocialType.Ok);
                }
            }

            /// <summary>
            /// Fetches the gift count only for accounts with an "ok" reference, and stores it only
            /// when it is positive.
            /// </summary>
            public static void SetGiftsNum()
            {
                if (User.MergedReferences.Contains("ok"))
                {
                    var giftsCountHandler = new GiftsCountHandler(new EmptyRequest()).AddOkListener(response =>
                                  Loom.DispatchToMainThread(() =>
                                  {
                                      if (response.Value > 0)
                                      {
                                          SessionData.Instance.GiftsSum = response.Value;
                                      }
                                  }, false, true));
                    giftsCountHandler.DoRequest();
                }
            }

        /// <summary>
        /// Refreshes the cumulative bonus. Scheduling a notification is optional, but the temporary
        /// step, remaining time and reward are always stored before the action runs.
        /// </summary>
        public static void GetCumulativeBonus(Action action, Action errorAction, bool isScheduleNotification = true)
        {
            var handler = new CumulativeBonusHandler();
            handler.AddOkListener(response =>
                Loom.DispatchToMainThread(() =>
                {
                    LogUtil.D("Success  get cumulative bonus request");
                    SessionData.Instance.FortuneWheelReward = response.FortuneWheelReward;
                    if (isScheduleNotification)
                        CumulativeBonus.Instance.ScheduleNotification(response.Step, response.RemainingTime);
                    CumulativeBonus.Instance.SetTempCumulativeBonusValue(response.Step, response.RemainingTime, response.Reward);
                    if (action != null)
                    {
                        action();
                    }
                }, false, true));
            handler.AddErrorListener(exception =>
                Loom.DispatchToMainThread(() =>
                {
                    if (errorAction != null)
                    {
                        errorAction();
                    }
                }, false, true));
            handler.DoRequest();
        }

        /// <summary>
        /// Loads the FTP URL from the server; on failure it falls back to ProductionSlotsUrl from
        /// the local "variables" file, and sets nothing if that file cannot be read.
        /// </summary>
        public static void GetFtpUrl()
        {
           new GetFtpUrlHandler().AddOkListener(response =>  
            Loom.DispatchToMainThread(() =>
                    {
                        SessionData.Instance.FtpUrl = response.Value;
                        LogUtil.D(String.Format("FTP url loaded from server - [{0}]", SessionData.Instance.FtpUrl));
                    })).AddErrorListener(exception =>
              Loom.DispatchToMainThread(() =>
                     {
                         var variables = JsonUtil.DeserializeFromFile<SlotVariables>("variables");
                         if (variables != null)
                         {
                             SessionData.Instance.FtpUrl = variables.ProductionSlotsUrl;
                             LogUtil.D(String.Format("FTP url loaded from local data - [{0}]", SessionData.Instance.FtpUrl));
                         }
                     })).DoRequest();
        }

        /// <summary>
        /// Reports the net of a round: TotalWinScore minus Bet × Lines. With a bet of 10 on 20
        /// lines (200), a total of 350 gives +150, reported as Source "spin_win". A total of 120
        /// gives −80, reported as Sink "spin_loss" with an amount of 80.
        /// </summary>
        private static void LogResourceFlow(string resourceFlowType)
        {
            var bet = GameState.CurrentGame.Bet * GameState.CurrentGame.Lines;
            float value = (float)GameState.CurrentGame.TotalWinScore - bet;
            var itemType = "spin_loss";

            // An empty or null type is treated as "spin"; an unknown type keeps "spin_loss" as its
            // item.
            if (string.IsNullOrEmpty(resourceFlowType))
            {
                resourceFlowType = "spin";
            }

            switch (resourceFlowType)
            {
                case "spin":
                    itemType = "spin_loss";
                    if (value > 0)
                    {
                        itemType = "spin_win";
                    }
                    break;
                case "double":
                    itemType = "double_loss";
                    if (value > 0)
                    {
                        itemType = "double_win";
                    }
                    break;
                // A free game is always labelled "freegame_win", yet the flow is still Sink when
                // the net is 0 or less.
                case "freegame":
                    itemType = "freegame_win";
                    break;
            }

            var flowType = ResourceFlowType.Sink;
            // A net of exactly 0 counts as a Sink.
            if(value > 0)
            {
                flowType = ResourceFlowType.Source;
            }

            EventTracker.ResourceFlowEvent(flowType, Mathf.Abs(value), resourceFlowType, itemType);
        }

        /// <summary>
        /// Sends the session's bundle version to the server; success only writes a log line, and no
        /// error listener is attached.
        /// </summary>
        public static void UpdateBundleVersion()
        {
            var version = SessionData.Instance.BundleVersion;
            var handler = new SendBundleVersionHandler(new BundleVersionRequest(version)).
                AddOkListener(response =>
                Loom.DispatchToMainThread(() =>
                {
                    LogUtil.D(String.Format("Bundle version [{0}] sended", version));
                }, false, true));

            handler.DoRequest();
        }
    }
}
