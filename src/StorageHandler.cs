#region File Description
//-----------------------------------------------------------------------------
// StorageHandler.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace AroundTheWorld
{
    /// <summary>
    /// The player's data is automatically saved and loaded
    /// by a public static class
    /// </summary>
    /// 
    public static class StorageHandler
    {
        #region Fields

        public static string PlayerName;

        /// <summary>
        /// Loading and saving both stop with a message when this is null or reports that it is not
        /// connected.
        /// </summary>
        public static Microsoft.Xna.Framework.Storage.StorageDevice storageDevice;
        /// <summary>
        /// Opened lazily under the name "AroundTheWorld" by LoadGame or SaveGame, then disposed and
        /// set back to null on their normal paths after opening it, so every load or save reopens
        /// it.
        /// </summary>
        static Microsoft.Xna.Framework.Storage.StorageContainer storageContainer;
        /// <summary>
        /// Refreshed by each LoadGame and SaveGame call from Gamer.SignedInGamers at
        /// ATWGame.playerIndex; null means no profile is signed in at that slot.
        /// </summary>
        public static SignedInGamer tempGamer;
        public static IAsyncResult Result;
 
        /// <summary>
        /// Backing field for IsSaving; SaveGame sets it only once its storage and sign-in checks
        /// have passed and clears it on every exit.
        /// </summary>
        static bool isSaving;

        #endregion

        #region Properties


        public static bool IsSaving
        {
            get { return isSaving; }
        }

        /// <summary>
        /// LoadGame sets this to false on each of its exits; nothing in this class sets it to true.
        /// </summary>
        public static bool IsLoading
        {
            get;
            set;
        }

        public static bool ProfileReady = false;

        /// <summary>
        /// These three flags are settled together by ResolveStorage, which marks storage as
        /// acquired and as neither requested nor in progress.
        /// </summary>
        public static bool AcquireStorage = false;
        public static bool AcquiringStorage = false;
        public static bool StorageAcquired = false;

        /// <summary>
        /// Raised by CheckUnlocks whenever any group of wallpapers unlocks, and lowered by SaveGame
        /// just before it writes the save.
        /// </summary>
        public static bool NewUnlocks { get; set; }
        /// <summary>
        /// Holds each newly unlocked wallpaper index in the order CheckUnlocks granted it; nothing
        /// in this class removes entries.
        /// </summary>
        public static List<int> UnlockQueue = new List<int>();

        #endregion

        /// <summary>
        /// Loads a game
        /// </summary>
        public static void LoadGame()
        {
            #region File Description

            //Synchonrously loads a game

            #endregion

            //Create a new savedata instance as a temporary savegame
            SaveGame tempSG = new SaveGame();
            // On PC a missing profile is tolerated, so the null check below stops loading only on
            // other platforms.
            tempGamer = Gamer.SignedInGamers[ATWGame.playerIndex];

            //A profile isn't signed in and the player isn't playing on PC
            if (tempGamer == null && !ATWGame.IsOnPC)
            {
                // Each early exit assigns a fresh default SaveGame, so the game still has a save
                // object to read and write even when nothing is loaded.
                ATWGame.PlayerSaveGame = tempSG;

                Console.WriteLine("Player is not signed in. Not loading a game.");
                IngameMenu.SendMessage("The player is not signed in. Loading games is disabled.");

                // Early exits skip the ResolveStorage call at the end, so the storage flags keep
                // whatever values they had.
                IsLoading = false;
                return;
            }

            //The player did not have a storage device selected
            if (storageDevice == null)
            {
                ATWGame.PlayerSaveGame = tempSG; //Set player savegame to a temp one
                IngameMenu.SendMessage("The player did not choose a storage device. Loading games is disabled.");
                IsLoading = false;

                return;
            }

            //The device is not connected
            if (!storageDevice.IsConnected)
            {
                ATWGame.PlayerSaveGame = tempSG; //Set player savegame to a temp one

                Console.WriteLine("Device is not connected. Not loading a game.");
                IngameMenu.SendMessage("Storage device not connected. Loading games is disabled.");
                
                IsLoading = false;
                return;
            }

            //Open a storage container
            if (storageContainer == null)
            {
                // SaveGame opens the same container name, which is what lets a load find the file
                // a save wrote.
                storageContainer = storageDevice.OpenContainer("AroundTheWorld");
            }

            //Check to see whether the save exists
            string filename = Path.Combine(storageContainer.Path, "savegame.sav");

            // A missing save file counts as a fresh start; the container is disposed here because
            // the finally block below is not reached on this path.
            if (!File.Exists(filename))
            {
                ATWGame.PlayerSaveGame = tempSG; //Set player savegame to a temp one
                storageContainer.Dispose();
                storageContainer = null;
                IsLoading = false;

                return;
            }

            //Open the file
            FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
            // A save that cannot be read is reported and replaced by the fresh default object; the
            // finally block closes the file and container either way.
            try
            {
                //Read the data from the file
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
                // XmlSerializer signals malformed or mismatched XML with
                // InvalidOperationException, caught below; tempSG then keeps the default object
                // created at the top.
                tempSG = (SaveGame)serializer.Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                IngameMenu.SendMessage("The save game could not be read. A new one is used.");
            }
            finally
            {
                //Close the file
                stream.Close();
                // Nulling the field makes the next load or save open a new container instead of
                // reusing a disposed one.
                storageContainer.Dispose();
                storageContainer = null;

                // The loaded high score is pushed into RoundManager; SaveGame copies it back the
                // other way before writing.
                RoundManager.PlayerHighScore = tempSG.HighScore;

                ATWGame.PlayerSaveGame = tempSG;

                //Set the player's highscore on their presence
                if (!ATWGame.IsOnPC && ATWGame.currentPlayer != null)
                {
                    // Outside PC, the signed-in player's presence is set to show the loaded high
                    // score.
                    ATWGame.currentPlayer.Presence.PresenceMode = GamerPresenceMode.AttractMode;
                    ATWGame.currentPlayer.Presence.PresenceValue = ATWGame.PlayerSaveGame.HighScore;
                }

                // Stored volumes above 1 are cut back to 1, so a save holding 1.5 loads as 1;
                // lower values pass through unchanged.
                if (ATWGame.PlayerSaveGame.OptionsSoundVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsSoundVolume = 1m;
                }
                if (ATWGame.PlayerSaveGame.OptionsMusicVolume > 1m)
                {
                    ATWGame.PlayerSaveGame.OptionsMusicVolume = 1m;
                }
            }
            IsLoading = false;

            // Storage is marked as resolved only after a save file was found and opened, whether
            // or not it parsed.
            ResolveStorage();
        }

        /// <summary>
        /// Create thread that schedules a save
        /// called at any time throughout the game whenever
        /// we want the ability to save
        /// </summary>
        public static void ScheduleSave()
        {
            // A call made while a save is queued or running is dropped, not deferred, so changes
            // made meanwhile wait for a later ScheduleSave call.
            if (!saveInProcess)
            {
                // The flag is set before queuing: a save that finished first would otherwise
                // leave it set for good, and no save would run again.
                saveInProcess = true;
                // SaveGame runs on a thread-pool thread, so it can finish at any point after this
                // method returns; IsSaving shows when the write is under way.
                ThreadPool.QueueUserWorkItem(SaveGame, null);
            }
        }

        // Save process flag
        static bool saveInProcess = false;

        /// <summary>
        /// Save the asynchronously game
        /// </summary>
        private static void SaveGame(Object obj)
        {
            //The player did not have a storage device selected
            if (storageDevice == null)
            {
                // Each early exit clears both isSaving and saveInProcess; leaving saveInProcess
                // set would make ScheduleSave ignore every later request.
                IngameMenu.SendMessage("The player did not choose a storage device. Saving games is disabled.");
                isSaving = false;
                saveInProcess = false;

                return;
            }

            //The device is not connected
            if (!storageDevice.IsConnected)
            {
                Console.WriteLine("Storage device is not connected. Not saving a game.");
                IngameMenu.SendMessage("Storage device is not connected. Saving is disabled.");
                isSaving = false;
                saveInProcess = false;

                return;
            }

            // Unlike LoadGame, the device is checked before the sign-in here; on PC a missing
            // profile still allows saving.
            tempGamer = Gamer.SignedInGamers[ATWGame.playerIndex];

            if (tempGamer == null && !ATWGame.IsOnPC)
            {
                Console.WriteLine("Player is not signed in. Not saving a game.");
                IngameMenu.SendMessage("The player is not signed in. Saving is disabled.");
                isSaving = false;
                saveInProcess = false;

                return;
            }

            // tempSG is the live save object, so the next line writes the high score straight
            // into ATWGame.PlayerSaveGame.
            SaveGame tempSG = ATWGame.PlayerSaveGame;
            // RoundManager's high score is written into the save so that LoadGame can restore it
            // next time.
            tempSG.HighScore = (int)RoundManager.PlayerHighScore;
            
            //Open a storage container
            if (storageContainer == null)
            {
                storageContainer = storageDevice.OpenContainer("AroundTheWorld");
            }

            //Get the path of the save game
            string filename = Path.Combine(storageContainer.Path, "savegame.sav");

            // Raised only after all checks pass, so a refused save never shows as saving.
            isSaving = true;
            // Truncate empties an existing file so a shorter XML document leaves no bytes of the
            // old one behind; it needs the file to exist, hence Create when the file is missing.
            FileMode fm = FileMode.Truncate;

            if (!File.Exists(filename))
            {
                fm = FileMode.Create;
            }

            //Open the file and write to it
            FileStream stream = File.Open(filename, fm);
            // With no catch clause, an exception from Serialize still runs the finally block,
            // which resets both flags, and then passes on out of this thread-pool callback.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
                // Unlock notifications are treated as acknowledged by this save, even if it
                // throws. They are cleared before writing, so an unlock granted meanwhile stays
                // pending for the next save.
                NewUnlocks = false;
                serializer.Serialize(stream, tempSG);
            }
            finally
            {
                //Close the file
                stream.Close();

                // Disposed only if the field still holds a container, and nulled so that the next
                // load or save opens a fresh one.
                if (storageContainer != null)
                {
                    storageContainer.Dispose();
                    storageContainer = null;
                }

                // This stores back the object read from PlayerSaveGame at the start of the save.
                ATWGame.PlayerSaveGame = tempSG;
    
                //Set the player's highscore on their presence
                if (!ATWGame.IsOnPC && ATWGame.currentPlayer != null)
                {
                    ATWGame.currentPlayer.Presence.PresenceMode = GamerPresenceMode.AttractMode;
                    ATWGame.currentPlayer.Presence.PresenceValue = ATWGame.PlayerSaveGame.HighScore;
                }

                // Both flags are cleared last, after the presence update, so that ScheduleSave can
                // queue the next save.
                isSaving = false;
                saveInProcess = false;
            }
        }

        /// <summary>
        /// LoadGame calls this only when it gets as far as opening a save file.
        /// </summary>
        public static void ResolveStorage()
        {
            StorageAcquired = true;
            AcquireStorage = false;
            AcquiringStorage = false;
        }

        /// <summary>
        /// With midgame true, and outside trial mode, wallpapers are granted for best-hit counts
        /// per difficulty; with midgame false, they are granted for round and score statistics,
        /// where the round 2 and round 5 groups are open in trial mode and the rest are not. Every
        /// grant sets the flag in PlayerSaveGame.WallpaperUnlocked, adds the index to UnlockQueue
        /// and raises NewUnlocks. Indices run up to 64, so WallpaperUnlocked needs at least 65
        /// entries.
        /// </summary>
        public static void CheckUnlocks(bool midgame)
        {
            if (midgame && !Guide.IsTrialMode)
            {
                // Each group is keyed on its first index: if that one is already true, the whole
                // group is skipped, so a group unlocks once per save. Example: EasyBestHits
                // reaches 10 with neither easy group unlocked yet, and one call grants 15 to 19
                // and 30 to 34, queuing ten entries.
                if (ATWGame.PlayerSaveGame.EasyBestHits >= 5 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[15])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[15] = true;
                    UnlockQueue.Add(15);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[16] = true;
                    UnlockQueue.Add(16);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[17] = true;
                    UnlockQueue.Add(17);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[18] = true;
                    UnlockQueue.Add(18);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[19] = true;
                    UnlockQueue.Add(19);
                    NewUnlocks = true;
                }
                // The same five-hit and ten-hit thresholds apply to each difficulty, and each is
                // tied to its own block of five indices.
                if (ATWGame.PlayerSaveGame.IntermediateBestHits >= 5 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[20])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[20] = true;
                    UnlockQueue.Add(20);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[21] = true;
                    UnlockQueue.Add(21);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[22] = true;
                    UnlockQueue.Add(22);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[23] = true;
                    UnlockQueue.Add(23);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[24] = true;
                    UnlockQueue.Add(24);
                    NewUnlocks = true;
                }
                if (ATWGame.PlayerSaveGame.HardBestHits >= 5 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[25])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[25] = true;
                    UnlockQueue.Add(25);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[26] = true;
                    UnlockQueue.Add(26);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[27] = true;
                    UnlockQueue.Add(27);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[28] = true;
                    UnlockQueue.Add(28);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[29] = true;
                    UnlockQueue.Add(29);
                    NewUnlocks = true;
                }
                // A ten-hit count also meets the five-hit check above, so both groups for a
                // difficulty can be granted in the same call.
                if (ATWGame.PlayerSaveGame.EasyBestHits >= 10 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[30])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[30] = true;
                    UnlockQueue.Add(30);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[31] = true;
                    UnlockQueue.Add(31);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[32] = true;
                    UnlockQueue.Add(32);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[33] = true;
                    UnlockQueue.Add(33);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[34] = true;
                    UnlockQueue.Add(34);
                    NewUnlocks = true;
                }
                if (ATWGame.PlayerSaveGame.IntermediateBestHits >= 10 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[35])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[35] = true;
                    UnlockQueue.Add(35);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[36] = true;
                    UnlockQueue.Add(36);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[37] = true;
                    UnlockQueue.Add(37);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[38] = true;
                    UnlockQueue.Add(38);
                    NewUnlocks = true;

                    ATWGame.PlayerSaveGame.WallpaperUnlocked[39] = true;
                    UnlockQueue.Add(39);
                }
                if (ATWGame.PlayerSaveGame.HardBestHits >= 10 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[40])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[40] = true;
                    UnlockQueue.Add(40);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[41] = true;
                    UnlockQueue.Add(41);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[42] = true;
                    UnlockQueue.Add(42);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[43] = true;
                    UnlockQueue.Add(43);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[44] = true;
                    UnlockQueue.Add(44);
                    NewUnlocks = true;
                }
            }
            else if (!midgame)
            {
                // Round conditions use exact equality, so the round 2 group is granted only when
                // this check runs while RoundNumber equals 2.
                if (RoundManager.RoundNumber == 2 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[0])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[0] = true;
                    UnlockQueue.Add(0);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[1] = true;
                    UnlockQueue.Add(1);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[2] = true;
                    UnlockQueue.Add(2);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[3] = true;
                    UnlockQueue.Add(3);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[4] = true;
                    UnlockQueue.Add(4);

                    NewUnlocks = true;
                }
                // Like the round 2 group, this one can be granted in trial mode.
                if (RoundManager.RoundNumber == 5 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[5])
                {
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[5] = true;
                    UnlockQueue.Add(5);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[6] = true;
                    UnlockQueue.Add(6);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[7] = true;
                    UnlockQueue.Add(7);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[8] = true;
                    UnlockQueue.Add(8);
                    ATWGame.PlayerSaveGame.WallpaperUnlocked[9] = true;
                    UnlockQueue.Add(9);

                    NewUnlocks = true;
                }
                // In trial mode, only the round 2 and round 5 groups above can be granted.
                if (!Guide.IsTrialMode)
                {
                    if (RoundManager.RoundNumber == 9 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[10])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[10] = true;
                        UnlockQueue.Add(10);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[11] = true;
                        UnlockQueue.Add(11);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[12] = true;
                        UnlockQueue.Add(12);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[13] = true;
                        UnlockQueue.Add(13);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[14] = true;
                        UnlockQueue.Add(14);

                        NewUnlocks = true;
                    }
                    // Granted only when TotalClicks is exactly 1 at the time of the check.
                    if (RoundManager.TotalClicks == 1 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[45])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[45] = true;
                        UnlockQueue.Add(45);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[46] = true;
                        UnlockQueue.Add(46);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[47] = true;
                        UnlockQueue.Add(47);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[48] = true;
                        UnlockQueue.Add(48);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[49] = true;
                        UnlockQueue.Add(49);

                        NewUnlocks = true;
                    }
                    // Granted whenever TotalMisses is 0 when the check runs.
                    if (RoundManager.TotalMisses == 0 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[50])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[50] = true;
                        UnlockQueue.Add(50);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[51] = true;
                        UnlockQueue.Add(51);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[52] = true;
                        UnlockQueue.Add(52);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[53] = true;
                        UnlockQueue.Add(53);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[54] = true;
                        UnlockQueue.Add(54);

                        NewUnlocks = true;
                    }
                    // Requires exactly three flawless rounds; a count that has already passed 3 by
                    // the time of the check does not match.
                    if (RoundManager.PlayerFlawlessRounds == 3 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[55])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[55] = true;
                        UnlockQueue.Add(55);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[56] = true;
                        UnlockQueue.Add(56);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[57] = true;
                        UnlockQueue.Add(57);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[58] = true;
                        UnlockQueue.Add(58);
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[59] = true;
                        UnlockQueue.Add(59);

                        NewUnlocks = true;
                    }
                    // Score thresholds unlock one index each and are checked independently, so a
                    // first check at a total of 250000 grants 60, 61 and 62 together and queues
                    // three entries.
                    if (RoundManager.PlayerTotalScore >= 50000 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[60])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[60] = true;
                        UnlockQueue.Add(60);
                        NewUnlocks = true;
                    }
                    if (RoundManager.PlayerTotalScore >= 100000 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[61])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[61] = true;
                        UnlockQueue.Add(61);
                        NewUnlocks = true;
                    }
                    if (RoundManager.PlayerTotalScore >= 200000 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[62])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[62] = true;
                        UnlockQueue.Add(62);
                        NewUnlocks = true;
                    }
                    if (RoundManager.PlayerTotalScore >= 300000 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[63])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[63] = true;
                        UnlockQueue.Add(63);
                        NewUnlocks = true;
                    }
                    if (RoundManager.PlayerTotalScore >= 400000 && !ATWGame.PlayerSaveGame.WallpaperUnlocked[64])
                    {
                        ATWGame.PlayerSaveGame.WallpaperUnlocked[64] = true;
                        UnlockQueue.Add(64);
                        NewUnlocks = true;
                    }
                }
            }
        }
    }
}
