/*
 * Sets up and drives the game. The constructor and Initialize choose a 1280-wide back buffer from
 * the display's aspect ratio and hook the sign-out and music-state events. LoadContent loads
 * shared fonts, textures, models, effects and audio into static fields and registers the screen
 * components. Update runs a setup phase that waits for a Start press, picks a profile and a
 * storage device, then hands wallpaper and save loading to a thread-pool worker. Nearly all state
 * is public static, so screen components, StorageHandler, AudioManager and worker threads share
 * it, with ReadyToStart and StorageHandler.IsLoading as the worker's signals back.
 */
#region Using Statements

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

#endregion

namespace AroundTheWorld
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class ATWGame : Microsoft.Xna.Framework.Game
    {
        // Important Game Variables
        public static GraphicsDeviceManager graphics;
        /// <summary>
        /// Second content manager built on the game's services with the same root directory; the
        /// static wallpaper loaders use it from worker threads instead of the instance Content
        /// property.
        /// </summary>
        public static ContentManager content;
        public static SpriteBatch spriteBatch;
        /// <summary>
        /// Chosen from the display aspect ratio in Initialize and ForceScreenSize; it selects the
        /// "_ws" or "_sd" wallpaper variant, and a change in ForceScreenSize triggers a wallpaper
        /// reload.
        /// </summary>
        public static bool IsWideScreen = false;
        public static bool IsOnPC = false;
        public static bool Debugging = false;
        /// <summary>
        /// When false, keyState is never refreshed, so the T shortcut in Update stays idle; the
        /// Setup branch reads the keyboard directly and does not depend on this flag.
        /// </summary>
        public static bool KeyboardEnabled = false;

        // Fonts
        public static SpriteFont spriteFont;
        public static SpriteFont spriteFontSmall;
        public static SpriteFont spriteFontLarge;
        public static SpriteFont spriteFontMed;

        // Important Player Variables
        public static Microsoft.Xna.Framework.GameServiceContainer GameServices;
        public static GamerServicesComponent GamerServices;
        /// <summary>
        /// Controller whose Start press chose the profile during setup; input polling, vibration
        /// and the storage selector use it afterwards.
        /// </summary>
        public static PlayerIndex playerIndex;
        /// <summary>
        /// Null until a Start press is accepted in setup and again after the sign-out handler runs;
        /// LoadResources checks it to abandon loading when the player leaves.
        /// </summary>
        public static SignedInGamer currentPlayer;
        /// <summary>
        /// Null at start and after sign-out, in which case the volume properties below fall back to
        /// defaults; ForceScreenSize dereferences it without a check.
        /// </summary>
        public static SaveGame PlayerSaveGame;
        
        // Important Supernova Variables
        public static GameState State;
        public static ATWMainMenu atwMainMenu;
        public static ATWGameplay atwGameplay;
        public static ATWScreenSaver atwScreenSaver;
        public static ATWOptions atwOptions;
        public static ATWCredits atwCredits;
        public static ATWTutorial atwTutorial;
        /// <summary>
        /// Gets DrawOrder 3 in LoadContent, one above the other screens, so it draws over them.
        /// </summary>
        public static IngameMenu atwIngameMenu;
        /// <summary>
        /// Toggled with the T key in Update; ComputeTitleSafeArea does not read it.
        /// </summary>
        public static bool ShowTitleSafeArea = false;
        public static Texture2D texTitleSafeArea;
        /// <summary>
        /// Inner rectangle of the viewport scaled by percentTitleSafe and rebuilt by
        /// ComputeTitleSafeArea; the load message, load icon and "Press START" text are positioned
        /// from it.
        /// </summary>
        public static Rectangle TITLESAFEAREA;
        public static Vector2 MapRectangleCenter;
        public static int MapHalfwidth;
        public static int MapHalfheight;

        // Colors & Fonts
        public static Color ColorBright = Color.Orange;
        public static Color ColorDim = new Color(237, 232, 158, 255);
        public static Color ColorBlack = Color.Black;
        public static bool PlayerSignedIn = false;

        // Miscellaneous
        public static bool needToLoad = false;
        /// <summary>
        /// Viewport size captured once in LoadContent; ForceScreenSize compares against these
        /// stored values.
        /// </summary>
        public static int SCREENWIDTH = 0;
        public static int SCREENHEIGHT = 0;
        /// <summary>
        /// Fraction of each viewport dimension kept inside TITLESAFEAREA; the T key cycles it
        /// between .9 and .8.
        /// </summary>
        public static float percentTitleSafe = .8f;
        /// <summary>
        /// Grows by .002 per elapsed millisecond each Update, for example about .032 per 16 ms
        /// frame; it is never wrapped, so it only increases.
        /// </summary>
        public static float loadIconRotation = 0f;
        /// <summary>
        /// Both this and loadSaveMsgPos are derived in LoadContent from TITLESAFEAREA and the small
        /// font's measure of the loading text.
        /// </summary>
        public static Vector2 loadIconPos = Vector2.Zero;
        public static Vector2 loadIconOrigin = new Vector2(32, 32);
        public static Vector2 loadSaveMsgPos = Vector2.Zero;
        public static float AspectRatio;
        /// <summary>
        /// Set last by LoadResources once the save and audio are ready; Update polls it to leave
        /// Setup, and the sign-out handler clears it.
        /// </summary>
        public static bool ReadyToStart = false;
        /// <summary>
        /// Keeps LoadResources from reloading all 130 wallpaper textures on a later sign-in; it is
        /// set only when the whole load, profile included, reached the end.
        /// </summary>
        public static bool BackgroundsLoaded = false;
        /// <summary>
        /// True from the moment the worker is queued until sign-out; it blocks a second queueing
        /// and hides the "Press START" prompt.
        /// </summary>
        public static bool BackgroundLoading = false;


        // Menu Positioning
        public static Rectangle rectMenuBackground;

        // Models
        public static Model mdlWorld;
        public static Model mdlOcean;
        public static Model mdlWater;
        public static Model mdlSelector;
        public static Model mdlCylinder;
        public static Model mdlPieAE;
        public static Model mdlPieXI;
        public static Model mdlPieBI;
        public static Model mdlPieYH;

        // Backgrounds and stuff
        public static Texture2D texTest;
        public static Texture2D texGray;
        public static Texture2D texWorld;
        public static Texture2D texWorldNormal;
        public static Texture2D texOceanNormal;
        public static Texture2D texOceanRefract;
        public static Texture2D texWorldNoise;

        public static Texture2D texTitleMain;
        public static Texture2D texTitleMenus;
        public static Texture2D texTalrorel;

        public static Texture2D texVolume;
        public static Texture2D texLoadIcon;
        public static Texture2D texTimer;
        public static Texture2D texTimerGreen;
        public static Texture2D texTimerRed;
        public static Texture2D texPointers;

        public static Texture2D texCheckbox;

        public static Texture2D texRoundMenu;
        public static Texture2D texNotice;
        public static Texture2D texNoticeMenu;
        public static Texture2D texNoticeMenuSS;

        public static Texture2D texButtonA;
        public static Texture2D texButtonB;
        public static Texture2D texButtonBack;
        public static Texture2D texButtonX;
        public static Texture2D texButtonY;
        public static Texture2D texButtonLTrig;
        public static Texture2D texButtonRTrig;
        public static Texture2D texButtonLStick;

        // Tutorial
        public static Texture2D[] texTutorial = new Texture2D[6];

        // Menu Backgrounds
        public static Texture2D texMenuBackground01;
        public static Texture2D texMenuBackground02;
        public static Texture2D texMenuBackground03;

        // Wallpapers (ws/wwd)
        public static Texture2D texWallpaperFrame;
        public static Texture2D wpNone;
        /// <summary>
        /// Index i holds wallpaper number i + 1; LoadResources and ReloadWallpapers fill the
        /// pictures with a "_ws" or "_sd" suffix and the thumbnails with "_tn".
        /// </summary>
        public static Texture2D[] wpPicture = new Texture2D[65];
        public static Texture2D[] wpThumb = new Texture2D[65];

        // Settings
        public static float VolumeSound { get { if(PlayerSaveGame != null) return (float)PlayerSaveGame.OptionsSoundVolume; else return 1f; } }
        public static float VolumeMusic { get { if(PlayerSaveGame != null) return (float)PlayerSaveGame.OptionsMusicVolume; else return .8f; } }

        // Shaders
        public static Effect fxOcean;
        public static Effect fxWater;
        public static Effect fxWorld;
        public static Effect fxDiffuse;
        public static Effect fxSelection;
        public static Effect fxScore;
        public static Effect fxBlur;
        public static Effect fxCredits;
        /// <summary>
        /// Both targets come from CreateRenderTarget in LoadContent, sized from the back buffer and
        /// possibly enlarged to a power of two.
        /// </summary>
        public static RenderTarget2D renderTarget;
        public static Texture2D texRenderTarget;
        public static RenderTarget2D renderCredits;
        public static Texture2D texCredits;

        // Audio
        public static Song Track1;
        public static Song Track2;
        public static Song Track3;
        public static Song Track4;
        public static SoundEffect sfxSelectClick;
        public static SoundEffect sfxSelectMove;
        public static SoundEffect sfxBeepMeh;
        public static SoundEffect sfxBeepOkay;
        public static SoundEffect sfxBeepGreat;
        public static SoundEffect sfxBeepGood;
        public static SoundEffect sfxBeepBad;
        public static SoundEffect sfxRoundEnd;



        // Input Logic
        GamePadState padState = new GamePadState();
        /// <summary>
        /// Previous-frame copies of the input; Update stores the current states into them after the
        /// T check, so a held key counts only on the frame it goes down.
        /// </summary>
        GamePadState oldPadState = new GamePadState();
        KeyboardState keyState = new KeyboardState();
        KeyboardState oldKeyState = new KeyboardState();

        /// <summary>
        /// Creates the device manager and both content managers and registers the gamer services
        /// component before anything else, since setup queries signed-in gamers and the Guide from
        /// the first Update; State starts in Setup.
        /// </summary>
        public ATWGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            content = new ContentManager(base.Services);
            content.RootDirectory = "Content";

            // Initialize the Gamer Services Component
            GamerServices = new GamerServicesComponent(this);
            Components.Add(GamerServices);

            State = GameState.Setup;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Reads the monitor's current display mode, not the back buffer, so the choice follows
            // the physical screen shape.
            DisplayMode mode = graphics.GraphicsDevice.DisplayMode;
            // Worked ratios: 1920x1080 gives about 1.778 and takes the first branch, 1440x900
            // gives 1.6, 1024x768 gives about 1.333, and 1280x1024 gives 1.25, which matches
            // nothing and falls to the 720p default.
            AspectRatio = (float)mode.Width / graphics.GraphicsDevice.DisplayMode.Height;

            if (AspectRatio > 1.7f && AspectRatio < 1.8f)
            {
                graphics.PreferredBackBufferWidth = 1280;   // Attempt to set the display to 1280x720. Types of 720p
                graphics.PreferredBackBufferHeight = 720;
                IsWideScreen = true;
            }
            else if (AspectRatio == 1.6f)
            {
                // Reached only when the float division equals the literal 1.6f exactly; near
                // misses fall through to the later branches.
                graphics.PreferredBackBufferWidth = 1280;   // Attempt to set the display to 1280x800, 16:10
                graphics.PreferredBackBufferHeight = 800;
                IsWideScreen = true;
            }
            else if (AspectRatio > 1.3f && AspectRatio < 1.34f)
            {
                // The only branch that clears IsWideScreen, which later makes wallpapers load with
                // the "_sd" suffix.
                graphics.PreferredBackBufferWidth = 1280;   // Attempt to set the display to 1280x960, 4:3
                graphics.PreferredBackBufferHeight = 960;
                IsWideScreen = false;
            }
            else
            {
                graphics.PreferredBackBufferWidth = 1280;   // So other graphics adapter will enable the game to run at 720p
                graphics.PreferredBackBufferHeight = 720;
                IsWideScreen = true;
            }
            // Commits the preferred size; base.Initialize below then runs LoadContent, which reads
            // the viewport produced by this call.
            graphics.ApplyChanges();

            // Add an event handler to be notified when the signed-in gamer signs out.
            SignedInGamer.SignedOut += new System.EventHandler<SignedOutEventArgs>(delegate(object sender, SignedOutEventArgs e)
            {
                // Reacts only to the gamer chosen in setup; other profiles signing out are
                // ignored.
                if (currentPlayer == e.Gamer)
                {
                    IngameMenu.SendMessage("The player has signed out. Please sign back in.");

                    // Reset properties
                    State = GameState.Setup;
                    // Round state is restarted and every storage and loading flag below is
                    // cleared, so the next Start press runs the full profile, storage and load
                    // sequence again; clearing currentPlayer also makes a running LoadResources
                    // stop at its next check.
                    RoundManager.ResetGame();
                    RoundManager.StartNewRound();
                    // A null PlayerName makes the Setup branch fill it in again from the next
                    // profile.
                    StorageHandler.PlayerName = null;
                    StorageHandler.StorageAcquired = false;
                    StorageHandler.AcquireStorage = false;
                    StorageHandler.AcquiringStorage = false;
                    StorageHandler.ProfileReady = false;
                    StorageHandler.Result = null;
                    // With PlayerSaveGame null, the volume properties return their defaults until
                    // a save is loaded again.
                    PlayerSaveGame = null;
                    ATWMainMenu.WelcomeMsg = "";
                    ReadyToStart = false;
                    BackgroundLoading = false;

                    // also player = null
                    currentPlayer = null;

                    // Reset screensaver
                    ATWScreenSaver.fadeTime = 0f;
                    // Screensaver fields go back to their starting values and its image list is
                    // emptied.
                    ATWScreenSaver.fadeColor.A = 0;
                    ATWScreenSaver.ScreenSaverCurrentImg = 0;
                    ATWScreenSaver.ScreenSaverNextImg = 1;
                    ATWScreenSaver.ScreenSaverImageList.Clear();
                    ATWScreenSaver.ScreenSaverActive = false;
                }
            });

            // Add an event handler for a change in music state (should only happen when track is changings)
            MediaPlayer.MediaStateChanged += new EventHandler(delegate(object sender, EventArgs e)
            {
                // Fires only when the track stopped while music is meant to be playing and the
                // game, not the user's own media, owns playback; NextTrack then chains to the next
                // song.
                if (AudioManager.IsPlayingMusic && MediaPlayer.GameHasControl && MediaPlayer.State == MediaState.Stopped)
                {
                    AudioManager.NextTrack();
                }
            });

            // Initializes the registered components, the gamer services component at this point,
            // and runs LoadContent.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Get screen size settings
            SCREENWIDTH = graphics.GraphicsDevice.Viewport.Width;
            // Taken after ApplyChanges in Initialize, so together with SCREENWIDTH these normally
            // equal the chosen back buffer, for example 1280 by 720.
            SCREENHEIGHT = graphics.GraphicsDevice.Viewport.Height;

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Load fonts
            spriteFont = Content.Load<SpriteFont>(@"Fonts\Font1");
            spriteFontSmall = Content.Load<SpriteFont>(@"Fonts\Font2");
            spriteFontLarge = Content.Load<SpriteFont>(@"Fonts\Font3");
            spriteFontMed = Content.Load<SpriteFont>(@"Fonts\Font4");

            // Create RenderTargets
            renderTarget = CreateRenderTarget(graphics.GraphicsDevice, 1, SurfaceFormat.Color);
            // Both are created once at back-buffer size; CreateRenderTarget handles the format and
            // size fallbacks.
            renderCredits = CreateRenderTarget(graphics.GraphicsDevice, 1, SurfaceFormat.Color);

            // This represents the title safe area for various TVs
            texTitleSafeArea = Content.Load<Texture2D>(@"Textures\titleSafeArea");
            // Must run after the viewport is known; with the default .8 and a 1280x720 viewport it
            // yields (128, 72, 1024, 576).
            ComputeTitleSafeArea();

            // Determination of drawing area for rectangles
            rectMenuBackground = new Rectangle(0, -((960 - SCREENHEIGHT) / 2), 1280, 960);

            // Load textures
            texGray = Content.Load<Texture2D>(@"Textures\gray");
            texOceanNormal = Content.Load<Texture2D>(@"Textures\waves2");
            texOceanRefract = Content.Load<Texture2D>(@"Textures\worldmap2_background5");
            texWorld = Content.Load<Texture2D>(@"Textures\worldmap2");
            texWorldNormal = Content.Load<Texture2D>(@"Textures\worldmap3_normal_loRes");

            texTitleMain = Content.Load<Texture2D>(@"Textures\titleMain");
            texTitleMenus = Content.Load<Texture2D>(@"Textures\titleMenus");
            texTalrorel = Content.Load<Texture2D>(@"Textures\talrorel_web");

            texVolume = Content.Load<Texture2D>(@"Textures\volume");
            texLoadIcon = Content.Load<Texture2D>(@"Textures\loadIcon");
            texTimer = Content.Load<Texture2D>(@"Textures\timer2");
            texTimerGreen = Content.Load<Texture2D>(@"Textures\timerGreen");
            texTimerRed = Content.Load<Texture2D>(@"Textures\timerRed");
            texPointers = Content.Load<Texture2D>(@"Textures\pointers");

            texRoundMenu = Content.Load<Texture2D>(@"Textures\roundMenu");
            texNotice = Content.Load<Texture2D>(@"Textures\notice");
            texNoticeMenu = Content.Load<Texture2D>(@"Textures\noticeMenu");
            texNoticeMenuSS = Content.Load<Texture2D>(@"Textures\noticeMenuSS");

            texCheckbox = Content.Load<Texture2D>(@"Textures\checkbox");

            texButtonA = Content.Load<Texture2D>(@"Textures\button_a");
            texButtonB = Content.Load<Texture2D>(@"Textures\button_b");
            texButtonX = Content.Load<Texture2D>(@"Textures\button_x");
            texButtonY = Content.Load<Texture2D>(@"Textures\button_y");
            texButtonLTrig = Content.Load<Texture2D>(@"Textures\trigger_left");
            texButtonRTrig = Content.Load<Texture2D>(@"Textures\trigger_right");
            texButtonBack = Content.Load<Texture2D>(@"Textures\button_back");
            texButtonLStick = Content.Load<Texture2D>(@"Textures\stick_left");

            texWallpaperFrame = Content.Load<Texture2D>(@"Textures\wallpaperFrame");
            // Backgrounds are loaded on the background thread after the menu displays
            wpNone = Content.Load<Texture2D>(@"Textures\Wallpaper\wpNone_tn");

            texMenuBackground01 = Content.Load<Texture2D>(@"Textures\menuBackground01");
            texMenuBackground02 = Content.Load<Texture2D>(@"Textures\menuBackground02");
            texMenuBackground03 = Content.Load<Texture2D>(@"Textures\menuBackground03");

            texTutorial[0] = Content.Load<Texture2D>(@"Textures\tutorial01");
            texTutorial[1] = Content.Load<Texture2D>(@"Textures\tutorial02");
            texTutorial[2] = Content.Load<Texture2D>(@"Textures\tutorial03");
            texTutorial[3] = Content.Load<Texture2D>(@"Textures\tutorial04");
            texTutorial[4] = Content.Load<Texture2D>(@"Textures\tutorial05");
            // The sixth tutorial slot reuses the first image rather than loading a separate file.
            texTutorial[5] = texTutorial[0];

            // Binds the two timer textures to device sampler slots 0 and 1 once at load time.
            GraphicsDevice.Textures[0] = texTimerGreen;
            GraphicsDevice.Textures[1] = texTimerRed;

            // Load models
            mdlSelector = Content.Load<Model>(@"Models\selector");
            mdlWorld = Content.Load<Model>(@"Models\world");
            mdlWater = Content.Load<Model>(@"Models\waterplane_flat2");
            mdlCylinder = Content.Load<Model>(@"Models\cylinder");
            mdlPieAE = Content.Load<Model>(@"Models\Pie\PieAE");
            mdlPieXI = Content.Load<Model>(@"Models\Pie\PieXI");
            mdlPieBI = Content.Load<Model>(@"Models\Pie\PieBI");
            mdlPieYH = Content.Load<Model>(@"Models\Pie\PieYH");

            // Load effects
            fxWorld = Content.Load<Effect>(@"Effects\World");
            fxOcean = Content.Load<Effect>(@"Effects\Water2D");
            fxWater = Content.Load<Effect>(@"Effects\Water3D");
            fxDiffuse = Content.Load<Effect>(@"Effects\DiffuseColor");
            fxSelection = Content.Load<Effect>(@"Effects\Selection");
            fxScore = Content.Load<Effect>(@"Effects\Score");
            fxBlur = Content.Load<Effect>(@"Effects\Blur");
            fxCredits = Content.Load<Effect>(@"Effects\Credits");

            // Load music
            Track1 = Content.Load<Song>(@"Audio\Music\track1");
            Track2 = Content.Load<Song>(@"Audio\Music\track2");
            Track3 = Content.Load<Song>(@"Audio\Music\track3");
            Track4 = Content.Load<Song>(@"Audio\Music\track4");

            // Load sound effects
            sfxSelectClick = Content.Load<SoundEffect>(@"Audio\Sound\selectClick");
            sfxSelectMove = Content.Load<SoundEffect>(@"Audio\Sound\selectMove");
            sfxBeepMeh = Content.Load<SoundEffect>(@"Audio\Sound\beepMeh");
            sfxBeepOkay = Content.Load<SoundEffect>(@"Audio\Sound\beepOkay");
            sfxBeepGreat = Content.Load<SoundEffect>(@"Audio\Sound\beepGreat");
            sfxBeepGood = Content.Load<SoundEffect>(@"Audio\Sound\beepGood");
            sfxBeepBad = Content.Load<SoundEffect>(@"Audio\Sound\beepBad");
            sfxRoundEnd = Content.Load<SoundEffect>(@"Audio\Sound\roundEnd");

            // Define positioning
            loadSaveMsgPos.X = TITLESAFEAREA.X + 32;
            // With the 720p title-safe rectangle above, the message sits at (160, 616).
            loadSaveMsgPos.Y = TITLESAFEAREA.Bottom - 32;
            // The icon is placed 48 pixels past the end of the loading text and at half the text's
            // height below the message's top.
            loadIconPos.X = loadSaveMsgPos.X + spriteFontSmall.MeasureString("Loading... Do not turn off your console.").X + 48;
            loadIconPos.Y = loadSaveMsgPos.Y + (spriteFontSmall.MeasureString("Loading... Do not turn off your console.").Y / 2);
            
            // Create Game States
            atwMainMenu = new ATWMainMenu(this);
            // Each screen is built with this game instance, and all of them are registered below
            // at once.
            atwGameplay = new ATWGameplay(this);
            atwIngameMenu = new IngameMenu(this);
            atwScreenSaver = new ATWScreenSaver(this);
            atwOptions = new ATWOptions(this);
            atwCredits = new ATWCredits(this);
            atwTutorial = new ATWTutorial(this);


            // Sort draw order
            atwMainMenu.DrawOrder = 2;
            // Equal values leave the relative order of the main screens to the component
            // collection, while the in-game menu's 3 places it after them when drawing.
            atwGameplay.DrawOrder = 2;
            atwScreenSaver.DrawOrder = 2;
            atwOptions.DrawOrder = 2;
            atwCredits.DrawOrder = 2;
            atwTutorial.DrawOrder = 2;
            atwIngameMenu.DrawOrder = 3;

            // Add Game States
            Components.Add(atwMainMenu);
            Components.Add(atwGameplay);
            Components.Add(atwScreenSaver);
            Components.Add(atwIngameMenu);
            Components.Add(atwOptions);
            Components.Add(atwCredits);
            Components.Add(atwTutorial);

            //  Load menus
            atwIngameMenu.Initialize();
        }

        /// <summary>
        /// Runs on a thread-pool thread queued from Update during setup. It loads all 65
        /// thumbnails, then the 65 full pictures while the chosen player stays signed in, then the
        /// save and audio; ReadyToStart is its signal back to Update. The object parameter only
        /// matches the thread-pool callback signature and is not read.
        /// </summary>
        public static void LoadResources(object obj)
        {
            // Initialize wallpapers
            if (!BackgroundsLoaded)
            {
                // The suffix picks the full-size wallpaper variant matching IsWideScreen;
                // thumbnails always use "_tn".
                string suffix = "";
                if (IsWideScreen)
                {
                    suffix = "_ws";
                }
                else
                {
                    suffix = "_sd";
                }

                // Numbers below 10 need a leading zero: i = 0 loads "wp01_tn" and i = 8 loads
                // "wp09_tn", and the second loop continues from i = 9 with "wp10_tn" up to
                // "wp65_tn".
                for (int i = 0; i < 9; i++)
                {
                    wpThumb[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp0" + (i+1).ToString() + "_tn");
                }
                for (int i = 9; i < 65; i++)
                {
                    wpThumb[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp" + (i+1).ToString() + "_tn");
                }

                for (int i = 0; i < 9; i++)
                {
                    // The sign-out test follows each load, so after a sign-out the loop stops and
                    // later picture slots keep whatever they held before.
                    wpPicture[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp0" + (i+1).ToString() + suffix);

                    // Loading backgrounds.
                    // Check every time to see if player is still signed in yet. if not, break.
                    if (currentPlayer == null) break;
                }
                // Runs even if the first loop broke out, but its own check after the first load
                // ends it at once when the player is gone.
                for (int i = 9; i < 65; i++)
                {
                    wpPicture[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp" + (i+1).ToString() + suffix);

                    // Loading backgrounds.
                    // Check every time to see if player is still signed in yet. if not, break.
                    if (currentPlayer == null) break;
                }
            }

            // Load profile
            if (currentPlayer == null) 
            {
                // Clearing IsLoading here, without setting ReadyToStart or BackgroundsLoaded,
                // leaves setup waiting for a new Start press and makes the next run load every
                // wallpaper again.
                StorageHandler.IsLoading = false;
                return;                           // background check for sign-out
            }

            // The save is loaded before audio starts, and ReadyToStart is set last, so Update
            // never leaves Setup before both steps have returned.
            StorageHandler.LoadGame();
            AudioManager.Initialize();

            BackgroundsLoaded = true;
            ReadyToStart = true;
        }


        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Exit only asks the game loop to stop; the rest of this Update still runs for the
            // frame.
            if (State == GameState.Exiting) Exit();

            // Get states
            if (State != GameState.Setup)
            {
                // During Setup the stored states are not refreshed; the setup branch polls all
                // four pads itself.
                padState = GamePad.GetState(playerIndex);
                if (KeyboardEnabled) keyState = Keyboard.GetState();
            }

            // Title safe area
            if (keyState.IsKeyDown(Keys.T) && oldKeyState.IsKeyUp(Keys.T))
            {
                // Each fresh press of T advances a three-step cycle: hidden to shown at .9, then
                // .8, then hidden again with .9 stored for the next showing; ComputeTitleSafeArea
                // then resizes the rectangle.
                if (!ShowTitleSafeArea)
                {
                    ShowTitleSafeArea = true;
                    percentTitleSafe = .9f;
                }
                else if (ShowTitleSafeArea && percentTitleSafe == .9f)
                {
                    percentTitleSafe = .8f;
                }
                else if (ShowTitleSafeArea && percentTitleSafe == .8f)
                {
                    ShowTitleSafeArea = false;
                    percentTitleSafe = .9f;
                }

                ComputeTitleSafeArea();
            }

            // Old states
            oldPadState = padState;
            // Copies are taken after the T test, so the next frame compares against this frame's
            // input.
            oldKeyState = keyState;

            // Set Load Icon Rotation
            loadIconRotation += .002f * gameTime.ElapsedGameTime.Milliseconds;

            // Check the state
            switch (State)
            {
                // 1. Setup - start to begin
                case GameState.Setup:
                    // Start presses are read only until a profile is chosen and while the system
                    // guide is closed.
                    if (!StorageHandler.ProfileReady && !Guide.IsVisible)
                    {
                        // All four controllers are polled because the player is not known yet;
                        // whichever pad presses Start becomes playerIndex.
                        GamePadState playerone = GamePad.GetState(PlayerIndex.One);
                        GamePadState playertwo = GamePad.GetState(PlayerIndex.Two);
                        GamePadState playerthree = GamePad.GetState(PlayerIndex.Three);
                        GamePadState playerfour = GamePad.GetState(PlayerIndex.Four);
                        KeyboardState keyboard = Keyboard.GetState();

                        // Check for player interaction
                        if (playerone.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed || keyboard.IsKeyDown(Keys.Enter))
                        {
                            // Check for users signed in
                            SignedInGamer gamer = SignedInGamer.SignedInGamers[PlayerIndex.One];

                            // If on PC, don't worry about it.
                            if (gamer == null && !IsOnPC)
                            {
                                // On a console, a pad with no signed-in profile is refused; the
                                // return ends this Update early, skipping the rest of the method,
                                // including base.Update, for this frame.
                                IngameMenu.SendMessage("Please sign into a profile to play.");
                                return;
                            }

                            // If several pads press Start on the same frame, each accepted block
                            // in turn overwrites the previous one, so the last accepted pad in the
                            // order one to four wins.
                            sfxSelectClick.Play(VolumeSound, 0f, 0f);
                            playerIndex = PlayerIndex.One;
                            currentPlayer = SignedInGamer.SignedInGamers[playerIndex];
                            StorageHandler.ProfileReady = true;
                        }
                        if (playertwo.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                        {
                            SignedInGamer gamer = SignedInGamer.SignedInGamers[PlayerIndex.Two];

                            // If on PC, don't worry about it.
                            if (gamer == null && !IsOnPC)
                            {
                                IngameMenu.SendMessage("Please sign into a profile to play.");
                                return;
                            }

                            sfxSelectClick.Play(VolumeSound, 0f, 0f);
                            playerIndex = PlayerIndex.Two;
                            currentPlayer = SignedInGamer.SignedInGamers[playerIndex];
                            StorageHandler.ProfileReady = true;
                        }
                        if (playerthree.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                        {
                            SignedInGamer gamer = SignedInGamer.SignedInGamers[PlayerIndex.Three];

                            // If on PC, don't worry about it.
                            if (gamer == null && !IsOnPC)
                            {
                                IngameMenu.SendMessage("Please sign into a profile to play.");
                                return;
                            }

                            sfxSelectClick.Play(VolumeSound, 0f, 0f);
                            playerIndex = PlayerIndex.Three;
                            currentPlayer = SignedInGamer.SignedInGamers[playerIndex];
                            StorageHandler.ProfileReady = true;
                        }
                        if (playerfour.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                        {
                            SignedInGamer gamer = SignedInGamer.SignedInGamers[PlayerIndex.Four];

                            // If on PC, don't worry about it.
                            if (gamer == null && !IsOnPC)
                            {
                                IngameMenu.SendMessage("Please sign into a profile to play.");
                                return;
                            }

                            sfxSelectClick.Play(VolumeSound, 0f, 0f);
                            playerIndex = PlayerIndex.Four;
                            currentPlayer = SignedInGamer.SignedInGamers[playerIndex];
                            StorageHandler.ProfileReady = true;
                        }
                    }

                    // Continue once a profile has been chosen
                    if (StorageHandler.ProfileReady)
                    {
                        // Console players take their gamertag, or "Anonymous" when no profile is
                        // attached, and only while PlayerName is null; on PC the name is set to
                        // "PC User" every frame.
                        if (!IsOnPC)
                        {
                            if (StorageHandler.PlayerName == null)
                            {
                                if (currentPlayer != null)
                                {
                                    StorageHandler.PlayerName = currentPlayer.Gamertag;
                                    PlayerSignedIn = true;
                                }
                                else
                                {
                                    StorageHandler.PlayerName = "Anonymous";
                                    PlayerSignedIn = false;
                                }
                            }
                            
                        }
                        else
                        {
                            StorageHandler.PlayerName = "PC User";
                            PlayerSignedIn = true;
                        }

                        // Storage section
                        if (!StorageHandler.AcquireStorage && !StorageHandler.AcquiringStorage && !StorageHandler.StorageAcquired)
                            StorageHandler.AcquireStorage = true;

                        // If child thread is finished loading, we can proceed
                        if (StorageHandler.StorageAcquired && !Guide.IsVisible && !BackgroundLoading)
                        {
                            // The storage selector has completed by this point, so its result is
                            // collected here; IsLoading and BackgroundLoading are raised before
                            // the worker is queued, so this block does not fire again on the next
                            // frame.
                            StorageHandler.storageDevice = Guide.EndShowStorageDeviceSelector(StorageHandler.Result);
                            StorageHandler.IsLoading = true;
                            BackgroundLoading = true;

                            // Load wallpapers
                            ThreadPool.QueueUserWorkItem(LoadResources);
                        }
                    }
                    // After the switch, the lines below move to the main menu once the worker
                    // reports ready, then drive the storage selector.
                    break;
            }

            // ReadyToStart is written by the worker thread and read here each frame; it moves the
            // game on only while in Setup.
            if (ReadyToStart && State == GameState.Setup)
            {
                State = GameState.MainMenu;
                // The main menu's previous-input fields are seeded with the input held right now,
                // such as the Start button still pressed from setup.
                ATWMainMenu.oldPadState = GamePad.GetState(playerIndex);
                ATWMainMenu.oldKeyState = Keyboard.GetState();
            }

            // Storage device acquisition
            if (StorageHandler.AcquireStorage && !Guide.IsVisible)
            {
                // The storage sequence spans several frames: setup sets AcquireStorage, this block
                // opens the selector once the guide is closed, and the next block marks the device
                // acquired when the async result completes. A new selector is begun only if there
                // is no earlier request or it has finished.
                if (StorageHandler.Result == null || StorageHandler.Result.IsCompleted)
                {
                    StorageHandler.Result = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);
                }

                // These flags flip even when an unfinished earlier request was kept, so the
                // completion check below waits on that request.
                StorageHandler.AcquiringStorage = true;
                StorageHandler.AcquireStorage = false;
            }
            // Runs in every state; only in OptionMenu is the result collected and reported here,
            // while in Setup the collection happens in the setup branch.
            if (StorageHandler.AcquiringStorage && StorageHandler.Result != null && StorageHandler.Result.IsCompleted)
            {
                StorageHandler.StorageAcquired = true;
                StorageHandler.AcquiringStorage = false;

                if (State == GameState.OptionMenu)
                {
                    // Get the selected storage device and store it in a field.
                    StorageHandler.storageDevice = Guide.EndShowStorageDeviceSelector(StorageHandler.Result);

                    // If result is null the user backed out of the storage device selector.
                    if (StorageHandler.storageDevice == null)
                    {
                        // A return here or below ends Update before vibration, music and component
                        // updates for this frame.
                        IngameMenu.SendMessage("The player did not choose a storage device. Loading and Saving games is disabled.");
                        return;
                    }
                    else if(!StorageHandler.storageDevice.IsConnected)
                    {
                        IngameMenu.SendMessage("Storage device not connected. Loading and Saving games is disabled.");
                        return;
                    }
                    else
                    {
                        IngameMenu.SendMessage("Storage Device acquired.");
                    }
                }
            }

            // If game isn't in play or unloaded, stop vibrating
            if (State != GameState.Setup && State != GameState.InGame) GamePad.SetVibration(playerIndex, 0, 0);

            // Play correct music for correct states
            if (State == GameState.InGame || State == GameState.InGameMenu || State == GameState.InGamePaused ||
                State == GameState.ScreenSaver && ATWScreenSaver.MusicOn && ATWScreenSaver.ScreenSaverActive) AudioManager.PlayMusic(true);
            else AudioManager.PlayMusic(false);

            // The music test above groups by && before ||, so InGame, InGameMenu and InGamePaused
            // turn music on by themselves, while ScreenSaver also needs MusicOn and
            // ScreenSaverActive. base.Update then runs every registered component.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The setup screen is drawn first; components drawn by base.Draw below land on top of
            // it.
            GraphicsDevice.Clear(Color.TransparentBlack);

            // Draw message if Device is not profile ready
            spriteBatch.Begin();

            if (State == GameState.Setup)
            {
                // rectMenuBackground centres a 1280x960 image vertically: on a 720-pixel-high
                // screen its top is -((960 - 720) / 2) = -120, and at 960 it is 0.
                spriteBatch.Draw(texMenuBackground02, rectMenuBackground, Color.White);
            }

            // The prompt disappears as soon as the worker is queued, leaving only the background
            // during loading.
            if (State == GameState.Setup && !BackgroundLoading)
            {
                // Drawn twice, first in black offset by (2, 2) as a shadow and then in ColorDim on
                // top, centred horizontally in the title-safe area with its top at the area's
                // vertical centre.
                spriteBatch.DrawString(spriteFont, "Press START", new Vector2(TITLESAFEAREA.Center.X - (spriteFont.MeasureString("Press START").X / 2),
                    TITLESAFEAREA.Center.Y) + new Vector2(2, 2), ColorBlack);
                spriteBatch.DrawString(spriteFont, "Press START", new Vector2(TITLESAFEAREA.Center.X - (spriteFont.MeasureString("Press START").X / 2),
                    TITLESAFEAREA.Center.Y), ColorDim);
            }

            spriteBatch.End();



            // Components draw after the SpriteBatch has ended, in DrawOrder, so the in-game menu
            // at 3 draws after the screens at 2.
            base.Draw(gameTime);
        }
        /// <summary>
        /// Builds a back-buffer-sized render target the hardware accepts: it falls back to the
        /// display format when the requested format cannot be a render target, drops multisampling
        /// when that type is unsupported, and lets CheckTextureSize grow or clamp the size.
        /// </summary>
        public static RenderTarget2D CreateRenderTarget(GraphicsDevice device, int numberLevels, SurfaceFormat surface)
        {
            MultiSampleType type = device.PresentationParameters.MultiSampleType;
            // When the format falls back, the else branch is skipped and the back buffer's
            // multisample type is used as is.
            if (!GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, TextureUsage.None, QueryUsages.None, ResourceType.RenderTarget, surface))
            {

                surface = device.DisplayMode.Format;
            }
            else if (!GraphicsAdapter.DefaultAdapter.CheckDeviceMultiSampleType(DeviceType.Hardware, surface, device.PresentationParameters.IsFullScreen, type))
            {
                type = MultiSampleType.None;
            }
            int width, height;
            CheckTextureSize(device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, out width, out height);

            // Mipmap levels come from the caller, and the multisample quality is 0.
            return new RenderTarget2D(device, width, height, numberLevels, surface, type, 0);
        }
        /// <summary>
        /// Returns true when either device rule applies, even if the size was already valid;
        /// callers use the out values for the size.
        /// </summary>
        public static bool CheckTextureSize(int width, int height, out int newwidth, out int newheight)
        {
            bool resize = false;
            GraphicsDeviceCapabilities devicecaps = GraphicsAdapter.DefaultAdapter.GetCapabilities(DeviceType.Hardware);
            double p;
            if (devicecaps.TextureCapabilities.RequiresPower2)
            {
                resize = true;
                // Rounds up to a power of two through logarithms: 1280 gives log2 of about 10.32,
                // ceiling 11, so 2048; 720 gives about 9.49, so 1024.
                p = Math.Ceiling(Math.Log(width) / Math.Log(2));
                width = (int)Math.Pow(2, p);

                p = Math.Ceiling(Math.Log(height) / Math.Log(2));
                height = (int)Math.Pow(2, p);
            }
            // Square-only devices take the larger side, so 2048 by 1024 becomes 2048 by 2048.
            if (devicecaps.TextureCapabilities.RequiresSquareOnly)
            {
                resize = true;
                width = Math.Max(width, height);
                height = width;
            }
            // Each side is then capped at the device's maximum texture size, which can make the
            // result smaller than the back buffer.
            newwidth = Math.Min(devicecaps.MaxTextureWidth, width);
            newheight = Math.Min(devicecaps.MaxTextureHeight, height);

            return resize;
        }
        /// <summary>
        /// Centres a rectangle covering percentTitleSafe of each viewport dimension; at .9 on
        /// 1280x720, TitleSafeX is (1280 - 1152) / 2 = 64 and TitleSafeY is 36, giving (64, 36,
        /// 1152, 648).
        /// </summary>
        public static void ComputeTitleSafeArea()
        {
            // The margins are truncated to int before being doubled, so width and height shrink by
            // an even number of pixels.
            float TitleSafeX = (graphics.GraphicsDevice.Viewport.Width - (graphics.GraphicsDevice.Viewport.Width * percentTitleSafe)) / 2;
            float TitleSafeY = (graphics.GraphicsDevice.Viewport.Height - (graphics.GraphicsDevice.Viewport.Height * percentTitleSafe)) / 2;
            TITLESAFEAREA = new Rectangle(
                graphics.GraphicsDevice.Viewport.X + (int)TitleSafeX,
                graphics.GraphicsDevice.Viewport.Y + (int)TitleSafeY,
                graphics.GraphicsDevice.Viewport.Width - (int)TitleSafeX * 2,
                graphics.GraphicsDevice.Viewport.Height - (int)TitleSafeY * 2);
        }
        /// <summary>
        /// Applies the save's widescreen option. When forced on, it switches to 1280x720 unless the
        /// captured size already is that; otherwise it repeats Initialize's aspect-ratio choice.
        /// When IsWideScreen changes, wallpapers are reloaded on a worker and this method spins
        /// until it finishes. PlayerSaveGame must be non-null.
        /// </summary>
        public static void ForceScreenSize()
        {
            bool lastState = IsWideScreen;
            if (PlayerSaveGame.OptionsForceWidescreen)
            {
                // The mode is re-applied when the width or the height differs from 720p, which
                // is a widescreen mode.
                if (ATWGame.SCREENWIDTH != 1280 || ATWGame.SCREENHEIGHT != 720)
                {
                    graphics.PreferredBackBufferWidth = 1280;   // So other graphics adapter will enable the game to run at 720p
                    graphics.PreferredBackBufferHeight = 720;
                    graphics.ApplyChanges();
                    IsWideScreen = true;
                }
            }
            else
            {
                // Repeats Initialize's selection, so turning the option off restores the
                // resolution matched to the monitor.
                DisplayMode mode = graphics.GraphicsDevice.DisplayMode;
                AspectRatio = (float)mode.Width / graphics.GraphicsDevice.DisplayMode.Height;

                if (AspectRatio > 1.7f && AspectRatio < 1.8f)
                {
                    graphics.PreferredBackBufferWidth = 1280;   // Attempt to set the display to 1280x720. Types of 720p
                    graphics.PreferredBackBufferHeight = 720;
                    IsWideScreen = true;
                }
                else if (AspectRatio == 1.6f)
                {
                    graphics.PreferredBackBufferWidth = 1280;   // Attempt to set the display to 1280x800, 16:10
                    graphics.PreferredBackBufferHeight = 800;
                    IsWideScreen = true;
                }
                else if (AspectRatio > 1.3f && AspectRatio < 1.34f)
                {
                    graphics.PreferredBackBufferWidth = 1280;   // Attempt to set the display to 1280x960, 4:3
                    graphics.PreferredBackBufferHeight = 960;
                    IsWideScreen = false;
                }
                else
                {
                    graphics.PreferredBackBufferWidth = 1280;   // So other graphics adapter will enable the game to run at 720p
                    graphics.PreferredBackBufferHeight = 720;
                    IsWideScreen = true;
                }
                graphics.ApplyChanges();
            }
            // Reloads only when the flag changed, since only the "_ws" and "_sd" pictures depend
            // on it.
            if (lastState != IsWideScreen)
            {
                // Load wallpapers
                StorageHandler.IsLoading = true;
                ThreadPool.QueueUserWorkItem(ReloadWallpapers);
            }

            // Busy-waits on the calling thread until the worker clears IsLoading; when no reload
            // was queued, it relies on IsLoading already being false and returns at once.
            do
            {

            } while (StorageHandler.IsLoading);

            // Clears ATWOptions.ScreenSizeChanged once the resize and any reload are done.
            ATWOptions.ScreenSizeChanged = false;
        }
        /// <summary>
        /// Worker counterpart to LoadResources for a widescreen change: it reloads all thumbnails
        /// and pictures with the current suffix, with no sign-out checks and no profile load, and
        /// its only signal back is clearing IsLoading.
        /// </summary>
        public static void ReloadWallpapers(object obj)
        {
            // Initialize wallpapers
            {
                string suffix = "";
                if (IsWideScreen)
                {
                    suffix = "_ws";
                }
                else
                {
                    suffix = "_sd";
                }

                // Thumbnails do not depend on the suffix but are loaded again here as well.
                for (int i = 0; i < 9; i++)
                {
                    wpThumb[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp0" + (i + 1).ToString() + "_tn");
                }
                for (int i = 9; i < 65; i++)
                {
                    wpThumb[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp" + (i + 1).ToString() + "_tn");
                }

                for (int i = 0; i < 9; i++)
                {
                    wpPicture[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp0" + (i + 1).ToString() + suffix);
                }
                for (int i = 9; i < 65; i++)
                {
                    wpPicture[i] = content.Load<Texture2D>(@"Textures\Wallpaper\wp" + (i + 1).ToString() + suffix);
                }
            }

            // ForceScreenSize's wait loop ends once this is cleared.
            StorageHandler.IsLoading = false;
        }
    }
}
