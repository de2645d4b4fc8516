/*
 * Keeps the whole round loop in static state. StartNewRound or RestartRound arm a round, SendInput
 * adds points to RoundScore, and UpdateTime, given each frame's GameTime, advances the clock,
 * drives gamepad rumble and decides when the round ends. Reaching RoundMaxScore banks the score
 * plus a time bonus and opens the round-end or trial-over menu. Running out of RoundMaxTime opens
 * the out-of-time or game-over menu. ResetGame restores the counters and base target, and
 * ChangeLocations resets the four locations.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace AroundTheWorld
{
    public static class RoundManager
    {
        public static int RoundNumber = 0;
        /// <summary>
        /// Gates both the timer and the score-completion check; cleared when a round ends so the
        /// end-of-round block runs only once.
        /// </summary>
        public static bool Active = false;

        public static int TotalClicks = 0;
        public static int TotalMisses = 0;

        public static float RoundTimeElapsed = 0.0f;
        public static float RoundMaxTime;

        public static float RoundScore = 0.0f;
        public static float RoundMaxScore;

        public static float RoundAddScore = 0;

        public static float PlayerTotalScore = 0.0f;
        public static float PlayerRoundScore = 0.0f;
        /// <summary>
        /// UpdateTime picks the out-of-time menu while this is nonzero and game over at zero;
        /// ResetGame restores it to 2.
        /// </summary>
        public static int PlayerRetries = 2;
        public static float PlayerHighScore = 0.0f;
        /// <summary>
        /// Count of consecutive rounds finished with no misses; a timeout, a restart or a round
        /// with misses sets it back to 0.
        /// </summary>
        public static int PlayerFlawlessRounds = 0;

        public static float gfxScoreRotation
        {
            get
            {
                // Maps score progress onto -180 to 0 degrees, e.g. 2500 of 5000 gives -90 degrees.
                return MathHelper.ToRadians(-180 + ((RoundScore / RoundMaxScore) * 180.0f));
            }
        }

        public static float gfxTimerRotation
        {
            get
            {
                // Runs from 180 degrees at round start down to 0 at RoundMaxTime, e.g. 15 of 60
                // seconds gives 135 degrees.
                return MathHelper.ToRadians(180 - ((RoundTimeElapsed / RoundMaxTime) * 180.0f));
            }
        }

        public static float MultGreat = 3.0f;
        public static float MultGood = 2.0f;
        public static float MultDecent = 1.5f;
        public static float MultMeh = 1.0f;
        public static float MultBad = 0.0f;

        /// <summary>
        /// Points paid per whole second left when a round's target is reached.
        /// </summary>
        public static float TimeMult = 100.0f;

        public static float ScoreEasy = 1000.0f;
        public static float ScoreInt = 2000.0f;
        public static float ScoreHard = 3000.0f;
        public static float ScoreCrazy = 5000.0f;

        /// <summary>
        /// Grows by BaseRoundLevelUp on every fifth round and stays raised; only ResetGame puts it
        /// back to 3000.
        /// </summary>
        public static float BaseRoundScore = 3000.0f;
        public static float BaseRoundIncrease = 2000.0f;
        public static float BaseRoundLevelUp = 5000.0f;
        public static float BaseRoundTime = 60.0f;

        /// <summary>
        /// A field so it can be passed by ref to ButtonClick, which a static property like
        /// Vector3.Zero cannot be.
        /// </summary>
        private static Vector3 NullVec = Vector3.Zero;

        private static bool IsVibrating = false;

        public static bool ButtonsEnabled = true;

        public static void StartNewRound()
        {
            RoundNumber++;
            ButtonsEnabled = true;

            float RoundDividedByFive = (RoundNumber / 5.0f);
            // Integer and float division agree only when RoundNumber is a multiple of 5, so rounds
            // 5, 10, 15 and so on raise the base.
            if ((RoundNumber / 5) == RoundDividedByFive)
            {
                BaseRoundScore += BaseRoundLevelUp;
            }

            RoundScore = 0;
            RoundTimeElapsed = 0;

            TotalClicks = 0;
            TotalMisses = 0;

            // Round 1 gives 3000 + 2000 = 5000; round 5 gives 8000 + 10000 = 18000.
            RoundMaxScore = BaseRoundScore + (BaseRoundIncrease * RoundNumber);
            RoundMaxTime = BaseRoundTime;

            //Change the location of the locations every round EXCEPT the first one. 
            if (RoundNumber != 1)
            {
                ChangeLocations();
            }
            
            Active = true;
        }

        /// <summary>
        /// Replays the current round: RoundNumber, target and time limit stay as they are, but the
        /// flawless streak is lost.
        /// </summary>
        public static void RestartRound()
        {
            ButtonsEnabled = true;
            RoundScore = 0;
            RoundTimeElapsed = 0;
            TotalClicks = 0;
            TotalMisses = 0;
            PlayerFlawlessRounds = 0;

            ChangeLocations();

            Active = true;
        }

        /// <summary>
        /// Leaves RoundNumber at 0 and Active false, so the next StartNewRound makes round 1, which
        /// skips ChangeLocations because this call already did it. PlayerHighScore is kept.
        /// </summary>
        public static void ResetGame()
        {
            ButtonsEnabled = true;
            RoundNumber = 0;
            TotalClicks = 0;
            TotalMisses = 0;
            PlayerFlawlessRounds = 0;

            Active = false;

            RoundTimeElapsed = 0;
            RoundScore = 0;
            RoundMaxScore = 0;
            RoundAddScore = 0;
            PlayerTotalScore = 0.0f;
            PlayerRoundScore = 0.0f;
            PlayerRetries = 2;

            BaseRoundScore = 3000.0f;

            ATWGameplay.LightPosition.X = 0;
            ATWGameplay.LightPosition.Y = 0;
            ATWGameplay.LightPosition.Z = -12.0f;

            ChangeLocations();
        }

        public static void SendInput(float curPoints, float curMultiplier)
        {
            // No clamp here; a score past RoundMaxScore is handled at the next UpdateTime.
            RoundScore += (curPoints * curMultiplier);
        }

        public static void UpdateTime(GameTime gameTime)
        {
            if (Active == true && ATWGame.State == GameState.InGame)
            {
                // Converts milliseconds to seconds; pausing or opening a menu freezes the clock
                // because the state check fails.
                RoundTimeElapsed += (gameTime.ElapsedGameTime.Milliseconds * 0.001f);
            }

            StorageHandler.CheckUnlocks(true);

            //Rumble part.
            if (((RoundTimeElapsed >= 30.0f   && RoundTimeElapsed <= 30.75f) ||
                (RoundTimeElapsed >= 45.0f   && RoundTimeElapsed <= 45.75f) ||
                (RoundTimeElapsed >= 50.0f   && RoundTimeElapsed <= 50.5f) || 
                (RoundTimeElapsed >= 51.0f   && RoundTimeElapsed <= 51.5f) ||
                (RoundTimeElapsed >= 52.0f   && RoundTimeElapsed <= 52.5f) ||
                (RoundTimeElapsed >= 53.0f   && RoundTimeElapsed <= 53.5f) ||
                (RoundTimeElapsed >= 54.0f   && RoundTimeElapsed <= 54.5f) ||
                (RoundTimeElapsed >= 55.0f   && RoundTimeElapsed <= 55.25f) ||
                (RoundTimeElapsed >= 55.0f   && RoundTimeElapsed <= 55.25f) ||
                (RoundTimeElapsed >= 55.5f   && RoundTimeElapsed <= 55.75f) ||
                (RoundTimeElapsed >= 56.0f   && RoundTimeElapsed <= 56.25f) ||
                (RoundTimeElapsed >= 56.5f   && RoundTimeElapsed <= 56.75f) ||
                (RoundTimeElapsed >= 57.0f   && RoundTimeElapsed <= 57.25f) ||
                (RoundTimeElapsed >= 57.5f && RoundTimeElapsed <= 59.9f)))
            {
                // Windows in elapsed seconds: short buzzes at 30 and 45, half-second pulses each
                // second from 50 to 54, quarter-second pulses every half second from 55 to 57,
                // then steady from 57.5 to 59.9.
                IsVibrating = true;
            }

            else
            {
                IsVibrating = false;
            }

            if (IsVibrating == true)
            {
                // Vibration is set on every call, so it stops as soon as the time leaves a window.
                GamePad.SetVibration(ATWGame.playerIndex, 0.00f, 0.3f);
            }

            else
            {
                GamePad.SetVibration(ATWGame.playerIndex, 0.00f, 0.00f);
            }

            if (Active == true && RoundScore >= RoundMaxScore)
            {
                // Only locations whose selection animation is running get the finish text
                // appended.
                if (ATWGameplay.LocN.SelectionAnimation.Active == true && ATWGame.State == GameState.InGame)
                {
                    ATWGameplay.LocN.Message.Text += "!\n\nRound Finished!";
                }
                if (ATWGameplay.LocE.SelectionAnimation.Active == true && ATWGame.State == GameState.InGame)
                {
                    ATWGameplay.LocE.Message.Text += "!\n\nRound Finished!";
                }
                if (ATWGameplay.LocW.SelectionAnimation.Active == true && ATWGame.State == GameState.InGame)
                {
                    ATWGameplay.LocW.Message.Text += "!\n\nRound Finished!";
                }
                if (ATWGameplay.LocS.SelectionAnimation.Active == true && ATWGame.State == GameState.InGame)
                {
                    ATWGameplay.LocS.Message.Text += "!\n\nRound Finished!";
                }
                GamePad.SetVibration(ATWGame.playerIndex, 0.0f, 0.0f);
                PlayerRoundScore = RoundScore;
                // The cast truncates the seconds left before multiplying: 60 - 42.7 = 17.3, then
                // 17, then a 1700 bonus.
                RoundAddScore = (int)(RoundMaxTime - RoundTimeElapsed) * TimeMult;
                PlayerTotalScore += RoundScore + RoundAddScore;

                StorageHandler.CheckUnlocks(false);

                if (PlayerTotalScore > PlayerHighScore)
                {
                    PlayerHighScore = PlayerTotalScore;
                    StorageHandler.ScheduleSave();
                }

                if (TotalMisses == 0)
                {
                    PlayerFlawlessRounds++;
                }
                else
                {
                    PlayerFlawlessRounds = 0;
                }

                if (StorageHandler.NewUnlocks == true)
                {
                    StorageHandler.ScheduleSave();
                }

                // Clamping keeps the score gauge full, and clearing Active stops this block from
                // running again next frame.
                RoundScore = RoundMaxScore;
                Active = false;

                // In trial mode, finishing round 3 makes RoundNumber + 1 equal 4, so the
                // trial-over panel replaces the round-end one.
                if (Guide.IsTrialMode == true && (RoundNumber + 1) >= 4)
                {
                    IngameMenu.IngameMenuType = IngameMenuType.TrialOver;
                    ATWGame.State = GameState.InGameMenu;
                }
                else
                {
                    IngameMenu.IngameMenuType = IngameMenuType.RoundEnd;
                    ATWGame.State = GameState.InGameMenu;
                }
            }

            // Not gated by Active. If both end checks pass in one call, this one runs second and
            // its menu type wins.
            if (RoundTimeElapsed >= RoundMaxTime)
            {
                GamePad.SetVibration(ATWGame.playerIndex, 0.0f, 0.0f);
                // Clamping holds the timer needle at 0 degrees.
                RoundTimeElapsed = RoundMaxTime;
                Active = false;

                // The unfinished round's score counts toward the high score but is not added to
                // PlayerTotalScore.
                if (PlayerTotalScore + RoundScore > PlayerHighScore)
                {
                    PlayerHighScore = PlayerTotalScore + RoundScore;
                    StorageHandler.ScheduleSave();
                }

                PlayerFlawlessRounds = 0;

                // Retries are only read here, not decremented.
                if (PlayerRetries != 0)
                {
                    IngameMenu.IngameMenuType = IngameMenuType.OutOfTime;
                    ATWGame.State = GameState.InGameMenu;
                }
                else
                {
                    IngameMenu.IngameMenuType = IngameMenuType.GameOver;
                    ATWGame.State = GameState.InGameMenu;
                }
            }
        }

        /// <summary>
        /// Same target rule as StartNewRound, applied to RoundNumber + 1 without changing any
        /// state. At RoundNumber 4 it gives 3000 + 5000 + 10000 = 18000, formatted with thousands
        /// grouping.
        /// </summary>
        public static string RetrieveNextRoundScore()
        {
            int RetrieveRoundNum = RoundNumber + 1;
            float RoundDividedByFive = (RetrieveRoundNum / 5.0f);
            float RoundScoreRetrieve = BaseRoundScore;
            if ((RetrieveRoundNum / 5) == RoundDividedByFive)
            {
                RoundScoreRetrieve += BaseRoundLevelUp;
            }

            return (RoundScoreRetrieve + (BaseRoundIncrease * (RetrieveRoundNum))).ToString("#,#");
        }

        /// <summary>
        /// Each location gets Resetting set before its ButtonClick call with zero vectors, and its
        /// message text is then cleared.
        /// </summary>
        public static void ChangeLocations()
        {
            ATWGameplay.LocN.Resetting = true;
            ATWGameplay.LocE.Resetting = true;
            ATWGameplay.LocW.Resetting = true;
            ATWGameplay.LocS.Resetting = true;

            ATWGameplay.LocN.ButtonClick(ref NullVec, Vector3.Zero, Vector2.Zero);
            ATWGameplay.LocE.ButtonClick(ref NullVec, Vector3.Zero, Vector2.Zero);
            ATWGameplay.LocW.ButtonClick(ref NullVec, Vector3.Zero, Vector2.Zero);
            ATWGameplay.LocS.ButtonClick(ref NullVec, Vector3.Zero, Vector2.Zero);

            ATWGameplay.LocN.Message.Text = "";
            ATWGameplay.LocE.Message.Text = "";
            ATWGameplay.LocW.Message.Text = "";
            ATWGameplay.LocS.Message.Text = "";
        }
    }
}
