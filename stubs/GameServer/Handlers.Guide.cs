// Stand-in for the game's servers: the newbie-guide steps the player has passed.
namespace GameServer
{
    public partial class Handlers
    {
        void RegisterGuide()
        {
            Register(11051, SetGuideFlag);
            Register(3004, SetGuideFlag);
            Register(11055, GetGuideFlags);
        }

        /// <summary>11051 [int step], or 3004 [int step] on the game server for the race's steps: the step is passed.</summary>
        void SetGuideFlag(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nFlg = pRequest.ReadInt();
            if (!m_pServer.State.GuideFlags.Contains(nFlg))
                m_pServer.State.GuideFlags.Add(nFlg);
        }

        /// <summary>11055 → 11056 [short n, n × short step].</summary>
        void GetGuideFlags(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)m_pServer.State.GuideFlags.Count);
                foreach (int nFlg in m_pServer.State.GuideFlags)
                    ms.WriteShort((short)nFlg);
                pSession.Send(11056, ms.ToArray());
            }
        }
    }
}
