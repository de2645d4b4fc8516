/*
 * Plays the game's four music tracks one after another, in fixed or shuffled order, and plays
 * sound effects at the saved volume. Initialize builds the playlist and PlayMusic starts or stops
 * the music. NextTrack plays the song at Queue and moves Queue on, wrapping to zero. All state is
 * static and shared.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace AroundTheWorld
{
    public static class AudioManager
    {
        public static List<Song> SongList;
        public static int Queue;

        public static List<Song> PlayList;
        public static bool IsPlayingMusic { get; set; }
        private static bool Reinitialize;

        public static void Initialize()
        {
            
            SongList = new List<Song>();
            PlayList = new List<Song>();
            SongList.Add(ATWGame.Track1);
            SongList.Add(ATWGame.Track2);
            SongList.Add(ATWGame.Track3);
            SongList.Add(ATWGame.Track4);

            if (ATWGame.PlayerSaveGame.OptionsRandomPlaylist == true)
            {
                RandomizePlaylist();
            }
            else
            {
                // Both names now refer to the same list object, so a later RandomizePlaylist that
                // clears PlayList also empties SongList.
                PlayList = SongList;
            }

            Queue = 0;
        }

        public static void PlayMusic(bool b)
        {
            // When another app controls playback, the music is marked as not playing so that a
            // later call can start it again.
            if (!MediaPlayer.GameHasControl)
            {
                IsPlayingMusic = false;
            }

            if (b && !IsPlayingMusic && MediaPlayer.GameHasControl)
            {
                // This flag is set only by a stop, so a restart begins at the first track or with
                // a new shuffle instead of going on from where it stopped.
                if (Reinitialize == true)
                {
                    if (ATWGame.PlayerSaveGame.OptionsRandomPlaylist == false)
                    {
                        Queue = 0;
                    }
                    else
                    {
                        RandomizePlaylist();
                    }
                    Reinitialize = false;
                }
                
                MediaPlayer.IsRepeating = false;
                NextTrack();
            }

            if (!b && MediaPlayer.GameHasControl)
            {
                IsPlayingMusic = false;
                MediaPlayer.Stop();
                Reinitialize = true;
            }
        }

        public static void NextTrack()
        {
            MediaPlayer.Volume = ATWGame.VolumeMusic;
            MediaPlayer.Play(PlayList[Queue]);
            // Queue moves on after each play. With four tracks it goes from 3 to 4 and wraps to 0,
            // so the next call plays the first track again.
            Queue = Queue + 1;
            IsPlayingMusic = true;

            if (Queue == PlayList.Count)
            {
                Queue = 0;
            }

        }
        public static void PlaySound(SoundEffect soundEffect)
        {
            // Pitch and pan are both zero, so the sound plays unshifted and centred.
            soundEffect.Play(ATWGame.VolumeSound, 0, 0);
        }

        public static void RandomizePlaylist()
        {
            PlayList.Clear();
            Queue = 0;
            List<Song> SongQueue = new List<Song>();
            System.Random random = new System.Random();

            SongQueue.Add(ATWGame.Track1);
            SongQueue.Add(ATWGame.Track2);
            SongQueue.Add(ATWGame.Track3);
            SongQueue.Add(ATWGame.Track4);

            // Each pass picks one remaining song at random and removes it, so each of the four
            // tracks appears exactly once.
            do
            {
                int PlaylistInt = random.Next(0, SongQueue.Count);
                PlayList.Add(SongQueue[PlaylistInt]);
                SongQueue.RemoveAt(PlaylistInt);
            }
            while (SongQueue.Count > 0);
        }
    }
}
