/// <summary>
/// 路点数据表的一行：序号和位置
/// </summary>
public class car_data_point
{
    public int index;
    /// <summary>
    /// The three root_position fields are the point's x, y and z.
    /// </summary>
    public float root_position_x;
    public float root_position_y;
    public float root_position_z;
}
