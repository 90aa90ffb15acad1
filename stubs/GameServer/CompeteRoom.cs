// Stand-in for the game's servers: a competition the player signed up for (1009), played round by round.
using APP;

namespace GameServer
{
    /// <summary>The sign-up of a challenge, activity or bounty match: its room, the player and the round now played.</summary>
    public class CompeteRoom
    {
        public string Id;
        public ParentTableData Match;
        public MatchedRacerInfo Me;
        /// <summary>The match connection of the last sign-up (1009), told when the room is full.</summary>
        public Session Session;
        /// <summary>The players in the room, the player and the AI who joined.</summary>
        public int Players;
        /// <summary>The rounds played; the race of the round now played.</summary>
        public int Round;
        public RaceRoom Race;
        public bool Canceled, Started, Ended;
    }
}
