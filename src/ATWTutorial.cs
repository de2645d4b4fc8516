/*
 * Shows a six-page tutorial while the game is in the Tutorial state and returns to the main menu
 * when the player leaves it. The constructor sets every button, caption and image position
 * relative to the title-safe area and fills in the page texts. Update turns fresh button presses
 * into page changes, and Draw renders the page chosen by PageNumber. Both methods return at once
 * in any other state. Update puts PageNumber back inside 0 to 5 before Draw uses it to index the
 * page image and text.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AroundTheWorld
{
    public class ATWTutorial : DrawableGameComponent
    {
        #region Variables

        /// <summary>
        /// Current and previous input are compared so that a press counts once, on the frame the
        /// button goes down. Holding a button does not keep turning pages.
        /// </summary>
        public static GamePadState padState, oldPadState;
        public static KeyboardState keyState, oldKeyState;

        /// <summary>
        /// Current page, 0 to 5, used as the index into PageText and ATWGame.texTutorial. Update
        /// sets it out of range only briefly, as the signal to leave.
        /// </summary>
        int PageNumber;

        String[] PageText = new String [6];

        /// <summary>
        /// Destination of the page picture, 512 by 288. The constructor moves it to the top right
        /// of the safe area, 32 pixels in from the right edge and 32 down from the top.
        /// </summary>
        Rectangle rectTutorialImage = new Rectangle(0, 0, 512, 288);

        Vector2 posText, posButtonA, posButtonAMsg, posButtonB, posButtonBMsg, posButtonBack, posButtonBackMsg;
        Vector2 posTutA, posTutB, posTutX, posTutY, posTutFace, posTutLS, posTutMove, posTutRT, posTutZoom, posTutLT, posTutSpeed;

        Vector2 titlePosition;
        /// <summary>
        /// Source rectangle cut from the texTitleMenus sheet for the title graphic.
        /// </summary>
        Rectangle titleRectangle = new Rectangle(512, 256, 512, 256);
        /// <summary>
        /// Offsets for the two text passes in Draw. A black copy shifted by (2, 2) under a copy
        /// with no offset gives each line a drop shadow.
        /// </summary>
        Vector2 vecOffset0 = Vector2.Zero;
        Vector2 vecOffset2 = new Vector2(2, 2);
        /// <summary>
        /// Scratch values, set on each pass of the text loop in Draw.
        /// </summary>
        Vector2 curOffset;
        Color curColor;
        #endregion

        #region Methods

        public ATWTutorial(Game game)
            :base(game)
        {
            this.titlePosition = new Vector2(ATWGame.TITLESAFEAREA.X - 64, ATWGame.TITLESAFEAREA.Y);

            
            // The quit caption is right-aligned: its X is the safe area's right edge, minus the
            // measured caption width, minus 32. This means spriteFontSmall must already be loaded
            // when this constructor runs.
            this.posButtonBackMsg = new Vector2(ATWGame.TITLESAFEAREA.Right - ATWGame.spriteFontSmall.MeasureString("Quit to Main Menu").X - 32, ATWGame.TITLESAFEAREA.Bottom - 32);
            // Each button icon sits to the left of its caption and 16 pixels higher. For Back the
            // icon is drawn at Bottom - 48 and the caption at Bottom - 32.
            this.posButtonBack = new Vector2(posButtonBackMsg.X - 72, ATWGame.TITLESAFEAREA.Bottom - 48);
            this.posButtonBMsg = new Vector2(ATWGame.TITLESAFEAREA.X + 72, posButtonBackMsg.Y);
            this.posButtonB = new Vector2(posButtonBMsg.X - 64, posButtonBMsg.Y - 16);
            // The Next Page caption sits 208 pixels right of the Previous Page caption. For a safe
            // area starting at X = 64, B's caption is at 136 and A's at 344, with their icons at
            // 72 and 280.
            this.posButtonAMsg = new Vector2(posButtonBMsg.X + 208, posButtonBMsg.Y);
            this.posButtonA = new Vector2(posButtonAMsg.X - 64, posButtonAMsg.Y - 16);

            rectTutorialImage.X = ATWGame.TITLESAFEAREA.Right - rectTutorialImage.Width - 32;
            rectTutorialImage.Y = ATWGame.TITLESAFEAREA.Y + 32;
            this.posText = new Vector2(ATWGame.TITLESAFEAREA.X + 64, ATWGame.TITLESAFEAREA.Y + 360);

            // Legend for page 5: the A, B, X and Y icons form a 2 by 2 grid spaced 48 pixels
            // apart, with its top 64 pixels above the page text. Each further icon and label pair
            // is placed rightwards from the one before it.
            this.posTutA = new Vector2(posText.X - 32, posText.Y - 64);
            this.posTutB = new Vector2(posTutA.X + 48, posTutA.Y);
            this.posTutX = new Vector2(posTutA.X, posTutA.Y + 48);
            this.posTutY = new Vector2(posTutA.X + 48, posTutA.Y + 48);
            this.posTutFace = new Vector2(posTutY.X + 64, posTutY.Y - 8);
            this.posTutLS = new Vector2(posTutY.X + 240, posTutFace.Y - 16);
            this.posTutMove = new Vector2(posTutLS.X + 68, posTutFace.Y);
            this.posTutRT = new Vector2(posTutLS.X + 240, posTutFace.Y - 16);
            this.posTutZoom = new Vector2(posTutRT.X + 64, posTutFace.Y);
            this.posTutLT = new Vector2(posTutRT.X + 192, posTutFace.Y - 16);
            this.posTutSpeed = new Vector2(posTutLT.X + 64, posTutFace.Y);

            // Lines are broken by hand with \n because SpriteBatch.DrawString does not wrap text.
            PageText[0] = "Welcome! Around The World is a geography quiz game that will test players not only\non their knowledge of locations from all over the world, but also their ability to\nfind them on a map quickly and accurately.";
            PageText[1] = "The Pie Wheel shows four locations of varying difficulty. The Green location is Easy,\nYellow ones are Medium, and Red is Hard. Each location corresponds to an Xbox 360 face\nbutton. You can go hunting for these locations in ANY ORDER that you choose, by moving\nthe Selector towards where you think that location is and hitting the correct face\nbutton.";
            PageText[2] = "Once you hit a face button, a bullseye appears with four levels of accuracy: Great,\nGood, Decent, and Meh. The game then shows you where on the map the location actually\nis. Try to get your Selector as close as possible to the real life location. Points\nare awarded based not only on accuracy, but on degree of difficulty. And try not to\nmiss... every time you miss the bullseye completely, you get a time penalty!";
            PageText[3] = "The game is played in Rounds. Each Round requires more points than the last, but all\nRounds last exactly 60 seconds. The Score/Timer Wheel shows points earned in Green\nand time elapsed in Red. Keep an eye on the Wheel, and make sure the Green bar is\nfurther ahead than the Red bar! The controller will rumble when there's 30 seconds,\n15 seconds, and less than 10 seconds left in the Round.";
            PageText[4] = "Achieve certain goals while playing the game to unlock images that you can use in\na custom Screen Saver. Check out the Screen Saver Menu for a list of images you\ncan unlock and how to do it.";
            // The last page starts with two blank lines, which moves its text lower than on the
            // other pages. It is also the only page that draws the control legend.
            PageText[5] = "\n\nPRO TIP: You can move the Selector off of one side of the map and have it appear\non the other side. You can also clear an existing bullseye by hitting the face button\nyou pressed a second time.\n";
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Input is read only while the Tutorial state is active, so presses meant for other
            // screens do not turn pages here.
            if (ATWGame.State != GameState.Tutorial)
            {
                return;
            }
            // Poll for current gamepad state
            padState = GamePad.GetState(ATWGame.playerIndex);

            // When the keyboard is disabled, keyState is not polled and keeps its earlier value,
            // so Escape can never register as a fresh press.
            if (ATWGame.KeyboardEnabled)
            {
                keyState = Keyboard.GetState();
            }

            // Back or Escape sets PageNumber to -1, and the range check below turns that into a
            // return to the main menu. The keyboard offers only this exit, not page turning.
            if ((padState.IsButtonDown(Buttons.Back) && !oldPadState.IsButtonDown(Buttons.Back))
                || (keyState.IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape)))
            {
                this.PageNumber = -1;
            }

            if (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B))
            {
                // No click plays on page 0, because the decrement takes PageNumber to -1 and the
                // exit branch plays the click itself. The click is therefore heard only once.
                if (this.PageNumber != 0)
                {
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                }
                this.PageNumber--;
            }

            if (padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A))
            {
                // Same as for B: on page 5 the increment reaches 6, and the exit branch plays the
                // single click.
                if (this.PageNumber != 5)
                {
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                }
                this.PageNumber++;
            }
            
            // Any out-of-range page means leaving. If Back and B are pressed on the same frame,
            // PageNumber reaches -2, which also exits.
            if (this.PageNumber < 0 || this.PageNumber > 5)
            {
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                // The current input is handed to the main menu as its previous state. This stops
                // the same press from counting as a new press there on the next frame.
                ATWMainMenu.oldKeyState = keyState;
                ATWMainMenu.oldPadState = padState;
                ATWGame.State = GameState.MainMenu;
                // Resetting to 0 makes the tutorial open at its first page next time. Returning
                // right after skips saving the old input states below.
                this.PageNumber = 0;
                return;
            }

            // Save States
            oldPadState = padState;
            // Both old states are stored only on frames that stay in the tutorial, so the next
            // frame can tell a new press from a held button.
            oldKeyState = keyState;

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (ATWGame.State != GameState.Tutorial)
            {
                return;
            }

            // One Begin/End pair wraps all drawing: the background, the page picture chosen by
            // PageNumber, the title and the three button icons.
            ATWGame.spriteBatch.Begin();
            // Draw Background Elements
            ATWGame.spriteBatch.Draw(ATWGame.texMenuBackground03, ATWGame.rectMenuBackground, Color.White);
            // ATWGame.texTutorial needs an entry for each of the six pages, since PageNumber runs
            // from 0 to 5 here.
            ATWGame.spriteBatch.Draw(ATWGame.texTutorial[PageNumber], rectTutorialImage, Color.White);

            // Instructions
            ATWGame.spriteBatch.Draw(ATWGame.texTitleMenus, titlePosition, titleRectangle, Color.White);
            ATWGame.spriteBatch.Draw(ATWGame.texButtonBack, posButtonBack, Color.White);
            ATWGame.spriteBatch.Draw(ATWGame.texButtonB, posButtonB, Color.White);
            ATWGame.spriteBatch.Draw(ATWGame.texButtonA, posButtonA, Color.White);
            
            // Only page 5 shows the controller legend icons.
            if (PageNumber == 5)
            {
                ATWGame.spriteBatch.Draw(ATWGame.texButtonA, posTutA, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonB, posTutB, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonX, posTutX, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonY, posTutY, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonLStick, posTutLS, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonRTrig, posTutRT, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonLTrig, posTutLT, Color.White);
            }

            // Two passes draw every caption. Pass 0 draws in ColorBlack at (2, 2) as the shadow,
            // then pass 1 draws in ColorDim with no offset on top. The order matters, because the
            // later pass covers the earlier one.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    curColor = ATWGame.ColorBlack;
                    curOffset = vecOffset2;
                }
                if (i == 1)
                {
                    curColor = ATWGame.ColorDim;
                    curOffset = vecOffset0;
                }
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Previous Page", posButtonBMsg + curOffset, curColor);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Next Page", posButtonAMsg + curOffset, curColor);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Quit to Main Menu", posButtonBackMsg + curOffset, curColor);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, PageText[this.PageNumber], posText + curOffset, curColor);

                // Legend labels for page 5, placed by the constructor beside their icons.
                if (PageNumber == 5)
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Pick Location", posTutFace + curOffset, curColor);
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Move Selector", posTutMove + curOffset, curColor);
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Zoom In", posTutZoom + curOffset, curColor);
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Speed Up Selector", posTutSpeed + curOffset, curColor);
                }
            }

            // Draw all shown material
            ATWGame.spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion
    }
}
