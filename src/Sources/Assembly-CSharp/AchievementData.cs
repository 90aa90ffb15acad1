/*
 * Loads achievement rows from a binary table into the static achievements dictionary, keyed by ID.
 * Parse_Config_Task reads the bytes with GameDataTableParser. Only when the table parses does it
 * pass the row count to Parse. Parse then empties the target dictionary and builds one
 * AchievementData per row from the constructor's column lookups.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 成就表
/// </summary>
public class AchievementData
{
    public int ID;
    public string mission_Description;
    public int target_Num;
    public int next_MissionId;
    public int reward_Type;
    public string reward_Name;
    public int reward_Num;

    /// <summary>
    /// The five numeric columns go through Convert.ToInt32, so a non-numeric cell throws
    /// FormatException. The two text columns are stored exactly as getItem returns them.
    /// </summary>
    public AchievementData(GameDataTableParser parser, int rowsIndex)
    {
        ID = System.Convert.ToInt32(parser.getItem("id", rowsIndex));
        mission_Description = parser.getItem("missionDescript", rowsIndex);
        target_Num = System.Convert.ToInt32(parser.getItem("targetNum", rowsIndex));
        next_MissionId = System.Convert.ToInt32(parser.getItem("nextMissionId", rowsIndex));
        reward_Type = System.Convert.ToInt32(parser.getItem("rewardType", rowsIndex));
        reward_Name = parser.getItem("rewardName", rowsIndex);
        reward_Num = System.Convert.ToInt32(parser.getItem("rewardNum", rowsIndex));
    }
    public static Dictionary<int, AchievementData> achievements = new Dictionary<int, AchievementData>();

    void Start()
    {

    }

    void Update()
    {

    }

    public static void Parse(GameDataTableParser parser, int rowsNum, Dictionary<int, AchievementData> datas)
    {
        // Clearing first makes a reload replace the table instead of merging into it. A repeated
        // ID makes Add throw, which leaves only the rows read before it.
        datas.Clear();
        for (int rowsIndex = 0; rowsIndex < rowsNum; rowsIndex++)
        {
            AchievementData info = new AchievementData(parser, rowsIndex);
            datas.Add(info.ID, info);
        }
    }
    public static void Parse_Config_Task(byte[] data)
    {
        using (GameDataTableParser parser = new GameDataTableParser())
        {
            int m_RowNum = 0;
            int m_ColNum = 0;
            bool isParseTable = parser.ReadTableFromBytes(data, out m_RowNum, out m_ColNum, false);
            // When the read fails, achievements keeps whatever it held before, and the parser is
            // still disposed by the using block.
            if (isParseTable)
            {
                Parse(parser, m_RowNum, achievements);
            }
        }
    }
    public static void ShowDictionary()
    {
        foreach (KeyValuePair<int, AchievementData> kv in achievements)
        {


        }
    }
}
