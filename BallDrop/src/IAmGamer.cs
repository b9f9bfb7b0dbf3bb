/*
 * Tracks signed-in gamers in one static dictionary keyed by player index. Sign-in events add or
 * replace that player's entry and sign-out events remove it, so the queries only see players whose
 * sign-in event has been handled.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace BallDrop
{
    /// <summary>
    /// Keeps the gamers signed in on each player, from the sign-in events that BallDrop hooks.
    /// </summary>
    public static class IAmGamer
    {
        static Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        public static void HandleSignIn(object sender, SignedInEventArgs e)
        {
            gamers[e.Gamer.PlayerIndex] = e.Gamer;
        }

        public static void HandleSignOut(object sender, SignedOutEventArgs e)
        {
            gamers.Remove(e.Gamer.PlayerIndex);
        }

        public static bool IsSignedIn(PlayerIndex player)
        {
            return gamers.ContainsKey(player);
        }

        public static bool IsSignedInToLive(PlayerIndex player)
        {
            // IsSignedIn is checked first, so the dictionary is never indexed for an absent
            // player.
            return IsSignedIn(player) && gamers[player].IsSignedInToLive;
        }
    }
}
