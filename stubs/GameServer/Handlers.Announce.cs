// Stand-in for the game's servers: the announcements pushed after the login (11144).
namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>11144: byte n; n × (byte type; utf8 title; utf8 content).</summary>
        void PushAnnounces(Session pSession)
        {
            PlayerState p = m_pServer.State;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)p.Announces.Count);
                foreach (Notice n in p.Announces)
                {
                    ms.WriteByte((byte)n.Type);
                    ms.WriteUTF8String(n.Title);
                    ms.WriteUTF8String(n.Content);
                }
                pSession.Send(11144, ms.ToArray());
            }
        }
    }
}
