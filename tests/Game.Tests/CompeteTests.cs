using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CompeteTests : BootTest
    {
        const string POP = "UIRoot/UIPopUpWindowRoot/";
        const string CHALLENGE = POP + "ChallengeCompetition(Clone)/ChallengeGrid/ChallengeItem";
        const string ENTRY = POP + "Entry(Clone)/";
        const string BOX = POP + "UICommonMessageBox(Clone)/";

        public CompeteTests()
        {
            // with the coin-exchange offer (activity 32) open, a short fee shows a gift package instead of the fee box
            m_pServer.State.Activities.RemoveAll(a => a.TypeId == 32);
            BootToMainMenu();
        }

        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // J29: signing up for a challenge opens its entry, with my records and the prizes by rank; joining asks the match server
        [Fact]
        public void SigningUpForAChallengeShowsItsEntryRecordsRewardsAndJoins()
        {
            string strJoined = null;
            Session pMatch = null;
            // the match server's answers (the race side's): joined, two more players to start; then the match starts
            System.Action<int, byte> pfnJoined = (nMore, nStarted) =>
            {
                using (var o = new MemoryStream_LittleEndian())
                {
                    o.WriteUTF8String("room-1");
                    o.WriteInt(nMore);
                    o.WriteByte(nStarted);
                    pMatch.Send(1010, o.ToArray());
                }
            };
            m_pServer.Handlers.Register(1009, (s, ms) =>
            {
                strJoined = ms.ReadUTF8String();
                pMatch = s;
                pfnJoined(2, 0);
            });
            Assert.Null(Host.GameHost.Execute("open WindowID_ChallengeCompetition"));
            Assert.True(RunUntil(() => Find(CHALLENGE + "0/SignUpButton") != null));
            Assert.Equal("1元话费挑战赛", Text(CHALLENGE + "0/NameLabel"));
            Assert.Equal("在线人数：4", Text(CHALLENGE + "0/OnLineLabel"));

            Assert.Null(Click(CHALLENGE + "0/SignUpButton"));
            Assert.True(RunUntil(() => Find(ENTRY + "LabelTitle") != null));
            Assert.Equal("1元话费挑战赛", Text(ENTRY + "LabelTitle"));
            Assert.Equal("500", Text(ENTRY + "LabelFee"));

            Assert.Null(Click(ENTRY + "BtnRecord"));
            Assert.True(RunUntil(() => Find(POP + "EntryRecord(Clone)/Scroll View/Grid/Item1") != null));
            Assert.Equal("第 1名", Text(POP + "EntryRecord(Clone)/Scroll View/Grid/Item0/LabelRank"));
            Assert.Equal("第 3名", Text(POP + "EntryRecord(Clone)/Scroll View/Grid/Item1/LabelRank"));
            Assert.Null(Click(POP + "EntryRecord(Clone)/BtnClose"));

            Assert.Null(Click(ENTRY + "BtnReward"));
            Assert.StartsWith("人民币 +1    金币 +500", Text(POP + "EntryReward(Clone)/Scroll View/Grid/Item0/Name_Label"));
            Assert.StartsWith("金币 +300", Text(POP + "EntryReward(Clone)/Scroll View/Grid/Item1/Name_Label"));
            Assert.Null(Click(POP + "EntryReward(Clone)/BtnClose"));

            Assert.Null(Click(ENTRY + "BtnEntry"));
            Assert.True(RunUntil(() => Find(ENTRY + "EntrySuccess") != null));
            Assert.Equal("c5_tiaozhan_1", strJoined);
            Assert.Equal("再进入[99ff66]2[-]人即可开赛...", Text(ENTRY + "EntrySuccess/LabelPeople"));
            Assert.Empty(Debug.Errors);

            // J30: the match starts: the wait before the first round says how many go on
            pfnJoined(0, 1);
            Assert.True(RunUntil(() => Find(POP + "EntryWait(Clone)/CountDown") != null));
            Assert.Null(Find(ENTRY + "EntrySuccess"));
            Assert.Equal("获得前 3名可晋级下一轮比赛", Text(POP + "EntryWait(Clone)/LabelWait"));
            Assert.Equal("马上开始第 [FEB600FF]1[-]轮比赛", Text(POP + "EntryWait(Clone)/LabelPeople"));
            Assert.Equal("5", Text(POP + "EntryWait(Clone)/CountDown"));
            Run(1.1f);
            Assert.Equal("4", Text(POP + "EntryWait(Clone)/CountDown"));
        }

        // the server turns a sign-up away for the kart, the level, the tries left today and the fee, each with its own answer
        [Fact]
        public void EntryCheckTurnsAwayForKartLevelTriesAndFee()
        {
            m_pServer.State.Compete.BountyRemain["c5_shangjin_1"] = 0;
            Assert.Null(Host.GameHost.Execute("open WindowID_ChallengeCompetition"));
            Assert.True(RunUntil(() => Find(CHALLENGE + "2/SignUpButton") != null));

            Assert.Null(Click(CHALLENGE + "1/SignUpButton"));
            Assert.True(RunUntil(() => Find(BOX + "content-Label") != null));
            Assert.Equal("仅限雷霆、幻影进入哦！", Text(BOX + "content-Label"));
            Assert.Null(Click(BOX + "BtnClose"));

            Assert.Null(Click(CHALLENGE + "2/SignUpButton"));
            Assert.True(RunUntil(() => Find(BOX + "content-Label") != null));
            Assert.Equal("需要等级达到20级方可进入哦！", Text(BOX + "content-Label"));
            Assert.Null(Click(BOX + "BtnClose"));
            Assert.Null(Click(POP + "ChallengeCompetition(Clone)/CloseButton"));

            Assert.Null(Host.GameHost.Execute("open WindowID_RewardCoin"));
            Assert.True(RunUntil(() => Find(POP + "RewardCoin(Clone)/BountyGrid/BountyItem1") != null));
            Assert.Equal("今日剩余次数:0", Text(POP + "RewardCoin(Clone)/BountyGrid/BountyItem0/DownSp/LeaveLabel"));
            Assert.Null(Click(POP + "RewardCoin(Clone)/BountyGrid/BountyItem0"));
            Assert.True(RunUntil(() => Text("UIRoot/UIToast(Clone)/Label") == "今日次数已用完，明天再来吧！"));

            Assert.Null(Click(POP + "RewardCoin(Clone)/BountyGrid/BountyItem1"));
            Assert.True(RunUntil(() => Find(BOX + "content-Label") != null));
            Assert.StartsWith("您的金币不足", Text(BOX + "content-Label"));
            Assert.Null(Find(ENTRY + "LabelTitle"));
        }
    }
}
