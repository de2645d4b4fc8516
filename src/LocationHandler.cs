/*
 * Tracks one quiz location during play: which place and difficulty it holds, where its question is
 * drawn, and the flags for being picked. The first ButtonClick starts the selection animation.
 * Once engaged, a later ButtonClick only ends the animation's ThreeChange phase. ButtonRelease
 * clears Frozen and Engaging but leaves Engaged set.
 */
using System;
using Microsoft.Xna.Framework;

namespace AroundTheWorld
{
    public class LocationHandler
    {
        // LocString is a concatenation of City and Country.
        public String LocString { get; set; }
        // LocString Origin is to center the text
        public Vector2 LocStringOrigin { get; set; }
        // Location Position is where to draw the question using Camera ProjectPosition
        public Vector2 LocPosition;
        // Location Home Position is where to draw the question when pie is NOT engaged
        public Vector2 LocHomePosition;

        public LocationObject LocationObject { get; set; }
        public Difficulty Difficulty { get; set; }

        public Message Message { get; set; }
        public ModelObject ModelObject { get; set; }
        public SelectionAnimation SelectionAnimation { get; set; }

        public bool Frozen { get; set; }
        public bool Engaging { get; set; }
        public bool Engaged { get; set; }
        public bool Resetting { get; set; }

        // Constructors

        public LocationHandler(ModelObject modelObject, SelectionAnimation selectionAnimation)
        {
            this.ModelObject = modelObject;
            this.SelectionAnimation = selectionAnimation;

            Engaging = false;
            Frozen = true;
            Engaged = false;
        }

        // Methods

        public void ButtonClick(ref Vector3 pos, Vector3 vec3, Vector2 selPos)
        {
            // A press on an engaged handler only moves an animation waiting in ThreeChange on to
            // Four and clears Message, so Message must be set by then. In any other phase the
            // press is ignored.
            if (Engaged == true)
            {
                if (SelectionAnimation.AnimPhase == AnimPhase.ThreeChange)
                {
                    SelectionAnimation.AnimPhase = AnimPhase.Four;
                    Message.Deactivate();
                }
                return;
            }
            // While Resetting, the click is neither counted in TotalClicks nor heard.
            if (!Resetting)
            {
                RoundManager.TotalClicks += 1;
            }
            if (!Resetting)
            {
                ATWGame.sfxSelectClick.Play(ATWGame.VolumeSound, 0, 0);
            }
            Engaging = true;
            Frozen = false;
            Engaged = true;
            // The flags are set before SetAnimation runs, so the animation receives this handler
            // already marked as engaged.
            SelectionAnimation.SetAnimation(pos, vec3, selPos, this);
        }

        public void ButtonRelease()
        {
            // Engaged stays set, so the next ButtonClick takes the engaged branch above.
            Frozen = false;
            Engaging = false;
        }

        public void Updates(GameTime gameTime)
        { 
        }

        public void Draws(GameTime gameTime)
        {
        }

    }
}
