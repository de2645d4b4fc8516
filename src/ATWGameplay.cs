/*
 * Runs the in-game screen: an orthographic world map with a water layer, a movable selector, four
 * pie-wheel segments that each hold a city question, and timer and text overlays. The constructor
 * builds the models, both cameras and the map rectangle, loads the location records from XML into
 * QuestionManager, gives each of the four LocationHandlers a location of fixed difficulty, and
 * starts a round. Update runs only in the three in-game states; it animates light, waves and pie
 * segments, zooms the main camera with the right trigger and wraps the selector at the map edges.
 * Only in InGame does it read keyboard and gamepad to move the selector, send answers through
 * LocationHandler.ButtonClick or pause. Draw renders the ocean through a render target and blur
 * pass first, then the world, active selection animations, selector, pie, timer and text. Cameras,
 * handlers, light position and selection animations are static, so other classes can reach them
 * between frames.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;
using System.IO;
#endregion

namespace AroundTheWorld
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class ATWGameplay : Microsoft.Xna.Framework.DrawableGameComponent
    {

        #region General Devices Vectors, and Ints

        Rectangle rectTop, rectBottom;               //important rectanges for drawing health and score

        #endregion


        #region Positions, Origins, Colors, Outputs
        Vector2 vecScreenZero = Vector2.Zero;       //useful vector for making sure there's no off-setting    
        /// <summary>
        /// Centre of the pie wheel in world space. Every pie model starts here, the labels are
        /// placed relative to it, and its projection through the perspective camera is the point
        /// the selector fade measures against.
        /// </summary>
        Vector3 PieWheelPosition;

        //color stuff
        Color TitleSafeColor = new Color(255, 255, 255, 128);
        /// <summary>
        /// Scratch offset and colour shared by DrawMessages and DrawLocationText. Each text is
        /// drawn twice: first black shifted by (2,2) as a shadow, then white at (0,0) on top.
        /// </summary>
        Vector2 LocationOffset = Vector2.One;
        Color LocationColor = Color.Black;

        //timer
        Vector2 TimerOrigin = new Vector2(256, 256);
        /// <summary>
        /// The timer frame is drawn with its texture point (256,256) on the bottom-right corner of
        /// the title-safe area. The two rotating rings sit 96 pixels up and left of that corner,
        /// turning around their own (128,128) origin.
        /// </summary>
        Vector2 TimerPosition = new Vector2(ATWGame.TITLESAFEAREA.Right, ATWGame.TITLESAFEAREA.Bottom);
        Vector2 TimerProgPosition = new Vector2(ATWGame.TITLESAFEAREA.Right - 96, ATWGame.TITLESAFEAREA.Bottom - 96);
        Vector2 TimerProgOrigin = new Vector2(128, 128);

        #endregion

        #region World Map Values
        /// <summary>
        /// Pixel half-extents and centre of MapRectangle, filled in the constructor right after the
        /// rectangle is measured.
        /// </summary>
        int MapHalfWidth;
        int MapHalfHeight;
        Vector2 MapCenter;
        public static LocationObject[] locObj;
        public static Rectangle MapRectangle;//rectange representation of map, useful for finding position of cursor in relation to map

        /// <summary>
        /// Half-width and half-height of the map in world units. ConvertGPStoVector3 scales
        /// longitude and latitude by these, so the map spans -16..16 in X and -9..9 in Y, matching
        /// the corner vectors below.
        /// </summary>
        float MapHalfWidth3D = 16;
        float MapHalfHeight3D = 9;
        /// <summary>
        /// Corners of the map plane at Z = 0. North has the negative Y because the main camera's up
        /// vector is Vector3.Down, so larger world Y appears lower on screen. Update also uses
        /// these corners to wrap the selector.
        /// </summary>
        Vector3 MapNW = new Vector3(-16, -9, 0);       //vector for north-western corner of map
        Vector3 MapNE = new Vector3(16, -9, 0);        //vector for north-eastern corner of map
        Vector3 MapSE = new Vector3(16, 9, 0);         //vector for south-eastern corner of map
        Vector3 MapSW = new Vector3(-16, 9, 0);        //vector for south-western corner of map

        #endregion

        #region Pie Wheel Values
        /// <summary>
        /// Opacity given to every pie mesh's BasicEffect. Update lowers it toward 0.3 as the
        /// selector approaches the wheel on screen.
        /// </summary>
        float PieAlpha = 1;
        /// <summary>
        /// Two directional lights for the pie meshes: a white one along +Z and a half-intensity one
        /// tilted along -Y.
        /// </summary>
        Vector3 PieLightColor0 = new Vector3(1, 1, 1);
        Vector3 PieLightDir0 = new Vector3(0, 0, 1);
        Vector3 PieLightColor1 = new Vector3(.5f, .5f, .5f);
        Vector3 PieLightDir1 = new Vector3(0, -1, .25f);

        #endregion

        #region Models and Objects
        ModelObject World;              //map bacground
        ModelObject Ocean;              //Ocean model for drawing stuff
        ModelObject Selector;           //Selector model for drawing stuff
        ModelObject Cylinder;           //Cylinder model for drawing animation
        ModelObject PieN, PieS, PieE, PieW;     //pie wheel models
        Vector3 PieScreenPosition;
        Vector3 SelectorScreenPosition;
        /// <summary>
        /// Sprite origin and source cell for the pointer; DrawSelectionPointer overwrites both
        /// before each draw.
        /// </summary>
        Vector2 PointerOrigin = new Vector2(32, 64);
        Vector2[] PointerPosition = new Vector2[4];
        Rectangle rectPointer = new Rectangle(0, 0, 128, 128);
        /// <summary>
        /// Static handlers, one per pie segment, each paired with a pie model and a slot of
        /// selectionAnimation: N uses slot 0, E slot 1, W slot 2, S slot 3. Update moves their
        /// models, and Draw writes their labels and messages.
        /// </summary>
        public static LocationHandler LocN;
        public static LocationHandler LocS;
        public static LocationHandler LocE;
        public static LocationHandler LocW;

        #endregion

        #region Input Information
        /// <summary>
        /// Current and previous input. The previous copies are taken only at the end of the InGame
        /// branch of Update, and each button or key action fires on the frame the input changes
        /// from up to down.
        /// </summary>
        public KeyboardState keyState;     //for saving keyboard state
        public KeyboardState oldKeyState;   //for saving OLD keyboard state
        public GamePadState padState;       //for saving game pad state
        public GamePadState oldPadState;    //for saving OLD gamepad state

        #endregion

        #region Camera information
        /// <summary>
        /// Height of the orthographic view, and one third of it. Both are chosen from the viewport
        /// height in the constructor as 36 × height / 1280, and the right trigger subtracts up to
        /// OrthogDenom from the height, matching the 12 it removes from the 36-unit width.
        /// </summary>
        float OrthogHeight;             //height of Orthographic camera
        float OrthogDenom;              //used to help OrthogHeight   
        /// <summary>
        /// ProjectionMain and ViewMain form the orthographic map camera used for the ocean, world,
        /// selector, selection cylinders and pointers. ProjectionBackup and ViewBackup form a fixed
        /// perspective camera used for the pie wheel and its labels, so the right-trigger zoom
        /// never moves the wheel.
        /// </summary>
        public static Matrix ViewMain, ViewBackup, ProjectionBackup, ProjectionMain;     //camera view and projection matrices
        Vector3 cameraPosition;         //camera position for Main Matrices
        Vector3 cameraTarget;           //camera target for Main Matrices
        /// <summary>
        /// Zoom endpoint: the camera slides in X and Y to sit over the selector, keeping its own Z,
        /// and aims at the selector.
        /// </summary>
        Vector3 cameraZoomPosition;     //zoom position based off good answer
        Vector3 cameraZoomTarget;       //zoom target based off good answer
        /// <summary>
        /// Blend of the resting and zoom cameras by the right trigger value, rebuilt each Update.
        /// </summary>
        Vector3 cameraCurrentPosition;  //camera position to be passed to CreateLookAt;  based off interpolation with zoom
        Vector3 cameraCurrentTarget;    //camera target to be passed to CreateLookAt;  based off interpolation with zoom
        Vector3 cameraUp;               //fairly obvious
        Vector3 cameraPositionBackup;   //camera position for Backup Matrices;
        Vector3 cameraTargetBackup;     //camera target for Backup Matrices;
        Vector3 cameraUpBackup;          //fairly obvious

        #endregion

        #region Animation-important times (e)

        /// <summary>
        /// LightPeriod is an angle in degrees, advanced at 200 per second and reset past 360, and
        /// passed to the world effect. OceanTimeOffset is elapsed seconds for the wave shader.
        /// debugTime counts up to the 0.8-second auto-click.
        /// </summary>
        float LightPeriod;                     //scrolling lighting
        float LightPulse;                      //sine wave animation for lighting
        float OceanTimeOffset;                  //animation for waves
        float debugTime;                       //quick way to responding to buttons

        #endregion

        #region Debug Time
        /// <summary>
        /// Frame counter for a once-per-second frames figure, kept in dbFPS.
        /// </summary>
        int dbFrames = 0;
        float dbMilliseconds;
        float dbFPS;
        #endregion



        /// <summary>
        /// Constructor, just like any other game components and stuff
        /// </summary>
        /// <param name="game"></param>
        public ATWGameplay(Game game)
            : base(game)
        {

            // With an 80% title-safe area the wheel sits 1 unit less along Y, which under this
            // camera's Vector3.Down up vector is higher on screen. The comparisons are exact float
            // equality, so only those literal values select a branch.
            if (ATWGame.percentTitleSafe == .9f)
            {
                PieWheelPosition = new Vector3(0f, 3.5f, 4f);
            }
            else if (ATWGame.percentTitleSafe == .8f)
            {
                PieWheelPosition = new Vector3(0f, 2.5f, 4f);
            }
            else
            {
                //Maintain oringinal setting for original Title-safe setting (or small enough title windows for 100% title-safe area)
                PieWheelPosition = new Vector3(0f, 3.5f, 4f);
            }





            // World map model, turned 180 degrees about Y and Z. DrawWorld feeds its effect the
            // diffuse and normal maps set here.
            World = new ModelObject(ATWGame.mdlWorld);
            World.Texture = ATWGame.texWorld;
            World.Normal = ATWGame.texWorldNormal;
            World.Effect = ATWGame.fxWorld;
            World.Scale = .25f;
            World.RotationY = MathHelper.ToRadians(180);
            World.RotationZ = MathHelper.ToRadians(180);

            // Ocean plane. DrawOcean renders it first into the render target, with the normal and
            // refraction textures set here.
            Ocean = new ModelObject(ATWGame.mdlWater);
            Ocean.Normal = ATWGame.texOceanNormal;
            Ocean.Refract = ATWGame.texOceanRefract;
            Ocean.Effect = ATWGame.fxWater;
            Ocean.RotationX = MathHelper.ToRadians(180);
            Ocean.RotationZ = MathHelper.ToRadians(0);
            Ocean.Scale = .2f;
            Ocean.Position = Vector3.Zero;


            // Selector starts at X = Y = 0, 16 units toward the camera from the map plane. Its
            // Position is moved directly by input in Update and is passed by ref to
            // LocationHandler.ButtonClick, which can therefore change it.
            Selector = new ModelObject(ATWGame.mdlSelector);
            Selector.Effect = ATWGame.fxDiffuse;
            Selector.Position = new Vector3(0, 0, -16);
            Selector.PositionModifier = new Vector3(-0.9f, 0, 0);
            Selector.Scale = .4f;
            Selector.RotationY = MathHelper.ToRadians(90);
            Selector.RotationX = MathHelper.ToRadians(-15);

            // Cylinder mesh that DrawSelectionAnimation draws at each active selection animation's
            // position.
            Cylinder = new ModelObject(ATWGame.mdlCylinder);
            Cylinder.Effect = ATWGame.fxSelection;
            Cylinder.Scale = 0.50f;
            Cylinder.RotationY = MathHelper.ToRadians(45);



            // The four quarter models share one position and scale and differ only in Z rotation
            // (-45, 45, 135 and -135 degrees), which gives each its own quarter of the wheel. The
            // shared X rotation of 270 degrees tilts all four the same way.
            PieN = new ModelObject(ATWGame.mdlPieYH);
            PieN.Scale = .06f;
            PieN.Position = PieWheelPosition;
            PieN.RotationZ = MathHelper.ToRadians(-45);
            PieN.RotationX = MathHelper.ToRadians(270);

            PieE = new ModelObject(ATWGame.mdlPieBI);
            PieE.Scale = .06f;
            PieE.Position = PieWheelPosition;
            PieE.RotationZ = MathHelper.ToRadians(45);
            PieE.RotationX = MathHelper.ToRadians(270);

            PieW = new ModelObject(ATWGame.mdlPieXI);
            PieW.Scale = .06f;
            PieW.Position = PieWheelPosition;
            PieW.RotationZ = MathHelper.ToRadians(-135);
            PieW.RotationX = MathHelper.ToRadians(270);

            PieS = new ModelObject(ATWGame.mdlPieAE);
            PieS.Scale = .06f;
            PieS.Position = PieWheelPosition;
            PieS.RotationZ = MathHelper.ToRadians(135);
            PieS.RotationX = MathHelper.ToRadians(270);




            // Only these four models get LoadEffects; the pie models are drawn through their own
            // BasicEffects in DrawPie.
            Ocean.LoadEffects();
            World.LoadEffects();
            Selector.LoadEffects();
            Cylinder.LoadEffects();

            rectTop = new Rectangle(0, 0, ATWGame.SCREENWIDTH, 128);
            rectBottom = new Rectangle(0, ATWGame.SCREENHEIGHT - 128, ATWGame.SCREENWIDTH, 128);

            // Orthographic height is 36 × viewport height / 1280: 720 gives 20.25, 800 gives 22.5
            // and 960 gives 27, and OrthogDenom is a third of each. Any other height leaves both
            // fields at zero.
            if (ATWGame.graphics.GraphicsDevice.Viewport.Height == 720)
            {
                OrthogHeight = 20.25f;
                OrthogDenom = 6.75f;
            }

            if (ATWGame.graphics.GraphicsDevice.Viewport.Height == 800)
            {
                OrthogHeight = 22.5f;
                OrthogDenom = 7.5f;
            }

            if (ATWGame.graphics.GraphicsDevice.Viewport.Height == 960)
            {
                OrthogHeight = 27f;
                OrthogDenom = 9f;
            }


            // The main camera looks straight along +Z at the map plane from 23 units away, offset
            // 1 unit in Y. With up set to Vector3.Down, world +Y maps to screen down and +X to
            // screen right.
            cameraPosition = new Vector3(0, 1, -23);
            cameraTarget = new Vector3(0, 1, 0);

            cameraUp = Vector3.Down;
            // Built here, before ReturnGPSRectangle below, because that method projects the map
            // corners through ProjectionMain and ViewMain.
            Matrix.CreateOrthographic(36, OrthogHeight, 1, 1000, out ProjectionMain);

            Matrix.CreateLookAt(ref cameraPosition, ref cameraTarget, ref cameraUp, out ViewMain);

            // Perspective camera with a 45-degree field of view and a fixed 1.5 aspect ratio, used
            // for the pie wheel and for placing the location labels around it.
            cameraPositionBackup = new Vector3(0, 14, -16);
            cameraTargetBackup = Vector3.Zero;
            cameraUpBackup = Vector3.Down;
            Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1.5f, 1, 10000, out ProjectionBackup);
            Matrix.CreateLookAt(ref cameraPositionBackup, ref cameraTargetBackup, ref cameraUpBackup, out ViewBackup);
            cameraZoomPosition = new Vector3();
            cameraZoomTarget = new Vector3();
            cameraCurrentPosition = new Vector3();
            cameraCurrentTarget = new Vector3();
            // The four animation slots must exist before the LocationHandlers below take them.
            ATWGameplay.selectionAnimation[0] = new SelectionAnimation();
            ATWGameplay.selectionAnimation[1] = new SelectionAnimation();
            ATWGameplay.selectionAnimation[2] = new SelectionAnimation();
            ATWGameplay.selectionAnimation[3] = new SelectionAnimation();
            // Worked case for a 1280×720 viewport: the corners project to about (71,4) and
            // (1208,644). That gives a rectangle 1137 wide and 640 tall, with a centre of
            // (639,324).
            MapRectangle = ReturnGPSRectangle();
            MapHalfWidth = MapRectangle.Width / 2;
            MapHalfHeight = MapRectangle.Height / 2;
            MapCenter = new Vector2(MapRectangle.X + (MapRectangle.Width / 2), MapRectangle.Y + (MapRectangle.Height / 2));


            // The location list must exist before LoadData appends to it. LoadData must finish
            // before QuestionManager.Initialize and the ReturnLocation calls draw from the list.
            QuestionManager.LocationList = new List<LocationObject>();

            LoadData();

            QuestionManager.Initialize();


            // Handler order matches the selectionAnimation slots: N 0, E 1, W 2, S 3.
            // DrawSelectionPointer uses the same indices to choose its sprite cell.
            LocN = new LocationHandler(PieN, selectionAnimation[0]);
            LocE = new LocationHandler(PieE, selectionAnimation[1]);
            LocW = new LocationHandler(PieW, selectionAnimation[2]);
            LocS = new LocationHandler(PieS, selectionAnimation[3]);


            // North gets a hard location.
            LocN.Difficulty = Difficulty.Hard;
            LocN.LocationObject = QuestionManager.ReturnLocation(LocN.Difficulty);


            // Label text is "City, Country", and its origin is half its measured size, which
            // centres it on a point offset -2.8 in Y from the wheel. That point is projected once
            // through the backup camera, and LocHomePosition keeps a copy of it.
            LocN.LocString = LocN.LocationObject.City + ", " + LocN.LocationObject.Country;
            LocN.LocStringOrigin = ATWGame.spriteFontSmall.MeasureString(LocN.LocString) / 2;
            LocN.LocPosition = ReturnProjection(PieN.Position - new Vector3(0, 2.8f, 0), ProjectionBackup, ViewBackup, Matrix.Identity);
            LocN.LocHomePosition = LocN.LocPosition;
            LocN.Message = new Message();


            // West and east both get intermediate locations.
            LocW.Difficulty = Difficulty.Intermediate;
            LocW.LocationObject = QuestionManager.ReturnLocation(LocW.Difficulty);

            LocW.LocString = LocW.LocationObject.City + ", " + LocW.LocationObject.Country;
            // The west label's origin is its full width and half its height, so the text ends at
            // its projected point left of the wheel.
            LocW.LocStringOrigin = new Vector2(ATWGame.spriteFontSmall.MeasureString(LocW.LocString).X, ATWGame.spriteFontSmall.MeasureString(LocW.LocString).Y / 2);
            LocW.LocPosition = ReturnProjection(PieW.Position + new Vector3(-2.3f, -.2f, 0), ProjectionBackup, ViewBackup, Matrix.Identity);
            LocW.LocHomePosition = LocW.LocPosition;
            LocW.Message = new Message();


            LocE.Difficulty = Difficulty.Intermediate;

            LocE.LocationObject = QuestionManager.ReturnLocation(LocE.Difficulty);


            LocE.LocString = LocE.LocationObject.City + ", " + LocE.LocationObject.Country;
            // The east label's origin is (0, half height), so the text starts at its projected
            // point right of the wheel.
            LocE.LocStringOrigin = new Vector2(0, ATWGame.spriteFontSmall.MeasureString(LocE.LocString).Y / 2);
            LocE.LocPosition = ReturnProjection(PieE.Position + new Vector3(2.3f, -.2f, 0), ProjectionBackup, ViewBackup, Matrix.Identity);
            LocE.LocHomePosition = LocE.LocPosition;
            LocE.Message = new Message();


            // South gets an easy location, with its label centred on a point offset +2.4 in Y from
            // the wheel.
            LocS.Difficulty = Difficulty.Easy;
            LocS.LocationObject = QuestionManager.ReturnLocation(LocS.Difficulty);
                       
            LocS.LocString = LocS.LocationObject.City + ", " + LocS.LocationObject.Country;
            LocS.LocStringOrigin = ATWGame.spriteFontSmall.MeasureString(LocS.LocString) / 2;
            LocS.LocPosition = ReturnProjection(PieS.Position + new Vector3(0, 2.4f, 0), ProjectionBackup, ViewBackup, Matrix.Identity);
            LocS.LocHomePosition = LocS.LocPosition;
            LocS.Message = new Message();

            // Screen point of the wheel centre through the backup camera. Update measures the
            // selector's distance from this point to fade the pie.
            PieScreenPosition = Game.GraphicsDevice.Viewport.Project(PieWheelPosition, ProjectionBackup, ViewBackup, Matrix.Identity);



            // Conversions between the 32-unit map width and its pixel width. With the 1137-pixel
            // width from the example above, they come to about 0.0281 and 35.53.
            QuestionManager.UnitsToPixels = 32f / MapRectangle.Width;
            QuestionManager.PixelsToUnits = MapRectangle.Width / 32f;

            // Called last, after the handlers hold their locations and the conversion factors are
            // set.
            RoundManager.StartNewRound();


        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        protected override void LoadContent()
        {

        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Nothing here updates outside the three in-game states. InGameMenu and InGamePaused
            // still animate the scene but stop before the input section further down.
            if (ATWGame.State != GameState.InGame && ATWGame.State != GameState.InGameMenu && ATWGame.State != GameState.InGamePaused)
            {
                return;
            }


            // The round timer advances only while actually playing.
            if (ATWGame.State == GameState.InGame)
            {
                //update the timer's rotation gfx
                RoundManager.UpdateTime(gameTime);


            }
            // If the system guide is showing while playing or in the menu, the game drops into the
            // paused state.
            if (Guide.IsVisible && ATWGame.State != GameState.InGamePaused)
            {
                ATWGame.State = GameState.InGamePaused;
            }

            // Per-frame updates for the ocean, world and selector models, done before the
            // selector's position feeds the camera below.
            Ocean.Update();
            World.Update();
            Selector.Update();

            // The zoom target follows the selector in X and Y while keeping the resting camera's
            // Z, so zooming slides the view over the selector rather than moving closer.
            cameraZoomPosition.X = Selector.Position.X;
            cameraZoomPosition.Y = Selector.Position.Y;
            cameraZoomPosition.Z = cameraPosition.Z;
            cameraZoomTarget = Selector.Position;

            // Linear blend by the right trigger t in 0..1: t = 0 is the resting camera and t = 1
            // is centred on the selector. padState here is still the value read near the end of
            // the previous Update.
            cameraCurrentPosition = cameraPosition * (1 - padState.Triggers.Right) + cameraZoomPosition * padState.Triggers.Right;
            cameraCurrentTarget = cameraTarget * (1 - padState.Triggers.Right) + cameraZoomTarget * padState.Triggers.Right;


            // The view also narrows with the trigger. At t = 0.5 with a 720-line viewport, the
            // width is 36 − 6 = 30 and the height 20.25 − 3.375 = 16.875; at t = 1 both are two
            // thirds of their resting size.
            Matrix.CreateOrthographic(36 - (12 * padState.Triggers.Right), OrthogHeight - (OrthogDenom * padState.Triggers.Right), 1, 1000, out ProjectionMain);
            Matrix.CreateLookAt(ref cameraCurrentPosition, ref cameraCurrentTarget, ref cameraUp, out ViewMain);


            if (ATWGame.State == GameState.InGame)
            {
                // While playing, the light slides 2 units per second toward -X and jumps from -40
                // back to +40, so it sweeps across the map repeatedly.
                LightPosition.X -= 2f * gameTime.ElapsedGameTime.Milliseconds * .001f;

                if (LightPosition.X < -40)
                {
                    LightPosition.X = 40;
                }
            }

            // 20 × ms × 0.01 is 0.2 degrees per millisecond, so a 16 ms frame adds 3.2. On passing
            // 360 the angle resets to 0, dropping any overshoot.
            LightPeriod += (20f * gameTime.ElapsedGameTime.Milliseconds * .01f);



            if (LightPeriod > 360)
            {
                LightPeriod = 0;
            }

            // Accumulated seconds, never wrapped, fed to the ocean shader as Time.
            OceanTimeOffset += gameTime.ElapsedGameTime.Milliseconds * .001f;

            // Only active animations are stepped; DrawSelectionAnimation checks the same Active
            // flag.
            for (int i = 0; i < 4; i++)
            {
                if (ATWGameplay.selectionAnimation[i].Active)
                    ATWGameplay.selectionAnimation[i].Update(gameTime);
            }


            #region Debugging-Auto-Select-Every-.8-Seconds

            // When ATWGame.Debugging is set, all four handlers are clicked at once every 0.8
            // seconds with the selector's current position. This path skips the Engaged checks the
            // keyboard path applies.
            if (ATWGame.Debugging)
            {
                debugTime += gameTime.ElapsedGameTime.Milliseconds * .001f;
                if (debugTime >= .8f)
                {

                    debugTime = 0;
                    //send in model's position as it is moving and when good answer is given
                    // return that position as the one where the zoom action takes place

                    LocN.ButtonClick(ref Selector.Position, LocN.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
                    LocW.ButtonClick(ref Selector.Position, LocW.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
                    LocE.ButtonClick(ref Selector.Position, LocE.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
                    LocS.ButtonClick(ref Selector.Position, LocS.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));

                }
            }
            #endregion

            #region North Pie Segment

            // Each pie segment moves only while not Frozen, at 20 units per second: toward Z =
            // 4.25 while Engaging and back toward 4.00 otherwise. Reaching 4.25 freezes it as
            // Engaged; reaching 4.00 freezes it as not Engaged. The east, west and south regions
            // below repeat this for their own handlers.
            if (!LocN.Frozen)
            {

                if (LocN.Engaging)
                {


                    LocN.ModelObject.Position.Z += 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;


                }
                else
                {

                    LocN.ModelObject.Position.Z -= 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;
                }

                // From 4.00 at 20 units per second, the 0.25 travel takes 12.5 ms. At 16 ms a
                // frame, one step of 0.32 overshoots and is clamped to 4.25.
                if (LocN.ModelObject.Position.Z >= 4.25f)
                {
                    LocN.Frozen = true;
                    LocN.Engaging = false;
                    LocN.Engaged = true;
                    LocN.ModelObject.Position.Z = 4.25f;
                }

                // Checked after the upper bound, so a segment just clamped to 4.25 cannot also
                // trip this test in the same frame.
                if (LocN.ModelObject.Position.Z <= 4.00f)
                {
                    LocN.Frozen = true;
                    LocN.Engaged = false;
                    LocN.ModelObject.Position.Z = 4.00f;
                }
            }
            #endregion

            #region East Pie Segment

            // Same movement and freezing rule as the north segment, applied to the east handler's
            // model.
            if (!LocE.Frozen)
            {

                if (LocE.Engaging)
                {


                    LocE.ModelObject.Position.Z += 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;


                }
                else
                {

                    LocE.ModelObject.Position.Z -= 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;
                }

                if (LocE.ModelObject.Position.Z >= 4.25f)
                {
                    LocE.Frozen = true;
                    LocE.Engaging = false;
                    LocE.Engaged = true;
                    LocE.ModelObject.Position.Z = 4.25f;
                }

                if (LocE.ModelObject.Position.Z <= 4.00f)
                {
                    LocE.Frozen = true;
                    LocE.Engaged = false;
                    LocE.ModelObject.Position.Z = 4.00f;
                }
            }
            #endregion

            #region West Pie Segment

            if (!LocW.Frozen)
            {

                if (LocW.Engaging)
                {


                    LocW.ModelObject.Position.Z += 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;


                }
                else
                {

                    LocW.ModelObject.Position.Z -= 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;
                }

                if (LocW.ModelObject.Position.Z >= 4.25f)
                {
                    LocW.Frozen = true;
                    LocW.Engaging = false;
                    LocW.Engaged = true;
                    LocW.ModelObject.Position.Z = 4.25f;
                }

                if (LocW.ModelObject.Position.Z <= 4.00f)
                {
                    LocW.Frozen = true;
                    LocW.Engaged = false;
                    LocW.ModelObject.Position.Z = 4.00f;
                }
            }
            #endregion

            #region South Pie Segment

            if (!LocS.Frozen)
            {

                if (LocS.Engaging)
                {


                    LocS.ModelObject.Position.Z += 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;


                }
                else
                {

                    LocS.ModelObject.Position.Z -= 20 * gameTime.ElapsedGameTime.Milliseconds * .001f;
                }

                if (LocS.ModelObject.Position.Z >= 4.25f)
                {
                    LocS.Frozen = true;
                    LocS.Engaging = false;
                    LocS.Engaged = true;
                    LocS.ModelObject.Position.Z = 4.25f;
                }

                if (LocS.ModelObject.Position.Z <= 4.00f)
                {
                    LocS.Frozen = true;
                    LocS.Engaged = false;
                    LocS.ModelObject.Position.Z = 4.00f;
                }
            }
            #endregion


            // A handler's message is shown only while its selection animation runs; once the
            // animation stops, the message is switched off. The same check follows for east, west
            // and south.
            if (LocN.Message.Active && !LocN.SelectionAnimation.Active)
            {
                LocN.Message.Active = false;
            }

            if (LocE.Message.Active && !LocE.SelectionAnimation.Active)
            {
                LocE.Message.Active = false;
            }

            if (LocW.Message.Active && !LocW.SelectionAnimation.Active)
            {
                LocW.Message.Active = false;
            }

            if (LocS.Message.Active && !LocS.SelectionAnimation.Active)
            {
                LocS.Message.Active = false;
            }



            // Selector and pie are projected with different cameras, so the distance below
            // compares screen positions: the selector through the zoomed main camera, the wheel
            // through the fixed backup one.
            SelectorScreenPosition = Game.GraphicsDevice.Viewport.Project(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity);

            //fade the pie wheel when the selector comes near it
            float pieDistance = Vector3.Distance(PieScreenPosition, SelectorScreenPosition);
            // Within 128 pixels the alpha falls linearly with distance and is floored at 0.3: 64
            // pixels gives 0.5, and 20 pixels gives 0.16, which becomes 0.3. The distance also
            // includes the small difference between the two projected depth values.
            if (pieDistance < 128)
            {
                PieAlpha = pieDistance / 128;
                if (PieAlpha < .3f)
                {
                    PieAlpha = .3f;
                }
            }
            else
            {
                PieAlpha = 1;
            }


            #region Reposition Selector (periodically) based upon boundaries

            // The selector wraps: leaving past the west edge puts it on the east edge and the
            // reverse, and likewise between north and south. This runs before input moves it, so
            // for one frame after moving it can sit just outside the map.
            if (Selector.Position.X < MapNW.X)
            {
                Selector.Position.X = MapNE.X;
            }
            if (Selector.Position.X > MapNE.X)
            {
                Selector.Position.X = MapNW.X;
            }

            if (Selector.Position.Y < MapNW.Y)
            {
                Selector.Position.Y = MapSW.Y;
            }

            if (Selector.Position.Y > MapSW.Y)
            {
                Selector.Position.Y = MapNW.Y;
            }


            #endregion


            /////////
            //Adding this here because I don't want to invoke the keyboard or gamepad states
            //if the game is not actually on the gameplay screen
            if (ATWGame.State != GameState.InGame)
            {
                return;
            }






            // With the keyboard disabled, keyState is never refreshed and keeps whatever it held
            // last, which for a fresh component is a state with no keys down.
            if (ATWGame.KeyboardEnabled)
            {
                keyState = Keyboard.GetState();
            }
            // Read every InGame frame. Besides the code below, this value drives the zoom and
            // camera blend at the top of the next Update.
            padState = GamePad.GetState(ATWGame.playerIndex);

            // Arrow keys move the selector 5 units per second; Up lowers Y because north is
            // negative Y.
            if (keyState.IsKeyDown(Keys.Left))
            {
                Selector.Position.X -= 5 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
            }

            if (keyState.IsKeyDown(Keys.Up))
            {
                Selector.Position.Y -= 5 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
            }
            if (keyState.IsKeyDown(Keys.Right))
            {
                Selector.Position.X += 5 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
            }
            if (keyState.IsKeyDown(Keys.Down))
            {
                Selector.Position.Y += 5 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
            }


            // Keyboard answers: W for north, S for east, A for west, Z for south. Each fires on
            // the key's down edge and only while that segment is not already Engaged. The
            // selector's projection through the main camera is passed along as the screen point.
            if (keyState.IsKeyDown(Keys.W) && !oldKeyState.IsKeyDown(Keys.W) && !LocN.Engaged)
            {
                LocN.ButtonClick(ref Selector.Position, LocN.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }
            if (keyState.IsKeyDown(Keys.S) && !oldKeyState.IsKeyDown(Keys.S) && !LocE.Engaged)
            {
                LocE.ButtonClick(ref Selector.Position, LocE.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }
            if (keyState.IsKeyDown(Keys.A) && !oldKeyState.IsKeyDown(Keys.A) && !LocW.Engaged)
            {
                LocW.ButtonClick(ref Selector.Position, LocW.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }
            if (keyState.IsKeyDown(Keys.Z) && !oldKeyState.IsKeyDown(Keys.Z) && !LocS.Engaged)
            {
                LocS.ButtonClick(ref Selector.Position, LocS.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }


            // Start or Escape pauses on its down edge. The current states are handed to IngameMenu
            // as its previous states, so the same press is not read there as a new one.
            if ((padState.IsButtonDown(Buttons.Start) && !oldPadState.IsButtonDown(Buttons.Start)) || (keyState.IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape)))
            {
                IngameMenu.IngameMenuType = IngameMenuType.Paused;
                ATWGame.State = GameState.InGamePaused;

                IngameMenu.oldPadState = padState;
                IngameMenu.oldKeyState = keyState;
            }

            // On any platform other than PC, a disconnected controller also pauses, with the same
            // hand-over of input states.
            if (!padState.IsConnected && !ATWGame.IsOnPC)
            {
                IngameMenu.IngameMenuType = IngameMenuType.Paused;
                ATWGame.State = GameState.InGamePaused;

                IngameMenu.oldPadState = padState;
                IngameMenu.oldKeyState = keyState;
            }

            // At full tilt the left stick moves 0.005 units per millisecond, which is 5 per
            // second. Stick Y is subtracted because stick up is positive while north is negative
            // Y.
            if (padState.ThumbSticks.Left.X != 0)
            {
                Selector.Position.X += padState.ThumbSticks.Left.X * gameTime.ElapsedGameTime.Milliseconds * 0.005f;
            }
            if (padState.ThumbSticks.Left.Y != 0)
            {
                Selector.Position.Y -= padState.ThumbSticks.Left.Y * gameTime.ElapsedGameTime.Milliseconds * 0.005f;
            }

            // The left trigger adds up to 0.008 units per millisecond more, so full stick with a
            // full trigger gives 13 units per second.
            Selector.Position.X += padState.ThumbSticks.Left.X * gameTime.ElapsedGameTime.Milliseconds * 0.008f * padState.Triggers.Left;
            Selector.Position.Y -= padState.ThumbSticks.Left.Y * gameTime.ElapsedGameTime.Milliseconds * 0.008f * padState.Triggers.Left;

            // Gamepad answers: Y for north, X for west, B for east, A for south, each on the
            // button's down edge. Unlike the keyboard answers, these do not check Engaged.
            if (padState.IsButtonDown(Buttons.Y) && !oldPadState.IsButtonDown(Buttons.Y))
            {
                LocN.ButtonClick(ref Selector.Position, LocN.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }
            if (padState.IsButtonDown(Buttons.X) && !oldPadState.IsButtonDown(Buttons.X))
            {
                LocW.ButtonClick(ref Selector.Position, LocW.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }
            if (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B))
            {
                LocE.ButtonClick(ref Selector.Position, LocE.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }
            if (padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A))
            {
                LocS.ButtonClick(ref Selector.Position, LocS.LocationObject.Position3D, ReturnProjection(Selector.Position, ProjectionMain, ViewMain, Matrix.Identity));
            }

            // Saved last, so every edge test above compares against the previous InGame frame.
            oldKeyState = keyState;
            oldPadState = padState;

        }

        /// <summary>
        /// This method will store all of the drawing functions and stuff
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Same state gate as Update.
            if (ATWGame.State != GameState.InGame && ATWGame.State != GameState.InGameMenu && ATWGame.State != GameState.InGamePaused)
            {
                return;
            }


            #region Debug Time
            // Counts frames; each time at least a second of elapsed time has gathered, the count
            // is stored in dbFPS and both counters restart, dropping any milliseconds past 1000.
            dbFrames++;                                                     //frames + 1
            dbMilliseconds += gameTime.ElapsedGameTime.Milliseconds;      //get elapsed time, index back to rendering system...
            if (dbMilliseconds >= 1000)
            {
                dbFPS = dbFrames;
                dbFrames = 0;
                dbMilliseconds = 0;
            }
            #endregion

            
            // DrawOcean comes first because it switches render targets and then paints the blurred
            // ocean onto the back buffer with blending off. Everything after it is layered on top.
            DrawOcean();
            DrawWorld();

            for (int i = 0; i < 4; i++)
            {
                #region Drawing Number-less Pointer and some kind of selection animation

                // Cylinders and pointers are drawn only for active animations, and any animation
                // whose pointer Y is exactly -11 is skipped.
                if (selectionAnimation[i].Active && selectionAnimation[i].PointerPosition3D.Y != -11)
                {
                    DrawSelectionAnimation(i);
                    DrawSelectionPointer(i);
                }

                #endregion
            }
            #region Draw Selector, Draw HUD, and Draw Messages
            // The order sets the layering: the 3D selector and pie first, then the 2D timer,
            // labels and messages as sprites on top.
            DrawSelector();

            DrawPie();

            DrawTimer();
            DrawLocationText();
            DrawMessages();

            #endregion


            ATWGame.spriteBatch.Begin();

            ATWGame.spriteBatch.End();
        }

        #region Drawing Methods

        /// <summary>
        /// This method draws the timer, which is composed of two rotating timers
        /// </summary>
        public void DrawTimer()
        {

            // The score effect gets both ring textures and the rings' screen centre, and then
            // draws twice. With Timer false it draws the green ring at the score angle; with Timer
            // true, the red ring at the timer angle. The frame sprite is drawn last with ordinary
            // blending.
            ATWGame.fxScore.Parameters["ScoreTex"].SetValue(ATWGame.texTimerGreen);
            ATWGame.fxScore.Parameters["TimerTex"].SetValue(ATWGame.texTimerRed);
            ATWGame.fxScore.Parameters["Origin"].SetValue(TimerProgPosition);
            ATWGame.fxScore.Parameters["Timer"].SetValue(false);


            // Immediate sort mode makes SpriteBatch render each sprite at its Draw call, so the
            // effect pass begun after Begin applies its shader to that sprite. Blending is off for
            // both ring passes.
            ATWGame.spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            ATWGame.fxScore.CurrentTechnique = ATWGame.fxScore.Techniques["Score"];

            ATWGame.fxScore.Begin();
            ATWGame.fxScore.CurrentTechnique.Passes[0].Begin();

            // Green ring rotated by RoundManager.gfxScoreRotation around its (128,128) centre.
            ATWGame.spriteBatch.Draw(ATWGame.texTimerGreen, TimerProgPosition, null, Color.White, RoundManager.gfxScoreRotation, TimerProgOrigin, 1f, SpriteEffects.None, 1.0f);

            ATWGame.spriteBatch.End();

            ATWGame.fxScore.CurrentTechnique.Passes[0].End();
            ATWGame.fxScore.End();

            // The second pass flips the Timer flag before drawing the red ring.
            ATWGame.fxScore.Parameters["Timer"].SetValue(true);
            ATWGame.spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            ATWGame.fxScore.CurrentTechnique = ATWGame.fxScore.Techniques["Score"];

            ATWGame.fxScore.Begin();
            ATWGame.fxScore.CurrentTechnique.Passes[0].Begin();

            // Red ring rotated by RoundManager.gfxTimerRotation around the same centre.
            ATWGame.spriteBatch.Draw(ATWGame.texTimerRed, TimerProgPosition, null, Color.White, RoundManager.gfxTimerRotation, TimerProgOrigin, 1f, SpriteEffects.None, 1.0f);



            ATWGame.spriteBatch.End();

            ATWGame.fxScore.CurrentTechnique.Passes[0].End();
            ATWGame.fxScore.End();


            // Default Begin for the frame texture, drawn at the title-safe corner around its
            // (256,256) origin.
            ATWGame.spriteBatch.Begin();

            ATWGame.spriteBatch.Draw(ATWGame.texTimer, TimerPosition, null, Color.White, 0, TimerOrigin, 1.0f, SpriteEffects.None, 1.0f);

            ATWGame.spriteBatch.End();

        }


        /// <summary>
        /// This method draws all the messages in the game, such as the correct/incorrect (10/2) message
        /// </summary>
        public void DrawMessages()
        {
            #region Drawing Messages
            ATWGame.spriteBatch.Begin();
            // Two passes: at i = 2 every active message is drawn black, shifted 2 pixels right and
            // down; at i = 0 it is drawn white at its own position, leaving a drop shadow. The
            // loop ends when i reaches -2.
            for (int i = 2; i > -1; i -= 2)
            {
                LocationOffset.X = i;
                LocationOffset.Y = i;

                if (i == 2)
                {
                    LocationColor = Color.Black;
                }
                else
                {
                    LocationColor = Color.White;
                }
                // Only active messages are drawn, each with its own position, origin and scale.
                if (LocN.Message.Active)
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocN.Message.Text, LocN.Message.Position + LocationOffset, LocationColor, 0, LocN.Message.Origin, LocN.Message.Scale, SpriteEffects.None, 0f);
                }
                if (LocE.Message.Active)
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocE.Message.Text, LocE.Message.Position + LocationOffset, LocationColor, 0, LocE.Message.Origin, LocE.Message.Scale, SpriteEffects.None, 0f);
                }
                if (LocW.Message.Active)
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocW.Message.Text, LocW.Message.Position + LocationOffset, LocationColor, 0, LocW.Message.Origin, LocW.Message.Scale, SpriteEffects.None, 0f);
                }
                if (LocS.Message.Active)
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocS.Message.Text, LocS.Message.Position + LocationOffset, LocationColor, 0, LocS.Message.Origin, LocS.Message.Scale, SpriteEffects.None, 0f);
                }
            }
            ATWGame.spriteBatch.End();
            #endregion
        }

        /// <summary>
        /// This method draws the location strings (i.e. "Los Angeles, United States") for the various thingamajigs
        /// </summary>
        public void DrawLocationText()
        {
            #region Drawing Location Strings
            ATWGame.spriteBatch.Begin();
            // Same shadow passes as DrawMessages, but all four labels are always drawn, at scale 1
            // around the origins set in the constructor.
            for (int i = 2; i > -1; i -= 2)
            {
                LocationOffset.X = i;
                LocationOffset.Y = i;

                if (i == 2)
                {
                    LocationColor = Color.Black;
                }
                else
                {
                    LocationColor = Color.White;
                }

                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocN.LocString, LocN.LocPosition + LocationOffset, LocationColor, 0, LocN.LocStringOrigin, 1.0f, SpriteEffects.None, 0f);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocE.LocString, LocE.LocPosition + LocationOffset, LocationColor, 0, LocE.LocStringOrigin, 1.0f, SpriteEffects.None, 0f);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocW.LocString, LocW.LocPosition + LocationOffset, LocationColor, 0, LocW.LocStringOrigin, 1.0f, SpriteEffects.None, 0f);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, LocS.LocString, LocS.LocPosition + LocationOffset, LocationColor, 0, LocS.LocStringOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            ATWGame.spriteBatch.End();
            #endregion
        }

        /// <summary>
        /// This method draws the pie thing with images on them
        /// </summary>
        public void DrawPie()
        {

            // Each mesh's effects are cast to BasicEffect, so every effect in these four models
            // must be one. All four models get the same two lights and the shared PieAlpha, and
            // they are drawn with the backup camera so the right-trigger zoom does not touch the
            // wheel.
            foreach (ModelMesh mesh in PieN.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = true;
                    effect.PreferPerPixelLighting = true;

                    effect.DirectionalLight0.DiffuseColor = PieLightColor0;
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.Direction = PieLightDir0;



                    effect.DirectionalLight1.Enabled = true;
                    effect.DirectionalLight1.DiffuseColor = PieLightColor1;
                    effect.DirectionalLight1.Direction = PieLightDir1;

                    effect.Alpha = PieAlpha;

                    // Bone transform, then scale, X rotation, Z rotation and translation. Applying
                    // each model's own Z rotation after the shared X rotation is what separates
                    // the four quarters around the wheel centre.
                    effect.World = PieN.Transforms[mesh.ParentBone.Index] * Matrix.CreateScale(PieN.Scale) * Matrix.CreateRotationX(PieN.RotationX) * Matrix.CreateRotationZ(PieN.RotationZ) * Matrix.CreateTranslation(PieN.Position);
                    effect.View = ViewBackup;
                    effect.Projection = ProjectionBackup;
                }
                mesh.Draw();
            }
            foreach (ModelMesh mesh in PieE.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = true;
                    effect.PreferPerPixelLighting = true;

                    effect.DirectionalLight0.DiffuseColor = PieLightColor0;
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.Direction = PieLightDir0;

                    effect.DirectionalLight1.Enabled = true;
                    effect.DirectionalLight1.DiffuseColor = PieLightColor1;
                    effect.DirectionalLight1.Direction = PieLightDir1;

                    effect.Alpha = PieAlpha;

                    effect.World = PieE.Transforms[mesh.ParentBone.Index] * Matrix.CreateScale(PieE.Scale) * Matrix.CreateRotationX(PieE.RotationX) * Matrix.CreateRotationZ(PieE.RotationZ) * Matrix.CreateTranslation(PieE.Position);
                    effect.View = ViewBackup;
                    effect.Projection = ProjectionBackup;
                }
                mesh.Draw();
            }
            foreach (ModelMesh mesh in PieW.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = true;
                    effect.PreferPerPixelLighting = true;

                    effect.DirectionalLight0.DiffuseColor = PieLightColor0;
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.Direction = PieLightDir0;

                    effect.DirectionalLight1.Enabled = true;
                    effect.DirectionalLight1.DiffuseColor = PieLightColor1;
                    effect.DirectionalLight1.Direction = PieLightDir1;

                    effect.Alpha = PieAlpha;

                    effect.World = PieW.Transforms[mesh.ParentBone.Index] * Matrix.CreateScale(PieW.Scale) * Matrix.CreateRotationX(PieW.RotationX) * Matrix.CreateRotationZ(PieW.RotationZ) * Matrix.CreateTranslation(PieW.Position);
                    effect.View = ViewBackup;
                    effect.Projection = ProjectionBackup;
                }
                mesh.Draw();
            }
            foreach (ModelMesh mesh in PieS.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = true;
                    effect.PreferPerPixelLighting = true;

                    effect.DirectionalLight0.DiffuseColor = PieLightColor0;
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.Direction = PieLightDir0;

                    effect.DirectionalLight1.Enabled = true;
                    effect.DirectionalLight1.DiffuseColor = PieLightColor1;
                    effect.DirectionalLight1.Direction = PieLightDir1;

                    effect.Alpha = PieAlpha;

                    effect.World = PieS.Transforms[mesh.ParentBone.Index] * Matrix.CreateScale(PieS.Scale) * Matrix.CreateRotationX(PieS.RotationX) * Matrix.CreateRotationZ(PieS.RotationZ) * Matrix.CreateTranslation(PieS.Position);
                    effect.View = ViewBackup;
                    effect.Projection = ProjectionBackup;
                }
                mesh.Draw();
            }
        }

        //general renderer for the model that is actually being animated
        public void DrawSelectionAnimation(int index)
        {

            //Draw "main" Model
            foreach (ModelMesh mesh in Cylinder.Model.Meshes)
            {
                // Every part of every mesh gets the same values. The world matrix is scale 0.75, a
                // 180-degree turn about Y and the animation's position, and Origin, Size and
                // InnerSize come from the same animation slot.
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    Cylinder.WorldMatrix = Matrix.CreateScale(0.75f) * Matrix.CreateRotationY(MathHelper.ToRadians(180)) * Matrix.CreateTranslation(ATWGameplay.selectionAnimation[index].Position);

                    Cylinder.Effect.Parameters["WorldViewProjection"].SetValue(Cylinder.WorldMatrix * ViewMain * ProjectionMain);
                    Cylinder.Effect.Parameters["World"].SetValue(Cylinder.WorldMatrix);
                    Cylinder.Effect.Parameters["Origin"].SetValue(ATWGameplay.selectionAnimation[index].Position);
                    Cylinder.Effect.Parameters["Size"].SetValue(ATWGameplay.selectionAnimation[index].Size);
                    Cylinder.Effect.Parameters["InnerSize"].SetValue(ATWGameplay.selectionAnimation[index].InnerSize);

                }
                mesh.Draw();
            }

            // Near the west edge (X below -13), a second copy is drawn with an extra translation
            // of Cylinder.Position moved 32 units along +X, the full map width, so the ring also
            // appears at the opposite edge. The next block does the same toward -X for X above 13.
            if (ATWGameplay.selectionAnimation[index].Position.X < -13)
            {
                foreach (ModelMesh mesh in Cylinder.Model.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        Cylinder.Effect.Parameters["WorldViewProjection"].SetValue(Cylinder.WorldMatrix * Matrix.CreateTranslation(new Vector3(Cylinder.Position.X + 32, Cylinder.Position.Y, Cylinder.Position.Z)) * ViewMain * ProjectionMain);
                        Cylinder.Effect.Parameters["World"].SetValue(Cylinder.WorldMatrix);
                        Cylinder.Effect.Parameters["Origin"].SetValue(ATWGameplay.selectionAnimation[index].Position);
                        Cylinder.Effect.Parameters["Size"].SetValue(ATWGameplay.selectionAnimation[index].Size);
                        Cylinder.Effect.Parameters["InnerSize"].SetValue(ATWGameplay.selectionAnimation[index].InnerSize);
                    }
                    mesh.Draw();
                }

            }
            if (ATWGameplay.selectionAnimation[index].Position.X > 13)
            {
                foreach (ModelMesh mesh in Cylinder.Model.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        Cylinder.Effect.Parameters["WorldViewProjection"].SetValue(Cylinder.WorldMatrix * Matrix.CreateTranslation(new Vector3(Cylinder.Position.X - 32, Cylinder.Position.Y, Cylinder.Position.Z)) * ViewMain * ProjectionMain);
                        Cylinder.Effect.Parameters["World"].SetValue(Cylinder.WorldMatrix);
                        Cylinder.Effect.Parameters["Origin"].SetValue(ATWGameplay.selectionAnimation[index].Position);
                        Cylinder.Effect.Parameters["Size"].SetValue(ATWGameplay.selectionAnimation[index].Size);
                        Cylinder.Effect.Parameters["InnerSize"].SetValue(ATWGameplay.selectionAnimation[index].InnerSize);
                    }
                    mesh.Draw();
                }
            }



        }
        /// <summary>
        /// Draws one pointer sprite per call, inside its own SpriteBatch Begin and End, for the
        /// slot given by index.
        /// </summary>
        public void DrawSelectionPointer(int index)
        {
            ATWGame.spriteBatch.Begin();
            // Origin (64,128) is the bottom centre of a 128-pixel cell, so that point lands on the
            // projected position. At scale 0.5 the cell is drawn 64 pixels square.
            PointerOrigin.X = 64;
            PointerOrigin.Y = 128;

            // Picks a cell of a 2×2 grid of 128-pixel cells by slot: 0 (north) bottom-right, 1
            // (east) top-right, 2 (west) bottom-left, 3 (south) top-left. Any other index keeps
            // the last cell used.
            switch (index)
            {
                case 0: rectPointer.X = 128; rectPointer.Y = 128; break;
                case 1: rectPointer.X = 128; rectPointer.Y = 0; break;
                case 2: rectPointer.X = 0; rectPointer.Y = 128; break;
                case 3: rectPointer.X = 0; rectPointer.Y = 0; break;
                default: break;
            }


            // The animation's 3D pointer point is projected through the main camera, so pointers
            // follow the zoom.
            ATWGame.spriteBatch.Draw(ATWGame.texPointers, ReturnProjection(ATWGameplay.selectionAnimation[index].PointerPosition3D, ProjectionMain, ViewMain, Matrix.Identity), rectPointer, Color.White, 0, PointerOrigin, .50f, SpriteEffects.None, 1.0f);
            ATWGame.spriteBatch.End();
        }

        /// <summary>
        /// Draws Small Model of World
        /// </summary>
        public void DrawSelector()
        {
            #region Drawing Final World Model
            foreach (ModelMesh mesh in Selector.Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {

                    // The world matrix is rebuilt here from the bone transform, a fixed 0.035
                    // scale, a 75-degree X tilt and the current position. The effect gets that
                    // matrix combined with the main camera, plus its inverse.
                    Selector.WorldMatrix = Selector.Transforms[mesh.ParentBone.Index] * Matrix.CreateScale(0.035f) * Matrix.CreateRotationX(MathHelper.ToRadians(75)) * Matrix.CreateTranslation(Selector.Position);
                  
                        Selector.Effect.Parameters["WorldViewProjection"].SetValue(Selector.WorldMatrix * ViewMain * ProjectionMain);
                        Selector.Effect.Parameters["WorldInverse"].SetValue(Matrix.Invert(Selector.WorldMatrix));
                    
                }
                mesh.Draw();
            }


            #endregion
        }

        /// <summary>
        /// Draws Ocean
        /// </summary>
        public void DrawOcean()
        {
            #region Draw Ocean
            // The ocean is drawn into ATWGame.renderTarget, using the light position and time
            // values advanced in Update.
            ATWGame.graphics.GraphicsDevice.SetRenderTarget(0, ATWGame.renderTarget);

            foreach (ModelMesh mesh in Ocean.Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    Ocean.Effect.Parameters["World"].SetValue(Ocean.WorldMatrix);
                    Ocean.Effect.Parameters["WorldInverse"].SetValue(Matrix.Invert(Ocean.WorldMatrix));
                    Ocean.Effect.Parameters["WorldViewProjection"].SetValue(Ocean.WorldMatrix * ViewMain * ProjectionMain);
                    // CameraAngle uses the resting camera rather than the zoom-blended one, so the
                    // water's view direction does not change with the trigger.
                    Ocean.Effect.Parameters["CameraAngle"].SetValue(cameraPosition - cameraTarget);
                    Ocean.Effect.Parameters["LightPosition"].SetValue(LightPosition);
                    Ocean.Effect.Parameters["RefractFactor"].SetValue(.1f);
                    Ocean.Effect.Parameters["BackgroundTexture"].SetValue(Ocean.Refract);
                    Ocean.Effect.Parameters["ScreenWidth"].SetValue(ATWGame.SCREENWIDTH);
                    Ocean.Effect.Parameters["ScreenHeight"].SetValue(ATWGame.SCREENHEIGHT);
                    Ocean.Effect.Parameters["NormalMap"].SetValue(Ocean.Normal);
                    Ocean.Effect.Parameters["Time"].SetValue(OceanTimeOffset);
                }
                mesh.Draw();
            }

            // Restores the back buffer, then takes the render target's texture so it can be drawn
            // through the blur technique.
            ATWGame.graphics.GraphicsDevice.SetRenderTarget(0, null);

            ATWGame.texRenderTarget = ATWGame.renderTarget.GetTexture();
            // The blur gets the map's north-west and south-east corners in screen pixels under the
            // current zoom.
            ATWGame.fxBlur.Parameters["BoundaryNW"].SetValue(ReturnProjection(MapNW, ProjectionMain, ViewMain, Matrix.Identity));
            ATWGame.fxBlur.Parameters["BoundarySE"].SetValue(ReturnProjection(MapSE, ProjectionMain, ViewMain, Matrix.Identity));
            

            // Immediate mode with blending off, so the blur pass's shader applies to this
            // full-texture draw at the screen origin.
            ATWGame.spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            ATWGame.fxBlur.CurrentTechnique = ATWGame.fxBlur.Techniques["Blur"];

            ATWGame.fxBlur.Begin();
            ATWGame.fxBlur.CurrentTechnique.Passes[0].Begin();

            ATWGame.spriteBatch.Draw(ATWGame.texRenderTarget, vecScreenZero, Color.White);

            ATWGame.spriteBatch.End();

            ATWGame.fxBlur.CurrentTechnique.Passes[0].End();
            ATWGame.fxBlur.End();
            #endregion
        }

        /// <summary>
        /// Draws World Model
        /// </summary>
        public void DrawWorld()
        {
            #region Draw World
            foreach (ModelMesh mesh in World.Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // For each part, sets the world matrix, its inverse, its combination with the
                    // main camera, the moving light position, both textures, the LightPeriod angle
                    // and the player's night-border option.
                    World.Effect.Parameters["World"].SetValue(World.WorldMatrix);
                    World.Effect.Parameters["WorldViewProjection"].SetValue(World.WorldMatrix * ViewMain * ProjectionMain);
                    World.Effect.Parameters["WorldInverse"].SetValue(Matrix.Invert(World.WorldMatrix));
                    World.Effect.Parameters["LightPosition"].SetValue(LightPosition);
                    World.Effect.Parameters["DiffuseMap"].SetValue(World.Texture);
                    World.Effect.Parameters["NormalMap"].SetValue(World.Normal);

                    LightPulse = (float)Math.Sin(MathHelper.ToRadians(LightPeriod));
                    LightPulse = (LightPulse / 3) + 0.66f;
                    World.Effect.Parameters["LightPeriod"].SetValue(LightPeriod);
                    World.Effect.Parameters["HighlightNightBorders"].SetValue(ATWGame.PlayerSaveGame.OptionsNightlight);
                }
                mesh.Draw();
            }

            #endregion
        }
        #endregion

        #region Reference functions to be used sporadically

        /// <summary>
        /// Returns Project position of Model Space coordinates of camera. Useful for doing initial placement on screen or transition from 3D to 2D
        /// </summary>
        /// <param name="position"></param>
        /// <param name="projMatrix"></param>
        /// <param name="viewMatrix"></param>
        /// <param name="worldMatrix"></param>
        /// <returns></returns>
        public Vector2 ReturnProjection(Vector3 position, Matrix projMatrix, Matrix viewMatrix, Matrix worldMatrix)
        {
            Vector3 temp;


            // Viewport.Project returns pixel X and Y plus a depth Z; only X and Y are kept.
            temp = Game.GraphicsDevice.Viewport.Project(position, projMatrix, viewMatrix, worldMatrix);
            return (new Vector2(temp.X, temp.Y));

        }

        /// <summary>
        /// Returns unproject position of Model Space Coordinate of Screen (does opposite of above)
        /// </summary>
        /// <param name="position"></param>
        /// <param name="projMatrix"></param>
        /// <param name="viewMatrix"></param>
        /// <param name="worldMatrix"></param>
        /// <returns></returns>
        public Vector3 ReturnUnprojection(Vector2 position, Matrix projMatrix, Matrix viewMatrix, Matrix worldMatrix)
        {


            // The screen point is given the selector's current Z as its depth value before
            // Unproject.
            return Game.GraphicsDevice.Viewport.Unproject(new Vector3(position.X, position.Y, Selector.Position.Z), projMatrix, viewMatrix, worldMatrix);

        }


        /// <summary>
        /// Measures the map's on-screen pixel rectangle by projecting its corner vectors.
        /// </summary>
        public Rectangle ReturnGPSRectangle()
        {

            Vector2 tempNW, tempNE, tempSE, tempSW;
            // Corners go through the main camera, so the result depends on the zoom at call time;
            // the constructor calls this before any zoom. Each coordinate is truncated to int
            // before the width NE.X − NW.X and height SE.Y − NE.Y are taken.
            tempNW = ReturnProjection(MapNW, ProjectionMain, ViewMain, Matrix.Identity);
            tempNE = ReturnProjection(MapNE, ProjectionMain, ViewMain, Matrix.Identity);
            tempSE = ReturnProjection(MapSE, ProjectionMain, ViewMain, Matrix.Identity);
            tempSW = ReturnProjection(MapSW, ProjectionMain, ViewMain, Matrix.Identity);

            return new Rectangle((int)tempNW.X, (int)tempNW.Y, (int)tempNE.X - (int)tempNW.X, (int)tempSE.Y - (int)tempNE.Y);
        }



        /// <summary>
        /// Reads every location record from the XML file into QuestionManager.LocationList, one
        /// entry per LocObject element.
        /// </summary>
        public void LoadData()
        {
            // recordIndex starts at -1, so the first LocObject element moves it to slot 0.
            int recordIndex = -1;
            LocationObject tempLO = new LocationObject();

            // Relative path, resolved against the process's current directory; OpenRead throws if
            // the file is missing.
            Stream dataStream = File.OpenRead(@"Content\Data\LocObject.xml");
            XmlTextReader dataReader = new XmlTextReader(dataStream);
            // A null resolver stops the reader from fetching external resources such as a DTD.
            dataReader.XmlResolver = null;
            String dataString;

            // Each matching branch reads the element's content, which leaves the reader past that
            // element's end tag. The later checks in the same pass then see whatever node the
            // reader is on.
            while (dataReader.Read())
            {
                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "LocObject")
                    {
                        // Each <LocObject> element appends a blank entry and advances
                        // recordIndex. The field elements that follow fill that entry, so fields
                        // appearing before the first LocObject index -1 and throw.
                        QuestionManager.LocationList.Add(new LocationObject());
                        recordIndex++;
                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "locCity")
                    {
                        dataString = dataReader.ReadElementContentAsString();
                        // locCity must be the first field of each record. It fetches the current
                        // entry into tempLO, and the country, region, difficulty, GPS and
                        // coordinate fields that follow write into tempLO.
                        tempLO = QuestionManager.LocationList[recordIndex];
                        tempLO.City = dataString;
                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "locCountry")
                    {
                        dataString = dataReader.ReadElementContentAsString();

                        tempLO.Country = dataString;

                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "locRegion")
                    {
                        dataString = dataReader.ReadElementContentAsString();

                        tempLO.Region = dataString;

                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "locDifficulty")
                    {
                        dataString = dataReader.ReadElementContentAsString();

                        tempLO.Difficulty = dataString;

                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "locGPS")
                    {
                        dataString = dataReader.ReadElementContentAsString();

                        tempLO.GPScoord = dataString;
                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "Xcoord")
                    {
                        // Xcoord, Ycoord and Zcoord are read as floats; content that is not a
                        // number throws.
                        tempLO.X = dataReader.ReadElementContentAsFloat();

                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "Ycoord")
                    {
                        tempLO.Y = dataReader.ReadElementContentAsFloat();

                    }

                if (dataReader.NodeType == XmlNodeType.Element)
                    if (dataReader.Name == "Zcoord")
                    {
                        // Zcoord is treated as the end of a record: it derives both map positions
                        // from the GPS text already read, so locGPS must come before it. It then
                        // stores tempLO back into the current slot.
                        tempLO.Z = dataReader.ReadElementContentAsFloat();
                        tempLO.Position = ConvertGPStoVector2(tempLO.GPScoord);
                        tempLO.Position3D = ConvertGPStoVector3(tempLO.GPScoord);
                        QuestionManager.LocationList[recordIndex] = tempLO;
                    }

            }
            // Closing the reader also closes the file stream it was made from.
            dataReader.Close();


        }


        /// <summary>
        /// Turns a degrees-minutes-seconds GPS string into a 2D map coordinate.
        /// </summary>
        public Vector2 ConvertGPStoVector2(string gps)
        {
            // tempString gathers characters until a unit letter ends a number: d for degrees, m
            // for minutes, s for seconds. N or S closes the latitude and switches to longitude,
            // with N setting the sign to -1 so north maps to smaller Y; E or W then sets the
            // longitude sign. Any other character, including N or S after the switch or E or W
            // before it, is appended to the current number. float.Parse with the invariant culture
            // throws on text it cannot read.
            string tempString = "";

            bool readingLongitude = false;
            float latD = 0, latM = 0, latS = 0, longD = 0, longM = 0, longS = 0;
            int latMod = 1, longMod = 1;
            for (int i = 0; i < gps.Length; i++)
            {
                if (gps[i].ToString() == "d" && readingLongitude == false)
                {
                    latD = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "m" && readingLongitude == false)
                {
                    latM = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "s" && readingLongitude == false)
                {
                    latS = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "N" && readingLongitude == false)
                {
                    latMod = -1;
                    readingLongitude = true;
                }
                else if (gps[i].ToString() == "S" && readingLongitude == false)
                {
                    latMod = 1;
                    readingLongitude = true;
                }
                else if (gps[i].ToString() == "d" && readingLongitude != false)
                {
                    longD = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "m" && readingLongitude != false)
                {
                    longM = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "s" && readingLongitude != false)
                {
                    longS = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "E" && readingLongitude != false)
                {
                    longMod = 1;
                    readingLongitude = true;
                }
                else if (gps[i].ToString() == "W" && readingLongitude != false)
                {
                    longMod = -1;
                    readingLongitude = true;
                }
                else
                {
                    tempString += gps[i];
                }


            }


            // Seconds fold into minutes and minutes into degrees. Then the signs apply, and
            // latitude is divided by 90 and longitude by 180, giving each a value in -1..1.
            latM = latM + latS / 60;
            longM = longM + longS / 60;
            latD = latD + latM / 60;
            longD = longD + longM / 60;

            latD = latD * latMod;
            longD = longD * longMod;


            latD = latD / 90;
            longD = longD / 180;

            // Maps onto a 1280-by-720 range centred at (640,360), squeezing latitude by 0.894 and
            // moving X left by 3.1% of 1280 (39.68). Example: "10d30m0sS20d0m0sE" gives latitude
            // 10.5/90 = 0.1167 and longitude 20/180 = 0.1111, so X = 640 + 71.1 − 39.7 ≈ 671.4 and
            // Y = 360 + 360 × 0.1043 ≈ 397.5.
            Vector2 temp = new Vector2(640 + 640 * longD, 360 + (360 * (latD * .894f)));
            temp.X -= (640 * 2) * 0.031f;
            return temp;

        }

        /// <summary>
        /// Turns the same GPS string into a point on the map plane at Z = 0; this is the Position3D
        /// the handlers' ButtonClick calls receive.
        /// </summary>
        public Vector3 ConvertGPStoVector3(string gps)
        {
            // Parses the GPS text exactly as ConvertGPStoVector2 does; only the final mapping
            // differs.
            string tempString = "";

            bool readingLongitude = false;
            float latD = 0, latM = 0, latS = 0, longD = 0, longM = 0, longS = 0;
            int latMod = 1, longMod = 1;
            for (int i = 0; i < gps.Length; i++)
            {
                if (gps[i].ToString() == "d" && readingLongitude == false)
                {
                    latD = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "m" && readingLongitude == false)
                {
                    latM = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "s" && readingLongitude == false)
                {
                    latS = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "N" && readingLongitude == false)
                {
                    latMod = -1;
                    readingLongitude = true;
                }
                else if (gps[i].ToString() == "S" && readingLongitude == false)
                {
                    latMod = 1;
                    readingLongitude = true;
                }
                else if (gps[i].ToString() == "d" && readingLongitude != false)
                {
                    longD = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "m" && readingLongitude != false)
                {
                    longM = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "s" && readingLongitude != false)
                {
                    longS = float.Parse(tempString, System.Globalization.CultureInfo.InvariantCulture);
                    tempString = "";
                }
                else if (gps[i].ToString() == "E" && readingLongitude != false)
                {
                    longMod = 1;
                    readingLongitude = true;
                }
                else if (gps[i].ToString() == "W" && readingLongitude != false)
                {
                    longMod = -1;
                    readingLongitude = true;
                }
                else
                {
                    tempString += gps[i];
                }


            }


            latM = latM + latS / 60;
            longM = longM + longS / 60;
            latD = latD + latM / 60;
            longD = longD + longM / 60;

            latD = latD * latMod;
            longD = longD * longMod;


            latD = latD / 90;
            longD = longD / 180;


            // Same mapping in world units: centred on the map half-extents, shifted left by 3.1%
            // of the 32-unit width (0.992), then moved by MapNW into the map's world coordinates.
            // For "10d30m0sS20d0m0sE", X = 16 + 1.778 − 0.992 − 16 ≈ 0.786 and Y = 9 + 0.939 − 9 ≈
            // 0.939, inside -16..16 and -9..9.
            Vector2 temp = new Vector2(MapHalfWidth3D + MapHalfWidth3D * longD, MapHalfHeight3D + (MapHalfHeight3D * (latD * .894f)));
            temp.X -= (float)((MapHalfWidth3D * 2) * .031);
            temp.X += MapNW.X;
            temp.Y += MapNW.Y;

            return new Vector3(temp.X, temp.Y, 0);

        }


        /// <summary>
        ///  I did this one time to make sure that I didn't accidentially overlap islands
        /// </summary>
        public void VerifyIslands()
        {
            Console.WriteLine("STARTING UP");
            // Samples one pixel of texWorld at each location's 2D map position. Where that pixel's
            // alpha is below 65, it logs the location and writes the pixel back fully opaque with
            // its colour unchanged.
            Rectangle tempRect = new Rectangle(0, 0, 1, 1);
            Color[] tempColor = new Color[1];
            Color[] tempColor2 = new Color[1];

            for (int i = 0; i < QuestionManager.LocationList.Count(); i++)
            {



                tempRect.X = (int)QuestionManager.LocationList[i].Position.X;
                tempRect.Y = (int)QuestionManager.LocationList[i].Position.Y;
                Console.WriteLine(QuestionManager.LocationList[i].City + ", " + QuestionManager.LocationList[i].Country + "...");



                // A negative X is wrapped by adding 1280. The 1×1 rectangle must still fall inside
                // the texture for GetData and SetData to succeed.
                if (tempRect.X < 0)
                {
                    tempRect.X += 1280;
                }


                ATWGame.texWorld.GetData<Color>(0, tempRect, tempColor, 0, 1);

                if (tempColor[0].A < 65)
                {
                    Console.WriteLine("... is an unmarked island.");
                    tempColor2[0] = tempColor[0];
                    tempColor2[0].A = 255;

                    ATWGame.texWorld.SetData<Color>(0, tempRect, new Color[] { new Color(tempColor[0].R, tempColor[0].G, tempColor[0].B, 255) }, 0, 1, SetDataOptions.None);
                }
            }

            Console.WriteLine("DONE!");
        }
        #endregion

        /// <summary>
        /// Stores position of the light, which is animated
        /// </summary>
        public static Vector3 LightPosition = new Vector3(0, 0, -12);

        /// <summary>
        /// Store the four objects that are used to animate the selection animation for each block
        /// </summary>
        public static SelectionAnimation[] selectionAnimation = new SelectionAnimation[4];


    }

}
