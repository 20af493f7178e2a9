/*
 * ActionFrame reads its MediaFrame base fields first, then two strings: the type, then the
 * command.
 */
namespace FrameWork
{
    public class ActionFrame : MediaFrame
    {
        public string strType;
        public string strCommand;

        public override void ReadFromDataBuffer(DataBuffer rBuf)
        {
            base.ReadFromDataBuffer(rBuf);

            strType = rBuf.ReadString();
            strCommand = rBuf.ReadString();
        }
    }
}
