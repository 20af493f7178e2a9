/*
 * Runs one server command per call. ExecuteCommand builds a fresh OnlineSingleClient and blocks
 * until its exchange ends, and the reply buffer that client passes back through HandleStringMsg is
 * kept for GetAnswer. GetAnswer returns the empty initial buffer until a reply arrives, and the
 * latest reply after that.
 */
namespace FrameWork
{
    public class OnlineClientApp
    {
        protected DataBuffer aDataBuffer = new DataBuffer();

        public OnlineClientApp()
        {
        }

        public void ExecuteCommand(int nConnectionId, Transfer aTransfer)
        {
            OnlineSingleClient aClient = new OnlineSingleClient(this, nConnectionId);
            aClient.ExecuteCommand(aTransfer);
        }

        public void HandleStringMsg(DataBuffer aBuffer)
        {
            aDataBuffer = aBuffer;
        }

        public DataBuffer GetAnswer()
        {
            return aDataBuffer;
        }
    }
}
