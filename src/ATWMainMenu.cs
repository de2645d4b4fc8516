/*
 * Drives the main menu screen: on each Update while the global state is MainMenu, it builds the
 * menu entries once, composes a welcome line and slides it in, reads keyboard and gamepad, and
 * turns a confirmed selection into a new GameState. The index-to-screen mapping depends on trial
 * mode, because trial mode inserts an unlock entry at index 3. When it switches screens, it copies
 * the current input into the target screen's old-state fields, so the same press is not seen as
 * new there. Draw renders the background, the title, the shadowed welcome text and the menu, and
 * only in the MainMenu state.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AroundTheWorld
{
    public class ATWMainMenu : DrawableGameComponent
    {      
        /// <summary>
        /// Holds the entries, the selection index and the layout; the entries are not added here
        /// but on the first MainMenu update.
        /// </summary>
        public MenuSystem                   menuSystem = new MenuSystem(7);

        /// <summary>
        /// Current and previous input snapshots: a press counts only when it is down now and was up
        /// in the previous snapshot, and the previous values are copied at the end of Update.
        /// </summary>
        public static KeyboardState         keyState;
        public static KeyboardState         oldKeyState;
        public static GamePadState          padState;
        public static GamePadState          oldPadState;

        /// <summary>
        /// Milliseconds each direction has been held. A move fires only when its counter is 0, and
        /// the counter wraps back to 0 once it passes delayInit, which gives auto-repeat.
        /// </summary>
        private float                       JoyDownTime = 0;
        private float                       JoyUpTime = 0;
        private float                       DPadDownTime = 0;
        private float                       DPadUpTime = 0;
        /// <summary>
        /// Repeat period in milliseconds. At 16 ms frames, a held direction moves on the first
        /// frame, its counter reaches 208 after 13 frames and is reset, and it moves again on the
        /// next frame.
        /// </summary>
        private int                         delayInit = 200;

        public static Vector2               vecTitleMain;
        public static Vector2               posCenterScreen = new Vector2(ATWGame.TITLESAFEAREA.Center.X, ATWGame.TITLESAFEAREA.Y);

        private static Vector2              offset = new Vector2(2, 2);
        public static string                WelcomeMsg = "";
        public static Vector2               vecWelcomeMsg = new Vector2(1600, ATWGame.TITLESAFEAREA.Bottom - ATWGame.spriteFontMed.MeasureString("Welcome!").Y - 8);
        /// <summary>
        /// Pixel width of WelcomeMsg, used to find the centred X where the slide stops.
        /// </summary>
        public static float                 vecWelcomeMsgLength = 0f;
        private static Color                WelcomeMsgColor = new Color(230, 255, 94, 255);

        public ATWMainMenu(Game game)
            : base(game)
        {
            // Puts the title's left edge 512 pixels left of the safe area's horizontal centre, at
            // the safe area top.
            vecTitleMain = new Vector2(ATWGame.TITLESAFEAREA.Center.X - 512, ATWGame.TITLESAFEAREA.Y);
        }

        public override void Update(GameTime gameTime)
        {
            // Clearing the message when play starts makes it rebuild and slide in again on the
            // next return to the menu, so a new high score appears.
            if (ATWGame.State == GameState.Loading || ATWGame.State == GameState.InGame)
            {
                WelcomeMsg = "";
                vecWelcomeMsgLength = 0;
            }

            if (ATWGame.State != GameState.MainMenu)
                return;
                     
            // The entries are built once: seven in trial mode, otherwise six. The switch indices
            // below depend on this order.
            if (menuSystem.MenuEntryList.Count() == 0)
            {
                menuSystem.MenuEntryList.Add(new MenuEntry("Play Game"));
                menuSystem.MenuEntryList.Add(new MenuEntry("How To Play"));
                menuSystem.MenuEntryList.Add(new MenuEntry("Screen Saver"));
                if (Guide.IsTrialMode)
                    menuSystem.MenuEntryList.Add(new MenuEntry("Unlock Full Game"));
                menuSystem.MenuEntryList.Add(new MenuEntry("Options"));
                menuSystem.MenuEntryList.Add(new MenuEntry("Credits"));
                menuSystem.MenuEntryList.Add(new MenuEntry("Exit"));

                menuSystem.TextSpacing = 0;
                // The left edge is chosen so that the string Screen Saver would be centred; all
                // entries share this left edge.
                menuSystem.OffsetX = (ATWGame.TITLESAFEAREA.Center.X - ATWGame.spriteFont.MeasureString("Screen Saver").X / 2);
                // Stacks the menu up from the safe area bottom by the entry count plus 1.5 rows;
                // with seven entries, the top sits 8.5 row heights above the bottom.
                menuSystem.OffsetY = (ATWGame.TITLESAFEAREA.Bottom - (menuSystem.TextHeight + menuSystem.TextSpacing) * (menuSystem.MenuEntryList.Count() + 1.5f));
                menuSystem.Color = Color.Orange;
                menuSystem.ColorDim = ATWGame.ColorDim;
            }
            // A null or empty message means it must be rebuilt, and the slide then restarts from X
            // = 1300.
            if (WelcomeMsg == "" || WelcomeMsg == null)
            {
                WelcomeMsg = "Welcome, " + StorageHandler.PlayerName + "! ";
                if (StorageHandler.PlayerName != "Anonymous")
                {
                    if (ATWGame.PlayerSaveGame.HighScore == 0)
                    {
                        WelcomeMsg += "Play the game to get your first High Score!";
                    }
                    else
                    {
                        // The #,# format adds group separators, so 12345 becomes 12,345. A zero
                        // score is handled by the branch above; this format would render 0 as an
                        // empty string.
                        WelcomeMsg += "Your current High Score is: " + ATWGame.PlayerSaveGame.HighScore.ToString("#,#");
                    }
                }
                else
                {
                    WelcomeMsg += "Log into a profile to save High Scores and Screen Saver unlocks.";
                }

                vecWelcomeMsgLength = ATWGame.spriteFontMed.MeasureString(WelcomeMsg).X;
                vecWelcomeMsg.X = 1300;
            }

            // Moves left at 1280 pixels per second until it reaches the centred X, then clamps
            // there; a 16 ms frame moves it 20.48 pixels.
            if (vecWelcomeMsg.X != (ATWGame.TITLESAFEAREA.Center.X - vecWelcomeMsgLength/2))
            {
                vecWelcomeMsg.X -= 1280 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                if (vecWelcomeMsg.X < (ATWGame.TITLESAFEAREA.Center.X - vecWelcomeMsgLength / 2))
                    vecWelcomeMsg.X = ATWGame.TITLESAFEAREA.Center.X - vecWelcomeMsgLength / 2;
            }
   
            // When trial mode ends while the seven-entry list exists, this removes the unlock
            // entry at index 3 so the list matches the non-trial switch indices.
            if (!Guide.IsTrialMode && menuSystem.MenuEntryList.Count() == 7)
            {
                menuSystem.MenuEntryList.RemoveAt(3);
            }


            // When the keyboard is disabled, keyState keeps its last value, so no new key edges
            // are seen.
            if (ATWGame.KeyboardEnabled)
                keyState = Keyboard.GetState();

            padState = GamePad.GetState(ATWGame.playerIndex);
            menuSystem.Update(gameTime);
            
            if (keyState.IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape))
            {
                ATWGame.State = GameState.Exiting;
            }

            if (keyState.IsKeyDown(Keys.Down) && !oldKeyState.IsKeyDown(Keys.Down))
            {
                menuSystem.MoveDown();
            }

            if (keyState.IsKeyDown(Keys.Up) && !oldKeyState.IsKeyDown(Keys.Up))
            {
                menuSystem.MoveUp();
            }


            if ((padState.IsButtonDown(Buttons.Start) && !oldPadState.IsButtonDown(Buttons.Start)) 
                || (padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A))
                || (keyState.IsKeyDown(Keys.Enter) && !oldKeyState.IsKeyDown(Keys.Enter)))
            {
                // Index 0, the play entry, gets its own confirm sound; every other entry uses the
                // click.
                if (menuSystem.CurrentSelection != 0)
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0.0f, 0.0f);
                else
                    ATWGame.sfxBeepGreat.Play(ATWGame.VolumeSound, 0.0f, 0.0f);

                // Non-trial list: Play, How To Play, Screen Saver, Options, Credits and Exit at
                // indices 0 to 5.
                if (!Guide.IsTrialMode)
                {                    
                    switch (menuSystem.CurrentSelection)
                    {
                        case 0: // Start Game
                            ATWGame.State = GameState.InGame;
                            ATWGame.atwGameplay.oldPadState = padState;
                            ATWGame.atwGameplay.oldKeyState = keyState;
                            break;
                        case 1: // Tutorial
                            ATWGame.State = GameState.Tutorial;
                            ATWTutorial.oldKeyState = keyState;
                            ATWTutorial.oldPadState = padState;
                            break;
                        case 2: // Screen Saver
                            ATWGame.State = GameState.ScreenSaver;
                            ATWScreenSaver.oldKeyState = keyState;
                            ATWScreenSaver.oldPadState = padState;
                            ATWScreenSaver.menuSystem.ResetPosition();
                            break;
                        case 3: // Options
                            ATWGame.State = GameState.OptionMenu;
                            ATWOptions.oldKeyState = keyState;
                            ATWOptions.oldPadState = padState; 
                            break;
                        case 4: // Credits
                            ATWGame.State = GameState.Credits;
                            ATWCredits.oldKeyState = keyState;
                            ATWCredits.oldPadState = padState;
                            break;
                        case 5:
                            ATWGame.State = GameState.Exiting; 
                            break;
                    } 
                }
                else
                {
                    // The trial list adds the purchase entry at 3, which shifts Options, Credits
                    // and Exit to indices 4 to 6.
                    switch (menuSystem.CurrentSelection)
                    {
                        case 0: // Start Game
                            ATWGame.State = GameState.InGame;
                            ATWGame.atwGameplay.oldPadState = padState;
                            ATWGame.atwGameplay.oldKeyState = keyState;
                            break;
                        case 1: // Tutorial
                            ATWGame.State = GameState.Tutorial;
                            ATWTutorial.oldKeyState = keyState;
                            ATWTutorial.oldPadState = padState;
                            break;
                        case 2: // Screen Saver
                            ATWGame.State = GameState.ScreenSaver;
                            ATWScreenSaver.oldKeyState = keyState;
                            ATWScreenSaver.oldPadState = padState;
                            ATWScreenSaver.menuSystem.ResetPosition();
                            break;
                        case 3: // Purchase
                            // The marketplace opens only when not on PC, with a current player who
                            // is signed in to Live. Every other case shows the same message and
                            // leaves the state unchanged.
                            if (!ATWGame.IsOnPC && ATWGame.currentPlayer != null)
                            {
                                if (ATWGame.currentPlayer.IsSignedInToLive)
                                    Guide.ShowMarketplace(ATWGame.playerIndex);
                                else
                                    IngameMenu.SendMessage("Purchasing is disabled. This profile is not Xbox Live-enabled.");
                            }
                            else
                                IngameMenu.SendMessage("Purchasing is disabled. This profile is not Xbox Live-enabled.");
                            break;
                        case 4: // Options
                            ATWGame.State = GameState.OptionMenu;
                            ATWOptions.oldKeyState = keyState;
                            ATWOptions.oldPadState = padState;
                            break;
                        case 5:// Credits
                            ATWGame.State = GameState.Credits;
                            ATWCredits.oldKeyState = keyState;
                            ATWCredits.oldPadState = padState;
                            break;
                        case 6:
                            ATWGame.State = GameState.Exiting;
                            break;
                    } 
                }
            }

            // Thumbstick moves need more than a quarter deflection and fire only on frames where
            // the repeat counter is 0.
            if (padState.ThumbSticks.Left.Y < -0.25f && JoyDownTime == 0 )          
                menuSystem.MoveDown();
            if (padState.ThumbSticks.Left.Y > 0.25f && JoyUpTime == 0 )  
                menuSystem.MoveUp();

            if(padState.IsButtonDown(Buttons.DPadDown) && DPadDownTime == 0)
                menuSystem.MoveDown();
            if (padState.IsButtonDown(Buttons.DPadUp) && DPadUpTime == 0)
                menuSystem.MoveUp();






            // The D-pad also feeds the stick counters. Pressing one direction clears the opposite
            // counter, so a change of direction moves at once.
            if (padState.ThumbSticks.Left.Y < -0.25f || padState.IsButtonDown(Buttons.DPadDown))
            {
                JoyDownTime += gameTime.ElapsedGameTime.Milliseconds;
                JoyUpTime = 0;
            }

            if (padState.ThumbSticks.Left.Y > 0.25f || padState.IsButtonDown(Buttons.DPadUp))
            {                
                JoyUpTime += gameTime.ElapsedGameTime.Milliseconds;
                JoyDownTime = 0;
            }  
          
            // Only an exactly centred stick clears both counters; a small deflection under the
            // threshold leaves them unchanged.
            if(padState.ThumbSticks.Left.Y == 0)
            {
                JoyUpTime = 0;
                JoyDownTime = 0;
            }

            if (padState.IsButtonDown(Buttons.DPadDown))
                DPadDownTime += gameTime.ElapsedGameTime.Milliseconds;
            if (padState.IsButtonDown(Buttons.DPadUp))
                DPadUpTime += gameTime.ElapsedGameTime.Milliseconds;

            // Releasing a D-pad direction clears its counter, so the next press moves immediately.
            if (!padState.IsButtonDown(Buttons.DPadUp))
                DPadUpTime = 0;
            if (!padState.IsButtonDown(Buttons.DPadDown))
                DPadDownTime = 0;
               
            // Wrapping to 0 after delayInit lets the next frame fire another move while the
            // direction is still held.
            if(JoyUpTime > delayInit){JoyUpTime = 0;}
            if(JoyDownTime > delayInit){JoyDownTime = 0;}

            if (DPadUpTime > delayInit) { DPadUpTime = 0; }
            if (DPadDownTime > delayInit) { DPadDownTime = 0; }


            // Saved last so that the next frame's edge checks compare against this frame.
            oldKeyState = keyState;
            oldPadState = padState;
        }

        public override void Draw(GameTime gameTime)
        {
            if (ATWGame.State != GameState.MainMenu)
                return;
            ATWGame.spriteBatch.Begin();            
            
            ATWGame.spriteBatch.Draw(ATWGame.texMenuBackground01, ATWGame.rectMenuBackground, Color.White);
            ATWGame.spriteBatch.Draw(ATWGame.texTitleMain, vecTitleMain, Color.White);
            // The black copy is drawn first, 2 pixels right and down, so the coloured text drawn
            // next sits on top of it as a shadow.
            ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, WelcomeMsg, vecWelcomeMsg+offset, ATWGame.ColorBlack);
            ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, WelcomeMsg, vecWelcomeMsg, WelcomeMsgColor);
            menuSystem.Draw();
            

            ATWGame.spriteBatch.End();           
        }
        
    }
}
