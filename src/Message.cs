/*
 * Holds the state of one on-screen text. Activate shows the text at a position with full opacity
 * and normal scale, and Deactivate hides it and empties its text.
 */
using System;
using Microsoft.Xna.Framework;

namespace AroundTheWorld
{
    public class Message
    {
        public Vector2 Position;
        /// <summary>
        /// Neither Activate nor Deactivate changes Origin.
        /// </summary>
        public Vector2 Origin = Vector2.Zero;
        public Boolean Active { get; set; }
        public String Text { get; set; }
        public float Opacity;
        public float Scale = 1f;

        public void Activate(String text, Vector2 vec2)
        {
            Active = true;
            Position = vec2;
            Scale = 1f;
            Opacity = 1f;
            Text = text;
            return;
        }

        public void Deactivate()
        {
            Active = false;
            Text = "";
            Opacity = 0f;
            Scale = 1f;
        }
    }
}
