// Stand-in for the XNA Framework 3.1 game loop: Game, components, services and the window.
// Run opens a Windows Forms window sized to the back buffer and steps the game in fixed 16 ms updates that keep up with the clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Forms = System.Windows.Forms;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    /// <summary>The game registers no services; the content manager needs none.</summary>
    public class GameServiceContainer : IServiceProvider
    {
        /// <summary>
        /// Returns null for every type, where XNA's container returns whatever was added with
        /// AddService.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }
        public int UpdateOrder { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }

        public int DrawOrder { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    public class GameComponentCollection : List<GameComponent> { }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphicsManager;
        bool exitRequested;

        public Game()
        {
            Components = new GameComponentCollection();
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
        }

        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsManager.GraphicsDevice; } }

        /// <summary>Raised when Exit asks the game to end.</summary>
        public event EventHandler<EventArgs> Exiting;

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components.ToList())
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            MediaPlayer.Advance(gameTime.ElapsedGameTime);
            // Updates every component in UpdateOrder, where XNA skips components whose Enabled is
            // false, a property this stub lacks.
            foreach (GameComponent component in Components.OrderBy(c => c.UpdateOrder).ToList())
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Draws every drawable component in DrawOrder, with none of the Visible check that XNA
            // makes.
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder).ToList())
                component.Draw(gameTime);
        }

        public void Exit()
        {
            exitRequested = true;
            if (Exiting != null)
                Exiting(this, EventArgs.Empty);
        }

        public void Run()
        {
            Initialize();
            // A 16 ms step, a little shorter than XNA's default TargetElapsedTime of one sixtieth
            // of a second (about 16.67 ms).
            GameTime step = new GameTime(TimeSpan.FromMilliseconds(16));
            using (GameWindow window = new GameWindow())
            using (Forms.Timer timer = new Forms.Timer())
            {
                window.ClientSize = new System.Drawing.Size(GraphicsDevice.PresentationParameters.BackBufferWidth,
                    GraphicsDevice.PresentationParameters.BackBufferHeight);
                window.Paint += (s, e) => GraphicsDevice.Present(e.Graphics);
                timer.Interval = 16;
                Stopwatch clock = Stopwatch.StartNew();
                TimeSpan behind = TimeSpan.Zero;
                timer.Tick += (s, e) =>
                {
                    // Catch up with the clock as XNA's fixed step does; a stall of more than five steps is dropped.
                    behind += clock.Elapsed;
                    clock.Restart();
                    for (int i = 0; i < 5 && behind >= step.ElapsedGameTime && !exitRequested; i++)
                    {
                        Update(step);
                        behind -= step.ElapsedGameTime;
                    }
                    if (behind >= step.ElapsedGameTime)
                        behind = TimeSpan.Zero;
                    if (exitRequested)
                    {
                        timer.Stop();
                        window.Close();
                        return;
                    }
                    Draw(step);
                    window.Invalidate();
                };
                timer.Start();
                Forms.Application.Run(window);
            }
            UnloadContent();
        }

        /// <summary>
        /// Does nothing, where XNA's Game disposes its components and releases the graphics device.
        /// </summary>
        public void Dispose() { }

        /// <summary>The window: its key events drive the keyboard and controller one.</summary>
        class GameWindow : Forms.Form
        {
            public GameWindow()
            {
                Text = "Around The World";
                DoubleBuffered = true;
                KeyPreview = true;
                FormBorderStyle = Forms.FormBorderStyle.FixedSingle;
                KeyDown += (s, e) => Keyboard.SetKey((Keys)(int)e.KeyCode, true);
                KeyUp += (s, e) => Keyboard.SetKey((Keys)(int)e.KeyCode, false);
            }

            protected override bool ProcessDialogKey(Forms.Keys keyData)
            {
                return false;
            }

            protected override bool IsInputKey(Forms.Keys keyData)
            {
                return true;
            }
        }
    }
}
