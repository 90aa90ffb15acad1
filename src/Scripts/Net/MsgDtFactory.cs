/*
 * Maps a RacingMsg state number to the struct that carries its data, and converts those structs to
 * and from bytes by reflection over their public instance fields. RegistClass must run before
 * CreateContent; until then every state counts as unregistered and its content as null. Both
 * directions sort fields by metadata token, so the writer and the reader agree on the same field
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>
/// RacingMsg 内容的类型表：状态号 -> 内容结构；内容按字段声明顺序写成小端 int32/int64/float
/// </summary>
public static class MsgDtFactory
{
    private static readonly Dictionary<int, Type> m_dictClass = new Dictionary<int, Type>();

    public static void RegistClass()
    {
        lock (m_dictClass)
        {
            // The keys are assigned rather than added, so calling RegistClass again only rewrites
            // the same entries.
            m_dictClass[3] = typeof(SpeedUpType);
            m_dictClass[(int)CarEvt_ID.evt_ID_Crashed] = typeof(CarEvt_Pickup);
            m_dictClass[7] = typeof(GearSwitch);
            m_dictClass[(int)CarEvt_ID.evt_ID_Skill] = typeof(SkillInfo);
            m_dictClass[9] = typeof(SpeedDownType);
            m_dictClass[10] = typeof(EatItem);
        }
    }

    private static FieldInfo[] getFields(Type pType)
    {
        return pType.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
    }

    public static byte[] ToByteArray(object pContent)
    {
        using (MemoryStream pMs = new MemoryStream())
        {
            foreach (FieldInfo pField in getFields(pContent.GetType()))
            {
                object pValue = pField.GetValue(pContent);
                byte[] pBytes;
                // long fields take 8 bytes and float fields take 4. Every other value is converted
                // with Convert.ToInt32 and written as 4 bytes.
                if (pValue is long)
                    pBytes = BitConverter.GetBytes((long)pValue);
                else if (pValue is float)
                    pBytes = BitConverter.GetBytes((float)pValue);
                else
                    pBytes = BitConverter.GetBytes(Convert.ToInt32(pValue));
                pMs.Write(pBytes, 0, pBytes.Length);
            }
            return pMs.ToArray();
        }
    }

    /// <summary>
    /// 未注册的状态或长度不符时返回 null
    /// </summary>
    public static object CreateContent(int nState, byte[] pData, int nOffset, int nLength)
    {
        Type pType;
        lock (m_dictClass)
        {
            if (!m_dictClass.TryGetValue(nState, out pType))
                return null;
        }

        object pContent = Activator.CreateInstance(pType);
        int nEnd = nOffset + nLength;
        foreach (FieldInfo pField in getFields(pType))
        {
            // Field sizes follow the same rule as ToByteArray: 8 bytes for long, 4 for everything
            // else.
            int nSize = pField.FieldType == typeof(long) ? 8 : 4;
            // Reading stops before it would go past the slice. Example: GearSwitch has three int
            // fields (12 bytes), so a length of 8 fails at the third field.
            if (nOffset + nSize > nEnd)
                return null;
            if (pField.FieldType == typeof(long))
                pField.SetValue(pContent, BitConverter.ToInt64(pData, nOffset));
            else if (pField.FieldType == typeof(float))
                pField.SetValue(pContent, BitConverter.ToSingle(pData, nOffset));
            else
                pField.SetValue(pContent, BitConverter.ToInt32(pData, nOffset));
            nOffset += nSize;
        }
        // Bytes left over also reject the content. For GearSwitch, a length of 16 leaves 4 bytes
        // unread and returns null, so only a length of 12 succeeds.
        return nOffset == nEnd ? pContent : null;
    }
}
