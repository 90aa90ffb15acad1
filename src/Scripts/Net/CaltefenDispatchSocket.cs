/*
 * Turns the framed socket into a game client connection. Each message decoded on the socket thread
 * becomes a ProtocolData on a queue that the owner passes in, and connection events go to an
 * INetEvtHandler. The public request methods build little-endian payloads and send them under a
 * fixed message id through SendProtocol. The queue is filled under a lock on itself, so code that
 * drains it has to lock the same queue. CloseSocket detaches the queue first; messages that arrive
 * after that are discarded instead of enqueued.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

public class CaltefenDispatchSocket :
    CaltefenProtocolSocket
{
    /// <summary>
    /// One queued message: its id and the payload that follows the id.
    /// </summary>
    public struct ProtocolData
    {
        /// <summary>
        /// Id reserved for entries that stand for a socket failure rather than a server message.
        /// </summary>
        public const short SocketException_Index = -256;

        public ProtocolData(short nMsgId, byte[] pData)
        {
            this.nMsgId = nMsgId;
            this.pData = pData;
        }

        public static ProtocolData MkData_SocketException(int nSrvIndex)
        {
            // Packs the server index into four bytes in machine order; on a little-endian machine,
            // index 2 gives 2,0,0,0.
            byte[] pArr = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(nSrvIndex), 0, pArr, 0, 4);
            return new ProtocolData(SocketException_Index, pArr);
        }

        public short nMsgId;
        public byte[] pData;
    }
    public INetEvtHandler m_pEvtHandler;
    protected Queue<ProtocolData> m_pProtocolLstRef;
    public CaltefenDispatchSocket(INetEvtHandler dispatcher, Queue<ProtocolData> pProtocolLst)
    {
        m_pEvtHandler = dispatcher;
        m_pProtocolLstRef = pProtocolLst;
    }
    public override void CloseSocket(int nFlg)
    {
        // The queue reference is dropped before the base close, so dispatchProtocol stops
        // enqueuing from this point on.
        if (m_pProtocolLstRef != null)
            m_pProtocolLstRef = null;

        base.CloseSocket(nFlg);
    }

    protected override void dispatchProtocol(short nMsgId, byte[] pData)
    {
        Queue<ProtocolData> pProtocolLst = m_pProtocolLstRef;   // CloseSocket may clear it while a message is on its way
        if (pProtocolLst == null)
            return;
        lock (pProtocolLst)
        {
            pProtocolLst.Enqueue(new ProtocolData(nMsgId, pData));
        }
    }

    public void LoginSrv(string strName, int nChannelVersion, int nAppVersion)
    {
        // Login payload in this order: name, channel version, app version; sent as message 11000.
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteUTF8String(strName);
            pMS.WriteInt(nChannelVersion);
            pMS.WriteInt(nAppVersion);

            SendProtocol(11000, pMS.ToArray());
        }
    }

    public void MatchRacer(string strArena, ref MatchedRacerInfo pMatchInfo)
    {
        // The payload comes whole from MatchedRacerInfo.ToByteArrayStartWith with the arena name;
        // sent as message 1000.
        byte[] pContent = pMatchInfo.ToByteArrayStartWith(strArena);
        SendProtocol(1000, pContent);
    }

    /// <summary>
    /// 加入游戏请求
    /// </summary>
    /// <param name="strUserID"> 用户ID </param>
    /// <param name="pInfo"> 匹配到的房间信息 </param>
    /// <param name="pMyContent"> 玩家阵容详情 </param>
    public void EnterGameSrv(string strUserID, MatchedRoomInfo pInfo, byte[] pMyContent)
    {
        // Layout: own user id, racer count as one byte, room id, then the lineup length as an int
        // followed by the lineup bytes (length 0 and no bytes when pMyContent is null), then
        // per-racer points.
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // 写入自己的userid
            pMS.WriteUTF8String(strUserID);
            // 写入房间中的人数
            byte secLen = (byte)pInfo.pRacers.Length;
            pMS.WriteByte(secLen);
            // 写入房间id
            pMS.WriteUTF8String(pInfo.strRoomID);

            // 写入自己的阵容信息
            if (pMyContent == null)
            {
                pMS.WriteInt(0);
            }
            else
            {
                pMS.WriteInt(pMyContent.Length);
                pMS.WriteBytes(pMyContent);
            }

            String strTemp = String.Empty;
            // In rooms whose id contains "#ai", every racer is added to the summary string as
            // id#points, and human racers also have their points and point name written. For
            // example, AI racer A with 10 points and human racer B with 20 give "A#10,B#20," and
            // B's 20 and name.
            if (pInfo.strRoomID.Contains("#ai"))
            {
                for (int i = 0; i < secLen; ++i)
                {
                    if (pInfo.pRacers[i].IsAI())
                    {
                        strTemp = strTemp + pInfo.pRacers[i].strRacerID + "#" + pInfo.pRacers[i].nPoint + ",";
                    }
                    else
                    {
                        strTemp = strTemp + pInfo.pRacers[i].strRacerID + "#" + pInfo.pRacers[i].nPoint + ",";

                        pMS.WriteInt(pInfo.pRacers[i].nPoint);
                        pMS.WriteUTF8String(pInfo.pRacers[i].nPointName);
                    }
                }
            }
            else
            {
                // In other rooms only the entry whose id matches the configured user id writes its
                // points and name, and the summary string stays empty.
                for (int i = 0; i < secLen; ++i)
                {
                    if (pInfo.pRacers[i].strRacerID == APP.AppConfig.g_pInfo.UserID)
                    {
                        pMS.WriteInt(pInfo.pRacers[i].nPoint);
                        pMS.WriteUTF8String(pInfo.pRacers[i].nPointName);
                    }
                }
            }

            // The summary string is appended only when it is non-empty, so it appears only for
            // "#ai" rooms that have at least one racer.
            if (!string.IsNullOrEmpty(strTemp))
            {
                pMS.WriteUTF8String(strTemp);
            }

            SendProtocol(2003, pMS.ToArray());
        }
    }

    /// <summary>
    /// 发送抵达终点的消息和时间
    /// </summary>
    public void CompleteRace(string strRacerId, int nMillisecond, int nTicketCnt, int nWpIndex, int nWpTotal, UInt64 nStartMillisecond)
    {
        // Finish report in this order: racer id, finish time, ticket count, waypoint index,
        // waypoint total, and start time as an eight-byte unsigned value; sent as message 2014.
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteUTF8String(strRacerId);
            pMS.WriteInt(nMillisecond);
            pMS.WriteInt(nTicketCnt);
            pMS.WriteInt(nWpIndex);
            pMS.WriteInt(nWpTotal);
            pMS.WriteUlong(nStartMillisecond);

            SendProtocol(2014, pMS.ToArray());
        }
    }

    public void RacerIsReady()
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // The stream stays empty, but ToArray returns an empty array, not null, so
            // SendProtocol still sends message 2008 carrying only the id.
            SendProtocol(2008, pMS.ToArray());
        }
    }

    public void UploadBytesMsg(short nMsgID, byte[] pContent)
    {
        // Sends caller-built bytes under a caller-chosen id, with the same id prefix, compression
        // and framing as every other request.
        SendProtocol(nMsgID, pContent);
    }
    //通知服务器
    public void NotifySrvContactItem(int nTypeId,int nItemId,int type,int nPos,int roadID)
    {
        byte[] pContent;
        // Five ints in argument order; the array is taken before the stream is disposed and sent
        // after it, as message 2010.
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteInt(nTypeId);
            pMS.WriteInt(nItemId);
            pMS.WriteInt(type);
            pMS.WriteInt(nPos);
            pMS.WriteInt(roadID);
            pContent = pMS.ToArray();
        }
        SendProtocol(2010, pContent);
    }

    /// <summary>
    /// 通知服务器玩家当前场景加载进度
    /// </summary>
    public void SyncSceneLoading(int nPercent)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // Load percentage as an int, sent as message 2005.
            pMS.WriteInt(nPercent);
            SendProtocol(2005, pMS.ToArray());
        }
    }

    public void PingServer(short nMsgID)
    {
        // Twelve bytes: the int 8 at offset 0, which is the count of bytes that follow, then the
        // current Unix-epoch milliseconds as a long at offset 4, both in machine byte order.
        byte[] pContent = new byte[12];

        byte[] byteMsgLen = BitConverter.GetBytes(8);

        for (int i = 0; i < byteMsgLen.Length; ++i)
        {
            pContent[i] = byteMsgLen[i];
        }

        long nFlag = CurrentTimeMillis();
        byteMsgLen = BitConverter.GetBytes(nFlag);
        Buffer.BlockCopy(byteMsgLen, 0, pContent, 4, byteMsgLen.Length);

        UploadBytesMsg(nMsgID, pContent);
    }

    /// <summary>
    /// 升级
    /// </summary>
    public void UpgradeMaterial(string strComponentUUID, int nUpgradeCnt)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteUTF8String(strComponentUUID);
            // The count is written as one byte, so counts above 255 keep only their low 8 bits
            // (256 becomes 0); sent as message 11008.
            pMS.WriteByte((byte)nUpgradeCnt);

            SendProtocol(11008, pMS.ToArray());
        }
    }

    /// <summary>
    /// 分解
    /// </summary>
    public void DestroyMaterial(string strComponentUUID)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteUTF8String(strComponentUUID);
            SendProtocol(11010, pMS.ToArray());
        }
    }

    /// <summary>
    /// 扩充
    /// </summary>
    public void ExpandMaterialStore(short nExpandCnt)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // Expansion count as a two-byte short; sent as message 11012.
            pMS.WriteShort(nExpandCnt);

            SendProtocol(11012, pMS.ToArray());
        }
    }

    /// <summary>
    /// 解锁
    /// </summary>
    public void UnlockKart(int nKartID)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // Kart id as an int; unlock, buy and enhance use the same layout and differ only in
            // their ids, 11014, 11016 and 11018.
            pMS.WriteInt(nKartID);
            SendProtocol(11014, pMS.ToArray());
        }
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void BuyKart(int nKartID)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteInt(nKartID);
            SendProtocol(11016, pMS.ToArray());
        }
    }

    /// <summary>
    /// 进化
    /// </summary>
    public void EnhanceKart(int nKartID)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteInt(nKartID);
            SendProtocol(11018, pMS.ToArray());
        }
    }

    /// <summary>
    /// 修改个人资料：昵称
    /// </summary>
    public void ResetUserInfo_Nickname(string strNewName)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // All three ResetUserInfo methods send message 11024 in the same frame: a count of 1,
            // a type byte, then the value. The value is a string for nickname and phone and a
            // single byte for the icon, so only the type byte tells them apart.
            pMS.WriteShort(1);	// total cnt
            pMS.WriteByte(1);	// type：nickname

            pMS.WriteUTF8String(strNewName);
            SendProtocol(11024, pMS.ToArray());
        }
    }

    /// <summary>
    /// 修改个人资料：头像
    /// </summary>
    public void ResetUserInfo_Icon(byte nNewIcon)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteShort(1);	// total cnt
            pMS.WriteByte(2);	// type：icon

            pMS.WriteByte(nNewIcon);
            SendProtocol(11024, pMS.ToArray());
        }
    }

    /// <summary>
    /// 修改个人资料：绑定手机
    /// </summary>
    public void ResetUserInfo_Phone(string strNewPhone)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteShort(1);	// total cnt
            pMS.WriteByte(3);	// type：phone

            pMS.WriteUTF8String(strNewPhone);
            SendProtocol(11024, pMS.ToArray());
        }
    }

    /// <summary>
    /// 领取邮件奖励
    /// </summary>
    public void FetchEmlReward(string strEmlID)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteUTF8String(strEmlID);
            SendProtocol(11026, pMS.ToArray());
        }
    }

    protected override void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
    {
        //由socket线程发起的连接异常回调
        m_pEvtHandler.onConnectionException(pSender, nErrCode, e, strInnerMsg, pData);
    }

    //匹配请求
    public void JoinMatch(string strArena, ref MatchedRacerInfo pMatchInfo)
    {
        // Same payload as MatchRacer, sent as message 1009.
        byte[] pContent = pMatchInfo.ToByteArrayStartWith(strArena);
        SendProtocol(1009, pContent);
    }
    //取消匹配请求
    public void CancelMatch(string roomId)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // Room id only, sent as message 1013.
            pMS.WriteUTF8String(roomId);
            byte[] pContent = pMS.ToArray();
            SendProtocol(1013, pContent);
        }
    }
    //开始匹配请求
    public void StartMatch(string userId,string roomId,int roundNumber)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            // User id, room id, round number; sent as message 1012.
            pMS.WriteUTF8String(userId);
            pMS.WriteUTF8String(roomId);
            pMS.WriteInt(roundNumber);
            byte[] pContent = pMS.ToArray();
            SendProtocol(1012, pContent);
        }
    }
}
