// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (the Xbox sign-in, Guide and
// marketplace service), which MonoGame lacks and no registry serves. It is not the real service:
// one local profile is signed in on PlayerIndex.One and never on Live, the game stays in trial
// mode, the marketplace buys nothing, and a message box is written to the console and answered
// with its focus button.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; internal set; }

        /// <summary>
        /// The local profile is never signed in to Live.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null) SignedIn(null, new SignedInEventArgs(gamer));
        }

        internal static void RaiseSignedOut(SignedInGamer gamer)
        {
            if (SignedOut != null) SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    /// <summary>
    /// The signed-in gamers by player; null for a player with nobody signed in.
    /// </summary>
    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        internal void SignIn(PlayerIndex index)
        {
            if (gamers[(int)index] == null)
            {
                gamers[(int)index] = new SignedInGamer { PlayerIndex = index };
                SignedInGamer.RaiseSignedIn(gamers[(int)index]);
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Signs the local profile in on PlayerIndex.One on the game's first update, after the game
    /// has hooked the sign-in events. Like XNA's gamer-services pump, it also finishes the Guide
    /// work posted to it (the storage device selector) on the game's next update, so the code that
    /// opened it has run on before its callback comes.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        static readonly List<Action> posted = new List<Action>();
        bool started;

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        internal static void Post(Action work)
        {
            lock (posted) posted.Add(work);
        }

        public override void Update(GameTime gameTime)
        {
            if (!started)
            {
                started = true;
                Gamer.SignedInGamers.SignIn(PlayerIndex.One);
            }
            Action[] due;
            lock (posted)
            {
                due = posted.ToArray();
                posted.Clear();
            }
            foreach (Action work in due) work();
            base.Update(gameTime);
        }
    }

    public static class Guide
    {
        static int openBoxes;

        /// <summary>
        /// The stand-in answers unpaid: the game stays in trial mode.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool IsVisible
        {
            get { return openBoxes > 0; }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers.SignIn(PlayerIndex.One);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("[Guide] The marketplace is not available.");
        }

        /// <summary>
        /// Writes the box to the console and completes it with the focus button on another thread,
        /// then calls the callback; IsVisible is true until then.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Interlocked.Increment(ref openBoxes);
            Console.WriteLine("[Guide] " + title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            AsyncOperation operation = new AsyncOperation(state);
            Task.Run(() =>
            {
                Interlocked.Decrement(ref openBoxes);
                operation.Complete((int?)focusButton, callback);
            });
            return operation;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((AsyncOperation)result).Wait();
        }
    }

    /// <summary>
    /// The IAsyncResult that the Guide and the storage stand-in hand out.
    /// </summary>
    internal class AsyncOperation : IAsyncResult
    {
        readonly ManualResetEvent done = new ManualResetEvent(false);
        object result;

        public AsyncOperation(object state) { AsyncState = state; }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get; private set; }

        public void Complete(object value, AsyncCallback callback)
        {
            result = value;
            IsCompleted = true;
            done.Set();
            if (callback != null) callback(this);
        }

        public object Wait()
        {
            if (!IsCompleted) done.WaitOne();
            return result;
        }
    }
}
