// Stand-in for the XNA Framework 3.1 Color (Microsoft.Xna.Framework.Graphics): only the members the game calls.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        /// <summary>
        /// Plain fields here, where XNA's Color exposes R, G, B and A as properties over one packed
        /// value.
        /// </summary>
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float r, float g, float b, float a)
            : this(Clamp(r), Clamp(g), Clamp(b), Clamp(a)) { }

        public Color(Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }

        static byte Clamp(float value)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        internal System.Drawing.Color ToDrawing()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Color && (Color)obj == this; }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }
    }
}
