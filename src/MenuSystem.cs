#region File Description
//-----------------------------------------------------------------------------
// MenuSystem.cs
//
// This is a nearly unviersal Menu System for any game.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace AroundTheWorld
{
    /// <summary>
    /// MenuSystem is a struct: copies taken by callers hold their own selection and scroll bounds,
    /// so changes must be made through the stored instance.
    /// </summary>
    public struct MenuSystem
    {
        #region Fields

        public List<MenuEntry> MenuEntryList;

        Vector2 textDrawPos;

        int currentSelection;
        int dispStart;
        int dispEnd;

        Vector2 offset0;
        Vector2 offset2;
        Vector2 offsetCur;

        Color colorBright;
        Color colorDim;
        Color colorBack;
        Color colorCur;

        int drawRow; //Row of the visible window being drawn

        #endregion

        #region Properties

        public SpriteFont SpriteFont { get; set; }

        public Color Color
        {
            get { return colorBright; }
            set
            {
                colorBright = value;
                // The dim colour is 70% of the bright one with alpha forced opaque; white gives
                // roughly (178,178,178,255).
                colorDim = new Color(colorBright.ToVector4() * 0.7f);
                colorDim.A = 255;
            }
        }

        public Color ColorDim
        {
            get { return colorDim; }
            set
            {
                colorDim = value;
                colorDim.A = 255;
            }
        }

        public float OffsetY { get; set; }
        public float OffsetX { get; set; }
        public float TextSpacing { get; set; }
        public float TextHeight { get; set; }

        public int MaxDisplayEntries { get; set; }
        public int CurrentSelection
        {
            get { return currentSelection; }
        }
        public int BoundStart { get { return dispStart; } }
        public int BoundEnd{ get { return dispEnd; } }

        #endregion

        #region Initialization

        public MenuSystem(int maximumDisplayEntries)
        {
            // Assigning a default struct first lets the constructor set auto-properties, which a
            // struct constructor cannot do before all fields are assigned.
            this = new MenuSystem(); //Initialize all of the variables
            
            //Initialize list and positions
            MenuEntryList = new List<MenuEntry>();
            OffsetX = 0;
            OffsetY = 0;

            // Row height is measured from tall glyphs once, so all rows share one height
            // regardless of their text.
            TextHeight = ATWGame.spriteFont.MeasureString("|||").Y;
            TextSpacing = 16;

            textDrawPos = Vector2.Zero;

            //Set fonts and color
            SpriteFont = ATWGame.spriteFont;
            Color = Color.White;

            // These overwrite the colours just set through Color, giving the same white and 70%
            // grey.
            colorBright = new Color(1f, 1f, 1f, 1f);
            colorDim = new Color(0.7f, 0.7f, 0.7f, 1f);
            colorBack = Color.Black;

            offset0 = Vector2.Zero;
            offset2 = new Vector2(2, 2);
            
            currentSelection = 0; //Start at the first selection

            //Set up boundaries
            MaxDisplayEntries = maximumDisplayEntries;
            dispStart = 0;
            // dispEnd is exclusive, so the window shows entries dispStart to dispEnd minus one; it
            // may exceed the entry count until CheckBoundaries clamps it.
            dispEnd = maximumDisplayEntries;
        }

        public void ResetPosition()
        {
            currentSelection = 0; //Start at the first selection

            //Reset the bounds
            dispStart = 0;
            dispEnd = MaxDisplayEntries;
        }

        #endregion

        #region Menu Navigation

        public void MoveUp()
        {
            //Play a sound and move the selection up
            ATWGame.sfxSelectMove.Play(0.1f * ATWGame.VolumeSound, 0f, 0f);
            currentSelection -= 1;

            if (currentSelection < 0)
            {
                // Wraps from the first entry to the last; with an empty list this becomes -1.
                currentSelection = MenuEntryList.Count() - 1;
            }

            //Check boundaries because of the wraparound
            CheckBoundaries();
        }

        public void MoveDown()
        {
            //Play a sound and move the selection down
            ATWGame.sfxSelectMove.Play(0.1f * ATWGame.VolumeSound, 0f, 0f);
            currentSelection += 1;

            //Wraparound
            if (currentSelection == MenuEntryList.Count())
            {
                currentSelection = 0;
            }

            //Check boundaries because of the wraparound
            CheckBoundaries();
        }

        /// <summary>
        /// Keeps the visible window of MaxDisplayEntries rows containing the selection; it only
        /// shifts one row per call, and the wrap cases jump it to either end.
        /// </summary>
        void CheckBoundaries()
        {
            //Check to see if the menu needs to scroll down with respect
            //to the maximum display entries
            if (currentSelection < dispStart)
            {
                dispStart--;
                dispEnd--;
            }

            //Check to see if the menu needs to scroll up with respect
            //to the maximum display entries
            if (currentSelection == dispEnd)
            {
                dispStart++;
                dispEnd++;
            }

            //Wraparound for going up
            if (currentSelection == 0)
            {
                dispStart = 0;
                dispEnd = MaxDisplayEntries;
            }

            //Wraparound for going down
            if (currentSelection == MenuEntryList.Count() - 1)
            {
                dispEnd = MenuEntryList.Count();
                // With 8 entries and 5 visible, selecting the last gives the window 3 to 8; fewer
                // entries than visible rows go negative and are clamped below.
                dispStart = dispEnd - MaxDisplayEntries;
            }

            //Some rudimentary checks just in case the scrolling messes up
            if (dispStart < 0)
            {
                dispStart = 0;
            }
            if (dispEnd > MenuEntryList.Count())
            {
                dispEnd = MenuEntryList.Count();
            }
        }

        #endregion

        #region Updating

        public void UpdateEntryPositions()
        {
            //Update entry positions if need be based on user adjustment
            for (int i = 0; i < MenuEntryList.Count(); i++)
            {
                MenuEntry temp = MenuEntryList[i];
                temp.Position.X = OffsetX;
                // Example: height 20 and spacing 16 place entry 3 at OffsetY plus 108.
                temp.Position.Y = OffsetY + (TextHeight + TextSpacing) * i;

                MenuEntryList[i] = temp;
            }
        }

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < MenuEntryList.Count(); i++)
            {
                MenuEntry temp = MenuEntryList[i];

                //Update entry scales every frame based on selection
                if (i == currentSelection)
                {
                    //Enlarge it
                    if (temp.CurrentScale < 1.15f)
                    {
                        // Growth is tied to elapsed milliseconds, about 0.002 per ms, so a 16 ms
                        // frame adds 0.032; it can overshoot 1.15 by up to one frame's step.
                        temp.CurrentScale += 0.002f * gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
                else
                {
                    //Dimin it
                    if (temp.CurrentScale > 1f)
                    {
                        temp.CurrentScale -= 0.002f * gameTime.ElapsedGameTime.Milliseconds;

                        if (temp.CurrentScale < 1f)
                        {
                            temp.CurrentScale = 1f;
                        }
                    }
                }

                MenuEntryList[i] = temp;
            }
        }

        #endregion

        #region Drawing

        public void Draw()
        {
            // The first pass draws a black copy shifted by 2,2 as a shadow; the second draws the
            // text on top.
            for (int i = 0; i < 2; i++)
            {
                //First time drawing background
                if (i == 0)
                {
                    colorCur = colorBack;
                    offsetCur = offset2;
                }

                //Second time drawing foreground
                if (i == 1)
                {
                    colorCur = colorDim;
                    offsetCur = offset0;
                }

                //---DRAWING MENU ENTRIES---
                drawRow = 0;

                for (int i2 = dispStart; i2 < dispEnd; i2++)
                {
                    //Only if the current iteration doesn't go
                    //past the capacity of the menu entry list
                    if (i2 < MenuEntryList.Count())
                    {
                        //Set position the scale from its center
                        textDrawPos.X = OffsetX + (MenuEntryList[i2].CurrentScale - 1f) * 75;
                        // Rows are placed by their position in the visible window, not their list
                        // index, so the top visible entry always sits at OffsetY.
                        textDrawPos.Y = OffsetY + (TextHeight + TextSpacing) * drawRow;

                        drawRow++;

                        // The shadow pass keeps black for every row; only the foreground pass
                        // picks bright or dim.
                        if (colorCur != colorBack)
                        {
                            //Change colors depending on the current selection
                            // Selection is matched by text, so entries sharing the current entry's
                            // text are all highlighted.
                            if (MenuEntryList[i2].Text == MenuEntryList[currentSelection].Text)
                            {
                                colorCur = colorBright;
                            }
                            else
                            {
                                colorCur = colorDim;
                            }
                        }

                        //Draw
                        ATWGame.spriteBatch.DrawString(
                            SpriteFont, //Current sprite font
                            MenuEntryList[i2].Text, //Text
                            textDrawPos + offsetCur, //Temporary Position
                            colorCur, //Temporary Color
                            0, //Rotation
                            MenuEntryList[i2].Origin, //Offset
                            MenuEntryList[i2].CurrentScale, //Scale
                            SpriteEffects.None, //Effects
                            0); //Depth
                    }
                }
            }
        }

        #endregion
    }
}
