/*
 * Runs a multi-phase animation for a chosen map location, driven by AnimPhase and advanced on each
 * Update. A selector grows, a 3D pointer rises to the target, and a distance message appears and
 * drifts away. Then an inner ring grows, the pointer drops back, and the location label slides
 * off, is replaced by a new location from QuestionManager, and slides back home. The
 * LocationHandler passed to SetAnimation supplies the label, the message and the reset flags. Each
 * phase is a separate if in sequence, so a phase that finishes can start the next one in the same
 * call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AroundTheWorld
{
    public class SelectionAnimation
    {
        public bool         Active { get; set; }
        public Vector3      Position { get; set; }
        public Vector2      SelectorPosition { get; set; }
        public float        Size { get; set; }
        public float        InnerSize { get; set; }


        public AnimPhase    AnimPhase;

        public Vector2      PointerOrigin;
        public Vector2      PointerPosition;
        public Vector2      PointerDestination;
        public Vector3      PointerPosition3D;
        public Vector3      PointerDestination3D;

        /// <summary>
        /// Set only by the overloads that take a LocationHandler. Update reads it unconditionally,
        /// so one of those overloads must run before Update.
        /// </summary>
        private LocationHandler locHandler;

        public SelectionAnimation()
        {
            Active = false;
            Position = Vector3.Zero;
            SelectorPosition = Vector2.Zero;
            Size = 0.0f;
            InnerSize = 0.0f;

            PointerOrigin = new Vector2(32, 64);
            PointerPosition = new Vector2(0, 0);
            PointerDestination = new Vector2(0, 0);
            PointerDestination3D = new Vector3(0, 0, 0);
            PointerPosition3D = new Vector3(0, -11, 0);

            AnimPhase = AnimPhase.One;
        }
        /// <summary>
        /// Restarts the sequence at phase One with zero sizes; the pointer and handler fields keep
        /// their earlier values.
        /// </summary>
        public void SetAnimation(Vector3 pos)
        {            
            Position = pos;
            Active = true;
            Size = 0.0f;
            InnerSize = 0.0f;
            AnimPhase = AnimPhase.One;
        }
        public void SetAnimation(Vector3 pos, Vector2 pointerDestination, Vector2 selectorPos, LocationHandler lh)
        {
            Position = pos;
            Active = true;
            Size = 0.0f;
            InnerSize = 0.0f;
            AnimPhase = AnimPhase.One;

            PointerDestination = pointerDestination;
            PointerPosition.X = pointerDestination.X;
            PointerPosition.Y = 0;
            SelectorPosition = selectorPos;

            locHandler = lh;
        }
        /// <summary>
        /// The pointer starts at Y = -11 under the target's X; its Z keeps its old value until
        /// phase Two snaps the whole vector to the destination.
        /// </summary>
        public void SetAnimation(Vector3 selPos, Vector3 locPos, Vector2 selectorPos, LocationHandler lh)
        {
            Position = selPos;
            Active = true;
            Size = 0.0f;
            InnerSize = 0.0f;
            AnimPhase = AnimPhase.One;
            PointerDestination3D = locPos;
            PointerPosition3D.X = locPos.X;
            PointerPosition3D.Y = -11;
            PointerPosition.Y = 0;
            SelectorPosition = selectorPos;

            locHandler = lh;
        }
        public void Update(GameTime gameTime)
        {
            // A reset while still growing skips ahead, either to Six to slide the label out, or
            // straight to Seven to pick a new location when GameWasQuit is non-zero.
            if (locHandler.Resetting && AnimPhase == AnimPhase.One)
            {
                if (IngameMenu.GameWasQuit == 0)
                    AnimPhase = AnimPhase.Six;
                else
                    AnimPhase = AnimPhase.Seven;
            }

            if (AnimPhase == AnimPhase.One)
            {
                // Grows at 12 units per second, so reaching 3.0 takes 250 ms.
                Size += 12 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                if(Size > 3.0){ Size = 3.0f; AnimPhase = AnimPhase.Two; }
            }                

            if (AnimPhase == AnimPhase.Two)
            {
                // Rises 0.12 units per millisecond; from -11 to a destination Y of 0 takes about
                // 92 ms.
                if (PointerPosition3D.Y < PointerDestination3D.Y)
                    PointerPosition3D.Y += 12 * gameTime.ElapsedGameTime.Milliseconds * 0.01f;
                if (PointerPosition3D.Y > PointerDestination3D.Y)
                    { PointerPosition3D = PointerDestination3D; AnimPhase = AnimPhase.Three; }
            }

            string strDistance;
            if (AnimPhase == AnimPhase.Three )
            {
                // Runs for a single call only. The message then enters ThreeChange within the same
                // Update.
                strDistance = QuestionManager.ComputeDistance(PointerDestination3D, Position, locHandler);
                locHandler.Message.Activate(strDistance, new Vector2(ATWGameplay.MapRectangle.Center.X - ATWGameplay.MapRectangle.Width / 4, ATWGameplay.MapRectangle.Center.Y));
                AnimPhase = AnimPhase.ThreeChange;
            }

            if (AnimPhase == AnimPhase.ThreeChange)
            {
                // Drifts up and right at 50 pixels per second while its scale grows by 0.5 per
                // second; a message that starts at scale 1.0 reaches 1.75 after 1.5 seconds.
                locHandler.Message.Position.X += 50 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                locHandler.Message.Position.Y -= 50 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                locHandler.Message.Scale += 0.5f * gameTime.ElapsedGameTime.Milliseconds * 0.001f;

                if (locHandler.Message.Scale >= 1.75f)
                {
                    locHandler.Message.Deactivate();
                    AnimPhase = AnimPhase.Four;
                }

            }

            if (AnimPhase == AnimPhase.Four)
            {
                InnerSize += 12 * gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                if (InnerSize > 3.0) { InnerSize = 3.0f; AnimPhase = AnimPhase.Five; }
            }             

            if (AnimPhase == AnimPhase.Five)
            {
                // Drops at the same 0.12 units per millisecond and snaps to the start height of
                // -11.
                PointerPosition3D.Y -= 12 * gameTime.ElapsedGameTime.Milliseconds * 0.01f;
                if (PointerPosition3D.Y < -11)
                    {PointerPosition3D.Y = -11; AnimPhase = AnimPhase.Six;}
            }

            if (AnimPhase == AnimPhase.Six)
            {
                // Leaving the gameplay states ends the slide after this step and goes straight on
                // to choosing a new location.
                if(ATWGame.State != GameState.InGame && ATWGame.State != GameState.InGameMenu && ATWGame.State != GameState.InGamePaused)
                    AnimPhase = AnimPhase.Seven;

                // Slides left at 3.6 pixels per ms until the label is fully off screen, judged
                // from its origin X plus its width.
                locHandler.LocPosition.X -= 12 * gameTime.ElapsedGameTime.Milliseconds * 0.3f;
                if (locHandler.LocPosition.X < -(locHandler.LocStringOrigin.X + ATWGame.spriteFontSmall.MeasureString(locHandler.LocString).X))
                    AnimPhase = AnimPhase.Seven;                
            }

            if (AnimPhase == AnimPhase.Seven)
            {
                locHandler.LocationObject = QuestionManager.ReturnLocation(locHandler.Difficulty);
                locHandler.LocString = locHandler.LocationObject.City + ", " + locHandler.LocationObject.Country;
                // The label origin depends on the handler: centred for LocN and the fallback,
                // right edge for LocW, left edge for LocE, each centred vertically.
                if (locHandler == ATWGameplay.LocN)                
                    locHandler.LocStringOrigin = (ATWGame.spriteFontSmall.MeasureString(locHandler.LocString)) / 2;
                else if (locHandler == ATWGameplay.LocW)                
                    locHandler.LocStringOrigin = new Vector2(ATWGame.spriteFontSmall.MeasureString(locHandler.LocString).X, ATWGame.spriteFontSmall.MeasureString(locHandler.LocString).Y / 2);
                else if (locHandler == ATWGameplay.LocE)
                    locHandler.LocStringOrigin = new Vector2(0, ATWGame.spriteFontSmall.MeasureString(locHandler.LocString).Y / 2);
                else
                    locHandler.LocStringOrigin = (ATWGame.spriteFontSmall.MeasureString(locHandler.LocString)) / 2;

                AnimPhase = AnimPhase.Eight;
            }

            if (AnimPhase == AnimPhase.Eight)
            {
                // A quit reset snaps the label home, clears Resetting and uses up one GameWasQuit
                // count, with no slide, and without clearing Active or calling ButtonRelease.
                if (locHandler.Resetting && IngameMenu.GameWasQuit > 0)
                {
                    locHandler.LocPosition.X = locHandler.LocHomePosition.X;
                    locHandler.Resetting = false;
                    IngameMenu.GameWasQuit -= 1;
                    return;
                }


                // Slides right at 3.6 pixels per millisecond. On reaching home, it snaps there,
                // releases the button, ends the animation and clears the reset state.
                locHandler.LocPosition.X += 12 * gameTime.ElapsedGameTime.Milliseconds * 0.3f;
                if (locHandler.LocPosition.X >= locHandler.LocHomePosition.X)
                {
                    locHandler.LocPosition = locHandler.LocHomePosition;
                    locHandler.ButtonRelease();
                    Active = false;
                    locHandler.Resetting = false;
                    IngameMenu.GameWasQuit = 0;                    
                }
            }
        }
    }
}
