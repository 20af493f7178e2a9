/*
 * Pairs a user name with an integer rating and copies both to or from a DataBuffer, string first.
 * ReadFromDataBuffer always reports success.
 */
namespace FrameWork
{
    public class LeaderboardItem
    {
        public string strUser = "";
        public int nRating = 0;

        public LeaderboardItem()
        {

        }
        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(strUser);
            rBuf.WriteInt(nRating);
        }
        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            strUser = rBuf.ReadString();
            nRating = rBuf.ReadInt();
            return true;
        }

    }
}
