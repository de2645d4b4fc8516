// Stand-in for the XNA Framework 3.1 gamer services: one gamer (the OS user's name) is signed in on
// controller one, not on Live; there is no system overlay; the game is a trial (unpaid) unless a
// test sets SimulateTrialMode; the marketplace changes nothing; the storage selector picks the one
// storage device at once.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public enum GamerPresenceMode
    {
        AttractMode,
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index] { get { return gamers[(int)index]; } }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        static Gamer()
        {
            signedInGamers.gamers[0] = new SignedInGamer();
        }

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public string Gamertag { get; internal set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer()
        {
            Gamertag = Environment.UserName;
            Presence = new GamerPresence();
        }

        public bool IsSignedInToLive { get { return false; } }
        public GamerPresence Presence { get; private set; }

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        /// <summary>Stand-in entry (tests only): the gamer on this controller signs out.</summary>
        public static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = SignedInGamers.gamers[(int)index];
            SignedInGamers.gamers[(int)index] = null;
            if (gamer != null && SignedOut != null)
                SignedOut(null, new SignedOutEventArgs { Gamer = gamer });
        }

        /// <summary>Stand-in entry (tests only): the OS user signs in again on this controller.</summary>
        public static void SignIn(PlayerIndex index)
        {
            SignedInGamers.gamers[(int)index] = new SignedInGamer();
        }
    }

    public static class Guide
    {
        static readonly StorageDevice device = new StorageDevice();

        /// <summary>Starts true: the stand-in game is unpaid. Only a test's own call sets it otherwise.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(state);
            if (callback != null) callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return device;
        }

        class CompletedResult : IAsyncResult
        {
            public CompletedResult(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
