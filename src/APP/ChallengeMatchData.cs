/*
 * Adds the Type and RoomPrizes columns, parsed as ints, to ParentTableData's handling of the same
 * row; a missing or non-numeric cell throws.
 */
namespace APP
{
    /// <summary>
    /// ChallengeMatch表的一行：挑战赛；Type为奖品种类（1话费，2奥币），RoomPrizes为奖品数
    /// </summary>
    public class ChallengeMatchData : ParentTableData
    {
        public int Type;
        public int RoomPrizes;

        public ChallengeMatchData(GameDataTableParser p, int nRow)
            : base(p, nRow)
        {
            Type = int.Parse(p.getItem("Type", nRow));
            RoomPrizes = int.Parse(p.getItem("RoomPrizes", nRow));
        }
    }
}
