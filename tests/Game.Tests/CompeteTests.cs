using System.Linq;
using APP;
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

        // signing up for a challenge opens its entry, with my records and the prizes by rank; joining takes the
        // fee, the room fills and its four rounds are raced against the server's AI; the final's place gets its rewards
        [Fact]
        public void AChallengeIsJoinedAndPlayedToItsFinal()
        {
            // These delays keep the join, matching and round waits long enough for the
            // EntrySuccess and EntryWait windows to be found.
            m_pServer.Handlers.JoinDelayMs = 1000;
            m_pServer.Handlers.MatchDelayMs = 300;
            m_pServer.Handlers.RoundWaitMs = 300;
            AppConfig.g_pInfo.setFishLocalGuiFlg(9);
            AppConfig.g_pInfo.setFishLocalGuiFlg(20);
            Assert.Null(Host.GameHost.Execute("open WindowID_ChallengeCompetition"));
            Assert.True(RunUntil(() => Find(CHALLENGE + "0/SignUpButton") != null));
            Assert.Equal("1元话费挑战赛", Text(CHALLENGE + "0/NameLabel"));
            // The count reads 4 before joining. Joining makes it 5, a full room makes it 10, and
            // after the final it drops back to 4.
            Assert.Equal("在线人数：4", Text(CHALLENGE + "0/OnLineLabel"));
            // each competition the server races has the AI rows its race reads
            AppConfig a = AppConfig.g_pInfo;
            // The id is passed as the failure message, so a missing AI row names its competition.
            foreach (ParentTableData m in a.challengeMatchList.Concat<ParentTableData>(a.activityMatchList).Concat(a.bountyList).Concat(a.tourMatchList))
                Assert.True(a.m_PAiPropertyConfig.m_AiPropertys.ContainsKey(m.Id), m.Id);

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
            // The room takes ten: five are in after my entry, so five more are wanted.
            Assert.Equal("再进入[99ff66]5[-]人即可开赛...", Text(ENTRY + "EntrySuccess/LabelPeople"));
            Assert.Null(Click(ENTRY + "BtnEntry")); // again while it waits: no second fee nor room
            // 4500 is the coins after a single 500 fee; a second fee taken by the repeated click
            // would leave 4000.
            Assert.Equal(4500, m_pServer.State.Money.Coins);
            Assert.Equal(5, m_pServer.State.Compete.Online["c5_tiaozhan_1"]);

            // the room is full: the wait before the first round says how many go on
            Assert.True(RunUntil(() => Find(POP + "EntryWait(Clone)/CountDown") != null));
            Assert.Equal("获得前 3名可晋级下一轮比赛", Text(POP + "EntryWait(Clone)/LabelWait"));
            // The server fills the room, so the count rises from 5 to 10 before the first round.
            Assert.Equal(10, m_pServer.State.Compete.Online["c5_tiaozhan_1"]);
            Assert.Empty(Debug.Errors);

            // the first three rounds raced alone (the first of a room under four goes on), the final against three rivals
            m_pServer.Handlers.Rivals = -1;
            const string SUCCESS = POP + "EntrySuccess(Clone)/";
            // The timeout is 120 because three rounds are raced before this holds, each with its
            // own waits.
            Assert.True(RunUntil(() => m_pServer.Handlers.Compete.Round == 3, 120));
            Assert.True(RunUntil(() => Text(POP + "EntryWait(Clone)/LabelPeople") == "马上开始第 [FEB600FF]4[-]轮比赛"));
            Assert.Equal("恭喜您成功晋级", Text(POP + "EntryWait(Clone)/LabelWait"));
            // Rivals is set only once the fourth round is announced, so only the final is raced
            // against three others.
            m_pServer.Handlers.Rivals = 3;
            Assert.True(RunUntil(() => Find(SUCCESS + "BtnClose") != null, 120));
            Assert.Equal(4, AppConfig.g_pInfo.pCurrentRoom.RacerCount);
            MatchRecord pRecord = m_pServer.State.Compete.Records[2];
            // Rank is 0-based while the sprite suffix starts at 1. For example, rank 1 shows
            // sprite _2 and pays 300, leaving 4800 coins.
            Assert.Equal("car_olx_shangjinjiesuan_" + (pRecord.Rank + 1), Find(SUCCESS + "Rank_Sprite").GetComponent<UISprite>().spriteName);
            // 500, 300, 100 and 0 are the prizes for ranks 0 to 3; the first two match the reward
            // list checked above.
            Assert.Equal(4500 + new[] { 500, 300, 100, 0 }[pRecord.Rank], m_pServer.State.Money.Coins);
            Assert.Equal(4, m_pServer.State.Compete.Online["c5_tiaozhan_1"]);

            Assert.Null(Click(SUCCESS + "BtnClose"));
            // Both are waited for, so the main menu is not taken as reached while the result
            // window still sits on top.
            Assert.True(RunUntil(() => MainMenuShown() && Find(SUCCESS + "BtnClose") == null, 20));
        }

        // a match the server turns away (the free bounty's last try went meanwhile) closes the matching room; the lobby
        // connection, closed for the match, comes back: the challenge list is answered again
        [Fact]
        public void TheLobbyAnswersAgainAfterARefusedMatch()
        {
            Assert.Null(Host.GameHost.Execute("open WindowID_RewardCoin"));
            Assert.True(RunUntil(() => Find(POP + "RewardCoin(Clone)/BountyGrid/BountyItem1") != null));
            Assert.Null(Click(POP + "RewardCoin(Clone)/BountyGrid/BountyItem0"));
            Assert.True(RunUntil(() => Find(ENTRY + "BtnEntry") != null));
            // Setting this to zero after the entry window is open makes the server refuse at match
            // time, not at sign-up.
            m_pServer.State.Compete.BountyRemain["c5_shangjin_1"] = 0;
            Assert.Null(Click(ENTRY + "BtnEntry"));
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Matching(Clone)"));
            Assert.True(RunUntil(() => MainMenuShown() && Find("UIRoot/UINormalWindowRoot/Matching(Clone)") == null));
            // A refused match leaves no room on the server.
            Assert.Null(m_pServer.Handlers.Room);

            Assert.Null(Host.GameHost.Execute("open WindowID_ChallengeCompetition"));
            Assert.True(RunUntil(() => Find(CHALLENGE + "0/SignUpButton") != null));
            Assert.Null(Click(CHALLENGE + "1/SignUpButton"));
            // Getting the kart answer for the second challenge proves the lobby connection is back
            // and answering.
            Assert.True(RunUntil(() => Text(BOX + "content-Label") == "仅限雷霆、幻影进入哦！"));
        }

        // the server turns a sign-up away for the kart, the level, the tries left today and the fee, each with its own answer
        [Fact]
        public void EntryCheckTurnsAwayForKartLevelTriesAndFee()
        {
            // With no tries left, the first bounty shows 0 remaining and is turned away with a
            // toast instead of a box.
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
            // A short fee opens no entry window.
            Assert.Null(Find(ENTRY + "LabelTitle"));
        }
    }
}
