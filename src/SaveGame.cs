/*
 * Holds everything a player's save keeps: unlock and enable flags for 65 wallpapers, a high score,
 * best hit counts for three difficulties, and option settings. The class is marked serializable,
 * and its public fields and HighScore property are the values a serializer such as XmlSerializer
 * would write. The parameterless constructor supplies the defaults for a new save.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AroundTheWorld
{
    [Serializable]
    public class SaveGame
    {        
        /// <summary>
        /// Both arrays have one slot per wallpaper, indexes 0 to 64, matching the 65-step loop in
        /// the constructor.
        /// </summary>
        public bool[] WallpaperUnlocked = new bool[65];
        public bool[] WallpaperEnabled = new bool[65];
        public int HighScore { get; set; }
        public int EasyBestHits;
        public int IntermediateBestHits;
        public int HardBestHits;

        public bool OptionsForceWidescreen;
        /// <summary>
        /// Volumes are decimals; a fresh save has sound at 1 and music at 0.8.
        /// </summary>
        public decimal OptionsSoundVolume;
        public decimal OptionsMusicVolume;
        public bool OptionsRandomPlaylist;
        public int OptionsSSIndex;
        public bool OptionsNightlight;

        /// <summary>
        /// The best hit counts are not set here, so they start at 0.
        /// </summary>
        public SaveGame()
        {
            for (int i = 0; i < 65; i++)
            {
                WallpaperEnabled[i] = false;
                WallpaperUnlocked[i] = false;
            }
            HighScore = 0;            
            OptionsForceWidescreen = false;
            OptionsMusicVolume = 0.8m;
            OptionsSoundVolume = 1;
            OptionsRandomPlaylist = false;
            OptionsSSIndex = 0;
            OptionsNightlight = false;
        }
    }
}
