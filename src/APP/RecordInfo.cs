/*
 * Holds one voice recording's name, its length in milliseconds and whether the local player made
 * it; only the owner flag is fixed once constructed.
 */
namespace APP
{
    /// <summary>
    /// 一段语音：录音文件名，时长，是否我自己录的
    /// </summary>
    public class RecordInfo
    {
        public string strRecordName;
        public int nMillseconds;
        public readonly bool isMySelf;

        /// <summary>
        /// Name stays null and length 0 until the caller sets them.
        /// </summary>
        public RecordInfo(bool isMySelf)
        {
            this.isMySelf = isMySelf;
        }

        public RecordInfo(string strRecordName, int nMillseconds, bool isMySelf)
        {
            this.strRecordName = strRecordName;
            this.nMillseconds = nMillseconds;
            this.isMySelf = isMySelf;
        }
    }
}
