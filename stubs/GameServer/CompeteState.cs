// Stand-in for the game's servers: the competitions' part of the player state (bounty, challenge, activity and tour
// matches, the grand prix), seeded from seed.json with the rest.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>One of my past results in a competition; the rank counts from 0, as the server sends it.</summary>
    public class MatchRecord { public string Id, Date; public int Rank; }

    public class CompeteState
    {
        /// <summary>Players waiting in each competition, by match id.</summary>
        public Dictionary<string, int> Online = new Dictionary<string, int>();
        /// <summary>Bounty entries left today, by match id.</summary>
        public Dictionary<string, int> BountyRemain = new Dictionary<string, int>();
        public List<MatchRecord> Records = new List<MatchRecord>();
        /// <summary>The tour stage last unlocked (its row in TourMatch, from 0).</summary>
        public int TourStage;
        /// <summary>The grand prix rewards (GrandPrixAward ids) already collected.</summary>
        public List<int> GrandPrixFetched = new List<int>();
    }
}
