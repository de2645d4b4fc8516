/*
 * Holds one quiz place: city, country, region, difficulty, and X, Y and Z coordinates.
 * QuestionManager matches the Difficulty text to sort places into its pools.
 */
using Microsoft.Xna.Framework;

namespace AroundTheWorld
{
    /// <summary>
    /// As a struct, each copy taken out of a list is separate, so changing it leaves the list entry
    /// as it was.
    /// </summary>
    public struct LocationObject
    {
        // "City" "Country" "Region" "Distance Difficulty" "X" "Y" "Z"
        public string City { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string Difficulty { get; set; }
        public Vector2 Position { get; set; }
        public Vector3 Position3D { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public string GPScoord { get; set; }

        /// <summary>
        /// Position, Position3D and GPScoord are not set here and keep their defaults.
        /// </summary>
        public LocationObject(string city, string country, string region, string difficulty, float x, float y, float z)  
            : this()
        {
            City = city;
            Country = country;
            Region = region;
            Difficulty = difficulty;
            X = x;
            Y = y;
            Z = z;
        }
    }
}
