/*
 * Runs the wallpaper screen-saver screen: a scrolling list of 65 pictures where the player marks
 * unlocked ones for a slideshow, previews them, and then plays them full screen with timed
 * cross-fades. Update and Draw both return at once unless ATWGame.State is ScreenSaver. Update
 * reads keyboard and pad, moves the selection, flips the enabled flags in ATWGame.PlayerSaveGame
 * and builds ScreenSaverImageList. Draw renders either the menu or the slideshow from that list
 * and the fade values Update leaves behind. State sits in static fields, so the menu position,
 * queue, fade timer and music flag persist between visits, and Update stores this frame's input at
 * its end for press detection on the next frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Linq; 
namespace AroundTheWorld
{
    /// <summary>
    /// Update and Draw each check the game state first, so the component can stay registered while
    /// other screens run without reacting to input or drawing.
    /// </summary>
    public class ATWScreenSaver : DrawableGameComponent
    {
        /// <summary>
        /// CurrentSelection indexes wpThumb, wpPicture, WallpaperUnlocked and WallpaperEnabled in
        /// parallel, so the order of entries added in the constructor must match those arrays.
        /// </summary>
        public static MenuSystem menuSystem = new MenuSystem(5);
        public static Vector2 posCenterScreen = new Vector2(ATWGame.TITLESAFEAREA.Center.X, ATWGame.TITLESAFEAREA.Y);
        public static Rectangle rectPicture = new Rectangle(0, 0, ATWGame.SCREENWIDTH, ATWGame.SCREENHEIGHT);
        /// <summary>
        /// The thumbnail is 256 wide and starts 276 left of the title-safe right edge, leaving a 20
        /// pixel margin on its right.
        /// </summary>
        public static Rectangle rectThumbnail = new Rectangle(ATWGame.TITLESAFEAREA.Right - 276, ATWGame.TITLESAFEAREA.Y, 256, 256);
        /// <summary>
        /// Only the X and Y are set per row in Draw; the constructor resizes it to one text row in
        /// height and width.
        /// </summary>
        public static Rectangle rectCheckboxLocation = new Rectangle(0, 0, 64, 64);
        /// <summary>
        /// Source rectangle into texCheckbox; Draw moves it to one of three 64x64 cells to show
        /// locked, unlocked-but-off or queued.
        /// </summary>
        public static Rectangle rectCheckboxFrame = new Rectangle(0, 64, 64, 64);
        /// <summary>
        /// Current and previous frame input; comparing the two turns a held key or button into a
        /// single press on the frame it goes down.
        /// </summary>
        public static KeyboardState keyState;
        public static KeyboardState oldKeyState;
        public static GamePadState padState;
        public static GamePadState oldPadState;
        public static bool MusicOn = true;
        /// <summary>
        /// Label drawn beside the X button; Update rewrites it every time MusicOn flips so the text
        /// names the action X will take next.
        /// </summary>
        static string MusicText = "Turn Screen Saver Music Off";

        /// <summary>
        /// Repeat interval in milliseconds for held stick or D-pad navigation.
        /// </summary>
        private int delayInit = 200;
        /// <summary>
        /// Hold timers in milliseconds; a value of zero means a move fires on this frame, so the
        /// first frame of a hold moves at once.
        /// </summary>
        private float JoyDownTime = 0;
        private float JoyUpTime = 0;
        private float DPadDownTime = 0;
        private float DPadUpTime = 0;

        /// <summary>
        /// Chooses between the menu and the slideshow in both Update and Draw.
        /// </summary>
        public static bool ScreenSaverActive = false;
        /// <summary>
        /// Set every frame from Space or the right trigger, so the preview shows only while held.
        /// </summary>
        public static bool drawPicture = false;
        Rectangle titleRectangle = new Rectangle(0, 0, 512, 256);
        Vector2 titlePosition;
        Rectangle rectButtons = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Alpha 64 makes the button panel a faint translucent backing behind the button icons and
        /// labels.
        /// </summary>
        Color rectColor = new Color(255, 255, 255, 64);
        //fade
        public static Color fadeColor = new Color(255, 255, 255, 0);

        /// <summary>
        /// Wallpaper indices (0 to 64) that are both unlocked and enabled, built when the slideshow
        /// starts and cleared when it stops.
        /// </summary>
        public static List<int> ScreenSaverImageList = new List<int>();

        /// <summary>
        /// These are positions within ScreenSaverImageList, not wallpaper indices; Next starts one
        /// ahead and both wrap together, so it stays one ahead.
        /// </summary>
        public static int ScreenSaverCurrentImg = 0;
        public static int ScreenSaverNextImg = 1;

        /// <summary>
        /// Seconds since the last image change, compared against the chosen interval in
        /// SSTimeListActual.
        /// </summary>
        public static float fadeTime = 0;

        /// <summary>
        /// Parallel lists: entry i of the display list labels entry i of the seconds list, and
        /// OptionsSSIndex in the save game picks the pair.
        /// </summary>
        public static List<string> SSTimeListDisplay = new List<string>();
        public static List<float> SSTimeListActual = new List<float>();

        //text to display current unlock state of images
        string[] unlockMessage = new string[17];
        /// <summary>
        /// Placed half a row below the visible menu entries in the constructor.
        /// </summary>
        Vector2 unlockMessagePos = new Vector2();
        string unlockMessageWhole;
        /// <summary>
        /// Index into unlockMessage chosen from the current selection in Update.
        /// </summary>
        int unlockMessageIndex;
        /// <summary>
        /// Drop-shadow offset: text is drawn in black at this offset, then again in the dim colour
        /// on top.
        /// </summary>
        Vector2 offsetPos = new Vector2(2, 2);
        /// <summary>
        /// Sets up the interval lists, the 65 menu entries and their unlock hints, then lays out
        /// menu, checkboxes, hint text and button panel from the menu's text metrics.
        /// </summary>
        public ATWScreenSaver(Game game)
            : base(game)
        {
            titlePosition = new Vector2(ATWGame.TITLESAFEAREA.X, ATWGame.TITLESAFEAREA.Y);

            // Labels in the same order as the second values below.
            SSTimeListDisplay.Add("5 secs");
            SSTimeListDisplay.Add("10 secs");
            SSTimeListDisplay.Add("30 secs");
            SSTimeListDisplay.Add("1 min");
            SSTimeListDisplay.Add("5 mins");

            // Values in seconds, because Update accumulates fadeTime as milliseconds times 0.001.
            SSTimeListActual.Add(5);
            SSTimeListActual.Add(10);
            SSTimeListActual.Add(30);
            SSTimeListActual.Add(60);
            SSTimeListActual.Add(300);

            // Assigned before the layout below reads TextHeight.
            menuSystem.SpriteFont = ATWGame.spriteFontSmall;
            // Entry n in the list is wallpaper index n - 1, so these 65 lines define the index
            // used by every per-picture array.
            menuSystem.MenuEntryList.Add(new MenuEntry("1. The Capitol Building, Washington, DC, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("2. New York, New York, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("3. Dana Point, California, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("4. Toutle River, Washington, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("5. Seattle, Washington, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("6. Harpers Ferry, West Virginia, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("7. Mount Rushmore, South Dakota, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("8. Waikiki Beach, Honolulu, Hawaii, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("9. Yosemite National Park, Wyoming, United States"));
            menuSystem.MenuEntryList.Add(new MenuEntry("10. Vancouver, British Columbia, Canada"));
            menuSystem.MenuEntryList.Add(new MenuEntry("11. Victoria, British Columbia, Canada"));
            menuSystem.MenuEntryList.Add(new MenuEntry("12. Picadilly Circus, London, England"));
            menuSystem.MenuEntryList.Add(new MenuEntry("13. Hadrian's Wall, Northumberland, England"));
            menuSystem.MenuEntryList.Add(new MenuEntry("14. Winnat's Pass, Derbyshire, England"));
            menuSystem.MenuEntryList.Add(new MenuEntry("15. Westminster Palace, London, England"));
            menuSystem.MenuEntryList.Add(new MenuEntry("16. Eilean Donan Castle, Highlands, Scotland"));
            menuSystem.MenuEntryList.Add(new MenuEntry("17. Palace of Versailles, Ile-de-France, France"));
            menuSystem.MenuEntryList.Add(new MenuEntry("18. Mont Saint-Michel, Normandy, France"));
            menuSystem.MenuEntryList.Add(new MenuEntry("19. Catedral Salamanca, Salamanca, Spain"));
            menuSystem.MenuEntryList.Add(new MenuEntry("20. Alcazar of Segovia, Segovia, Spain"));
            menuSystem.MenuEntryList.Add(new MenuEntry("21. Lake Como, Lombardy, Italy"));
            menuSystem.MenuEntryList.Add(new MenuEntry("22. Piazza San Marco, Venice, Italy"));
            menuSystem.MenuEntryList.Add(new MenuEntry("23. Saint Peter's Basilica, Vatican City"));
            menuSystem.MenuEntryList.Add(new MenuEntry("24. Reichstag Building, Berlin, Germany"));
            menuSystem.MenuEntryList.Add(new MenuEntry("25. Neuschwanstein Castle, Bavaria, Germany"));
            menuSystem.MenuEntryList.Add(new MenuEntry("26. Unter Den Linden, Berlin, Germany"));
            menuSystem.MenuEntryList.Add(new MenuEntry("27. Brandenburg Gate, Berlin, Germany"));
            menuSystem.MenuEntryList.Add(new MenuEntry("28. Frauenkirche, Dresden, Germany"));
            menuSystem.MenuEntryList.Add(new MenuEntry("29. Klein Matterhorn, Zermatt-Cervinia, Switzerland"));
            menuSystem.MenuEntryList.Add(new MenuEntry("30. A fjord, Norway"));
            menuSystem.MenuEntryList.Add(new MenuEntry("31. Sarajevo, Bosnia-Herzegovina"));
            menuSystem.MenuEntryList.Add(new MenuEntry("32. Bled Island, Slovenia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("33. Red Square, Moscow, Russia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("34. Narikala Fortress, Tblisi, Georgia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("35. The Acropolis, Athens, Greece"));
            menuSystem.MenuEntryList.Add(new MenuEntry("36. The Erechtheum, Athens, Greece"));
            menuSystem.MenuEntryList.Add(new MenuEntry("37. Rio de Janeiro, Brazil"));
            menuSystem.MenuEntryList.Add(new MenuEntry("38. Machu Picchu, Urumbamba Valley, Peru"));
            menuSystem.MenuEntryList.Add(new MenuEntry("39. Great Rift Valley, Eldoret, Kenya"));
            menuSystem.MenuEntryList.Add(new MenuEntry("40. Mt. Kilimanjaro, Kenya"));
            menuSystem.MenuEntryList.Add(new MenuEntry("41. Ubari Oasis, Libya"));
            menuSystem.MenuEntryList.Add(new MenuEntry("42. The Sphinx, Giza, Egypt"));
            menuSystem.MenuEntryList.Add(new MenuEntry("43. Kayamandi, South Africa"));
            menuSystem.MenuEntryList.Add(new MenuEntry("44. Blue Mosque, Istanbul, Turkey"));
            menuSystem.MenuEntryList.Add(new MenuEntry("45. Beirut, Lebanon"));
            menuSystem.MenuEntryList.Add(new MenuEntry("46. Petra, Jordan"));
            menuSystem.MenuEntryList.Add(new MenuEntry("47. Dome of the Rock, Jerusalem, Israel"));
            menuSystem.MenuEntryList.Add(new MenuEntry("48. Mount Sinai, Egypt"));
            menuSystem.MenuEntryList.Add(new MenuEntry("49. Mount Everest, Rombuk Valley, Tibet"));
            menuSystem.MenuEntryList.Add(new MenuEntry("50. Qaidam Basin, Tibet"));
            menuSystem.MenuEntryList.Add(new MenuEntry("51. Ertugrul Gazi Mosque, Ashgabat, Turkmenistan"));
            menuSystem.MenuEntryList.Add(new MenuEntry("52. Taj Mahal, Agra, India"));
            menuSystem.MenuEntryList.Add(new MenuEntry("53. Hong Kong, China"));
            menuSystem.MenuEntryList.Add(new MenuEntry("54. Tokyo, Japan"));
            menuSystem.MenuEntryList.Add(new MenuEntry("55. Autumn in Kyoto, Japan"));
            menuSystem.MenuEntryList.Add(new MenuEntry("56. Matsumoto Castle, Nagano, Japan"));
            menuSystem.MenuEntryList.Add(new MenuEntry("57. Tianenmen Square, Beijing, China"));
            menuSystem.MenuEntryList.Add(new MenuEntry("58. Sunset in Angkor Wat, Cambodia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("59. Bandar Seri Begawan, Brunei"));
            menuSystem.MenuEntryList.Add(new MenuEntry("60. Sydney Opera House, Sydney, Australia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("61. Uluru (Ayers Rock), Northern Territory, Australia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("62. Bora Bora, French Polynesia"));
            menuSystem.MenuEntryList.Add(new MenuEntry("63. The Maldives"));
            menuSystem.MenuEntryList.Add(new MenuEntry("64. Cannon Point, Diego Garcia, Chagos Archipelago"));
            menuSystem.MenuEntryList.Add(new MenuEntry("65. Champagne Beach, Espiritu Santo, Vanuatu"));

            //text for display to see what you've unlocked
            unlockMessage[0] = "reaching Round 3.";
            // Update maps a selection to one of these: indices 0 to 11 each cover a block of five
            // pictures, and 12 to 16 each cover one of the last five.
            unlockMessage[1] = "reaching Round 6.";
            unlockMessage[2] = "reaching Round 10.";
            unlockMessage[3] = "answering 5 Easy questions \nwith 'Great' accuracy.";
            unlockMessage[4] = "answering 5 Intermediate \nquestions with 'Great' accuracy.";
            unlockMessage[5] = "answering 5 Hard questions \nwith 'Great' accuracy.";
            unlockMessage[6] = "answering 10 Easy questions \nwith 'Great' accuracy.";
            unlockMessage[7] = "answering 10 Intermediate \nwith 'Great' accuracy.";
            unlockMessage[8] = "answering 10 Hard questions \nwith 'Great' accuracy.";
            unlockMessage[9] = "beating a round by answering \njust one question.";
            unlockMessage[10] = "beating a round without any \ncomplete misses.";
            unlockMessage[11] = "beating three rounds in a \nrow without any complete misses.";
            unlockMessage[12] = "getting a high score of 50,000.";
            unlockMessage[13] = "getting a high score of 100,000.";
            unlockMessage[14] = "getting a high score of 200,000.";
            unlockMessage[15] = "getting a high score of 300,000.";
            unlockMessage[16] = "getting a high score of 400,000.";

            menuSystem.TextSpacing = 4;
            menuSystem.OffsetX = ATWGame.TITLESAFEAREA.X + 64;
            // Places the visible window so it, plus two more rows of space, ends at the bottom of
            // the title-safe area; one row is TextHeight + TextSpacing.
            menuSystem.OffsetY = ATWGame.TITLESAFEAREA.Bottom - ((menuSystem.TextHeight + menuSystem.TextSpacing) * (menuSystem.MaxDisplayEntries + 2));
            // Nudges the menu down 16 pixels into part of that reserved space.
            menuSystem.OffsetY = menuSystem.OffsetY + 16;
            menuSystem.Color = Color.Orange;
            menuSystem.ColorDim = ATWGame.ColorDim;
            // Recomputes entry positions from the offsets set above, which the reads of Position
            // further down depend on.
            menuSystem.UpdateEntryPositions();

            // Checkboxes are square and one text row tall, so they line up with the menu entries.
            rectCheckboxLocation.Width = (int)menuSystem.TextHeight;
            rectCheckboxLocation.Height = rectCheckboxLocation.Width;

            unlockMessagePos.X = menuSystem.OffsetX;
            // MaxDisplayEntries + 0.5 rows below the menu top puts the hint text half a row under
            // the last visible entry.
            unlockMessagePos.Y = menuSystem.OffsetY + ((menuSystem.TextHeight + menuSystem.TextSpacing) * (menuSystem.MaxDisplayEntries + 0.5f));

            // Button icons stack down from the first entry's height, just left of the thumbnail:
            // Y, then RT 48 lower, A 72 lower, X 48 lower, B 72 lower.
            posButtonY = new Vector2(rectThumbnail.X - 64, menuSystem.MenuEntryList[0].Position.Y);
            posButtonRT = new Vector2(posButtonY.X, posButtonY.Y + 48);
            posButtonA = new Vector2(posButtonRT.X, posButtonRT.Y + 72);
            posButtonX = new Vector2(posButtonA.X, posButtonA.Y + 48);
            posButtonB = new Vector2(posButtonX.X, posButtonX.Y + 72);
            // The panel rectangle wraps the icon column with a 4 pixel border, running from the Y
            // icon's top to the B icon's top plus its 64 pixel height.
            rectButtons.X = (int)posButtonRT.X - 4;
            rectButtons.Y = (int)posButtonY.Y - 4;
            rectButtons.Height = ((int)posButtonB.Y + 64 + 4) - rectButtons.Y;
            // Width fits the longest fixed label plus 80 pixels for the icon and padding.
            rectButtons.Width = (int)ATWGame.spriteFontSmall.MeasureString("Add/Remove image from queue").X + 80;
            // Label offset beside a button icon, 64 to the right and 16 down; Draw uses this
            // one-line offset for every label.
            posMsgOffsetOneLine = new Vector2(64, 16);
            posMsgOffsetTwoLine = new Vector2(64, 0);
        }

        /// <summary>
        /// Per frame: refresh input, advance the slideshow fade, pick the hint text, then handle
        /// exit, navigation, queue edits, preview, slideshow toggle and music toggle, and last
        /// store the input as the previous state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Nothing, including the saved previous input, updates while another screen is
            // showing.
            if (ATWGame.State != GameState.ScreenSaver) return;

            // With the keyboard disabled keyState keeps its last value, which starts as the
            // default with no keys down.
            if (ATWGame.KeyboardEnabled)
                keyState = Keyboard.GetState();
            padState = GamePad.GetState(ATWGame.playerIndex);

            // Runs before the checks below, so any work MenuSystem does on the selection comes
            // first.
            menuSystem.Update(gameTime);

            // With one picture there is nothing to fade to, so the timer and indices stay still
            // and Draw shows that single image.
            if ((ScreenSaverActive) && (ScreenSaverImageList.Count() > 1))
            {
                
                // Milliseconds are scaled to seconds; at 16 ms frames this adds 0.016 per frame.
                fadeTime += gameTime.ElapsedGameTime.Milliseconds * 0.001f;
               
                // The two seconds after the interval are the cross-fade window; with index 0 (5
                // seconds) the fade runs from 5 to 7 seconds.
                if ((fadeTime > SSTimeListActual[ATWGame.PlayerSaveGame.OptionsSSIndex]) && (fadeTime < SSTimeListActual[ATWGame.PlayerSaveGame.OptionsSSIndex] + 2))
                {
                    if (fadeColor.A < 255)
                    {
                            // At 16 ms frames this adds 2 per frame, so about 125 frames over two
                            // seconds bring alpha to about 250, near fully opaque.
                            fadeColor.A += (byte)(0.128 * gameTime.ElapsedGameTime.Milliseconds);

                    }
                }

                // Once the fade window ends, the next picture becomes the current one and the fade
                // starts again from transparent.
                if (fadeTime > SSTimeListActual[ATWGame.PlayerSaveGame.OptionsSSIndex] + 2)
                {
                    fadeTime = 0;
                    fadeColor.A = 0;
                    // Both positions wrap at the list length; with three pictures, (0,1) goes to
                    // (1,2), then (2,0), then (0,1).
                    ScreenSaverCurrentImg++;
                    if (ScreenSaverCurrentImg == ScreenSaverImageList.Count())
                    {
                        ScreenSaverCurrentImg = 0;
                    }
                    
                    ScreenSaverNextImg++;
                    if (ScreenSaverNextImg == ScreenSaverImageList.Count())
                    {
                        ScreenSaverNextImg = 0;
                    }
                }
            }

            //unlock message
                    if (menuSystem.CurrentSelection == 64)
                    {
                        unlockMessageIndex = 16;
                    }

                    // The exact checks for 60 to 64 each pick one of the five high-score hints;
                    // none of these values is below 60, so the range checks after them leave the
                    // choice alone.
                    if (menuSystem.CurrentSelection == 63)
                    {
                        unlockMessageIndex = 15;
                    }

                    if (menuSystem.CurrentSelection == 62)
                    {
                        unlockMessageIndex = 14;
                    }

                    if (menuSystem.CurrentSelection == 61)
                    {
                        unlockMessageIndex = 13;
                    }

                    if (menuSystem.CurrentSelection == 60)
                    {
                        unlockMessageIndex = 12;
                    }

                    // The range checks run from high to low and each later one overwrites the
                    // earlier, so the smallest matching threshold wins; selection 23 passes the
                    // checks down to < 25 and ends at 4, so for 0 to 59 the result equals
                    // selection / 5.
                    if (menuSystem.CurrentSelection < 60)
                    {
                        unlockMessageIndex = 11;
                    }

                    if (menuSystem.CurrentSelection < 55)
                    {
                        unlockMessageIndex = 10;
                    }

                    if (menuSystem.CurrentSelection < 50)
                    {
                        unlockMessageIndex = 9;
                    }

                    if (menuSystem.CurrentSelection < 45)
                    {
                        unlockMessageIndex = 8;
                    }

                    if (menuSystem.CurrentSelection < 40)
                    {
                        unlockMessageIndex = 7;
                    }

                    if (menuSystem.CurrentSelection < 35)
                    {
                        unlockMessageIndex = 6;
                    }

                    if (menuSystem.CurrentSelection < 30)
                    {
                        unlockMessageIndex = 5;
                    }

                    if (menuSystem.CurrentSelection < 25)
                    {
                        unlockMessageIndex = 4;
                    }

                    if (menuSystem.CurrentSelection < 20)
                    {
                        unlockMessageIndex = 3;
                    }

                    if (menuSystem.CurrentSelection < 15)
                    {
                        unlockMessageIndex = 2;
                    }

                    if (menuSystem.CurrentSelection < 10)
                    {
                        unlockMessageIndex = 1;
                    }

                    if (menuSystem.CurrentSelection < 5)
                    {
                        unlockMessageIndex = 0;
                    }


                    // The prefix shows whether the selected picture is already unlocked, and the
                    // chosen hint completes the sentence.
                    if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.CurrentSelection])
                    {
                        unlockMessageWhole = "You unlocked this by ";
                    }
                    else
                    {
                        unlockMessageWhole = "Unlock this by ";
                    }

                    unlockMessageWhole += unlockMessage[unlockMessageIndex];

                    // Selections above 9, the 11th picture onward, replace the whole hint with a
                    // note during trial mode.
                    if (menuSystem.CurrentSelection > 9)
                    {
                        if (Guide.IsTrialMode)
                        {
                            unlockMessageWhole = "NOTE: This image can only be unlocked in the Full Version of the game.";
                        }
                    }

            // Escape leaves even while the slideshow runs, and schedules a save so the enabled
            // flags changed here can be stored.
            if (keyState.IsKeyDown(Keys.Escape))
            {
                StorageHandler.ScheduleSave();
                ATWGame.State = GameState.MainMenu;
                // The main menu receives this frame's input as its previous state, so the held key
                // is not seen there as a fresh press.
                ATWMainMenu.oldKeyState = keyState;
                ATWMainMenu.oldPadState = padState;
            }

            // Keyboard navigation fires only on the frame a key goes down, and only in menu mode.
            if (keyState.IsKeyDown(Keys.Down) && !oldKeyState.IsKeyDown(Keys.Down) && !ScreenSaverActive)
            {
                menuSystem.MoveDown();
            }
            if (keyState.IsKeyDown(Keys.Up) && !oldKeyState.IsKeyDown(Keys.Up) && !ScreenSaverActive)
            {
                menuSystem.MoveUp();
            }

            // Everything in this block is menu-only; while the slideshow runs only Y, B/Back, X
            // and Escape are read.
            if (!ScreenSaverActive)
            {
                // Moves fire only while the matching timer is zero; the timers below rise while
                // held and drop back to zero past delayInit, giving auto-repeat.
                if (padState.ThumbSticks.Left.Y < -0.25f && JoyDownTime == 0)
                {
                    menuSystem.MoveDown();
                }
                if (padState.ThumbSticks.Left.Y > 0.25f && JoyUpTime == 0)
                {
                    menuSystem.MoveUp();
                }
                if (padState.IsButtonDown(Buttons.DPadDown) && DPadDownTime == 0)
                {
                    menuSystem.MoveDown();
                }
                if (padState.IsButtonDown(Buttons.DPadUp) && DPadUpTime == 0)
                {
                    menuSystem.MoveUp();
                }

                //Fast joystick navigation
                if (padState.ThumbSticks.Left.Y < -0.25f || padState.IsButtonDown(Buttons.DPadDown))
                {
                    // The D-pad also drives the stick timers, and moving one way resets the
                    // opposite timer so a reversal moves straight away.
                    JoyDownTime += gameTime.ElapsedGameTime.Milliseconds;
                    JoyUpTime = 0;
                }
                if (padState.ThumbSticks.Left.Y > 0.25f || padState.IsButtonDown(Buttons.DPadUp))
                {
                    JoyUpTime += gameTime.ElapsedGameTime.Milliseconds;
                    JoyDownTime = 0;
                }
                // A centred stick clears both stick timers, so the next push moves at once.
                if (padState.ThumbSticks.Left.Y == 0)
                {
                    JoyUpTime = 0;
                    JoyDownTime = 0;
                }
                // D-pad timers rise only while held and drop to zero on release below.
                if (padState.IsButtonDown(Buttons.DPadDown))
                {
                    DPadDownTime += gameTime.ElapsedGameTime.Milliseconds;
                }
                if (padState.IsButtonDown(Buttons.DPadUp))
                {
                    DPadUpTime += gameTime.ElapsedGameTime.Milliseconds;
                }
                if (!padState.IsButtonDown(Buttons.DPadUp))
                {
                    DPadUpTime = 0;
                }
                if (!padState.IsButtonDown(Buttons.DPadDown))
                {
                    DPadDownTime = 0;
                }
                // At 16 ms frames a timer reaches 208 on the 13th frame and resets, so a held
                // direction moves on frames 1, 14, 27 and so on, about every 208 ms.
                if (JoyUpTime > delayInit)
                {
                    JoyUpTime = 0;
                }
                if (JoyDownTime > delayInit)
                {
                    JoyDownTime = 0;
                }
                if (DPadUpTime > delayInit)
                {
                    DPadUpTime = 0;
                }
                if (DPadDownTime > delayInit)
                {
                    DPadDownTime = 0;
                }
                //Go Back
                if ((padState.IsButtonDown(Buttons.Back) && !oldPadState.IsButtonDown(Buttons.Back)) ||
                    (padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B)))
                {
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                    // Leaving the screen schedules a save, then hands this frame's pad and key
                    // state to the main menu as its previous state.
                    StorageHandler.ScheduleSave();
                    ATWGame.State = GameState.MainMenu;
                    ATWMainMenu.oldKeyState = keyState;
                    ATWMainMenu.oldPadState = padState;
                }

                //Select Button
                if ((padState.IsButtonDown(Buttons.A) && !oldPadState.IsButtonDown(Buttons.A)) ||
                    (keyState.IsKeyDown(Keys.Enter) && !oldKeyState.IsKeyDown(Keys.Enter)))
                {
                    // Only unlocked pictures can be queued; A or Enter flips the enabled flag,
                    // while a locked one just plays a different sound.
                    if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.CurrentSelection])
                    {
                        if (!ATWGame.PlayerSaveGame.WallpaperEnabled[menuSystem.CurrentSelection])
                        {
                            ATWGame.PlayerSaveGame.WallpaperEnabled[menuSystem.CurrentSelection] = true;
                        }
                        else
                        {
                            ATWGame.PlayerSaveGame.WallpaperEnabled[menuSystem.CurrentSelection] = false;
                        }
                        ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                    }
                    else
                    {
                        ATWGame.sfxBeepMeh.Play(ATWGame.VolumeSound, 0, 0);
                    }
                }

                // Preview is a hold, not a press: any right trigger pressure or Space shows the
                // full picture, and Draw shows it only for unlocked pictures.
                if (keyState.IsKeyDown(Keys.Space) ||
                    padState.Triggers.Right > 0)
                {
                    drawPicture = true;
                }
                else
                {
                    drawPicture = false;
                }

            }
            int index;

            // Y or Backspace toggles the slideshow in either mode, since this check sits outside
            // the menu-only block.
            if ((padState.IsButtonDown(Buttons.Y) && !oldPadState.IsButtonDown(Buttons.Y)) ||
                (keyState.IsKeyDown(Keys.Back) && !oldKeyState.IsKeyDown(Keys.Back)))
            {
                if (!ScreenSaverActive)
                {
                    // Scans all 65 pictures in menu order, so the slideshow plays queued pictures
                    // in list order.
                    for (index = 0; index < 65; index++)
                    {
                        if ((ATWGame.PlayerSaveGame.WallpaperEnabled[index] == true) && (ATWGame.PlayerSaveGame.WallpaperUnlocked[index] == true))
                        {
                            ScreenSaverImageList.Add(index);
                        }
                    }
                    // If nothing is both unlocked and enabled the list stays empty and the
                    // slideshow does not start.
                    if (ScreenSaverImageList.Count > 0)
                    {
                        ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                        ScreenSaverActive = true;
                    }
                    
                }
                else
                {
                    // Stopping restores the starting fade and position values and clears the list,
                    // so the next start rebuilds it from the current flags.
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                    fadeTime = 0;
                    fadeColor.A = 0;
                    ScreenSaverCurrentImg = 0;
                    ScreenSaverNextImg = 1;
                    ScreenSaverImageList.Clear();
                    ScreenSaverActive = false;
                    
                }
            }

            // In slideshow mode B and Back stop the slideshow instead of leaving the screen, with
            // the same reset as the Y toggle.
            if (ScreenSaverActive)
            {
                if ((padState.IsButtonDown(Buttons.B) && !oldPadState.IsButtonDown(Buttons.B)) ||
                    (padState.IsButtonDown(Buttons.Back) && !oldPadState.IsButtonDown(Buttons.Back)))
                {
                    ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
                    fadeTime = 0;
                    fadeColor.A = 0;
                    ScreenSaverCurrentImg = 0;
                    ScreenSaverNextImg = 1;
                    ScreenSaverImageList.Clear();
                    ScreenSaverActive = false;

                }
            }


            // X works in both modes; MusicOn is public and static, so it is kept across visits.
            if ((padState.IsButtonDown(Buttons.X) && !oldPadState.IsButtonDown(Buttons.X)))
            {
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);

                MusicOn = !MusicOn;
                if (MusicOn)
                {
                    MusicText = "Turn Screen Saver Music Off";
                }
                else
                {
                    MusicText = "Turn Screen Saver Music On";
                }
            }

            // Stored last, after every press check above has compared against the previous frame.
            oldKeyState = keyState;
            oldPadState = padState;

        }

        private static Vector2 posButtonA;
        private static Vector2 posButtonB;
        private static Vector2 posButtonY;
        private static Vector2 posButtonX;
        private static Vector2 posButtonRT;
        private static Vector2 posMsgOffsetOneLine;
        private static Vector2 posMsgOffsetTwoLine;

        /// <summary>
        /// Draws the menu, thumbnail, checkboxes, hint and button panel when not in slideshow mode
        /// (or when the list is empty), otherwise the full-screen slideshow.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (ATWGame.State != GameState.ScreenSaver) return;

            ATWGame.spriteBatch.Begin();
            // An empty list falls back to the menu so the index lookups in the slideshow branch
            // never run on it.
            if (!ScreenSaverActive || ScreenSaverImageList.Count() == 0)
            {
                ATWGame.spriteBatch.Draw(ATWGame.texMenuBackground03, ATWGame.rectMenuBackground, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texTitleMenus, titlePosition, titleRectangle, Color.White);

                // The thumbnail is drawn for the selected picture even when it is locked, with the
                // frame drawn over it.
                ATWGame.spriteBatch.Draw(ATWGame.wpThumb[menuSystem.CurrentSelection], rectThumbnail, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texWallpaperFrame, rectThumbnail, Color.White);
                menuSystem.Draw();
                // One checkbox per visible row; BoundStart is the wallpaper index of the top
                // visible row.
                for (int index = 0; index < menuSystem.MaxDisplayEntries; index++)
                {
                    // Checkboxes sit 52 pixels left of the menu text.
                    rectCheckboxLocation.X = (int)menuSystem.OffsetX-52;
                    // Each row steps down by TextHeight + TextSpacing, then moves up one spacing
                    // to line up with the entry text.
                    rectCheckboxLocation.Y = (int)menuSystem.OffsetY + (int)((menuSystem.TextHeight + menuSystem.TextSpacing) * index);
                    rectCheckboxLocation.Y = rectCheckboxLocation.Y - (int)menuSystem.TextSpacing;
                    // Cell (0,64) marks queued, (0,0) unlocked but not queued, and (64,0) locked.
                    if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.BoundStart + index])
                    {
                        if (ATWGame.PlayerSaveGame.WallpaperEnabled[menuSystem.BoundStart + index])
                        {
                            rectCheckboxFrame.X = 0;
                            rectCheckboxFrame.Y = 64;
                        }
                        else
                        {
                            rectCheckboxFrame.X = 0;
                            rectCheckboxFrame.Y = 0;
                        }
                    }
                    else
                    {
                        rectCheckboxFrame.X = 64;
                        rectCheckboxFrame.Y = 0;
                    }
                    ATWGame.spriteBatch.Draw(ATWGame.texCheckbox, rectCheckboxLocation, rectCheckboxFrame, Color.White);
                }
                // Shadow first, then the dim text on top; reversing the order would hide the
                // lighter text.
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, unlockMessageWhole, unlockMessagePos + offsetPos, ATWGame.ColorBlack);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, unlockMessageWhole ,unlockMessagePos, ATWGame.ColorDim);
                
                // The translucent panel goes down before the icons and labels so they draw over
                // it.
                ATWGame.spriteBatch.Draw(ATWGame.texNoticeMenuSS, rectButtons, rectColor);

                ATWGame.spriteBatch.Draw(ATWGame.texButtonA, posButtonA, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonY, posButtonY, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonX, posButtonX, Color.White);
                ATWGame.spriteBatch.Draw(ATWGame.texButtonB, posButtonB, Color.White);
                // The preview button and its label appear only for unlocked pictures, matching the
                // check that gates the preview below.
                if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.CurrentSelection])
                {
                    ATWGame.spriteBatch.Draw(ATWGame.texButtonRTrig, posButtonRT, Color.White);
                }
                // Black shadow copies of all labels are drawn first, offset by offsetPos.
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Add/Remove image from queue", posButtonA + posMsgOffsetOneLine + offsetPos, ATWGame.ColorBlack);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Toggle Screen Saver", posButtonY + posMsgOffsetOneLine + offsetPos, ATWGame.ColorBlack);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, MusicText, posButtonX + posMsgOffsetOneLine + offsetPos, ATWGame.ColorBlack);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Quit to Main Menu", posButtonB + posMsgOffsetOneLine + offsetPos, ATWGame.ColorBlack);
                if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.CurrentSelection])
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Preview image", posButtonRT + posMsgOffsetOneLine + offsetPos, ATWGame.ColorBlack);
                }

                // The same labels again in the dim colour at the unshadowed position.
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Add/Remove image from queue", posButtonA + posMsgOffsetOneLine, ATWGame.ColorDim);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Toggle Screen Saver", posButtonY + posMsgOffsetOneLine, ATWGame.ColorDim);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, MusicText, posButtonX + posMsgOffsetOneLine, ATWGame.ColorDim);
                ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Quit to Main Menu", posButtonB + posMsgOffsetOneLine, ATWGame.ColorDim);
                if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.CurrentSelection])
                {
                    ATWGame.spriteBatch.DrawString(ATWGame.spriteFontSmall, "Preview image", posButtonRT + posMsgOffsetOneLine, ATWGame.ColorDim);
                }
                // Drawn last so the full-screen preview covers the whole menu while held.
                if (drawPicture)
                {
                    if (ATWGame.PlayerSaveGame.WallpaperUnlocked[menuSystem.CurrentSelection])
                    {
                        ATWGame.spriteBatch.Draw(ATWGame.wpPicture[menuSystem.CurrentSelection], rectPicture, Color.White);
                    }
                }
            }
            else
            {
                // A single queued picture is shown without any fade.
                if (ScreenSaverImageList.Count() == 1)
                {
                    ATWGame.spriteBatch.Draw(ATWGame.wpPicture[ScreenSaverImageList[0]], rectPicture, Color.White);
                }
                else
                {
                    // The current picture is drawn opaque, then the next one over it tinted with
                    // fadeColor, whose alpha Update raises during the fade window.
                    ATWGame.spriteBatch.Draw(ATWGame.wpPicture[ScreenSaverImageList[ScreenSaverCurrentImg]], rectPicture, Color.White);
                    ATWGame.spriteBatch.Draw(ATWGame.wpPicture[ScreenSaverImageList[ScreenSaverNextImg]], rectPicture, fadeColor);                    
                }
            }
            ATWGame.spriteBatch.End();
        }
    }
}
