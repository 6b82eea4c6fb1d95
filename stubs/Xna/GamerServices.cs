// Stand-in for the XNA 3.1 framework's Microsoft.Xna.Framework.GamerServices: a sign-in and billing stand-in with
// local profiles only. The input line `signin One Alice` signs Alice in on pad One (raising SignedInGamer.SignedIn),
// `signout One` signs her out (raising SignedOut). No profile is signed in to Live or may buy. The guide is never
// shown: ShowSignIn and ShowMarketplace write a line saying what was asked. The game is unpaid: IsTrialMode answers
// true, and only a test's own call to SimulateTrialMode can change that.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture { get; private set; }
        internal GamerProfile(string gamertag) { GamerPicture = new Texture2D("gamerpicture " + gamertag, 64, 64); }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
        public string Gamertag { get; protected set; }
    }

    public class SignedInGamerCollection
    {
        private readonly Dictionary<PlayerIndex, SignedInGamer> _gamers = new Dictionary<PlayerIndex, SignedInGamer>();
        public SignedInGamer this[PlayerIndex index] { get { SignedInGamer gamer; _gamers.TryGetValue(index, out gamer); return gamer; } }
        public int Count { get { return _gamers.Count; } }
        internal void Set(PlayerIndex index, SignedInGamer gamer) { if (gamer == null) _gamers.Remove(index); else _gamers[index] = gamer; }
        internal void Clear() { _gamers.Clear(); }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
    }

    public class SignedInGamer : Gamer
    {
        private readonly GamerProfile _profile;
        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; private set; }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        private SignedInGamer(PlayerIndex index, string gamertag)
        {
            PlayerIndex = index;
            Gamertag = gamertag;
            Privileges = new GamerPrivileges();
            _profile = new GamerProfile(gamertag);
        }

        public GamerProfile GetProfile() { return _profile; }

        internal static void SignIn(PlayerIndex index, string gamertag)
        {
            SignOut(index);
            SignedInGamer gamer = new SignedInGamer(index, gamertag);
            SignedInGamers.Set(index, gamer);
            if (SignedIn != null) SignedIn(null, new SignedInEventArgs(gamer));
        }

        internal static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = SignedInGamers[index];
            if (gamer == null) return;
            SignedInGamers.Set(index, null);
            if (SignedOut != null) SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    public static class Guide
    {
        private static bool _simulateTrialMode = true;

        public static bool IsVisible { get { return false; } }
        public static bool IsTrialMode { get { return _simulateTrialMode; } }

        // For tests only: the game, its input lines and its settings never call it.
        public static bool SimulateTrialMode { get { return _simulateTrialMode; } set { _simulateTrialMode = value; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { Console.Out.WriteLine("guide: sign-in asked for"); }

        public static void ShowMarketplace(PlayerIndex player) { Console.Out.WriteLine("guide: marketplace asked for by " + player); }
    }
}
