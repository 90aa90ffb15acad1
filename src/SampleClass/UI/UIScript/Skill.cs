/*
 * Holds one skill's level, lock, use and attribute values, which the player info window fills for
 * its skill list.
 */
using UnityEngine;

public class Skill : Item
{
    public int nSkillID;
    public int curLevel;
    public int maxLevel;
    public bool isLocked;
    public bool isUsed;
	public int isUpgrad;
    public float currAttribute;
    public float nextAttribute;
    public int unLockLevel;
    public int nFlag;
    public string info;
    public int print;
}
