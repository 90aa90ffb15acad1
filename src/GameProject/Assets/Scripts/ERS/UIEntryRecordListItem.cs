/*
 * Fills a list row's date and rank labels from an item's description and AC label fields, after
 * caching both labels when the row wakes; a null item skips setting them.
 */
using UnityEngine;
using TinyFrameWork;

public class UIEntryRecordListItem : UIListItem
{
    private UILabel dateLabel;
    private UILabel rankLabel;

    public override void Awake()
    {
        dateLabel = gameObject.FindDeepChild<UILabel>("LabelDate");
        rankLabel = gameObject.FindDeepChild<UILabel>("LabelRank");
    }

    public override void InitData(Item data)
    {
        base.InitData(data);
        if (data == null)
        {
            return;
        }
        dateLabel.text = data.strDescrption;
        rankLabel.text = data.labelNameAC;
    }
}
