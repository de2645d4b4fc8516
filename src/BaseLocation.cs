/*
 * Declares two enums: four difficulty levels and nine animation phases, including an extra
 * ThreeChange step.
 */
using Microsoft.Xna.Framework;

namespace AroundTheWorld
{
    public enum Difficulty
    {
        Easy,
        Intermediate,
        Hard,
        Crazy
    }

    public enum AnimPhase
    {
        One,
        Two,
        Three,
        ThreeChange,
        Four,
        Five,
        Six,
        Seven,
        Eight
    }
}
