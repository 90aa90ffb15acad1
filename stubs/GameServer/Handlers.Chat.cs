// Stand-in for the game's servers: chat — the lobby's world chat and the quick chat of a race, relayed to the players.
namespace GameServer
{
    public partial class Handlers
    {
        void RegisterChat()
        {
            Register(CodeProtocol16P.c2SClientTalk, WorldTalk);
            Register(CodeProtocol16P.c2sFriendMessage_f, RaceTalk);
        }

        /// <summary>[type, icon, rest] with the sender put after the first two bytes, as the client reads 11003 and 2031.</summary>
        static byte[] Relayed(MemoryStream_LittleEndian pRequest, string strSender)
        {
            byte[] pData = pRequest.ToArray();
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte(pData[0]);
                ms.WriteByte(pData[1]);
                ms.WriteUTF8String(strSender);
                ms.Write(pData, 2, pData.Length - 2);
                return ms.ToArray();
            }
        }

        /// <summary>To the connections of a role; a text goes back to its sender too (his client shows only what comes
        /// back), a voice or a quick chat only to the others (his client has shown it).</summary>
        void Relay(Session pSession, MemoryStream_LittleEndian pRequest, string strRole, short nMsgId, string strSender)
        {
            byte[] pRelayed = Relayed(pRequest, strSender);
            if (pRelayed[0] == MessageType.MessageType_Audio) SpendVoiceTalk(pSession);
            m_pServer.Push(strRole, nMsgId, pRelayed, pRelayed[0] == 0 ? null : pSession);
        }

        /// <summary>A voice message spends a free voice talk; with none left it costs the 500 coins the client checks for
        /// and shows. 11092 (and 11029 for the coins) go back to the sender.</summary>
        void SpendVoiceTalk(Session pSession)
        {
            PlayerState p = m_pServer.State;
            if (p.FreeAudioTalks-- <= 0)
            {
                p.Money.Coins -= 500;
                pSession.Send(11029, Records.AssetsChanged(p, Records.Changed.None));
            }
            PushFriendship(pSession);
        }

        /// <summary>The world chat of the lobby → 11003 to everyone in the lobby, under the sender's nickname.</summary>
        void WorldTalk(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            Relay(pSession, pRequest, "login", 11003, m_pServer.State.Nickname);
        }

        /// <summary>The quick chat and emotes of a race → 2031 to the other racers, under the sender's id.</summary>
        void RaceTalk(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            Relay(pSession, pRequest, "game", 2031, m_pServer.State.UserId);
        }
    }
}
