/*
 * Fills one leaderboard row: Awake caches the four child labels by name, and InitItem writes rank,
 * name, region and score into them, styling the rank by position.
 */
using APP;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIRewardGameItem : MonoBehaviour
    {
        private UILabel rankLabel;
        private UILabel nameLabel;
        private UILabel areaLabel;
        private UILabel ticketlabel;

        public UIFont bmFont; //bitmap
        public UIFont dyFont; //dynamic
        void Awake()
        {
            rankLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "RankLabel");
            nameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "NameLabel");
            areaLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "AreaLabel");
            ticketlabel = GameUtility.FindDeepChild<UILabel>(gameObject, "TicketLabel");

        }

        public void InitItem(int rank, string name, string area, int ticketNum)
        {
            // Ranks of 3 and below, including 0 or negatives, use the bitmap font at size 18 and
            // are raised 10 units; each such call raises the label again, so InitItem is meant to
            // run once per row.
            if (rank <= 3)
            {
                this.rankLabel.bitmapFont = bmFont;
                this.rankLabel.fontSize = 18;
                Vector3 position = this.rankLabel.transform.localPosition;
                this.rankLabel.transform.localPosition = new Vector3(position.x, position.y + 10, position.z);
            }
            else
            {
                this.rankLabel.bitmapFont = dyFont;
                this.rankLabel.fontSize = 25;
            }
            rankLabel.text = rank.ToString();
            nameLabel.text = name;
            areaLabel.text = area;
            ticketlabel.text = ticketNum.ToString();
        }
    }
}
