/*
 * Holds one row of a button table, with each field read by column name at the row index from
 * GameDataTableParser.
 */
using UnityEngine;

public class UIMainBtnPosData  {
	public int Id;
	public string BtnName;
	public string ResourceId;
	public int DisPlayOrder;
	public bool IsShow;

	public UIMainBtnPosData(GameDataTableParser parser,int index){
		Id = int.Parse(parser.getItem("id",index));

		BtnName = parser.getItem("RoomName",index);
		ResourceId = parser.getItem("ResourceId", index);
		DisPlayOrder = int.Parse(parser.getItem("DisplayOrder",index));
		// bool.Parse accepts only "True" or "False", ignoring case and surrounding white space,
		// and throws on any other cell text.
		IsShow = bool.Parse(parser.getItem("WhetherOpen", index));

	}

}
