/*
 * Drives the whole game through the keys that the input stub turns into controller one, then
 * checks the static state the game keeps: ATWGame.State, RoundManager scores and clocks,
 * StorageHandler's profile and save, the in-game panel type and the notices TestGame collects.
 * Every test reaches the game through TestGame.Game or TestGame.AtMainMenu, and that state is
 * static, so tests see what earlier tests left behind. For that reason most tests first set the
 * save fields they read, and they put back anything global they change (trial mode, display size,
 * save file, sign-in) before they end. A step is usually a key press or a run of frames, followed
 * by an assertion on the state that results.
 */
using System;
using System.IO;
using System.Linq;
using AroundTheWorld;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AroundTheWorld.Tests
{
    /// <summary>One test per job of the game (../shared/DESIGN.md), played through the controller.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new JobTests for every test method, so touching TestGame.Game here makes
        /// sure the game exists before any test body runs.
        /// </summary>
        public JobTests()
        {
            // Built before a test method is compiled: the screens' statics measure the game's fonts.
            Assert.NotNull(TestGame.Game);
        }

        [Fact]
        public void StartScreen_StartSignsInLoadsAndWelcomesTheGamer()
        {
            TestGame game = TestGame.Game;
            // An earlier test may have left the game past the start screen. Signing out sends it
            // back to Setup, as the SignOut test asserts, and signing in again gives the Start
            // press a profile to use.
            if (ATWGame.State != GameState.Setup)
            {
                SignedInGamer.SignOut(PlayerIndex.One);
                SignedInGamer.SignIn(PlayerIndex.One);
            }
            game.Frames(3);
            game.DrawFrame();
            Assert.Equal(GameState.Setup, ATWGame.State);

            // Enter is the Start button. The profile is expected to be ready right after the
            // press, while reaching the main menu may take more frames, hence Until.
            game.Press(Keys.Enter);
            Assert.True(StorageHandler.ProfileReady);
            game.Until(() => ATWGame.State == GameState.MainMenu);

            // The gamer name is expected to equal the operating system's user name, and the
            // welcome text to begin with it and carry the high score.
            Assert.Equal(Environment.UserName, StorageHandler.PlayerName);
            Assert.NotNull(ATWGame.PlayerSaveGame);
            Assert.StartsWith("Welcome, " + Environment.UserName + "! ", ATWMainMenu.WelcomeMsg);
            Assert.Contains("High Score", ATWMainMenu.WelcomeMsg);
            game.DrawFrame();
        }

        [Fact]
        public void MainMenu_StickMovesAndRepeatsAndEachEntryOpensItsScreen()
        {
            TestGame game = TestGame.AtMainMenu();
            // In a round, Enter pauses and B quits from the pause panel, which is how the test
            // gets back to the main menu.
            game.Choose("Play Game");
            Assert.Equal(GameState.InGame, ATWGame.State);
            game.Press(Keys.Enter);
            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);

            // Held down, the stick steps once, then again every 200 ms.
            int start = ATWGame.atwMainMenu.menuSystem.CurrentSelection;
            Keyboard.SetKey(Keys.Down, true);
            game.Frames(14);
            Keyboard.SetKey(Keys.Down, false);
            game.Frames(1);
            // At the tests' 60 frames per second, fourteen frames are about 233 ms. That gives the
            // first step at the press and one repeat at 200 ms, but not a second repeat at 400 ms,
            // so the selection moves two entries. The menu has seven entries (Play Game, the four
            // below, Unlock Full Game, Exit) and wraps: from entry 6 it lands on (6 + 2) % 7 = 1.
            Assert.Equal((start + 2) % 7, ATWGame.atwMainMenu.menuSystem.CurrentSelection);

            // Each tuple holds the entry text, the state that entry should open and the key that
            // returns to the main menu; for How To Play that key is Escape, the Back button.
            var screens = new[]
            {
                Tuple.Create("How To Play", GameState.Tutorial, Keys.Escape),
                Tuple.Create("Screen Saver", GameState.ScreenSaver, Keys.B),
                Tuple.Create("Options", GameState.OptionMenu, Keys.B),
                Tuple.Create("Credits", GameState.Credits, Keys.B),
            };
            foreach (var screen in screens)
            {
                game.Choose(screen.Item1);
                Assert.Equal(screen.Item2, ATWGame.State);
                game.DrawFrame();
                game.Press(screen.Item3);
                Assert.Equal(GameState.MainMenu, ATWGame.State);
            }

            // Choosing Unlock Full Game is expected to stay on the main menu and give only the
            // notice that purchasing is disabled.
            game.Choose("Unlock Full Game");
            Assert.Equal(GameState.MainMenu, ATWGame.State);
            Assert.Equal("Purchasing is disabled. This profile is not Xbox Live-enabled.", TestGame.Notice);

            // Exit first sets Exiting, and the exit request is expected one frame later.
            // AtMainMenu then brings the shared game back to the main menu for the tests that
            // follow.
            game.Choose("Exit");
            Assert.Equal(GameState.Exiting, ATWGame.State);
            game.Frames(1);
            Assert.True(game.ExitAsked);
            TestGame.AtMainMenu();
        }

        [Fact]
        public void Guess_OnThePlaceIsGreatAndFarAwayCostsASecond()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Play();

            // A guess right on the place is expected to score the easy base score times the great
            // multiplier and to show the 3X message.
            string great = game.Guess(ATWGameplay.LocS, Keys.A);
            Assert.StartsWith("Great! 3X Multiplier!", great);
            Assert.Equal(RoundManager.ScoreEasy * RoundManager.MultGreat, RoundManager.RoundScore);
            game.DrawFrame();
            game.Settle();

            float time = RoundManager.RoundTimeElapsed;
            // The offset is 4 on X, pointed toward the other side of X = 0 from the place: a place
            // at X = 2.5 gets the offset -4. The test expects this to count as too far, to add one
            // miss and at least one second to the round clock, and to leave the first guess's
            // score unchanged.
            float away = ATWGameplay.LocE.LocationObject.Position3D.X > 0 ? -4 : 4;
            string miss = game.Guess(ATWGameplay.LocE, Keys.B, new Vector3(away, 0, 0));
            Assert.Equal("Too far off!\n1 Second Deducted!", miss);
            Assert.Equal(1, RoundManager.TotalMisses);
            Assert.True(RoundManager.RoundTimeElapsed >= time + 1);
            Assert.Equal(RoundManager.ScoreEasy * RoundManager.MultGreat, RoundManager.RoundScore);
            game.Settle();
        }

        [Fact]
        public void RoundWon_OpensTheRoundEndPanelAndAStartsRoundTwo()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Play();
            game.WinRound();
            Assert.Equal(IngameMenuType.RoundEnd, IngameMenu.IngameMenuType);
            // WinRound is expected to end on a full score, so RoundScore equals RoundMaxScore, and
            // the total is the player's score for the round plus the round's bonus.
            Assert.Equal(RoundManager.RoundMaxScore, RoundManager.RoundScore);
            Assert.Equal(RoundManager.PlayerRoundScore + RoundManager.RoundAddScore, RoundManager.PlayerTotalScore);
            Assert.True(RoundManager.RoundAddScore > 0);

            game.Press(Keys.A);
            Assert.Equal(GameState.InGameMenu, ATWGame.State); // input greyed out at first
            game.WaitForPanel();
            game.DrawFrame();
            // Once the panel is ready, a second A starts round two, whose maximum score the test
            // expects to be 7000.
            game.Press(Keys.A);
            Assert.Equal(GameState.InGame, ATWGame.State);
            Assert.Equal(2, RoundManager.RoundNumber);
            Assert.Equal(7000f, RoundManager.RoundMaxScore);
        }

        [Fact]
        public void OutOfTime_RetriesThenGameOver()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Play();
            // Three timeouts in a row: with two and then one retry left the OutOfTime panel
            // appears, and with none the GameOver panel. The round clock is expected to stop
            // exactly at RoundMaxTime, and each retry taken uses one and restarts the clock near
            // zero.
            for (int retriesLeft = 2; retriesLeft >= 0; retriesLeft--)
            {
                game.Until(() => ATWGame.State == GameState.InGameMenu, 4000);
                Assert.Equal(RoundManager.RoundMaxTime, RoundManager.RoundTimeElapsed);
                Assert.Equal(retriesLeft > 0 ? IngameMenuType.OutOfTime : IngameMenuType.GameOver, IngameMenu.IngameMenuType);
                game.WaitForPanel();
                game.DrawFrame();
                if (retriesLeft > 0)
                {
                    game.Press(Keys.A);
                    Assert.Equal(GameState.InGame, ATWGame.State);
                    Assert.Equal(retriesLeft - 1, RoundManager.PlayerRetries);
                    Assert.True(RoundManager.RoundTimeElapsed < 0.1f);
                }
            }
            // B on the GameOver panel returns to the main menu, and the retries are expected back
            // at two for the next game.
            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
            Assert.Equal(2, RoundManager.PlayerRetries);
        }

        [Fact]
        public void Pause_StartPausesAResumesBQuits()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Play();
            game.Frames(30);
            game.Press(Keys.Enter);
            Assert.Equal(GameState.InGamePaused, ATWGame.State);
            // Thirty frames first give the round clock a value to freeze; sixty paused frames must
            // then leave it exactly where Enter stopped it.
            float time = RoundManager.RoundTimeElapsed;
            game.Frames(60);
            Assert.Equal(time, RoundManager.RoundTimeElapsed);
            game.DrawFrame();

            game.Press(Keys.A);
            Assert.Equal(GameState.InGame, ATWGame.State);
            Assert.True(ATWGameplay.LocN.Resetting); // new places are dealt
            game.Settle();

            // Pausing again and pressing B quits to the main menu while the game is still in round
            // one.
            game.Press(Keys.Enter);
            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
            Assert.Equal(1, RoundManager.RoundNumber);
        }

        [Fact]
        public void Trial_AfterRoundThreeThePanelOffersPurchaseWhichIsDisabled()
        {
            TestGame game = TestGame.AtMainMenu();
            Assert.True(Guide.IsTrialMode);
            game.Play();
            // Trial mode is expected to be on. Rounds one and two end with the usual RoundEnd
            // panel, but winning round three shows TrialOver instead.
            for (int round = 1; round <= 3; round++)
            {
                game.WinRound();
                if (round < 3)
                {
                    Assert.Equal(IngameMenuType.RoundEnd, IngameMenu.IngameMenuType);
                    game.WaitForPanel();
                    game.Press(Keys.A);
                    game.Settle();
                }
            }
            Assert.Equal(IngameMenuType.TrialOver, IngameMenu.IngameMenuType);
            game.WaitForPanel();
            game.DrawFrame();
            // X on the TrialOver panel asks to buy; purchasing is disabled, so only a notice
            // appears and the panel stays.
            game.Press(Keys.X);
            Assert.Equal("Purchasing is disabled. This profile is not Xbox Live-enabled.", TestGame.Notice);
            Assert.Equal(IngameMenuType.TrialOver, IngameMenu.IngameMenuType);

            // Leaving trial mode is expected to take effect within one frame: the panel turns into
            // RoundEnd and A goes on to round four. The finally puts trial mode back even if an
            // assertion fails, because Guide's setting is shared with every later test.
            try
            {
                Guide.SimulateTrialMode = false; // the test buys the game
                game.Frames(1);
                Assert.Equal(IngameMenuType.RoundEnd, IngameMenu.IngameMenuType);
                game.Press(Keys.A);
                Assert.Equal(4, RoundManager.RoundNumber);
                Assert.Equal(GameState.InGame, ATWGame.State);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
            game.Press(Keys.Enter);
            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
        }

        [Fact]
        public void Unlocks_FinishingRoundTwoUnlocksPicturesOneToFiveForThePanel()
        {
            TestGame game = TestGame.AtMainMenu();
            // The first five pictures are locked first, so that finishing round two has to unlock
            // them again for the test to see it.
            for (int i = 0; i < 5; i++) ATWGame.PlayerSaveGame.WallpaperUnlocked[i] = false;
            game.Play();
            game.WinRound();
            game.WaitForPanel();
            game.Press(Keys.A);
            game.Settle();
            game.WinRound();

            Assert.Equal(IngameMenuType.RoundEnd, IngameMenu.IngameMenuType);
            // The unlocked picture numbers wait in UnlockQueue for the panel. The save written
            // meanwhile is expected to hold the flags as XML booleans, and B on the panel empties
            // the queue.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, StorageHandler.UnlockQueue);
            Assert.True(ATWGame.PlayerSaveGame.WallpaperUnlocked.Take(5).All(u => u));
            game.WaitForPanel();
            game.DrawFrame();
            game.WaitForSave();
            Assert.Contains("<boolean>true</boolean>", File.ReadAllText(Path.Combine(TestGame.SaveFolder, "savegame.sav")));
            game.Press(Keys.B);
            Assert.Empty(StorageHandler.UnlockQueue);
        }

        [Fact]
        public void SaveAndLoad_HighScoreUnlocksAndOptionsComeBackFromTheSaveFile()
        {
            TestGame game = TestGame.AtMainMenu();
            // Non-default values for the high score, one picture, the music volume and nightlight
            // are written out. The save in memory is then replaced by a blank one and the score is
            // zeroed, so only LoadGame can bring these values back.
            RoundManager.PlayerHighScore = 12345;
            ATWGame.PlayerSaveGame.WallpaperUnlocked[7] = true;
            ATWGame.PlayerSaveGame.OptionsMusicVolume = 0.3m;
            ATWGame.PlayerSaveGame.OptionsNightlight = true;
            StorageHandler.ScheduleSave();
            game.WaitForSave();
            Assert.True(File.Exists(Path.Combine(TestGame.SaveFolder, "savegame.sav")));

            ATWGame.PlayerSaveGame = new SaveGame();
            RoundManager.PlayerHighScore = 0;
            StorageHandler.LoadGame();

            // The save keeps the high score as an integer, and loading is expected to copy it into
            // RoundManager's float high score as well.
            Assert.Equal(12345, ATWGame.PlayerSaveGame.HighScore);
            Assert.Equal(12345f, RoundManager.PlayerHighScore);
            Assert.True(ATWGame.PlayerSaveGame.WallpaperUnlocked[7]);
            Assert.Equal(0.3m, ATWGame.PlayerSaveGame.OptionsMusicVolume);
            Assert.True(ATWGame.PlayerSaveGame.OptionsNightlight);

            // Clearing the welcome text makes the next frame build it again from the loaded score,
            // with a thousands separator: 12345 shows as 12,345.
            ATWMainMenu.WelcomeMsg = "";
            game.Frames(1);
            Assert.EndsWith("Your current High Score is: 12,345", ATWMainMenu.WelcomeMsg);
            ATWGame.PlayerSaveGame.OptionsNightlight = false;
            ATWGame.PlayerSaveGame.OptionsMusicVolume = 0.8m;

            // A save that cannot be read is reported, and a new one is used.
            SaveGame kept = ATWGame.PlayerSaveGame;
            // The file is cut off inside HighScore, so it cannot be parsed. IsLoading is set first
            // so the test can see LoadGame clear it. Storage is expected to stay acquired, and a
            // blank save with high score 0 takes over.
            File.WriteAllText(Path.Combine(TestGame.SaveFolder, "savegame.sav"), "<SaveGame><HighScore>12");
            StorageHandler.IsLoading = true;
            StorageHandler.LoadGame();
            Assert.False(StorageHandler.IsLoading);
            Assert.True(StorageHandler.StorageAcquired);
            Assert.Equal(0, ATWGame.PlayerSaveGame.HighScore);
            Assert.Equal("The save game could not be read. A new one is used.", TestGame.Notice);
            // The kept save and score are put back and written out, so later tests find a readable
            // save file.
            ATWGame.PlayerSaveGame = kept;
            RoundManager.PlayerHighScore = 12345;
            StorageHandler.ScheduleSave();
            game.WaitForSave();
        }

        [Fact]
        public void Options_EachSettingChangesWithinItsRangeAndLeavingSaves()
        {
            TestGame game = TestGame.AtMainMenu();
            SaveGame save = ATWGame.PlayerSaveGame;
            // These fields are set to known starting values because the shared save may carry
            // anything from earlier tests.
            save.OptionsSoundVolume = 1m;
            save.OptionsMusicVolume = 0.8m;
            save.OptionsRandomPlaylist = false;
            save.OptionsSSIndex = 0;
            save.OptionsNightlight = false;
            game.Choose("Options");
            Assert.Equal(GameState.OptionMenu, ATWGame.State);

            game.Press(Keys.Right);          // sound stays at 1
            Assert.Equal(1m, save.OptionsSoundVolume);
            game.Press(Keys.Left);
            Assert.Equal(0.9m, save.OptionsSoundVolume);
            // A steps up by 0.1: the first press brings 0.9 back to 1.0, and the second wraps.
            game.Press(Keys.A);
            game.Press(Keys.A);              // A wraps past 1 to 0
            Assert.Equal(0m, save.OptionsSoundVolume);
            game.Press(Keys.Left);           // and stays at 0
            Assert.Equal(0m, save.OptionsSoundVolume);

            // Down moves to the music volume, and two Right presses take it from 0.8 to 1.0, the
            // top of its range.
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            game.Press(Keys.Right);
            Assert.Equal(1m, save.OptionsMusicVolume);

            // Right switches the random playlist on.
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            Assert.True(save.OptionsRandomPlaylist);

            game.Press(Keys.Down);
            game.Press(Keys.Left);           // picture time wraps from the first to the last
            // A last index of 4 means five picture times, 0 to 4; A steps forward and wraps from 4
            // back to 0.
            Assert.Equal(4, save.OptionsSSIndex);
            game.Press(Keys.A);
            Assert.Equal(0, save.OptionsSSIndex);

            game.Press(Keys.Down);
            game.Press(Keys.A);
            Assert.True(save.OptionsNightlight);

            game.Press(Keys.Down);           // change storage: the selector is shown again
            game.Press(Keys.A);
            game.Frames(2);
            Assert.Equal("Storage Device acquired.", TestGame.Notice);
            game.DrawFrame();

            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
            game.WaitForSave();
            // Leaving with B is expected to save. Decimals are written with their scale, so the
            // music volume, reached as 0.8 + 0.1 + 0.1, appears as 1.0, while the wrapped sound
            // volume appears as 0.
            string saved = File.ReadAllText(Path.Combine(TestGame.SaveFolder, "savegame.sav"));
            Assert.Contains("<OptionsSoundVolume>0</OptionsSoundVolume>", saved);
            Assert.Contains("<OptionsMusicVolume>1.0</OptionsMusicVolume>", saved);
            Assert.Contains("<OptionsRandomPlaylist>true</OptionsRandomPlaylist>", saved);
            Assert.Contains("<OptionsNightlight>true</OptionsNightlight>", saved);

            // The options go back to their starting values before the display checks.
            save.OptionsSoundVolume = 1m;
            save.OptionsMusicVolume = 0.8m;
            save.OptionsRandomPlaylist = false;
            save.OptionsNightlight = false;

            // On a 4:3 display the game runs at 1280x960; forced widescreen switches it to 720p.
            DisplayMode mode = ATWGame.graphics.GraphicsDevice.DisplayMode;
            // The display's width and height and SCREENHEIGHT are kept here and restored at the
            // end, because the display mode belongs to the shared graphics device.
            int[] kept = { mode.Width, mode.Height, ATWGame.SCREENHEIGHT };
            // Width and Height are written through reflection to fake a 1024x768 display, a 4:3
            // ratio.
            typeof(DisplayMode).GetProperty("Width").SetValue(mode, 1024);
            typeof(DisplayMode).GetProperty("Height").SetValue(mode, 768);
            ATWGame.ForceScreenSize();
            Assert.Equal(960, ATWGame.graphics.GraphicsDevice.Viewport.Height);
            Assert.False(ATWGame.IsWideScreen);
            ATWGame.SCREENHEIGHT = 960;      // as the game reads it when it starts on this display
            save.OptionsForceWidescreen = true;
            ATWGame.ForceScreenSize();
            Assert.Equal(720, ATWGame.graphics.GraphicsDevice.Viewport.Height);
            Assert.True(ATWGame.IsWideScreen);

            save.OptionsForceWidescreen = false;
            typeof(DisplayMode).GetProperty("Width").SetValue(mode, kept[0]);
            typeof(DisplayMode).GetProperty("Height").SetValue(mode, kept[1]);
            ATWGame.SCREENHEIGHT = kept[2];
            ATWGame.ForceScreenSize();
        }

        [Fact]
        public void ScreenSaver_QueuesUnlockedPicturesAndRunsTheSlideshow()
        {
            TestGame game = TestGame.AtMainMenu();
            SaveGame save = ATWGame.PlayerSaveGame;
            // Pictures 0 and 1 start unlocked but switched off, and picture 64 starts locked and
            // off, so every change the test sees comes from the presses.
            save.WallpaperUnlocked[0] = save.WallpaperUnlocked[1] = true;
            save.WallpaperEnabled[0] = save.WallpaperEnabled[1] = false;
            save.WallpaperUnlocked[64] = save.WallpaperEnabled[64] = false;
            save.OptionsSSIndex = 0;
            game.Choose("Screen Saver");
            Assert.Equal(GameState.ScreenSaver, ATWGame.State);

            // A switches picture 0 on; Down moves to picture 1, and A switches it on.
            game.Press(Keys.A);
            game.Press(Keys.Down);
            game.Press(Keys.A);
            Assert.True(save.WallpaperEnabled[0] && save.WallpaperEnabled[1]);
            game.Press(Keys.Up);
            game.Press(Keys.Up);             // wraps to the last, locked picture
            // Two Up presses from picture 1 pass 0 and wrap to 64, so the list is expected to end
            // at 64. The test then expects A to leave that locked picture off.
            Assert.Equal(64, ATWScreenSaver.menuSystem.CurrentSelection);
            game.Press(Keys.A);
            Assert.False(save.WallpaperEnabled[64]);
            Keyboard.SetKey(Keys.E, true);   // right trigger previews
            game.Frames(1);
            Assert.True(ATWScreenSaver.drawPicture);
            Keyboard.SetKey(Keys.E, false);
            game.DrawFrame();

            game.Press(Keys.Y);
            Assert.True(ATWScreenSaver.ScreenSaverActive);
            // Y is expected to queue only the pictures that are both unlocked and enabled, here 0
            // and 1, in order.
            Assert.Equal(new[] { 0, 1 }, ATWScreenSaver.ScreenSaverImageList);
            game.Frames(60 * 7 + 20);        // 5 seconds, then a 2-second crossfade
            // After 440 frames the show is expected to have moved from picture 0 to 1, with the
            // next picture wrapping back to 0, and music is expected to play during the show.
            Assert.Equal(1, ATWScreenSaver.ScreenSaverCurrentImg);
            Assert.Equal(0, ATWScreenSaver.ScreenSaverNextImg);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            game.DrawFrame();

            // The first B only stops the slideshow; the second B leaves the screen.
            game.Press(Keys.B);
            Assert.False(ATWScreenSaver.ScreenSaverActive);
            Assert.Equal(GameState.ScreenSaver, ATWGame.State);
            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
        }

        [Fact]
        public void HowToPlay_ATurnsSixPagesAndBLeavesFromTheFirst()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Choose("How To Play");
            // Five A presses turn from page 1 to page 6 and stay in the tutorial; the sixth A, on
            // the last page, returns to the main menu.
            for (int page = 1; page < 6; page++)
            {
                game.Press(Keys.A);
                Assert.Equal(GameState.Tutorial, ATWGame.State);
                game.DrawFrame();
            }
            game.Press(Keys.A);
            Assert.Equal(GameState.MainMenu, ATWGame.State);

            game.Choose("How To Play");
            // From page two, B goes back one page; only B on the first page leaves.
            game.Press(Keys.A);
            game.Press(Keys.B);
            Assert.Equal(GameState.Tutorial, ATWGame.State);
            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
        }

        [Fact]
        public void Credits_ScrollWithTheStickAndByThemselvesThenBLeaves()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Choose("Credits");
            // Reads the credits' private static position by reflection; its Y gets smaller as the
            // text scrolls up.
            Func<float> top = () => ((Vector2)typeof(ATWCredits).GetField("posCredits", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Y;
            float start = top();
            Keyboard.SetKey(Keys.Down, true);
            game.Frames(30);
            Keyboard.SetKey(Keys.Down, false);
            // Thirty frames of stick are expected to move the text up by more than 50.
            Assert.True(top() < start - 50);

            float held = top();
            game.Frames(60 * 5);
            Assert.Equal(held, top());       // still for five seconds
            // After the still time, the credits are expected to scroll again without any input.
            game.Frames(60);
            Assert.True(top() < held);
            game.DrawFrame();

            game.Press(Keys.B);
            Assert.Equal(GameState.MainMenu, ATWGame.State);
        }

        [Fact]
        public void Music_PlaysInGameAndTheNextTrackFollows()
        {
            TestGame game = TestGame.AtMainMenu();
            // No music is expected on the main menu; starting a round starts it.
            Assert.False(AudioManager.IsPlayingMusic);
            game.Play();
            Assert.True(AudioManager.IsPlayingMusic);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            int queue = AudioManager.Queue;
            game.Until(() => AudioManager.Queue != queue, 200); // a placeholder song lasts three seconds
            // The queue index steps by one and wraps after four tracks, for example from 3 to 0,
            // and the next track is expected to play at the game's music volume.
            Assert.Equal((queue + 1) % 4, AudioManager.Queue);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal(ATWGame.VolumeMusic, MediaPlayer.Volume);

            // Quitting through the pause panel is expected to stop the music.
            game.Press(Keys.Enter);
            game.Press(Keys.B);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.False(AudioManager.IsPlayingMusic);
        }

        [Fact]
        public void SignOut_ReturnsToTheStartScreenAndForgetsTheProfile()
        {
            TestGame game = TestGame.AtMainMenu();
            game.Play();
            // Signing out mid-round is expected to go straight back to Setup and to drop the
            // player, the save, the name and the profile.
            SignedInGamer.SignOut(PlayerIndex.One);

            Assert.Equal(GameState.Setup, ATWGame.State);
            Assert.Null(ATWGame.currentPlayer);
            Assert.Null(ATWGame.PlayerSaveGame);
            Assert.Null(StorageHandler.PlayerName);
            Assert.False(StorageHandler.ProfileReady);
            Assert.Equal("The player has signed out. Please sign back in.", TestGame.Notice);

            game.Press(Keys.Enter);          // nobody is signed in now
            Assert.False(StorageHandler.ProfileReady);
            Assert.Equal("Please sign into a profile to play.", TestGame.Notice);
            game.DrawFrame();
            // AtMainMenu brings the shared game back to the main menu, where later tests start.
            TestGame.AtMainMenu();
        }
    }
}
