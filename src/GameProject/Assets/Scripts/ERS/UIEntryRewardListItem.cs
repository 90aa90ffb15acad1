/*
 * Reward row type with no members of its own, so every behaviour comes from UIListItem.
 */
using UnityEngine;
using TinyFrameWork;

public class UIEntryRewardListItem : UIListItem
{

}
