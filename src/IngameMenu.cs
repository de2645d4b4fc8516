/*
 * Draws and drives the overlay on top of gameplay: a pause box, game-over, out-of-time and
 * trial-over boxes, a round-end summary, and a notice strip for saving, loading and short
 * messages. Update reads input only while ATWGame.State is InGameMenu or InGamePaused, picks its
 * behaviour from the static IngameMenuType, and on a fresh press switches ATWGame.State and calls
 * into RoundManager and StorageHandler. Draw paints the notice strip in every state, then, in
 * those two states, hands off to one Draw method for the current menu type. Most state is static
 * so other code can set the menu type, call SendMessage or read input states. Layout is computed
 * once in Initialize from screen size and font and texture measurements, so those assets must be
 * loaded first.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AroundTheWorld {
	public class IngameMenu : Microsoft.Xna.Framework.DrawableGameComponent {
		/// <summary>
		/// Set to 4 when the player quits from Paused, OutOfTime, TrialOver or RoundEnd; the
		/// GameOver quit leaves it unchanged, and nothing in this class reads or clears it.
		/// </summary>
		public static int GameWasQuit = 0;
		public static IngameMenuType IngameMenuType;
		/// <summary>
		/// Input delay: ActiveTime counts seconds while a menu is up, and Active turns true once it
		/// reaches 2. Both are reset whenever the game is outside the two menu states.
		/// </summary>
		public static bool Active = false;
		public static float ActiveTime = 0;
		public static Color ColorEnabled = new Color(255, 255, 255, 255);
		public static Color ColorDisabled = new Color(255, 255, 255, 64);
		/// <summary>
		/// Set every Update to ColorDisabled (alpha 64) during the delay and to ColorEnabled after
		/// it, so buttons and labels look dimmed until they respond.
		/// </summary>
		public static Color ColorActive;
		
		/// <summary>
		/// A SendMessage notice stays up until more than 3000 ms of game time has built up in
		/// displayTime.
		/// </summary>
		private static bool displayMessageActive = false;
		private static string displayMessage = "";
		private static float displayTime = 0;
		private static Vector2 displayMessagePos = Vector2.Zero;
 
		/// <summary>
		/// Notice strip geometry; a start X of 0 means "not laid out yet", and Draw fills these in
		/// when a notice appears.
		/// </summary>
		private static Vector2 posNoticeStart = Vector2.Zero;
		private static Vector2 posNoticeEnd = Vector2.Zero;
		/// <summary>
		/// The start cap's origin (32,32) puts the 32x64 frame's right edge on posNoticeStart and
		/// centres it vertically; the end cap's origin (0,32) puts its left edge on posNoticeEnd,
		/// so rectNoticeMiddle bridges the two exactly.
		/// </summary>
		private static Vector2 posNoticeStartOrigin = new Vector2(32, 32);
		private static Vector2 posNoticeEndOrigin = new Vector2(0, 32);
		private static Rectangle rectNoticeMiddle = new Rectangle(0, 0, 0, 0);
 
		/// <summary>
		/// Source frames inside texNotice: start cap at x 0, end cap at x 32, stretchable middle at
		/// x 96, each 32x64.
		/// </summary>
		private static Rectangle rectNoticeStartFrame = new Rectangle(0, 0, 32, 64);
		private static Rectangle rectNoticeEndFrame = new Rectangle(32, 0, 32, 64);
		private static Rectangle rectNoticeMiddleFrame = new Rectangle(96, 0, 32, 64);
 
		private static Color colorNotice = new Color(255, 255, 255, 128);
 
		private Vector3 NullVec = Vector3.Zero;

		/// <summary>
		/// The 512x256 box is shared by the pause, game-over, out-of-time and trial-over screens;
		/// the 640x448 box is the round-end summary. Both are centred in Initialize.
		/// </summary>
		private Rectangle rectIngamePause = new Rectangle(0, 0, 512, 256);
		private Rectangle rectIngameMenu = new Rectangle(0, 0, 640, 448);
 
 
		private Vector2 posPauseMsg;
		private Vector2 posPauseBackMsg;
		private Vector2 posPauseBackMsg2;
		private Vector2 posPauseBackMsg3;
		private Vector2 posPauseBack;
		private Vector2 posGameOverMsg;
		private Vector2 posGameOverBackMsg;
		private Vector2 posOutOfTimeMsg;
		private Vector2 posOutOfTimeBackButton;
		private Vector2 posOutOfTimeAButton;
		private Vector2 posOutOfTimeRetryMsg;
		private Vector2 posOutOfTimeQuitMsg;
		private Vector2 posTrialOver1;
		private Vector2 posTrialOver2;
		private Vector2 posCurRoundComplete;
		private Vector2 posCurRoundPoints;
		private Vector2 posCurRoundTime;
		private Vector2 posCurRoundMult;
		private Vector2 posCurRoundAdd;
		private Vector2 posCurRoundTotal;
		private Vector2 posCurPlayerTotal;
		private Vector2 posHighScore;
		private Vector2 posNextRound;
		private Vector2 posNextRoundPoints;
		private Vector2 posButtonA;
		private Vector2 posButtonB;
		private Vector2 posButtonAMsg;
		private Vector2 posButtonBMsg;
		private Vector2 posThumbnail;
		private Rectangle rectThumbnail;
		
		/// <summary>
		/// Crossfade state for cycling unlocked wallpaper thumbnails: texQueueCurrent is drawn
		/// opaque, texQueueNext fades in over it with colorFade's alpha.
		/// </summary>
		private float texFadeTime = 0;
		private int texQueueCurrent = 0;
		private int texQueueNext = 1;
		private Color colorFade = Color.White;
 
		/// <summary>
		/// The old states hold the previous frame's input, so "down now and not down before"
		/// detects a fresh press.
		/// </summary>
		public static KeyboardState keyState;
		public static KeyboardState oldKeyState;
		public static GamePadState padState;
		public static GamePadState oldPadState;
 
		/// <summary>
		/// Drop shadow: text is drawn first in black shifted by offset (2,2), then in its real
		/// colour with no offset; curOffset and curColor carry the pass inside the two-pass loops.
		/// </summary>
		private Vector2 NoOffset = Vector2.Zero;
		private Vector2 offset = new Vector2(2, 2);
		private Vector2 curOffset;
		private Color curColor;
 
		public IngameMenu(Game game) : base(game) {
		}
 
		/// <summary>
		/// Lays out every position from screen size, text widths and button widths. For example,
		/// with a 1280-wide screen the pause box X would be 640 - 256 = 384.
		/// </summary>
		public override void Initialize() {
			// Paused is the default type until other code sets it.
			IngameMenuType = IngameMenuType.Paused;
		 
			rectIngamePause.X = (ATWGame.SCREENWIDTH / 2) - (rectIngamePause.Width / 2);
			rectIngamePause.Y = (ATWGame.SCREENHEIGHT / 2) - (rectIngamePause.Height / 2);
			posPauseMsg = new Vector2(rectIngamePause.Center.X - ATWGame.spriteFontLarge.MeasureString("Paused").X / 2, rectIngamePause.Y + 32);
			posPauseBackMsg = new Vector2(rectIngamePause.X + 64, rectIngamePause.Y + 112);
			// The back button image sits right after the measured width of "You can press ",
			// raised 16 px, and the second fragment starts after the button's width, so text and
			// button read as one sentence.
			posPauseBack = new Vector2(posPauseBackMsg.X + ATWGame.spriteFontMed.MeasureString("You can press ").X, posPauseBackMsg.Y - 16);
			posPauseBackMsg2 = new Vector2(posPauseBack.X + ATWGame.texButtonBack.Width, posPauseBackMsg.Y);
			// The last line is centred in the box and placed one text-line height below the first
			// line.
			posPauseBackMsg3 = new Vector2(rectIngamePause.Center.X - ATWGame.spriteFontMed.MeasureString("Main Menu.").X / 2, posPauseBackMsg.Y + ATWGame.spriteFontMed.MeasureString("Main Menu.").Y);
			posGameOverMsg = new Vector2(rectIngamePause.Center.X - ATWGame.spriteFontLarge.MeasureString("Game Over").X / 2, rectIngamePause.Y + 16);
			// The game-over prompt starts here but reuses posPauseBack, posPauseBackMsg2 and
			// posPauseBackMsg3 for the rest of its sentence.
			posGameOverBackMsg = new Vector2(rectIngamePause.X + 80, rectIngamePause.Y + 112);
			posOutOfTimeMsg = new Vector2(rectIngamePause.X + 128, rectIngamePause.Y + 16);
			// Two stacked rows, the A button 48 px above the back button; each label sits 4 px
			// right of its button and 16 px lower. The trial-over screen reuses these rows.
			posOutOfTimeBackButton = new Vector2(rectIngamePause.X + 16, rectIngamePause.Bottom - 128);
			posOutOfTimeAButton = new Vector2(rectIngamePause.X + 16, rectIngamePause.Bottom - 176);
			posOutOfTimeRetryMsg = new Vector2(posOutOfTimeAButton.X + ATWGame.texButtonA.Width + 4, posOutOfTimeAButton.Y + 16);
			posOutOfTimeQuitMsg = new Vector2(posOutOfTimeBackButton.X + ATWGame.texButtonBack.Width + 4, posOutOfTimeBackButton.Y + 16);
			// Both trial lines are centred by subtracting half their measured width from the box's
			// centre.
			posTrialOver1 = new Vector2(rectIngamePause.X + (rectIngamePause.Width/2 - ATWGame.spriteFont.MeasureString("Thank you for playing the").X/2), rectIngamePause.Y + 16);
			posTrialOver2 = new Vector2(rectIngamePause.X + (rectIngamePause.Width / 2 - ATWGame.spriteFont.MeasureString("Trial Version!").X / 2), rectIngamePause.Y + 48);

			rectIngameMenu.X = (ATWGame.SCREENWIDTH / 2) - (rectIngameMenu.Width / 2);
			rectIngameMenu.Y = (ATWGame.SCREENHEIGHT / 2) - (rectIngameMenu.Height / 2);
			posCurRoundComplete = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Y + 8);
			posCurRoundPoints = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Y + 68);
			posCurRoundTime = new Vector2(rectIngameMenu.X + 64, rectIngameMenu.Y + 96);
			posCurRoundMult = new Vector2(rectIngameMenu.X + 64, rectIngameMenu.Y + 124);
			posCurRoundAdd = new Vector2(rectIngameMenu.X + 64, rectIngameMenu.Y + 152);
			posCurRoundTotal = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Y + 180);
			posCurPlayerTotal = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Y + 236);
			posHighScore = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Y + 264);
			posNextRound = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Bottom - 140);
			posNextRoundPoints = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Bottom - 96);
			posButtonA = new Vector2(rectIngameMenu.X + 32, rectIngameMenu.Bottom - 64);
			posButtonAMsg = new Vector2(rectIngameMenu.X + 96, rectIngameMenu.Bottom - 48);
			posButtonB = new Vector2(rectIngameMenu.Right - 304, rectIngameMenu.Bottom - 64);
			posButtonBMsg = new Vector2(rectIngameMenu.Right - 232, rectIngameMenu.Bottom - 48);
			// 224x224 thumbnail area near the top right of the summary; its label is inset 8 px
			// from the corner.
			rectThumbnail = new Rectangle(rectIngameMenu.Right - 256, rectIngameMenu.Top + 64, 224, 224);
			posThumbnail = new Vector2(rectThumbnail.X + 8, rectThumbnail.Y + 8);
			// Starts fully transparent so the next thumbnail stays hidden until the fade begins.
			colorFade.A = 0;
		 
			base.Initialize();
		}

		public override void Update(GameTime gameTime) {

			// The message timer runs in every game state, so a notice expires even when no menu is
			// open.
			if (displayMessageActive) {
				displayTime += gameTime.ElapsedGameTime.Milliseconds;
				if (displayTime > 3000) {
					displayTime = 0;
					displayMessage = "";
					displayMessageActive = false;
				}
			}
			
			// Outside the round-end menu the thumbnail cycle goes back to the first pair with no
			// fade time, so each summary starts from the first unlock.
			if (ATWGame.State != GameState.InGameMenu) {
				texQueueCurrent = 0;
				texQueueNext = 1;
				texFadeTime = 0;
			}
			
			// Leaving both menu states resets the input delay and returns before input is read, so
			// the old input states keep whatever they held when the menu closed.
			if (ATWGame.State != GameState.InGameMenu && ATWGame.State != GameState.InGamePaused) {
				Active = false;
				ActiveTime = 0;
				return;
			}

			// Apart from OutOfTime and GameOver, the menu waits while any of the four location
			// messages is showing: no delay counting, no input and no old-state update.
			// DrawRoundEnd and DrawTrialOver also draw nothing during that time.
			if (IngameMenuType != IngameMenuType.OutOfTime && IngameMenuType != IngameMenuType.GameOver) {
				if (ATWGameplay.LocN.Message.Active || ATWGameplay.LocE.Message.Active || ATWGameplay.LocW.Message.Active || ATWGameplay.LocS.Message.Active) return;
			}
			 
			// Seconds come from the millisecond part of the frame time; at 16 ms per frame,
			// ActiveTime gains 0.016 and reaches 2 after about 125 frames.
			if (ActiveTime < 2) {
				ActiveTime += gameTime.ElapsedGameTime.Milliseconds * .001f;
				ColorActive = ColorDisabled;
			} else {
				Active = true;
				ColorActive = ColorEnabled;
			}
 
 
			padState = GamePad.GetState(ATWGame.playerIndex);
			// When the keyboard is disabled, keyState keeps its last value, and after one frame it
			// equals oldKeyState, so no key press can register.
			if (ATWGame.KeyboardEnabled) keyState = Keyboard.GetState();
 
			//Back
			if (IngameMenuType == IngameMenuType.GameOver) {
				// Game over offers only B, and only after the delay: back to the main menu with
				// the game reset, a fresh round set up and pending unlocks cleared. Handing
				// keyState and padState to the main menu's old states makes this press already
				// count as held there.
				if (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B) && Active) {
					ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
					ATWGame.State = GameState.MainMenu;
					ATWMainMenu.oldKeyState = keyState;
					ATWMainMenu.oldPadState = padState;
					RoundManager.ResetGame();
					RoundManager.StartNewRound();
					StorageHandler.UnlockQueue.Clear();
				}
			}
 
			if (IngameMenuType == IngameMenuType.Paused) {
				// Pause resumes on a fresh Start, Back or A and quits on B or Escape, with no
				// Active check, so it reacts at once. No click sound plays for either.
				if ((padState.IsButtonDown(Buttons.Start) && !oldPadState.IsButtonDown(Buttons.Start)) || (padState.IsButtonDown(Buttons.Back) && !oldPadState.IsButtonDown(Buttons.Back)) || (padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A))) {
					ATWGame.State = GameState.InGame;
					ATWGame.atwGameplay.oldKeyState = keyState;
					ATWGame.atwGameplay.oldPadState = padState;
					RoundManager.ChangeLocations();
				}

				if ((padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B)) || (keyState.IsKeyDown(Keys.Escape) && !oldKeyState.IsKeyDown(Keys.Escape))) {
					GameWasQuit = 4;
					ATWGame.State = GameState.MainMenu;
					ATWMainMenu.oldKeyState = keyState;
					ATWMainMenu.oldPadState = padState;
					RoundManager.ResetGame();
					RoundManager.StartNewRound();
				}
			}
 
			if (IngameMenuType == IngameMenuType.OutOfTime) {
				// A retries the round, taking one from PlayerRetries before RestartRound.
				if (padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A) && Active) {
					ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
					ATWGame.State = GameState.InGame;
					ATWGame.atwGameplay.oldKeyState = keyState;
					ATWGame.atwGameplay.oldPadState = padState;
					RoundManager.PlayerRetries--;
					RoundManager.RestartRound();
					StorageHandler.UnlockQueue.Clear();
				}
				if (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B) && Active) {
					GameWasQuit = 4;
					ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
					ATWGame.State = GameState.MainMenu;
					ATWMainMenu.oldKeyState = keyState;
					ATWMainMenu.oldPadState = padState;
					RoundManager.ResetGame();
					RoundManager.StartNewRound();
					StorageHandler.UnlockQueue.Clear();
				}
			}
 
			if (IngameMenuType == IngameMenuType.TrialOver) {
				// Once the trial has ended (for example after a purchase), both unlock checks run
				// and the menu becomes RoundEnd. The RoundEnd block below then runs in this same
				// frame.
				if (!Guide.IsTrialMode) {
					StorageHandler.CheckUnlocks(true);
					StorageHandler.CheckUnlocks(false);
					IngameMenuType = IngameMenuType.RoundEnd;
					ATWGame.State = GameState.InGameMenu;
				}
				if (padState.IsButtonDown(Buttons.X) && !oldPadState.IsButtonDown(Buttons.X) && Active) {
					// The marketplace opens only when not on PC and the current player is signed
					// in to Live; every other case shows the same notice through SendMessage.
					if (!ATWGame.IsOnPC && ATWGame.currentPlayer != null) {
						if (ATWGame.currentPlayer.IsSignedInToLive) {
							Guide.ShowMarketplace(ATWGame.playerIndex);
						} else SendMessage("Purchasing is disabled. This profile is not Xbox Live-enabled.");
					} else SendMessage("Purchasing is disabled. This profile is not Xbox Live-enabled.");
				}
				if (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B) && Active) {
					GameWasQuit = 4;
					ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
					ATWGame.State = GameState.MainMenu;
					ATWMainMenu.oldKeyState = keyState;
					ATWMainMenu.oldPadState = padState;
					RoundManager.ResetGame();
					RoundManager.StartNewRound();
					StorageHandler.UnlockQueue.Clear();
				}
			}
 
			if (IngameMenuType == IngameMenuType.RoundEnd) {
				// Continue accepts A or Enter but only after the delay, then starts the next round
				// and clears the unlock queue, since the summary has already shown it.
				if ((padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A)) || (keyState.IsKeyDown(Keys.Enter) && !oldKeyState.IsKeyDown(Keys.Enter))) {
					if (Active) {
						ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
						ATWGame.State = GameState.InGame;
						ATWGame.atwGameplay.oldKeyState = keyState;
						ATWGame.atwGameplay.oldPadState = padState;
						RoundManager.StartNewRound();
						StorageHandler.UnlockQueue.Clear();
					}
				}
				if (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B) && Active) {
					GameWasQuit = 4;
					ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
					ATWGame.State = GameState.MainMenu;
					ATWMainMenu.oldKeyState = keyState;
					ATWMainMenu.oldPadState = padState;
					RoundManager.ResetGame();
					RoundManager.StartNewRound();
					StorageHandler.UnlockQueue.Clear();
				}
 
				// With two or more unlocks, each thumbnail is held for 2 s, then the next fades in
				// between 2 and 3 s. At 16 ms frames alpha rises by (byte)(255*0.016) = 4 per
				// frame.
				if (StorageHandler.UnlockQueue.Count() > 1) {
					texFadeTime += gameTime.ElapsedGameTime.Milliseconds * .001f;
					if (texFadeTime > 2 && texFadeTime < 3 && colorFade.A < 255) {
						colorFade.A += (byte)(255 * .001 * gameTime.ElapsedGameTime.Milliseconds);
					}
					// After 3 s the pair advances and wraps; with 3 unlocks the pairs go (0,1),
					// (1,2), (2,0), (0,1).
					if (texFadeTime > 3) {
						texFadeTime = 0;
						colorFade.A = 0;
						texQueueCurrent++;
						if (texQueueCurrent >= StorageHandler.UnlockQueue.Count()) texQueueCurrent = 0;
						texQueueNext++;
						if (texQueueNext >= StorageHandler.UnlockQueue.Count()) texQueueNext = 0;
					}
				}
			}
 
			// Reached only when no early return happened above, so input edges are measured
			// against the last frame that handled input.
			oldPadState = padState;
			oldKeyState = keyState;
			base.Update(gameTime);
		}
 
		public override void Draw(GameTime gameTime) {
			// The title-safe overlay gets its own batch, drawn in every state when enabled.
			ATWGame.spriteBatch.Begin();
			if (ATWGame.ShowTitleSafeArea) {
				ATWGame.spriteBatch.Draw(ATWGame.texTitleSafeArea, ATWGame.TITLESAFEAREA, Color.White);
			}
			ATWGame.spriteBatch.End();
			ATWGame.spriteBatch.Begin();
			// With no notice showing, the strip geometry goes back to the "not laid out" marker so
			// the next notice measures its own length.
			if (!StorageHandler.IsLoading && !StorageHandler.IsSaving && !displayMessageActive) {
				posNoticeStart.X = 0;
				posNoticeStart.Y = 0;
				posNoticeEnd.X = 0;
				posNoticeEnd.Y = 0;
			}
			if (StorageHandler.IsSaving || StorageHandler.IsLoading) {
				// For saving or loading, the strip runs from just past the message start to the
				// load icon. Its vertical centre is the message Y plus half a line height,
				// measured with a short sample string.
				if (posNoticeStart.X == 0) {
					posNoticeStart.X = ATWGame.loadSaveMsgPos.X + 16;
					posNoticeStart.Y = ATWGame.loadSaveMsgPos.Y + ATWGame.spriteFontSmall.MeasureString("Hi!").Y / 2;
					posNoticeEnd.X = ATWGame.loadIconPos.X;
					posNoticeEnd.Y = ATWGame.loadIconPos.Y;
					rectNoticeMiddle = new Rectangle((int)posNoticeStart.X, (int)posNoticeStart.Y - 32, (int)(posNoticeEnd.X - posNoticeStart.X), 64);
				}
			}
			// A message strip ends at displayMessagePos instead, which SendMessage placed 48 px
			// past the end of the text. Whichever notice lays out the strip first keeps that
			// geometry while any notice is showing.
			if (displayMessageActive && posNoticeStart.X == 0) {
				posNoticeStart.X = ATWGame.loadSaveMsgPos.X + 16;
				posNoticeStart.Y = ATWGame.loadSaveMsgPos.Y + ATWGame.spriteFontSmall.MeasureString("Hi!").Y / 2;
				posNoticeEnd.X = displayMessagePos.X;
				posNoticeEnd.Y = displayMessagePos.Y;
				rectNoticeMiddle = new Rectangle((int)posNoticeStart.X, (int)posNoticeStart.Y - 32, (int)(posNoticeEnd.X - posNoticeStart.X), 64);
			}
			if (StorageHandler.IsSaving || StorageHandler.IsLoading || displayMessageActive) {
				// End caps are drawn at the two points through their origins, and the middle frame
				// is stretched across the rectangle between them.
				ATWGame.spriteBatch.Draw(ATWGame.texNotice, posNoticeStart, rectNoticeStartFrame, colorNotice, 0f, posNoticeStartOrigin, 1f, SpriteEffects.None, 1f);
				ATWGame.spriteBatch.Draw(ATWGame.texNotice, posNoticeEnd, rectNoticeEndFrame, colorNotice, 0f, posNoticeEndOrigin, 1f, SpriteEffects.None, 1f);
				ATWGame.spriteBatch.Draw(ATWGame.texNotice, rectNoticeMiddle, rectNoticeMiddleFrame, colorNotice);
			}
			if (StorageHandler.IsSaving) {
				// Save and load text is drawn as a black shadow first, then in ColorDim at the
				// same notice position.
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Saving... Do not turn off your console.", ATWGame.loadSaveMsgPos + offset, ATWGame.ColorBlack);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Saving... Do not turn off your console.", ATWGame.loadSaveMsgPos, ATWGame.ColorDim);
			}
			if (StorageHandler.IsLoading) {
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Loading... Do not turn off your console.", ATWGame.loadSaveMsgPos + offset, ATWGame.ColorBlack);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Loading... Do not turn off your console.", ATWGame.loadSaveMsgPos, ATWGame.ColorDim);
			}
			if (displayMessageActive && displayMessage != null && displayMessage != "") {
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, displayMessage, ATWGame.loadSaveMsgPos + offset, ATWGame.ColorBlack);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, displayMessage, ATWGame.loadSaveMsgPos, ATWGame.ColorDim);
			}
			if (StorageHandler.IsLoading || StorageHandler.IsSaving) {
				// The spinner uses ATWGame's shared rotation and origin; for messages it is drawn
				// at displayMessagePos rather than loadIconPos.
				ATWGame.spriteBatch.Draw(ATWGame.texLoadIcon, ATWGame.loadIconPos + offset, null, Color.Black, ATWGame.loadIconRotation, ATWGame.loadIconOrigin, 1, SpriteEffects.None, 1);
				ATWGame.spriteBatch.Draw(ATWGame.texLoadIcon, ATWGame.loadIconPos, null, Color.White, ATWGame.loadIconRotation, ATWGame.loadIconOrigin, 1, SpriteEffects.None, 1);
			}
			if (displayMessageActive && displayMessage != null && displayMessage != "") {
				ATWGame.spriteBatch.Draw(ATWGame.texLoadIcon, displayMessagePos + offset, null, Color.Black, ATWGame.loadIconRotation, ATWGame.loadIconOrigin, 1, SpriteEffects.None, 1);
				ATWGame.spriteBatch.Draw(ATWGame.texLoadIcon, displayMessagePos, null, Color.White, ATWGame.loadIconRotation, ATWGame.loadIconOrigin, 1, SpriteEffects.None, 1);
			}
			ATWGame.spriteBatch.End();
			// The menu boxes are drawn only in the two menu states; each Draw method below opens
			// and closes its own batch.
			if (ATWGame.State != GameState.InGameMenu && ATWGame.State != GameState.InGamePaused) return;

			if (IngameMenuType == IngameMenuType.RoundEnd) DrawRoundEnd();

			if (IngameMenuType == IngameMenuType.Paused) DrawPause();
 
			if (IngameMenuType == IngameMenuType.OutOfTime) DrawOutOfTime();
			 
			if (IngameMenuType == IngameMenuType.GameOver) DrawGameOver();
 
			if (IngameMenuType == IngameMenuType.TrialOver) DrawTrialOver();
 
			base.Draw(gameTime);
		}
 
		/// <summary>
		/// Reuses the pause layout for the back button and the second and third text fragments;
		/// button and prompt stay dimmed through ColorActive until the input delay ends.
		/// </summary>
		public void DrawGameOver() {
			ATWGame.spriteBatch.Begin();
			ATWGame.spriteBatch.Draw(ATWGame.texNoticeMenu, rectIngamePause, Color.White);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonBack, posPauseBack, ColorActive);
			 
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Game Over", posGameOverMsg + offset, Color.Black);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Game Over", posGameOverMsg, Color.White);

			for (int i = 0; i < 2; i++) {
				if (i == 0) {
					curOffset = offset;
					curColor = Color.Black;
				} else {
					curOffset = NoOffset;
					curColor = ColorActive;
				}
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Please press ", posGameOverBackMsg + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, " to quit to the", posPauseBackMsg2 + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Main Menu.", posPauseBackMsg3 + curOffset, curColor);
			}
			ATWGame.spriteBatch.End();
		}

		public void DrawOutOfTime() {
			ATWGame.spriteBatch.Begin();
			ATWGame.spriteBatch.Draw(ATWGame.texNoticeMenu, rectIngamePause, Color.White);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonBack, posOutOfTimeBackButton, ColorActive);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonA, posOutOfTimeAButton, ColorActive);
			 
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Out Of Time!", posOutOfTimeMsg + offset, Color.Black);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Out Of Time!", posOutOfTimeMsg, Color.White);
			for (int i = 0; i < 2; i++) {
				if (i == 0) {
					curOffset = offset;
					curColor = Color.Black;
				} else {
					curOffset = NoOffset;
					curColor = ColorActive;
				}
				// Shows the current PlayerRetries count, which the A press in Update lowers before
				// restarting.
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Retry round (" + RoundManager.PlayerRetries + " Retries are left)", posOutOfTimeRetryMsg + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Quit to Main Menu", posOutOfTimeQuitMsg + curOffset, curColor);
			}
			ATWGame.spriteBatch.End();
		}
 
		/// <summary>
		/// Draws nothing while a location message is showing, to match Update's early return. The X
		/// button takes the A button's slot from the out-of-time layout.
		/// </summary>
		public void DrawTrialOver() {
			if (ATWGameplay.LocN.Message.Active || ATWGameplay.LocE.Message.Active || ATWGameplay.LocW.Message.Active || ATWGameplay.LocS.Message.Active) return;
			ATWGame.spriteBatch.Begin();
			ATWGame.spriteBatch.Draw(ATWGame.texNoticeMenu, rectIngamePause, Color.White);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonBack, posOutOfTimeBackButton, ColorActive);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonX, posOutOfTimeAButton, ColorActive);

			ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "Thank you for playing the", posTrialOver1 + offset, Color.Black);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "Trial Version!", posTrialOver2 + offset, Color.Black);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "Thank you for playing the", posTrialOver1, Color.White);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFont, "Trial Version!", posTrialOver2, Color.White);
			for (int i = 0; i < 2; i++) {
				if (i == 0) {
					curOffset = offset;
					curColor = Color.Black;
				} else {
					curOffset = NoOffset;
					curColor = ColorActive;
				}
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Purchase the Full Version", posOutOfTimeRetryMsg + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Quit to Main Menu", posOutOfTimeQuitMsg + curOffset, curColor);
			}
			ATWGame.spriteBatch.End();
		}

		/// <summary>
		/// Drawn in plain white instead of ColorActive, since pause input in Update does not wait
		/// for the delay.
		/// </summary>
		public void DrawPause() {
			ATWGame.spriteBatch.Begin();
			ATWGame.spriteBatch.Draw(ATWGame.texNoticeMenu, rectIngamePause, Color.White);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonBack, posPauseBack, Color.White);
			 
			for (int i = 0; i < 2; i++) {
				if (i == 0) {
					curOffset = offset;
					curColor = Color.Black;
				} else {
					curOffset = NoOffset;
					curColor = Color.White;
				}
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Paused", posPauseMsg + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "You can press ", posPauseBackMsg + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, " to quit to the", posPauseBackMsg2 + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Main Menu.", posPauseBackMsg3 + curOffset, curColor);
			}
			ATWGame.spriteBatch.End();
		}
 
 
		public void DrawRoundEnd() {
			// Hidden while a location message is showing, like the trial-over screen.
			if (ATWGameplay.LocN.Message.Active || ATWGameplay.LocE.Message.Active || ATWGameplay.LocW.Message.Active || ATWGameplay.LocS.Message.Active) return;
			ATWGame.spriteBatch.Begin();
			ATWGame.spriteBatch.Draw(ATWGame.texRoundMenu, rectIngameMenu, Color.White);
			 
			// Each queue entry is an index into wpThumb. With no entries a placeholder is shown,
			// with one entry that thumbnail, and with more the crossfading pair.
			if (StorageHandler.UnlockQueue.Count() == 0) {
				ATWGame.spriteBatch.Draw(ATWGame.wpNone, rectThumbnail, Color.White);
			}
			if (StorageHandler.UnlockQueue.Count() == 1) {
				ATWGame.spriteBatch.Draw(ATWGame.wpThumb[StorageHandler.UnlockQueue[0]], rectThumbnail, Color.White);
			}
			if (StorageHandler.UnlockQueue.Count() > 1) {
				// An index equal to the count is wrapped back to 0 before it is used to index the
				// queue.
				if (texQueueCurrent == StorageHandler.UnlockQueue.Count()) texQueueCurrent = 0;
				if (texQueueNext == StorageHandler.UnlockQueue.Count()) texQueueNext = 0;
				ATWGame.spriteBatch.Draw(ATWGame.wpThumb[StorageHandler.UnlockQueue[texQueueCurrent]], rectThumbnail, Color.White);
				ATWGame.spriteBatch.Draw(ATWGame.wpThumb[StorageHandler.UnlockQueue[texQueueNext]], rectThumbnail, colorFade);
			}

			// The frame is drawn after the thumbnails so it sits on top of them.
			ATWGame.spriteBatch.Draw(ATWGame.texWallpaperFrame, rectThumbnail, Color.White);
			for (int i = 0; i < 2; i++) {
				if (i == 0) {
					curOffset = offset;
					curColor = Color.Black;
				} else {
					curOffset = NoOffset;
					curColor = Color.White;
				}
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Round " + RoundManager.RoundNumber + " Complete", posCurRoundComplete + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Round Score: " + RoundManager.PlayerRoundScore.ToString("#,#") + " Points", posCurRoundPoints + curOffset, curColor);
				// The cast drops the fraction, so 12.7 seconds left is shown as 12.
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, ( (int)(RoundManager.RoundMaxTime - RoundManager.RoundTimeElapsed) ) + " Seconds Remaining", posCurRoundTime + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "X " + RoundManager.TimeMult.ToString("#,#") + " Points", posCurRoundMult + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "= " + RoundManager.RoundAddScore.ToString("#,#") + " Additional Points", posCurRoundAdd + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Total Score: " + (RoundManager.PlayerRoundScore + RoundManager.RoundAddScore).ToString("#,#") + " Points", posCurRoundTotal + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Overall Score: " + RoundManager.PlayerTotalScore.ToString("#,#") + " Points", posCurPlayerTotal + curOffset, curColor);
				// The test uses >=, so matching the high score also shows "New High Score!".
				if (RoundManager.PlayerTotalScore >= RoundManager.PlayerHighScore) {
					ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "New High Score!", posHighScore + curOffset, curColor);
				} else {
					ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "High Score: " + RoundManager.PlayerHighScore.ToString("#,#") + " Points", posHighScore + curOffset, curColor);
				}
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontLarge, "Round " + (RoundManager.RoundNumber + 1) + " Coming Up...", posNextRound + curOffset, curColor);
				ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, RoundManager.RetrieveNextRoundScore() + " Points Needed", posNextRoundPoints + curOffset, curColor);
				if (StorageHandler.UnlockQueue.Count() == 0) {
					ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "No new unlocks", posThumbnail + curOffset, curColor);
				}
				if (StorageHandler.UnlockQueue.Count() == 1) {
					ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "1 new unlock", posThumbnail + curOffset, curColor);
				}
				if (StorageHandler.UnlockQueue.Count() > 1) {
					ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, StorageHandler.UnlockQueue.Count() + " new unlocks", posThumbnail + curOffset, curColor);
				}
			}

			// The button labels are outside the loop: a black shadow at offset, then ColorActive,
			// so they stay dimmed during the input delay.
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Continue", posButtonAMsg + offset, Color.Black);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Quit to Main Menu", posButtonBMsg + offset, Color.Black);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Continue", posButtonAMsg, ColorActive);
			ATWGame.spriteBatch.DrawString(ATWGame.spriteFontMed, "Quit to Main Menu", posButtonBMsg, ColorActive);

			ATWGame.spriteBatch.Draw(ATWGame.texButtonA, posButtonA, ColorActive);
			ATWGame.spriteBatch.Draw(ATWGame.texButtonBack, posButtonB, ColorActive);
			 
			ATWGame.spriteBatch.End();
		}
 
		/// <summary>
		/// Restarts the 3 s timer, so a new message replaces the current one and gets the full
		/// time. The spinner, and with it the end of the strip, goes 48 px past the measured text
		/// end, measured from loadSaveMsgPos.X and level with the load icon's Y.
		/// </summary>
		public static void SendMessage(string str) {
			displayTime = 0;
			displayMessage = str;
			displayMessageActive = true;
			displayMessagePos = new Vector2(ATWGame.spriteFontSmall.MeasureString(str).X + ATWGame.loadSaveMsgPos.X + 48, ATWGame.loadIconPos.Y);
		}
		 
	}
}
