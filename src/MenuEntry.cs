#region File Description
//-----------------------------------------------------------------------------
// MenuEntry.cs
//
// A representation of a menu entry in MenuSystem.cs.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace AroundTheWorld
{
    /// <summary>
    /// Being a struct, an entry read from a list is a copy, so changes to Position or the scales
    /// last only once that copy is stored back.
    /// </summary>
    public struct MenuEntry
    {
        public Vector2 Position;

        public string Text { get; set; }
        public float DefaultScale { get; set; }
        public float CurrentScale { get; set; }
        public Vector2 Origin { get; set; }

        /// <summary>
        /// Chaining to this() zero-fills every field first, which a struct constructor needs before
        /// it may set auto-properties.
        /// </summary>
        public MenuEntry(string text) : this()
        {
            Text = text;

            //Set scale
            DefaultScale = 1;
            CurrentScale = 1;
            Origin = Vector2.Zero;
        }
    }
}
