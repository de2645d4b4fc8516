/*
 * Checks the game's rules for scoring, rounds, dealing places, GPS conversion, menu scrolling,
 * unlocks and music order, all against the one shared game. Each test first brings that game to
 * the main menu with TestGame.AtMainMenu. The game keeps its state in statics, so a test sets
 * fields on RoundManager, QuestionManager, StorageHandler or AudioManager directly, calls the
 * method under test and reads those statics back. Tests that change state the later tests rely on
 * restore it in finally blocks or at their end: the save game, trial mode, the place list and the
 * playlist order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AroundTheWorld;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AroundTheWorld.Tests
{
    /// <summary>The rules the jobs rest on, with the game built and at its main menu.</summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reads TestGame.Game before every test
        /// and builds the shared game on the first one.
        /// </summary>
        public RuleTests()
        {
            Assert.NotNull(TestGame.Game);
        }

        /// <summary>
        /// Zeroes RoundScore first, so after the call it holds only the points of this one guess,
        /// and returns the message ComputeDistance produces.
        /// </summary>
        static string Score(Vector3 selector, Vector3 place, Difficulty difficulty)
        {
            RoundManager.RoundScore = 0;
            RoundManager.RoundMaxScore = 1000000;
            // ComputeDistance takes the place first and the selector second, the reverse of this
            // helper's parameters. The handler is built from nulls with only its Difficulty set.
            return QuestionManager.ComputeDistance(place, selector, new LocationHandler(null, null) { Difficulty = difficulty });
        }

        [Fact]
        public void ComputeDistance_BandsWrapBestHitsAndMissPenalty()
        {
            TestGame.AtMainMenu();
            SaveGame save = ATWGame.PlayerSaveGame;
            Vector3 place = new Vector3(2, 1, 0);
            // Each tuple is an x offset from the place, the expected start of the message and the
            // expected multiple of ScoreInt. Every offset lies exactly on a band's outer edge, and
            // each sum is exact in float (2 + 0.125 = 2.125), so the test expects an edge distance
            // to count in the closer band.
            var bands = new[]
            {
                Tuple.Create(0.125f, "Great! 3X", 3f), Tuple.Create(0.25f, "Pretty close! 2X", 2f),
                Tuple.Create(0.75f, "Not bad. 1.5X", 1.5f), Tuple.Create(1.5f, "Pretty meh. 1X", 1f),
            };
            foreach (var band in bands)
            {
                Assert.StartsWith(band.Item2, Score(place + new Vector3(band.Item1, 0, 0), place, Difficulty.Intermediate));
                // At Intermediate a hit scores ScoreInt times the multiplier, for example 2 ×
                // ScoreInt at 0.25.
                Assert.Equal(RoundManager.ScoreInt * band.Item3, RoundManager.RoundScore);
            }

            // Snapshot of the three best-hit counters: a Hard bullseye should raise only the Hard
            // one, by one.
            int easy = save.EasyBestHits, intermediate = save.IntermediateBestHits, hard = save.HardBestHits;
            Score(place, place, Difficulty.Hard);
            Assert.Equal(RoundManager.ScoreHard * 3, RoundManager.RoundScore);
            Assert.Equal(new[] { easy, intermediate, hard + 1 }, new[] { save.EasyBestHits, save.IntermediateBestHits, save.HardBestHits });

            // The map wraps: 15.95 and -15.9 are 0.15 apart across the edge, either way round.
            Assert.StartsWith("Pretty close!", Score(new Vector3(-15.9f, 1, 0), new Vector3(15.95f, 1, 0), Difficulty.Easy));
            // The two edges give 16 − 15.95 = 0.05 and 16 − 15.9 = 0.1, so the sum of 0.15 assumes
            // a map 32 wide, the −16..16 range the pools are checked against below. Swapping the
            // arguments checks the same distance the other way round.
            Assert.StartsWith("Pretty close!", Score(new Vector3(15.95f, 1, 0), new Vector3(-15.9f, 1, 0), Difficulty.Easy));

            // An offset of 1.6 lies past the widest band at 1.5, so it is a miss: one second is
            // added to the elapsed time, nothing is scored and TotalMisses rises by one.
            int misses = RoundManager.TotalMisses;
            // Starting from 10 makes the one-second penalty show up as exactly 11.
            RoundManager.RoundTimeElapsed = 10;
            Assert.Equal("Too far off!\n1 Second Deducted!", Score(place + new Vector3(1.6f, 0, 0), place, Difficulty.Easy));
            Assert.Equal(11f, RoundManager.RoundTimeElapsed);
            Assert.Equal(0f, RoundManager.RoundScore);
            Assert.Equal(misses + 1, RoundManager.TotalMisses);

            // With the time used up there is no penalty and no score.
            RoundManager.RoundTimeElapsed = RoundManager.RoundMaxTime;
            Score(place + new Vector3(1.6f, 0, 0), place, Difficulty.Easy);
            Score(place, place, Difficulty.Easy);
            // Neither the miss nor the exact hit moves the elapsed time past RoundMaxTime.
            Assert.Equal(RoundManager.RoundMaxTime, RoundManager.RoundTimeElapsed);
            Assert.Equal(0f, RoundManager.RoundScore);
        }

        [Fact]
        public void RoundManager_TargetsLevelUpEveryFifthRoundAndTheTimeBonusCountsWholeSeconds()
        {
            TestGame.AtMainMenu();
            // Starts from round zero, so the loop walks rounds 1 to 10.
            RoundManager.ResetGame();
            var targets = new List<float>();
            var announced = new List<string>();
            for (int round = 1; round <= 10; round++)
            {
                // The announcement is read before StartNewRound, and the test expects it to be the
                // target that call then sets, written with group separators: 5000 becomes "5,000".
                announced.Add(RoundManager.RetrieveNextRoundScore());
                RoundManager.StartNewRound();
                targets.Add(RoundManager.RoundMaxScore);
            }
            // Targets rise by 2000 a round and by 7000 on rounds 5 and 10: 11000 → 18000 and 26000
            // → 33000.
            Assert.Equal(new float[] { 5000, 7000, 9000, 11000, 18000, 20000, 22000, 24000, 26000, 33000 }, targets);
            Assert.Equal(targets.Select(t => t.ToString("#,#")), announced);

            // A nonzero time, so the test can see that RestartRound clears it.
            RoundManager.RoundTimeElapsed = 30;
            RoundManager.RestartRound();     // a retry keeps the round and its target
            Assert.Equal(10, RoundManager.RoundNumber);
            Assert.Equal(33000f, RoundManager.RoundMaxScore);
            Assert.Equal(0f, RoundManager.RoundTimeElapsed);

            float total = RoundManager.PlayerTotalScore;
            // 47.8 has a fractional part, so the bonus shows whether part seconds count; the score
            // of 34000 is already above the 33000 target.
            RoundManager.RoundTimeElapsed = 47.8f;
            RoundManager.RoundScore = 34000;
            // A zero GameTime, so this frame adds no time of its own to the 47.8 seconds.
            RoundManager.UpdateTime(new GameTime(TimeSpan.Zero));
            Assert.Equal(1200f, RoundManager.RoundAddScore);
            // The total gains both the round score and the time bonus.
            Assert.Equal(total + 34000 + 1200, RoundManager.PlayerTotalScore);
            Assert.Equal(GameState.InGameMenu, ATWGame.State);
            Assert.False(RoundManager.Active);
        }

        [Fact]
        public void QuestionManager_DealsTheShippedPlacesByLevelAndRefillsAnEmptyPool()
        {
            TestGame.AtMainMenu();
            // Starting from an empty list means the pools hold the shipped places exactly once
            // after LoadData and Initialize.
            QuestionManager.LocationList = new List<LocationObject>();
            ATWGame.atwGameplay.LoadData();
            QuestionManager.Initialize();

            var pools = new Dictionary<string, List<LocationObject>>
            {
                { "Easy", QuestionManager.LocEasyContainer },
                { "Intermediate", QuestionManager.LocIntermediateContainer },
                { "Hard", QuestionManager.LocHardContainer },
            };
            foreach (var pool in pools)
            {
                // Each pool needs at least 20 places, all of its own level and all inside the
                // map's −16..16 by −9..9 bounds. More than 10 distinct X values rules out places
                // stacked at one point.
                Assert.True(pool.Value.Count >= 20, pool.Key + " has too few places");
                Assert.All(pool.Value, l => Assert.Equal(pool.Key, l.Difficulty));
                Assert.All(pool.Value, l => Assert.InRange(l.Position3D.X, -16f, 16f));
                Assert.All(pool.Value, l => Assert.InRange(l.Position3D.Y, -9f, 9f));
                Assert.True(pool.Value.Select(l => l.Position3D.X).Distinct().Count() > 10);
            }
            // Initialize leaves the temporary container empty.
            Assert.Empty(QuestionManager.LocTempContainer);

            // Drawing as many places as the Easy pool holds must give that many distinct cities.
            // Afterwards the pool is back to its full size and nothing is left in
            // LocTempContainer.
            int count = QuestionManager.LocEasyContainer.Count;
            var dealt = new HashSet<string>();
            for (int i = 0; i < count; i++)
                dealt.Add(QuestionManager.ReturnLocation(Difficulty.Easy).City);
            Assert.Equal(count, dealt.Count);
            Assert.Equal(count, QuestionManager.LocEasyContainer.Count);
            Assert.Empty(QuestionManager.LocTempContainer);

            // A Crazy place goes to the Hard pool, a Crazy request draws from it, and a refill of
            // the Hard pool deals it again.
            LocationObject crazy = QuestionManager.LocationList[0];
            // The first place is renamed and given the Crazy level, then added to the list again
            // before Initialize sorts the list into pools.
            crazy.City = "Crazy place";
            crazy.Difficulty = "Crazy";
            QuestionManager.LocationList.Add(crazy);
            QuestionManager.Initialize();
            var drawn = new List<LocationObject>();
            // Makes as many Crazy requests as the Hard pool holds. The renamed place must come up
            // among them, and it must still be in the Hard pool afterwards.
            for (int i = QuestionManager.LocHardContainer.Count; i > 0; i--)
                drawn.Add(QuestionManager.ReturnLocation(Difficulty.Crazy));
            Assert.Contains(drawn, l => l.City == "Crazy place");
            Assert.All(drawn, l => Assert.Contains(l.Difficulty, new[] { "Hard", "Crazy" }));
            Assert.Contains(QuestionManager.LocHardContainer, l => l.City == "Crazy place");

            // A level with no places leaves its pool empty instead of hanging the refill.
            QuestionManager.LocationList.RemoveAll(l => l.Difficulty == "Intermediate");
            QuestionManager.Initialize();
            LocationObject easy = new LocationObject();
            // The draw runs on a background thread, so a refill that never ends makes the Join
            // below time out instead of blocking the run. IsBackground lets the process exit even
            // if that thread stays stuck.
            Thread deal = new Thread(() => easy = QuestionManager.ReturnLocation(Difficulty.Easy)) { IsBackground = true };
            deal.Start();
            Assert.True(deal.Join(5000), "the refill of an empty level never ends");
            Assert.Equal("Easy", easy.Difficulty);
            Assert.Empty(QuestionManager.LocIntermediateContainer);

            // Reloads the shipped places so later tests deal from the usual pools.
            QuestionManager.LocationList = new List<LocationObject>();
            ATWGame.atwGameplay.LoadData();
            QuestionManager.Initialize();
        }

        [Fact]
        public void ConvertGPS_HemispheresMinutesAndSeconds()
        {
            TestGame.AtMainMenu();
            ATWGameplay gameplay = ATWGame.atwGameplay;
            // The text format is degrees, minutes, seconds and hemisphere for latitude, then the
            // same for longitude. Worked: the longitude is 2.3522°, so X ≈ 640 + 8.36 − 39.68 ≈
            // 608.68; the latitude is 48.8567°, so Y ≈ 360 − 195.43 × 0.894 ≈ 185.29.
            Vector2 paris = gameplay.ConvertGPStoVector2("48d51m24sN2d21m8sE");
            Assert.Equal(640 + 640 * (2 + 21 / 60f + 8 / 3600f) / 180 - 39.68f, paris.X, 2);
            Assert.Equal(360 - 360 * (48 + 51 / 60f + 24 / 3600f) / 90 * 0.894f, paris.Y, 2);

            // South mirrors Y about 360 (720 − Y), and West mirrors X about 640 − 39.68 = 600.32.
            Vector2 south = gameplay.ConvertGPStoVector2("48d51m24sS2d21m8sW");
            Assert.Equal(720 - paris.Y, south.Y, 2);
            Assert.Equal(2 * (640 - 39.68f) - paris.X, south.X, 2);

            // In 3D the equator maps to Y = 0. North maps to negative Y at 9 units per 90°:
            // 0°30′36″ is 0.51°, so Y = −0.051 × 0.894 ≈ −0.0456.
            Vector3 east = gameplay.ConvertGPStoVector3("0d0m0sN90d0m0sE");
            Assert.Equal(7.008f, east.X, 3);
            Assert.Equal(0f, east.Y, 3);
            Vector3 north = gameplay.ConvertGPStoVector3("0d30m36sN0d0m0sW");
            Assert.Equal(-9 * 0.51f / 90 * 0.894f, north.Y, 4);
        }

        [Fact]
        public void MenuSystem_WrapsAroundAndScrollsItsVisibleWindow()
        {
            TestGame.AtMainMenu();
            // A visible window of three entries over a list of five.
            MenuSystem menu = new MenuSystem(3);
            for (int i = 0; i < 5; i++) menu.MenuEntryList.Add(new MenuEntry("Entry " + i));
            var seen = new List<string>();
            Action<string> look = step => seen.Add(menu.CurrentSelection + ":" + menu.BoundStart + "-" + menu.BoundEnd);

            // Moving up from the first entry wraps to the last, and the window jumps to 2-5, which
            // shows entries 2, 3 and 4.
            menu.MoveUp();
            look("up from the first");
            for (int i = 0; i < 5; i++)
            {
                menu.MoveDown();
                look("down");
            }
            // Moving down from the last entry wraps to 0 with the window at 0-3. The window then
            // holds until the selection passes its end, and after that it slides by one entry a
            // step.
            Assert.Equal(new[] { "4:2-5", "0:0-3", "1:0-3", "2:0-3", "3:1-4", "4:2-5" }, seen);

            MenuSystem shortMenu = new MenuSystem(3);
            shortMenu.MenuEntryList.Add(new MenuEntry("One"));
            shortMenu.MenuEntryList.Add(new MenuEntry("Two"));
            shortMenu.MoveUp();
            // With two entries and a window of three, moving up wraps to 1, and the window's end
            // is capped at the entry count, 2.
            Assert.Equal(new[] { 1, 0, 2 }, new[] { shortMenu.CurrentSelection, shortMenu.BoundStart, shortMenu.BoundEnd });
        }

        [Fact]
        public void CheckUnlocks_EachGroupOnceAndFewerInTheTrial()
        {
            TestGame game = TestGame.AtMainMenu();
            SaveGame kept = ATWGame.PlayerSaveGame;
            try
            {
                ATWGame.PlayerSaveGame = new SaveGame { EasyBestHits = 5 };
                StorageHandler.UnlockQueue.Clear();
                RoundManager.RoundNumber = 9;
                RoundManager.TotalClicks = 1;
                RoundManager.TotalMisses = 0;
                RoundManager.PlayerTotalScore = 250000;
                // Still in trial mode, so neither call may queue anything at round 9, even with
                // full stats.
                StorageHandler.CheckUnlocks(false);
                StorageHandler.CheckUnlocks(true);
                Assert.Empty(StorageHandler.UnlockQueue); // the trial unlocks only rounds 2 and 5

                RoundManager.RoundNumber = 2;
                StorageHandler.CheckUnlocks(false);
                // Calling twice checks that a group already queued is not added again.
                StorageHandler.CheckUnlocks(false);
                Assert.Equal(new[] { 0, 1, 2, 3, 4 }, StorageHandler.UnlockQueue);

                // Leaves trial mode, so the full set of groups can unlock from here on.
                Guide.SimulateTrialMode = false;
                StorageHandler.UnlockQueue.Clear();
                ATWGame.PlayerSaveGame.IntermediateBestHits = 10;
                StorageHandler.CheckUnlocks(true);
                StorageHandler.CheckUnlocks(true);
                Assert.Equal(new[] { 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 35, 36, 37, 38, 39 }, StorageHandler.UnlockQueue);

                StorageHandler.UnlockQueue.Clear();
                RoundManager.RoundNumber = 9;
                RoundManager.PlayerFlawlessRounds = 3;
                StorageHandler.CheckUnlocks(false);
                StorageHandler.CheckUnlocks(false);
                // 10–14, then 45–59, then 60–62, in that order and each only once.
                var expected = Enumerable.Range(10, 5).Concat(Enumerable.Range(45, 15)).Concat(new[] { 60, 61, 62 });
                Assert.Equal(expected, StorageHandler.UnlockQueue);
                Assert.True(StorageHandler.NewUnlocks);
            }
            finally
            {
                // Restores trial mode, the player's save, an empty queue, a cleared flag and a
                // fresh round for later tests.
                Guide.SimulateTrialMode = true;
                ATWGame.PlayerSaveGame = kept;
                StorageHandler.UnlockQueue.Clear();
                StorageHandler.NewUnlocks = false;
                RoundManager.ResetGame();
                RoundManager.StartNewRound();
            }
        }

        [Fact]
        public void AudioManager_FixedOrderWrapsAndAStopReshufflesTheShuffledOrder()
        {
            TestGame.AtMainMenu();
            var tracks = new[] { ATWGame.Track1, ATWGame.Track2, ATWGame.Track3, ATWGame.Track4 };
            try
            {
                ATWGame.PlayerSaveGame.OptionsRandomPlaylist = false;
                AudioManager.Initialize();
                // With shuffling off, the playlist is the four tracks in their fixed order.
                Assert.Equal(tracks, AudioManager.PlayList);
                var queue = new List<int>();
                for (int i = 0; i < 5; i++)
                {
                    AudioManager.NextTrack();
                    queue.Add(AudioManager.Queue);
                }
                // Starting from queue 0, NextTrack moves to 1, 2 and 3, then wraps to 0.
                Assert.Equal(new[] { 1, 2, 3, 0, 1 }, queue);

                ATWGame.PlayerSaveGame.OptionsRandomPlaylist = true;
                AudioManager.Initialize();
                bool reshuffled = false;
                // A shuffle can land on the order it had before, so the test tries up to 20 times
                // and needs only one change.
                for (int i = 0; i < 20 && !reshuffled; i++)
                {
                    List<Song> before = AudioManager.PlayList.ToList();
                    AudioManager.PlayMusic(true);
                    AudioManager.PlayMusic(false);
                    AudioManager.PlayMusic(true);
                    // After a stop and a replay the queue reads 1.
                    Assert.Equal(1, AudioManager.Queue);
                    // Sorting both sides by hash code compares them as sets of tracks, whatever
                    // order the shuffle gave.
                    Assert.Equal(tracks.OrderBy(t => t.GetHashCode()), AudioManager.PlayList.OrderBy(t => t.GetHashCode()));
                    reshuffled = !before.SequenceEqual(AudioManager.PlayList);
                    AudioManager.PlayMusic(false);
                }
                Assert.True(reshuffled);
            }
            finally
            {
                // Stops the music and puts back the fixed order so later tests start the same way.
                AudioManager.PlayMusic(false);
                ATWGame.PlayerSaveGame.OptionsRandomPlaylist = false;
                AudioManager.Initialize();
            }
        }
    }
}
