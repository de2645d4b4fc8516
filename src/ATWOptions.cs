/*
 * Runs the options screen while ATWGame.State is OptionMenu. Update reads gamepad and keyboard
 * input, moves the MenuSystem cursor, and edits the settings held in ATWGame.PlayerSaveGame: sound
 * volume, music volume, random playlist, screen saver index and nightlight. It keeps the volumes
 * within 0 to 1 and the index within 0 to 4, and turns them into bar widths that Draw reads, so
 * the bars show what the last Update left. Escape, B or Back returns to the main menu and calls
 * StorageHandler.ScheduleSave. New presses are found by comparing each frame's input with the
 * static previous states stored at the end of Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AroundTheWorld
{
    /// <summary>
    /// This is a game component for game options
    /// </summary>
    public class ATWOptions : DrawableGameComponent
    {
        /// <summary>
        /// Built with six entries in the constructor. Its CurrentSelection index (0 to 5) picks the
        /// setting that every switch in Update edits.
        /// </summary>
        private MenuSystem optionMenu;
        /// <summary>
        /// Static, so both states outlive the frame. The old state is overwritten at the end of
        /// every Update, which is what makes "down now and not down before" mean a new press.
        /// </summary>
        public static GamePadState padState, oldPadState;
        /// <summary>
        /// keyState is refreshed only when ATWGame.KeyboardEnabled is set. Otherwise it keeps its
        /// last value, which starts as the default state with no keys down.
        /// </summary>
        public static KeyboardState keyState, oldKeyState;

        /// <summary>
        /// Auto-repeat period in milliseconds for a held stick or D-pad. Each hold timer is reset
        /// to zero once it passes this value, and a zero timer lets the next move fire.
        /// </summary>
        int delayInit = 200;

        /// <summary>
        /// Hold timers in milliseconds. A move fires only on a frame where its timer is 0. The
        /// timer grows while the direction is held and is zeroed after passing delayInit, so a held
        /// direction repeats.
        /// </summary>
        float JoyDownTime = 0.0f;
        float JoyUpTime = 0.0f;
        float DPadDownTime = 0.0f;
        float DPadUpTime = 0.0f;

        public static bool ScreenSizeChanged = false;

        /// <summary>
        /// Source region of texTitleMenus for this screen's title. It is 512 wide, which is why
        /// titlePosition subtracts 256 from the safe area's centre to centre it.
        /// </summary>
        Rectangle titleRectangle = new Rectangle(512, 0, 512, 256);
        Vector2 titlePosition;

        /// <summary>
        /// The two text passes in Draw use these offsets: (2,2) for the black shadow and zero for
        /// the coloured text drawn over it.
        /// </summary>
        Vector2 vecOffset0 = Vector2.Zero;
        Vector2 vecOffset2 = new Vector2(2);
        Vector2 curOffset;

        /// <summary>
        /// White with alpha 64, used to draw the full-width volume and timer bars faintly behind
        /// their filled overlays.
        /// </summary>
        Color colorHalfFade = new Color(255, 255, 255, 64);
        Color curColor;

        /// <summary>
        /// Each setting bar uses three rectangles. The full 128x64 background, the overlay
        /// destination whose width Update sets from the value, and the source frame at (0,0) with
        /// the same width. Together they show the left part of texVolume without stretching it.
        /// </summary>
        Rectangle rectSoundVolume = new Rectangle(0, 0, 128, 64);
        Rectangle rectSoundVolOverlay = new Rectangle(0, 0, 64, 64);
        Rectangle rectSoundVolFrame = new Rectangle(0, 0, 64, 64);
        Vector2 posSound;

        Rectangle rectMusicVolume = new Rectangle(0, 0, 128, 64);
        Rectangle rectMusicVolOverlay = new Rectangle(0, 0, 64, 64);
        Rectangle rectMusicVolFrame = new Rectangle(0, 0, 64, 64);
        Vector2 posMusic;

        /// <summary>
        /// Yes sits 256 and No 96 left of the safe area's right edge, on the row of the entry they
        /// belong to.
        /// </summary>
        Vector2 posRandomYes, posRandomNo;

        Rectangle rectSSTimer = new Rectangle(0, 0, 128, 64);
        Rectangle rectSSTimerOverlay = new Rectangle(0, 0, 64, 64);
        Rectangle rectSSTimerFrame = new Rectangle(0, 0, 64, 64);
        Vector2 posSSTimer;

        Vector2 posNightYes, posNightNo;

        Vector2 posButtonB, posButtonBMsg;

        /// <summary>
        /// Lays out every screen position once from ATWGame.TITLESAFEAREA and the menu's entry
        /// rows. Nothing here is recomputed later, so a change to the safe area after construction
        /// is not reflected.
        /// </summary>
        public ATWOptions(Game game)
            : base(game)
        {
            titlePosition = new Vector2(ATWGame.TITLESAFEAREA.Center.X - 256, ATWGame.TITLESAFEAREA.Y);
            // The order of these entries fixes the CurrentSelection indices used in Update: 0
            // sound, 1 music, 2 playlist, 3 screen saver time, 4 nightlight and 5 storage device.
            optionMenu = new MenuSystem(6);
            optionMenu.MenuEntryList.Add(new MenuEntry("Sound FX Volume"));
            optionMenu.MenuEntryList.Add(new MenuEntry("Music Volume"));
            optionMenu.MenuEntryList.Add(new MenuEntry("Randomize Music Playlist"));
            optionMenu.MenuEntryList.Add(new MenuEntry("Screen Saver Image Display Time"));
            optionMenu.MenuEntryList.Add(new MenuEntry("Brighten Nighttime Borders"));
            optionMenu.MenuEntryList.Add(new MenuEntry("Change Storage Device"));
            optionMenu.TextSpacing = 4;
            optionMenu.OffsetX = ATWGame.TITLESAFEAREA.X + 64;
            optionMenu.Color = Color.Orange;
            optionMenu.ColorDim = ATWGame.ColorDim;
            // OffsetY below is derived from TextHeight and TextSpacing. The second
            // UpdateEntryPositions call is what moves the entries to that new OffsetY.
            optionMenu.UpdateEntryPositions();
            // Puts the top of the menu 7.5 rows (text height plus spacing) above the bottom of the
            // safe area, so the six entries end above the B button hint.
            optionMenu.OffsetY = ATWGame.TITLESAFEAREA.Bottom - ((optionMenu.TextHeight + optionMenu.TextSpacing) * 7.5f);
            optionMenu.UpdateEntryPositions();

            // Each value display is placed 96 left of the safe area's right edge, on the Y of its
            // menu entry. The entries must already be positioned, hence this follows
            // UpdateEntryPositions.
            posSound = new Vector2(ATWGame.TITLESAFEAREA.Right - 96, optionMenu.MenuEntryList[0].Position.Y);
            posMusic = new Vector2(ATWGame.TITLESAFEAREA.Right - 96, optionMenu.MenuEntryList[1].Position.Y);
            posRandomNo = new Vector2(ATWGame.TITLESAFEAREA.Right - 96, optionMenu.MenuEntryList[2].Position.Y);
            posRandomYes = new Vector2(ATWGame.TITLESAFEAREA.Right - 256, optionMenu.MenuEntryList[2].Position.Y);
            posSSTimer = new Vector2(ATWGame.TITLESAFEAREA.Right - 96, optionMenu.MenuEntryList[3].Position.Y);
            posNightNo = new Vector2(ATWGame.TITLESAFEAREA.Right - 96, optionMenu.MenuEntryList[4].Position.Y);
            posNightYes = new Vector2(ATWGame.TITLESAFEAREA.Right - 256, optionMenu.MenuEntryList[4].Position.Y);

            // Right-aligns the hint text 32 pixels inside the safe area's right edge, measured
            // with the small font that Draw also uses. The B button icon sits 72 pixels further
            // left and 16 pixels higher.
            posButtonBMsg = new Vector2(ATWGame.TITLESAFEAREA.Right - ATWGame.spriteFontSmall.MeasureString("Quit to Main Menu").X - 32, ATWGame.TITLESAFEAREA.Bottom - 32);
            posButtonB = new Vector2(posButtonBMsg.X - 72, ATWGame.TITLESAFEAREA.Bottom - 48);

            // Bars start 160 left of the number and are 128 wide, so they end 32 pixels before it.
            // Example: if posSound.X is 1000, the bar spans 840 to 968. The -12 nudges the 64-high
            // bar up to line up with the text row.
            rectSoundVolume.X = (int)posSound.X - 160;
            rectSoundVolume.Y = (int)posSound.Y - 12;
            rectSoundVolOverlay.X = rectSoundVolume.X;
            rectSoundVolOverlay.Y = rectSoundVolume.Y;

            rectMusicVolume.X = (int)posMusic.X - 160;
            rectMusicVolume.Y = (int)posMusic.Y - 12;
            rectMusicVolOverlay.X = rectMusicVolume.X;
            rectMusicVolOverlay.Y = rectMusicVolume.Y;

            rectSSTimer.X = (int)posSSTimer.X - 160;
            rectSSTimer.Y = (int)posSSTimer.Y - 12;
            rectSSTimerOverlay.X = rectSSTimer.X;
            rectSSTimerOverlay.Y = rectSSTimer.Y;
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Returns immediately while another screen is active. The previous states are then not
            // refreshed, so they still hold the input from the last frame this screen ran.
            if (ATWGame.State != GameState.OptionMenu)
            {
                return;
            }
            padState = GamePad.GetState(ATWGame.playerIndex);
            if (ATWGame.KeyboardEnabled)
                keyState = Keyboard.GetState();

            // The menu updates before any cursor moves below, so moves made this frame take effect
            // in its next update.
            optionMenu.Update(gameTime);

            // Escape leaves the screen the same way B and Back do further down. ResetPosition is
            // called so the cursor starts from its reset position on the next visit. ScheduleSave
            // is called so the edited settings can be stored.
            if ((keyState.IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape)))
            {
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                ATWGame.State = GameState.MainMenu;
                // Seeds the main menu's previous-state fields with this frame's input, so the main
                // menu starts from the input seen here.
                ATWMainMenu.oldKeyState = keyState;
                ATWMainMenu.oldPadState = padState;
                optionMenu.ResetPosition();
                StorageHandler.ScheduleSave();
            }

            if (keyState.IsKeyDown(Keys.Down) && !oldKeyState.IsKeyDown(Keys.Down))
            {
                optionMenu.MoveDown();
            }

            if (keyState.IsKeyDown(Keys.Up) && !oldKeyState.IsKeyDown(Keys.Up))
            {
                optionMenu.MoveUp();
            }

            // Keyboard Left and Right change values without clamping here. The range checks at the
            // end of Update pull a stepped-out value back before it is drawn. Example: index 0
            // goes to -1 and wraps to 4; volume 0 goes to -0.1 and clamps to 0. Only the sound row
            // plays the click on these keys.
            if (keyState.IsKeyDown(Keys.Left) && !oldKeyState.IsKeyDown(Keys.Left))
            {
                switch (optionMenu.CurrentSelection)
                {
                    case 0:
                        ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                        // Decimal steps of 0.1 stay exact, so ten steps from 0 land exactly on 1
                        // and the range checks compare cleanly.
                        ATWGame.PlayerSaveGame.OptionsSoundVolume -= 0.1m;
                        break;
                    case 1:
                        ATWGame.PlayerSaveGame.OptionsMusicVolume -= 0.1m;
                        break;
                    case 2:
                        // A boolean row has only two states, so Left and Right both just flip it.
                        ATWGame.PlayerSaveGame.OptionsRandomPlaylist = !ATWGame.PlayerSaveGame.OptionsRandomPlaylist;
                        break;
                    case 3:
                        ATWGame.PlayerSaveGame.OptionsSSIndex--;
                        break;
                    case 4:
                        ATWGame.PlayerSaveGame.OptionsNightlight = !ATWGame.PlayerSaveGame.OptionsNightlight;
                        break;
                }
            }
            if (keyState.IsKeyDown(Keys.Right) && !oldKeyState.IsKeyDown(Keys.Right))
            {
                switch (optionMenu.CurrentSelection)
                {
                    case 0:
                        ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                        ATWGame.PlayerSaveGame.OptionsSoundVolume += 0.1m;
                        break;
                    case 1:
                        ATWGame.PlayerSaveGame.OptionsMusicVolume += 0.1m;
                        break;
                    case 2:
                        ATWGame.PlayerSaveGame.OptionsRandomPlaylist = !ATWGame.PlayerSaveGame.OptionsRandomPlaylist;
                        break;
                    case 3:
                        ATWGame.PlayerSaveGame.OptionsSSIndex++;
                        break;
                    case 4:
                        ATWGame.PlayerSaveGame.OptionsNightlight = !ATWGame.PlayerSaveGame.OptionsNightlight;
                        break;
                }
            }

            // Exit by gamepad, with the same steps as the Escape branch above.
            if ((padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B)) ||
                (padState.IsButtonDown(Buttons.Back) && !oldPadState.IsButtonDown(Buttons.Back)))
            {
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                ATWGame.State = GameState.MainMenu;
                ATWMainMenu.oldKeyState = keyState;
                ATWMainMenu.oldPadState = padState;
                optionMenu.ResetPosition();
                StorageHandler.ScheduleSave();
            }

            // Confirm cycles the selected value forward rather than clamping it. The checks after
            // the switch wrap an overflow to the start. Example: sound 1.0 goes to 1.1, which is
            // above 1, so it becomes 0. Screen saver index 4 goes to 5 and becomes 0.
            if ((padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A)) ||
                (padState.IsButtonDown(Buttons.Start) && !oldPadState.IsButtonDown(Buttons.Start)) ||
                (keyState.IsKeyDown(Keys.Enter) && !oldKeyState.IsKeyDown(Keys.Enter)))
            {
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                switch (optionMenu.CurrentSelection)
                {
                    case 0:
                        ATWGame.PlayerSaveGame.OptionsSoundVolume += 0.1m;
                        break;
                    case 1:
                        ATWGame.PlayerSaveGame.OptionsMusicVolume += 0.1m;
                        break;
                    case 2:
                        ATWGame.PlayerSaveGame.OptionsRandomPlaylist = !ATWGame.PlayerSaveGame.OptionsRandomPlaylist;
                        break;
                    case 3:
                        ATWGame.PlayerSaveGame.OptionsSSIndex += 1;
                        break;
                    case 4:
                        ATWGame.PlayerSaveGame.OptionsNightlight = !ATWGame.PlayerSaveGame.OptionsNightlight;
                        break;
                    // Storage row. It acts only when storage is currently acquired and the system
                    // Guide is not showing. It clears Result and the acquired and acquiring flags
                    // and sets AcquireStorage, putting StorageHandler back into its request state
                    // so a device is chosen again.
                    case 5:
                        if (StorageHandler.StorageAcquired && !Guide.IsVisible)
                        {
                            StorageHandler.Result = null;
                            StorageHandler.AcquireStorage = true;
                            StorageHandler.AcquiringStorage = false;
                            StorageHandler.StorageAcquired = false;
                        }
                        break;
                }
                if (ATWGame.PlayerSaveGame.OptionsSoundVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsSoundVolume = 0m;
                }
                if (ATWGame.PlayerSaveGame.OptionsMusicVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsMusicVolume = 0m;
                }
                if (ATWGame.PlayerSaveGame.OptionsSSIndex > 4)
                {
                    ATWGame.PlayerSaveGame.OptionsSSIndex = 0;
                }
            }

            // Stick moves fire only while the matching timer is 0, that is on the first frame of a
            // push and again each time the timer rolls past delayInit. Example: with 16 ms frames
            // the timer reaches 208 on the 13th held frame, is reset to 0, and the next frame
            // moves again.
            if (padState.ThumbSticks.Left.Y < -0.25f && JoyDownTime == 0)
            {
                optionMenu.MoveDown();
            }

            if (padState.ThumbSticks.Left.Y > 0.25f && JoyUpTime == 0)
            {
                optionMenu.MoveUp();
            }

            // The D-pad has its own timers, so a D-pad hold repeats on its own cycle. The stick
            // conditions above gate only the stick moves.
            if (padState.IsButtonDown(Buttons.DPadDown) && DPadDownTime == 0)
            {
                optionMenu.MoveDown();
            }

            if (padState.IsButtonDown(Buttons.DPadUp) && DPadUpTime == 0)
            {
                optionMenu.MoveUp();
            }

            // A held down direction advances the down timer and zeroes the up timer, so switching
            // direction starts the new timer at 0 and moves at once. ElapsedGameTime.Milliseconds
            // is the milliseconds part of the frame time, not a total.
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

            // A centred stick clears both stick timers, so the next push moves straight away.
            if (padState.ThumbSticks.Left.Y == 0)
            {
                JoyUpTime = 0;
                JoyDownTime = 0;
            }
            if (padState.IsButtonDown(Buttons.DPadDown))
            {
                DPadDownTime += gameTime.ElapsedGameTime.Milliseconds;
            }
            if (padState.IsButtonDown(Buttons.DPadUp))
            {
                DPadUpTime += gameTime.ElapsedGameTime.Milliseconds;
            }
            // Releasing a D-pad direction zeroes its timer so the next press moves immediately.
            if (!padState.IsButtonDown(Buttons.DPadUp))
            {
                DPadUpTime = 0;
            }
            if (!padState.IsButtonDown(Buttons.DPadDown))
            {
                DPadDownTime = 0;
            }

            // Rolling a timer back to 0 after it passes delayInit is what triggers the repeat move
            // on the following frame.
            if (JoyUpTime > delayInit) { JoyUpTime = 0; }
            if (JoyDownTime > delayInit) { JoyDownTime = 0; }
            if (DPadUpTime > delayInit) { DPadUpTime = 0; }
            if (DPadDownTime > delayInit) { DPadDownTime = 0; }

            // Left on the gamepad is a new D-pad press or the stick crossing -0.25 this frame.
            // Comparing with the old stick position means a held stick steps once rather than
            // every frame.
            if ((padState.IsButtonDown(Buttons.DPadLeft) && !oldPadState.IsButtonDown(Buttons.DPadLeft)) ||
                (padState.ThumbSticks.Left.X < -0.25f && oldPadState.ThumbSticks.Left.X >= -0.25f))
            {
                switch (optionMenu.CurrentSelection)
                {
                    case 0:
                        ATWGame.PlayerSaveGame.OptionsSoundVolume -= 0.1m;
                        break;
                    case 1:
                        ATWGame.PlayerSaveGame.OptionsMusicVolume -= 0.1m;
                        break;
                    case 2:
                        ATWGame.PlayerSaveGame.OptionsRandomPlaylist = !ATWGame.PlayerSaveGame.OptionsRandomPlaylist;
                        break;
                    case 3:
                        ATWGame.PlayerSaveGame.OptionsSSIndex--;
                        break;
                    case 4:
                        ATWGame.PlayerSaveGame.OptionsNightlight = !ATWGame.PlayerSaveGame.OptionsNightlight;
                        break;
                }
                // Unlike Confirm, Left and Right clamp the volumes at 0 and 1 instead of wrapping.
                // The screen saver index still wraps between 0 and 4.
                if (ATWGame.PlayerSaveGame.OptionsSoundVolume < 0m)
                {
                    ATWGame.PlayerSaveGame.OptionsSoundVolume = 0m;
                }
                if (ATWGame.PlayerSaveGame.OptionsSoundVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsSoundVolume = 1m;
                }
                if (ATWGame.PlayerSaveGame.OptionsMusicVolume < 0m)
                {
                    ATWGame.PlayerSaveGame.OptionsMusicVolume = 0m;
                }
                if (ATWGame.PlayerSaveGame.OptionsMusicVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsMusicVolume = 1m;
                }
                if (ATWGame.PlayerSaveGame.OptionsSSIndex < 0)
                {
                    ATWGame.PlayerSaveGame.OptionsSSIndex = 4;
                }
                if (ATWGame.PlayerSaveGame.OptionsSSIndex > 4)
                {
                    ATWGame.PlayerSaveGame.OptionsSSIndex = 0;
                }
                // No click on the storage row, where Left and Right change nothing.
                if (optionMenu.CurrentSelection != 5)
                {
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                }
            }

            // Right mirrors the Left branch: a new D-pad press or the stick rising past 0.25 this
            // frame.
            if ((padState.IsButtonDown(Buttons.DPadRight) && !oldPadState.IsButtonDown(Buttons.DPadRight)) ||
                (padState.ThumbSticks.Left.X > 0.25f && oldPadState.ThumbSticks.Left.X <= 0.25f))
            {

                switch (optionMenu.CurrentSelection)
                {
                    case 0:
                        ATWGame.PlayerSaveGame.OptionsSoundVolume += 0.1m;
                        break;
                    case 1:
                        ATWGame.PlayerSaveGame.OptionsMusicVolume += 0.1m;
                        break;
                    case 2:
                        ATWGame.PlayerSaveGame.OptionsRandomPlaylist = !ATWGame.PlayerSaveGame.OptionsRandomPlaylist;
                        break;
                    case 3:
                        ATWGame.PlayerSaveGame.OptionsSSIndex += 1;
                        break;
                    case 4:
                        ATWGame.PlayerSaveGame.OptionsNightlight = !ATWGame.PlayerSaveGame.OptionsNightlight;
                        break;
                }
                if (ATWGame.PlayerSaveGame.OptionsSoundVolume < 0m)
                {
                    ATWGame.PlayerSaveGame.OptionsSoundVolume = 0m;
                }
                if (ATWGame.PlayerSaveGame.OptionsSoundVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsSoundVolume = 1m;
                }
                if (ATWGame.PlayerSaveGame.OptionsMusicVolume < 0m)
                {
                    ATWGame.PlayerSaveGame.OptionsMusicVolume = 0m;
                }
                if (ATWGame.PlayerSaveGame.OptionsMusicVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsMusicVolume = 1m;
                }
                if (ATWGame.PlayerSaveGame.OptionsSSIndex < 0)
                {
                    ATWGame.PlayerSaveGame.OptionsSSIndex = 4;
                }
                if (ATWGame.PlayerSaveGame.OptionsSSIndex > 4)
                {
                    ATWGame.PlayerSaveGame.OptionsSSIndex = 0;
                }
                if (optionMenu.CurrentSelection != 5)
                {
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0f, 0f);
                }
            }
            // These final range checks run every frame for every input path, so PlayerSaveGame
            // leaves Update with volumes in 0 to 1 and the index in 0 to 4. They are what clamp
            // keyboard Left and Right changes, and Draw depends on them to index
            // SSTimeListDisplay.
            if (ATWGame.PlayerSaveGame.OptionsSoundVolume < 0m)
            {
                ATWGame.PlayerSaveGame.OptionsSoundVolume = 0m;
            }
            if (ATWGame.PlayerSaveGame.OptionsSoundVolume > 1m)
            {
                ATWGame.PlayerSaveGame.OptionsSoundVolume = 1m;
            }
            if (ATWGame.PlayerSaveGame.OptionsMusicVolume < 0m)
            {
                ATWGame.PlayerSaveGame.OptionsMusicVolume = 0m;
            }
            if (ATWGame.PlayerSaveGame.OptionsMusicVolume > 1m)
            {
                ATWGame.PlayerSaveGame.OptionsMusicVolume = 1m;
            }
            if (ATWGame.PlayerSaveGame.OptionsSSIndex < 0)
            {
                ATWGame.PlayerSaveGame.OptionsSSIndex = 4;
            }
            if (ATWGame.PlayerSaveGame.OptionsSSIndex > 4)
            {
                ATWGame.PlayerSaveGame.OptionsSSIndex = 0;
            }

            // Filled width is 128 times the volume, truncated. Example: 0.7 gives 89.6, drawn as
            // 89 pixels. Overlay and source share the width so the texture is cropped, not
            // squeezed.
            rectSoundVolOverlay.Width = rectSoundVolFrame.Width = (int)((128m) * ATWGame.PlayerSaveGame.OptionsSoundVolume);
            rectMusicVolOverlay.Width = rectMusicVolFrame.Width = (int)((128m) * ATWGame.PlayerSaveGame.OptionsMusicVolume);
            // Each index step fills a fifth of 128 pixels. Example: index 0 gives 25.6, truncated
            // to 25; index 4 gives 128, the full bar.
            rectSSTimerOverlay.Width = rectSSTimerFrame.Width = (int)(25.6f * (ATWGame.PlayerSaveGame.OptionsSSIndex + 1));

            // Stored last, after every edge test, so the next frame compares against this frame's
            // input.
            oldPadState = padState;
            oldKeyState = keyState;

            base.Update(gameTime);
        }

        /// <summary>
        /// Allows the game component to draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // Draws nothing unless the options screen is active, matching the gate in Update.
            if (ATWGame.State != GameState.OptionMenu)
            {
                return;
            }
            ATWGame.spriteBatch.Begin();
                ATWGame.spriteBatch.Draw(ATWGame.texMenuBackground02, ATWGame.rectMenuBackground, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texTitleMenus, titlePosition, titleRectangle, Color.White);
                optionMenu.Draw();

                ATWGame.spriteBatch.Draw(ATWGame.texButtonB, posButtonB, Color.White);

                // Every text item is drawn twice. Pass 0 draws a black copy offset by (2,2) as a
                // shadow, and pass 1 draws the coloured text in place over it.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        curColor = Color.Black;
                        curOffset = vecOffset2;
                    }
                    if (i == 1)
                    {
                        curColor = optionMenu.ColorDim;
                        curOffset = vecOffset0;
                    }
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Quit to Main Menu", posButtonBMsg + curOffset, curColor);


                    // Volumes are shown as whole tenths. Example: 0.7 times 10 gives 7. The index
                    // into SSTimeListDisplay relies on Update having kept it within 0 to 4.
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, ((int)(ATWGame.PlayerSaveGame.OptionsSoundVolume * 10)).ToString(), posSound + curOffset, curColor);
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, ((int)(ATWGame.PlayerSaveGame.OptionsMusicVolume * 10)).ToString(), posMusic + curOffset, curColor);
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, ATWScreenSaver.SSTimeListDisplay[ATWGame.PlayerSaveGame.OptionsSSIndex].ToString(), posSSTimer + curOffset, curColor);

                    // In the coloured pass the chosen answer is drawn in the menu colour and the
                    // other in the dim colour. In the shadow pass curColor stays black, so these
                    // checks leave the shadows black.
                    if (curColor != Color.Black)
                    {
                        if (ATWGame.PlayerSaveGame.OptionsRandomPlaylist)
                        {
                            curColor = optionMenu.Color;
                        }
                        else
                        {
                            curColor = optionMenu.ColorDim;
                        }
                    }
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "Yes", posRandomYes + curOffset, curColor);

                    // Same check as for Yes, with the condition inverted, so exactly one of Yes
                    // and No is highlighted.
                    if (curColor != Color.Black)
                    {
                        if (!ATWGame.PlayerSaveGame.OptionsRandomPlaylist)
                        {
                            curColor = optionMenu.Color;
                        }
                        else
                        {
                            curColor = optionMenu.ColorDim;
                        }
                    }
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "No", posRandomNo + curOffset, curColor);

                    // The nightlight pair uses the same highlight rule, driven by
                    // OptionsNightlight.
                    if (curColor != Color.Black)
                    {
                        if (ATWGame.PlayerSaveGame.OptionsNightlight)
                        {
                            curColor = optionMenu.Color;
                        }
                        else
                        {
                            curColor = optionMenu.ColorDim;
                        }
                    }
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "Yes", posNightYes + curOffset, curColor);
                    if (curColor != Color.Black)
                    {
                        if (!ATWGame.PlayerSaveGame.OptionsNightlight)
                        {
                            curColor = optionMenu.Color;
                        }
                        else
                        {
                            curColor = optionMenu.ColorDim;
                        }
                    }
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "No", posNightNo + curOffset, curColor);
                }
                    // The bars are drawn after the text loop, each as a faint full-length
                    // background followed by the cropped overlay whose width Update last set.
                    ATWGame.spriteBatch.Draw(ATWGame.texVolume, rectSoundVolume, colorHalfFade);
                    ATWGame.spriteBatch.Draw(ATWGame.texVolume, rectSoundVolOverlay, rectSoundVolFrame, Color.White);

                    ATWGame.spriteBatch.Draw(ATWGame.texVolume, rectMusicVolume, colorHalfFade);
                    ATWGame.spriteBatch.Draw(ATWGame.texVolume, rectMusicVolOverlay, rectMusicVolFrame, Color.White);

                    ATWGame.spriteBatch.Draw(ATWGame.texVolume, rectSSTimer, colorHalfFade);
                    ATWGame.spriteBatch.Draw(ATWGame.texVolume, rectSSTimerOverlay, rectSSTimerFrame, Color.White);
            ATWGame.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
