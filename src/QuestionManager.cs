/*
 * Deals quiz places by difficulty from shuffled pools and scores a guess by its distance from the
 * real place. Initialize copies LocationList, which must be set first, into a staging list.
 * FillContainers then draws from that list at random into the Easy, Intermediate and Hard pools.
 * ReturnLocation takes the front of a pool and calls RefillContainer for any pool left empty. Both
 * ComputeDistance overloads turn a distance into a multiplier tier, a message and a score sent to
 * RoundManager. The Vector3 overload also handles the horizontal wrap of the map and the round-end
 * sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace AroundTheWorld
{
    public static class QuestionManager
    {
        #region Variables

        /// <summary>
        /// Staging list. Both filling methods leave it empty when they return, so each refill
        /// starts from nothing.
        /// </summary>
        public static List<LocationObject> LocTempContainer;
        public static List<LocationObject> LocEasyContainer;
        public static List<LocationObject> LocIntermediateContainer;
        public static List<LocationObject> LocHardContainer;
        /// <summary>
        /// Crazy places are routed into LocHardContainer, so Initialize makes LocCrazyContainer
        /// the same list.
        /// </summary>
        public static List<LocationObject> LocCrazyContainer;

        public static List<LocationObject> LocationList;

        /// <summary>
        /// Scale applied by the Vector2 ComputeDistance before comparing against the tier
        /// thresholds.
        /// </summary>
        public static float UnitsToPixels;
        public static float PixelsToUnits;

        #endregion

        #region Methods

        public static void Initialize()
        {
            LocTempContainer = new List<LocationObject>();
            LocEasyContainer = new List<LocationObject>();
            LocIntermediateContainer = new List<LocationObject>();
            LocHardContainer = new List<LocationObject>();
            LocCrazyContainer = LocHardContainer;

            // LocationList must be assigned before Initialize runs.
            for (int i = 0; i < LocationList.Count(); i++)
            {
                LocTempContainer.Add(LocationList[i]);
            }

            FillContainers();

        }

        public static void FillContainers()
        {
            int rnd;

            Random r = new Random();
            Boolean EmptyBag = false;

            // Draws a random place, files it by its Difficulty string and removes it, until the
            // staging list is empty. This is a shuffle, so each pool ends up in random order. A
            // place with any other Difficulty string is dropped. The draw happens before the empty
            // check, so the list must hold at least one place when this runs.
            do
            {
                rnd = r.Next(0, LocTempContainer.Count());

                switch (LocTempContainer[rnd].Difficulty)
                {
                    case "Easy":
                        LocEasyContainer.Add(LocTempContainer[rnd]);
                        break;
                    case "Intermediate":
                        LocIntermediateContainer.Add(LocTempContainer[rnd]);
                        break;
                    case "Hard":
                    case "Crazy":
                        LocHardContainer.Add(LocTempContainer[rnd]);
                        break;
                }
                LocTempContainer.RemoveAt(rnd);

                if (LocTempContainer.Count() == 0)
                {
                    EmptyBag = true;
                }

            } while (!EmptyBag);

        }


        /// <summary>
        /// Rebuilds a single pool in shuffled order. Only places whose Difficulty string matches
        /// the requested level are kept; Hard also keeps the "Crazy" strings, and for Crazy only
        /// the "Crazy" strings match. Both go into the Hard pool.
        /// </summary>
        public static void RefillContainer(Difficulty difficulty)
        {
            int rnd = 0;

            Random r = new Random();
            Boolean EmptyBag = false;

            String diffString = "";

            // Re-import our full list again; we're going to whittle it down
            for (int i = 0; i < LocationList.Count(); i++)
            {
                LocTempContainer.Add(LocationList[i]);
            }

            // Maps the enum to the exact text stored in LocationObject.Difficulty.
            if (difficulty == Difficulty.Easy)
            {
                diffString = "Easy";
            }
            if (difficulty == Difficulty.Intermediate)
            {
                diffString = "Intermediate";
            }
            if (difficulty == Difficulty.Hard)
            {
                diffString = "Hard";
            }
            if (difficulty == Difficulty.Crazy)
            {
                diffString = "Crazy";
            }

            // The Temp Container gets refilled with every item in the List
            // So we need to remove all but the Difficulty we want
            Boolean TempEmpty = false;

            // This restarts the scan after every removal so that indices never shift under the
            // loop. It ends when the last element matches, or when no place is left because none
            // has the wanted difficulty; then the pool stays empty.
            do
            {
                // Recheck whole list!
                for (int i = 0; i < LocTempContainer.Count(); i++)
                {
                    // The list is rescanned from the start each time, so the filter costs
                    // quadratic time. For example, 300 places means up to 300 passes.
                    // Crazy places belong to the Hard pool, so a Hard refill keeps them too.
                    if (LocTempContainer[i].Difficulty != diffString && !(diffString == "Hard" && LocTempContainer[i].Difficulty == "Crazy"))
                    {
                        // Example: with A Easy, B Hard and C Easy, and an Easy refill, the first
                        // pass keeps A and removes B at index 1. The second pass keeps A, then
                        // reaches C at the last index, which ends the loop with A and C left.
                        LocTempContainer.RemoveAt(i);
                        break;
                    }
                    else if (i == LocTempContainer.Count() - 1)
                    {
                        TempEmpty = true;
                    }
                }
            }
            while (!TempEmpty && LocTempContainer.Count() > 0);

            // No place has this level, so the pool stays empty and nothing is logged.
            if (LocTempContainer.Count() == 0)
            {
                return;
            }

            // The same random deal as FillContainers, except every remaining place already has the
            // wanted level, so all of them go into one pool.
            do
            {
                rnd = r.Next(0, LocTempContainer.Count());

                // Crazy refills go into the Hard pool, which is also the Crazy pool.
                switch (diffString)
                {
                    case "Easy":
                        LocEasyContainer.Add(LocTempContainer[rnd]);
                        break;
                    case "Intermediate":
                        LocIntermediateContainer.Add(LocTempContainer[rnd]);
                        break;
                    case "Hard":
                    case "Crazy":
                        LocHardContainer.Add(LocTempContainer[rnd]);
                        break;
                }
                LocTempContainer.RemoveAt(rnd);

                if (LocTempContainer.Count() == 0)
                {
                    EmptyBag = true;
                }

            } while (!EmptyBag);
            Console.WriteLine(diffString + " Container refilled!");
            return;
        }


        public static LocationObject ReturnLocation(Difficulty difficulty)
        {
            LocationObject loc = new LocationObject();

            // Each pool is already shuffled, so taking index 0 gives a random place. Removing it
            // means no place repeats until its pool is refilled.
            switch (difficulty)
            {
                case Difficulty.Easy:
                    loc = LocEasyContainer[0];
                    LocEasyContainer.RemoveAt(0);
                    break;
                case Difficulty.Intermediate:
                    loc = LocIntermediateContainer[0];
                    LocIntermediateContainer.RemoveAt(0);
                    break;
                case Difficulty.Hard:
                    loc = LocHardContainer[0];
                    LocHardContainer.RemoveAt(0);
                    break;
                case Difficulty.Crazy:
                    // LocCrazyContainer is the Hard pool, where Crazy places are dealt.
                    loc = LocCrazyContainer[0];
                    LocCrazyContainer.RemoveAt(0);
                    break;
            }

            // Provided a container is empty, refill it

            if (LocEasyContainer.Count() == 0)
            {
                RefillContainer(Difficulty.Easy);
            }
            if (LocIntermediateContainer.Count() == 0)
            {
                RefillContainer(Difficulty.Intermediate);
            }
            // Refilling Hard also covers Crazy, since the two names share one list and a Hard
            // refill keeps Crazy places.
            if (LocHardContainer.Count() == 0)
            {
                RefillContainer(Difficulty.Hard);
            }

            // Any empty pool was refilled above, so the next call finds a front entry as long as
            // LocationList has places of that level.
            return loc;
        }

        public static String ComputeDistance(Vector3 selectorPos, Vector3 locationPos, LocationHandler loch)
        {
            String message = "";
            float ScoreInput;
            float MultInput;
            float dist = 0;

            // The map wraps horizontally over 32 units of X. When the two X values are 29 or more
            // apart, the selector is first moved 32 units toward the location's side. For example,
            // selector X = -15 and location X = 15 differ by 30, so the selector becomes 17 and
            // the X gap is 2 rather than 30. Z is ignored.
            if (Math.Abs(selectorPos.X - locationPos.X) < 29)
            {
                dist = Vector2.Distance(new Vector2(selectorPos.X, selectorPos.Y), new Vector2(locationPos.X, locationPos.Y));
            }
            else if (selectorPos.X < locationPos.X)
            {
                dist = Vector2.Distance(new Vector2(selectorPos.X + 32, selectorPos.Y), new Vector2(locationPos.X, locationPos.Y));
            }
            else
            {
                dist = Vector2.Distance(new Vector2(selectorPos.X - 32, selectorPos.Y), new Vector2(locationPos.X, locationPos.Y));
            }

            // An unmatched Difficulty falls back to the Easy score.
            switch (loch.Difficulty)
            {
                case Difficulty.Easy:
                    ScoreInput = RoundManager.ScoreEasy;
                    break;
                case Difficulty.Intermediate:
                    ScoreInput = RoundManager.ScoreInt;
                    break;
                case Difficulty.Hard:
                    ScoreInput = RoundManager.ScoreHard;
                    break;
                case Difficulty.Crazy:
                    ScoreInput = RoundManager.ScoreCrazy;
                    break;
                default:
                    ScoreInput = RoundManager.ScoreEasy;
                    break;
            }

            // Tiers by distance: up to 0.125 is Great, up to 0.25 Good, up to 0.75 Decent, up to
            // 1.5 Meh, and anything beyond is a miss.
            if (dist <= 0.125f)
            {
                MultInput = RoundManager.MultGreat;
                // The "#,#" format groups thousands, so 1500 shows as 1,500 under a comma-grouping
                // culture.
                message = "Great! " + RoundManager.MultGreat.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultGreat).ToString("#,#") + " Points";
                // Best-hit counters are matched by score value rather than by difficulty. Crazy
                // has no counter of its own here.
                if (ScoreInput == RoundManager.ScoreEasy)
                {
                    ATWGame.PlayerSaveGame.EasyBestHits += 1;
                }
                if (ScoreInput == RoundManager.ScoreInt)
                {
                    ATWGame.PlayerSaveGame.IntermediateBestHits += 1;
                }
                if (ScoreInput == RoundManager.ScoreHard)
                {
                    ATWGame.PlayerSaveGame.HardBestHits += 1;
                }
            }
            else if (dist <= 0.25f)
            {
                MultInput = RoundManager.MultGood;
                message = "Pretty close! " + RoundManager.MultGood.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultGood).ToString("#,#") + " Points";
            }
            else if (dist <= 0.75f)
            {
                MultInput = RoundManager.MultDecent;
                message = "Not bad. " + RoundManager.MultDecent.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultDecent).ToString("#,#") + " Points";
            }
            else if (dist <= 1.5f)
            {
                MultInput = RoundManager.MultMeh;
                message = "Pretty meh. " + RoundManager.MultMeh.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultMeh).ToString("#,#") + " Points";
            }
            else
            {
                // A miss counts in TotalMisses and adds one second to the round, unless the time
                // is already used up or Debugging is on.
                MultInput = RoundManager.MultBad;
                message = "Too far off!\n1 Second Deducted!";
                RoundManager.TotalMisses += 1;
                if (RoundManager.RoundTimeElapsed < RoundManager.RoundMaxTime && !ATWGame.Debugging)
                {
                    RoundManager.RoundTimeElapsed += 1;
                }
            }

            // Play sound here
            // Shut off sounds when RoundEnd
            if (RoundManager.RoundTimeElapsed < RoundManager.RoundMaxTime)
            {
                // When this hit would reach RoundMaxScore, the round-end sound replaces the tier
                // beep.
                if (RoundManager.RoundScore + ScoreInput * MultInput >= RoundManager.RoundMaxScore)
                {
                    ATWGame.sfxRoundEnd.Play(ATWGame.VolumeSound, 0, 0);
                }
                else
                {
                    // The beep is chosen by comparing MultInput with each tier's multiplier.
                    if (MultInput == RoundManager.MultBad)
                    {
                        ATWGame.sfxBeepBad.Play(ATWGame.VolumeSound, 0, 0);
                    }
                    if (MultInput == RoundManager.MultMeh)
                    {
                        ATWGame.sfxBeepMeh.Play(ATWGame.VolumeSound, 0, 0);
                    }
                    if (MultInput == RoundManager.MultDecent)
                    {
                        ATWGame.sfxBeepOkay.Play(ATWGame.VolumeSound, 0, 0);
                    }
                    if (MultInput == RoundManager.MultGood)
                    {
                        ATWGame.sfxBeepGood.Play(ATWGame.VolumeSound, 0, 0);
                    }
                    if (MultInput == RoundManager.MultGreat)
                    {
                        ATWGame.sfxBeepGreat.Play(ATWGame.VolumeSound, 0, 0);
                    }
                }

                // In Debugging mode, hits are rated and heard but not scored.
                if (!ATWGame.Debugging)
                {
                    RoundManager.SendInput(ScoreInput, MultInput);
                }
            }

            return message;
        }
        /// <summary>
        /// This overload measures a straight distance with no horizontal wrap and scales it by
        /// UnitsToPixels before applying the same tier thresholds. It plays the beep at once and
        /// adds the miss second without checking the round limit or Debugging. It always sends the
        /// score, and its messages use plain ToString without digit grouping.
        /// </summary>
        public static String ComputeDistance(Vector2 selectorPos, Vector2 locationPos, LocationHandler loch)
        {
            String Message = "";

            float ScoreInput;
            float MultInput;

            float dist = Vector2.Distance(selectorPos, locationPos);
            dist *= UnitsToPixels;

            switch(loch.Difficulty)
            {
                case Difficulty.Easy:
                    ScoreInput = RoundManager.ScoreEasy;
                    break;
                case Difficulty.Intermediate:
                    ScoreInput = RoundManager.ScoreInt;
                    break;
                case Difficulty.Hard:
                    ScoreInput = RoundManager.ScoreHard;
                    break;
                case Difficulty.Crazy:
                    ScoreInput = RoundManager.ScoreCrazy;
                    break;
                default:
                    ScoreInput = RoundManager.ScoreEasy;
                    break;
            }

            if (dist <= 0.125f)
            {
                ATWGame.sfxBeepGreat.Play(ATWGame.VolumeSound, 0, 0);
                MultInput = RoundManager.MultGreat;
                Message = "Great! " + RoundManager.MultGreat.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultGreat).ToString() + " Points";
            }
            else if (dist <= 0.25f)
            {
                ATWGame.sfxBeepGood.Play(ATWGame.VolumeSound, 0, 0);
                MultInput = RoundManager.MultGood;
                Message = "Pretty close! " + RoundManager.MultGood.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultGood).ToString() + " Points";
            }
            else if (dist <= 0.75f)
            {
                ATWGame.sfxBeepOkay.Play(ATWGame.VolumeSound, 0, 0);
                MultInput = RoundManager.MultDecent;
                Message = "Not bad. " + RoundManager.MultDecent.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultDecent).ToString() + " Points";
            }
            else if (dist <= 1.5f)
            {
                ATWGame.sfxBeepMeh.Play(ATWGame.VolumeSound, 0, 0);
                MultInput = RoundManager.MultMeh;
                Message = "Pretty meh. " + RoundManager.MultMeh.ToString() + "X Multiplier!\n+" + (ScoreInput * RoundManager.MultMeh).ToString() + " Points";

            }
            else
            {
                ATWGame.sfxBeepBad.Play(ATWGame.VolumeSound, 0, 0);
                MultInput = RoundManager.MultBad;
                Message = "Too far off!\n1 Second Deducted!";
                RoundManager.RoundTimeElapsed += 1;
            }

            RoundManager.SendInput(ScoreInput, MultInput);


            return Message;
        }

        #endregion
    }
}
