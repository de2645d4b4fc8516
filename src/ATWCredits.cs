/*
 * Runs the credits screen, and only while ATWGame.State is GameState.Credits. The constructor lays
 * out the title, the B-button prompt and a box on screen that the credits text scrolls through.
 * Update reads the pad and keyboard each frame. A new press of B, Back or Escape returns to the
 * main menu. Up and Down or the left stick scroll the text by hand, and after five idle seconds it
 * drifts upward on its own, held inside the box. Draw builds the scene in ATWGame.renderCredits: a
 * fxCredits background pass, then the shadowed text and image, then a second background pass with
 * InnerPass set. It then copies that texture to the screen under the title and the prompt.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AroundTheWorld
{
    public class ATWCredits : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Input states are static, so every instance shares them; the previous-frame copies let
        /// Update act only on a press that began this frame.
        /// </summary>
        public static GamePadState padState;
        public static GamePadState oldPadState;
        public static KeyboardState keyState;
        public static KeyboardState oldKeyState;
        /// <summary>
        /// Source region of texTitleMenus holding the 512 by 256 title graphic; the constructor
        /// centres it by subtracting half of that width.
        /// </summary>
        Rectangle titleRectangle = new Rectangle(0, 256, 512, 256);
        private Vector2 titlePosition;

        /// <summary>
        /// Width is 90% of the title safe area; the constructor replaces the height once the title
        /// position is known.
        /// </summary>
        private static Rectangle rectCredits = new Rectangle(0,0,(int)(ATWGame.TITLESAFEAREA.Width * 0.9), (int)(ATWGame.TITLESAFEAREA.Height * 0.75));


        private static string Credits;
        private static Vector2 posCredits;
        /// <summary>
        /// Milliseconds since the last manual scroll or since entering the screen; auto-scroll
        /// starts once it passes 5000.
        /// </summary>
        private static float ScrollTimer = 0;

        /// <summary>
        /// Corners of rectCredits, handed to fxCredits as the bounds of the text box in both
        /// background passes.
        /// </summary>
        private static Vector2 BoundaryNW;
        private static Vector2 BoundarySE;
        /// <summary>
        /// Measured size of the whole credits block; its height sets how far the text can scroll.
        /// </summary>
        private static Vector2 CreditDimensions;

        /// <summary>
        /// Draw position for texTalrorel. posTalrorelOffset keeps it fixed relative to the text, so
        /// the image scrolls with the credits.
        /// </summary>
        private static Vector2 posTalrorel;
        private static Vector2 posTalrorelOffset;

        Vector2 posButtonB;
        Vector2 posButtonBMsg;

        Vector2 vecOffset0 = Vector2.Zero;
        Vector2 vecOffset2 = new Vector2(2.0f, 2.0f);

        /// <summary>
        /// Scratch values for the two-step shadow loop in Draw.
        /// </summary>
        Vector2 curOffset;
        Color curColor;

        public ATWCredits(Game game)
            : base(game)
        {
            titlePosition = new Vector2(
                                         ATWGame.TITLESAFEAREA.Center.X - 256,
                                         ATWGame.TITLESAFEAREA.Y);

            // The prompt text ends 32 pixels inside the right edge of the safe area, using its
            // measured width in the small font; the B icon sits 72 pixels left of it and 16 pixels
            // higher.
            posButtonBMsg = new Vector2(ATWGame.TITLESAFEAREA.Right - ATWGame.spriteFontSmall.MeasureString("Quit to Main Menu").X - 32, ATWGame.TITLESAFEAREA.Bottom - 32);
            posButtonB = new Vector2(posButtonBMsg.X - 72, ATWGame.TITLESAFEAREA.Bottom - 48);

            Credits = "Welcome to Around The World! I am writing out all this text to figure out where the\nappropriate place to make line breaks is.";

            Credits = "'Around The World' was designed and created by Sam 'SamTheDev' Carter.\n\n\n\n\n\n\n\n\n\nVisit my website and blog to follow the trials and travails of a fly-by-night\nindie game designer and to see details on what game I'll be designing next.\n\nTons of thanks must also go to my brother, Ben Carter, who designed the web page\nfor me and helped me with some of the game's artwork.\n\nI'd also like to thank Kim, Paul, Mark, Ted, Lou, Carl, and Fred for helping me\nwith testing.\n\nThis game utilizes free royalty-free music by DanoSongs.com and royalty-free sounds\nfrom FlashKit.com. Special thanks to Agent Cobalt, Tom, Victor Hale, and the\nfine folks at BeatSuite.com\n\nXbox 360 Controller and Button imagery is courtesy of Jim/Quasar at padart.example\n\nThis game's water normal map was supplied by Oliver 'Blue Fin' Marsh. Please\ncheck out his blog and XNA machinations at blogs.example/oliver/\n\nThe world map was created using public domain imagery supplied by the U.S.\nGeological Survey.\n\nAll photo imagery is property of the public domain.\n\nSpecial thanks go to photographers Ray Benton, Hugh Miller, and Pkvale at\nWikipedia.\n\nAdditional thanks to the following Wikipedians: Quillton, Mara Lindqvist,\nZeta77, Brightmoor, Al Venn, Ned Orbis, Tovar, Ellis Crane, Jude Harlan,\nRowan Pike, Vesto, Marlow, Ines del Campo, Happy Harbor, User KLM, Red\nRanger, Otis2290, Lena Voss, Wire3, Pip, Lt. Dana Keller (USN),\nHarrow, Pell, Torino62, GrantMS, Cafetal, Rico Alvarez, Nubiwan,\nTressa, Mkolby, Weitreisender, Harold Finch, Pelagos, Konrad\nWeiss, Porter55102, Ulbanix, Dr. Lin Zhou (National Science Foundation), Walt\nDonovan, Mirabel, Cardsharp, KT7, Eddie Chow, Martin Kall, Owen Pratt\n(USN), the Tumbleweed Troupe, Vandermeer, Dr. Victor L. Ambrose (NOAA),\nQ204-ax, Curtis Holloway, and Min Park.";
            // Measured once here; the width centres the block horizontally and the height drives
            // the scroll clamp in Update.
            CreditDimensions = ATWGame.spriteFontSmall.MeasureString(Credits);

            // Credit Boundaries. 64 pixels of empty space at the bottom.
            // Not much we can do if the resolution is too low to fit.
            rectCredits.X = ATWGame.TITLESAFEAREA.Center.X - rectCredits.Width / 2;
            // The box starts 224 pixels below the title's top and ends 64 above the safe bottom,
            // e.g. safe Y 36 and Bottom 684 give Y 260 and height 684 - 64 - 260 = 360.
            rectCredits.Y = (int)titlePosition.Y + 224;
            rectCredits.Height = ATWGame.TITLESAFEAREA.Bottom - 64 - rectCredits.Y;
            BoundaryNW = new Vector2(rectCredits.X, rectCredits.Y);
            BoundarySE = new Vector2(rectCredits.Right, rectCredits.Bottom);
            posCredits = new Vector2();
            posCredits.X = rectCredits.Center.X - CreditDimensions.X / 2;
            posCredits.Y = rectCredits.Y + 8;

            posTalrorel = new Vector2(ATWGame.TITLESAFEAREA.Center.X - 208, posCredits.Y + 24);
            posTalrorelOffset = posTalrorel - posCredits;
        }

        public override void Initialize()
        {            
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (ATWGame.State != GameState.Credits)
            {
                return;
            }

            // keyState is refreshed only when the keyboard is enabled; otherwise it keeps its last
            // value.
            padState = GamePad.GetState(ATWGame.playerIndex);
            if (ATWGame.KeyboardEnabled) keyState = Keyboard.GetState();

            // Each test needs the input down now and up last frame, so holding a button fires
            // once.
            if (
                (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B)) ||
                (padState.IsButtonDown(Buttons.Back) && !oldPadState.IsButtonDown(Buttons.Back)) ||
                (keyState.IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape))
                )
            {
                // Pressing B, Back or Esc returns us to the main menu.
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0.0f, 0.0f);
                // Seeds the main menu's previous-frame states with this frame, so an edge check
                // there sees this same press as already held.
                ATWMainMenu.oldKeyState = keyState;
                ATWMainMenu.oldPadState = padState;
                ATWGame.State = GameState.MainMenu;
                // Resetting the timer and position makes the next visit start at the top with the
                // full five-second pause.
                ScrollTimer = 0;
                posCredits.Y = rectCredits.Y + 8;
                return;
            }

            // Down lowers Y, so the text moves up to show later lines; at 128 pixels per second a
            // 16 ms frame moves it 128 * 16 * 0.001 = 2.048 pixels.
            if (keyState.IsKeyDown(Keys.Down) || padState.ThumbSticks.Left.Y < -0.25f)
            {
                posCredits.Y -= 128 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                ScrollTimer = 0;
            }
            // If Up and Down are both held, the two moves cancel out in the same frame.
            if (keyState.IsKeyDown(Keys.Up) || padState.ThumbSticks.Left.Y > 0.25f)
            {
                posCredits.Y += 128 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                ScrollTimer = 0;
            }

            // A manual scroll has already zeroed the timer, so auto-scroll waits a full 5000 ms
            // after the last one.
            ScrollTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (ScrollTimer > 5000)
            {
                // Auto-scroll runs at 32 pixels per second, about 0.5 pixels on a 16 ms frame.
                posCredits.Y -= 32 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
            }

            // Y is kept between the box bottom minus the text height and the resting top; with box
            // Y 260, bottom 620 and text height 1000 that range is -380 to 268.
            if (posCredits.Y > rectCredits.Y + 8)
            {
                posCredits.Y = rectCredits.Y + 8;
            }
            // This clamp runs last, so text shorter than the box ends up pinned with its bottom at
            // the box bottom.
            if (posCredits.Y < rectCredits.Bottom - CreditDimensions.Y)
            {
                posCredits.Y = rectCredits.Bottom - CreditDimensions.Y;
            }

            oldPadState = padState;
            oldKeyState = keyState;

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (ATWGame.State != GameState.Credits)
            {
                return;
            }

            ATWGame.graphics.GraphicsDevice.Clear(Color.TransparentBlack);
            ATWGame.graphics.GraphicsDevice.SetRenderTarget(0, ATWGame.renderCredits);
            // First background pass with InnerPass false, using the same box bounds as the second
            // pass.
            ATWGame.fxCredits.Parameters["BoundaryNW"].SetValue(BoundaryNW);
            ATWGame.fxCredits.Parameters["BoundarySE"].SetValue(BoundarySE);
            ATWGame.fxCredits.Parameters["InnerPass"].SetValue(false);

            // Immediate sorting with the effect pass begun after Begin applies fxCredits to the
            // sprite as it is drawn; SaveState restores device state at End.
            ATWGame.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            ATWGame.fxCredits.CurrentTechnique = ATWGame.fxCredits.Techniques["Credits"];
            ATWGame.fxCredits.Begin();
            ATWGame.fxCredits.CurrentTechnique.Passes[0].Begin();

            ATWGame.spriteBatch.Draw(ATWGame.texMenuBackground02, ATWGame.rectMenuBackground, Color.White);

            ATWGame.spriteBatch.End();
            ATWGame.fxCredits.CurrentTechnique.Passes[0].End();
            ATWGame.fxCredits.End();


            ATWGame.spriteBatch.Begin();
            // Black copy offset by 2 pixels first, then the dim-coloured text on top, giving a
            // drop shadow.
            ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, Credits, posCredits + vecOffset2, ATWGame.ColorBlack);
            ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, Credits, posCredits, ATWGame.ColorDim);
            // Drawn at 65% scale at a fixed offset from posCredits, so it scrolls with the text.
            ATWGame.spriteBatch.Draw(ATWGame.texTalrorel, posCredits + posTalrorelOffset, null, Color.White, 0.0f, vecOffset0, 0.65f, SpriteEffects.None, 1.0f);
            ATWGame.spriteBatch.End();

            // The second pass is identical except for InnerPass true, and is drawn over the text
            // already in the render target.
            ATWGame.fxCredits.Parameters["BoundaryNW"].SetValue(BoundaryNW);
            ATWGame.fxCredits.Parameters["BoundarySE"].SetValue(BoundarySE);
            ATWGame.fxCredits.Parameters["InnerPass"].SetValue(true);
            ATWGame.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            ATWGame.fxCredits.CurrentTechnique = ATWGame.fxCredits.Techniques["Credits"];
            ATWGame.fxCredits.Begin();
            ATWGame.fxCredits.CurrentTechnique.Passes[0].Begin();

            ATWGame.spriteBatch.Draw(ATWGame.texMenuBackground02, ATWGame.rectMenuBackground, Color.White);

            ATWGame.spriteBatch.End();
            ATWGame.fxCredits.CurrentTechnique.Passes[0].End();
            ATWGame.fxCredits.End();


            // Switching back to the back buffer ends drawing into renderCredits so its contents
            // can be read as a texture.
            ATWGame.graphics.GraphicsDevice.SetRenderTarget(0, null);
            ATWGame.texCredits = ATWGame.renderCredits.GetTexture();

            ATWGame.spriteBatch.Begin();
            ATWGame.spriteBatch.Draw(ATWGame.texCredits, vecOffset0, Color.White);
            ATWGame.spriteBatch.Draw(ATWGame.texTitleMenus, titlePosition, titleRectangle, Color.White);
            ATWGame.spriteBatch.Draw(ATWGame.texButtonB, posButtonB, Color.White);

            // Pass 0 draws the black shadow 2 pixels down-right, and pass 1 draws the dim text
            // over it.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0) { curColor = ATWGame.ColorBlack; curOffset = vecOffset2; }
                if (i == 1) { curColor = ATWGame.ColorDim; curOffset = vecOffset0; }

                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Quit to Main Menu", posButtonBMsg + curOffset, curColor);
            }
            ATWGame.spriteBatch.End();

            base.Draw(gameTime);
        }              
    }
}
