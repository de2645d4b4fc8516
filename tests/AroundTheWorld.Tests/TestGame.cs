using System;
using System.IO;
using System.Reflection;
using System.Threading;
using AroundTheWorld;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AroundTheWorld.Tests
{
    /// <summary>
    /// The one game of the test run (the game keeps its state in statics), driven frame by frame
    /// through its own Initialize, Update and Draw, with input given through the stand-in's keyboard.
    /// </summary>
    public class TestGame : ATWGame
    {
        static readonly GameTime Step = new GameTime(TimeSpan.FromMilliseconds(16));
        static TestGame game;
        public static string SaveFolder;
        public bool ExitAsked;

        /// <summary>The game, built once: storage in a temporary folder, started from the output folder.</summary>
        public static TestGame Game
        {
            get
            {
                if (game != null) return game;
                string root = Path.Combine(Path.GetTempPath(), "atw-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root);
                SaveFolder = Path.Combine(root, "AroundTheWorld");
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                game = new TestGame();
                game.Exiting += (s, e) => game.ExitAsked = true;
                game.Initialize();
                return game;
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Update(Step);
        }

        public void DrawFrame()
        {
            Draw(Step);
        }

        /// <summary>Frames until the condition holds (the game also loads and saves on other threads).</summary>
        public void Until(Func<bool> condition, int maxFrames = 5000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frames(1);
                if (i % 50 == 49) Thread.Sleep(5);
            }
            Assert.True(condition(), "the game never reached the awaited state");
        }

        public void Press(Keys key)
        {
            Keyboard.SetKey(key, true);
            Frames(1);
            Keyboard.SetKey(key, false);
            Frames(1);
        }

        public static void ReleaseKeys()
        {
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
                Keyboard.SetKey(key, false);
        }

        /// <summary>Brings the game to the main menu with a fresh game, as quitting does.</summary>
        public static TestGame AtMainMenu()
        {
            TestGame g = Game;
            ReleaseKeys();
            if (State == GameState.Setup)
            {
                if (SignedInGamer.SignedInGamers[PlayerIndex.One] == null) SignedInGamer.SignIn(PlayerIndex.One);
                g.Press(Keys.Enter);
                g.Until(() => State == GameState.MainMenu);
            }
            if (State != GameState.MainMenu)
            {
                State = GameState.MainMenu;
                RoundManager.ResetGame();
                RoundManager.StartNewRound();
                StorageHandler.UnlockQueue.Clear();
            }
            g.WaitForSave();
            g.Frames(2);
            return g;
        }

        /// <summary>Moves the main menu's selection to the entry with the stick, then presses A.</summary>
        public void Choose(string entry)
        {
            int index = atwMainMenu.menuSystem.MenuEntryList.FindIndex(e => e.Text == entry);
            Assert.True(index >= 0, entry + " is not on the main menu");
            for (int i = 0; i < 10 && atwMainMenu.menuSystem.CurrentSelection != index; i++)
                Press(Keys.Down);
            Press(Keys.A);
        }

        /// <summary>From the main menu into play, once the places have settled.</summary>
        public void Play()
        {
            Choose("Play Game");
            Assert.Equal(GameState.InGame, State);
            Settle();
        }

        public void Settle()
        {
            Until(() => !LocBusy(ATWGameplay.LocN) && !LocBusy(ATWGameplay.LocE) && !LocBusy(ATWGameplay.LocW) && !LocBusy(ATWGameplay.LocS));
        }

        static bool LocBusy(LocationHandler loc)
        {
            return loc.SelectionAnimation.Active || loc.Engaged;
        }

        public ModelObject Selector
        {
            get { return (ModelObject)typeof(ATWGameplay).GetField("Selector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(atwGameplay); }
        }

        /// <summary>Steers the selector with the stick (and the left trigger when far) to within 0.04 of the point.</summary>
        public void SteerTo(Vector3 target)
        {
            for (int i = 0; i < 2000; i++)
            {
                float dx = target.X - Selector.Position.X, dy = target.Y - Selector.Position.Y;
                if (Math.Abs(dx) <= 0.04f && Math.Abs(dy) <= 0.04f) break;
                Keyboard.SetKey(Keys.Right, dx > 0.04f);
                Keyboard.SetKey(Keys.Left, dx < -0.04f);
                Keyboard.SetKey(Keys.Down, dy > 0.04f);
                Keyboard.SetKey(Keys.Up, dy < -0.04f);
                Keyboard.SetKey(Keys.Q, Math.Abs(dx) > 0.5f || Math.Abs(dy) > 0.5f);
                Frames(1);
            }
            ReleaseKeys();
            Frames(1);
        }

        /// <summary>Puts the selector on the place and presses its button; returns the bullseye's message.</summary>
        public string Guess(LocationHandler loc, Keys button, Vector3 offset = new Vector3())
        {
            SteerTo(loc.LocationObject.Position3D + offset);
            Press(button);
            Until(() => loc.Message.Active);
            return loc.Message.Text;
        }

        /// <summary>Scores a Great on the north (Hard) place until the round ends.</summary>
        public void WinRound()
        {
            Guess(ATWGameplay.LocN, Keys.Y);
            Until(() => State == GameState.InGameMenu);
        }

        /// <summary>Waits out the panel's messages and its two seconds of greyed-out input.</summary>
        public void WaitForPanel()
        {
            Until(() => IngameMenu.Active);
        }

        public void WaitForSave()
        {
            FieldInfo inProcess = typeof(StorageHandler).GetField("saveInProcess", BindingFlags.NonPublic | BindingFlags.Static);
            for (int i = 0; i < 500 && (bool)inProcess.GetValue(null); i++)
                Thread.Sleep(10);
        }

        public static string Notice
        {
            get { return (string)typeof(IngameMenu).GetField("displayMessage", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }
    }
}
