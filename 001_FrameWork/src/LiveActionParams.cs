/*
 * Groups the arguments of one live publishing-point action. The constructor creates an empty
 * PubPointData, and the answer starts as UNKNOWN.
 */
namespace FrameWork
{
    public class LiveActionParams
    {
        public int nGameId;
        public int nConnectId;
        public LivePubPointAction nAction;
        public PubPointData aPubPointData;
        public int nContext;
        public LivePubPointActionAnswer nAnswer = LivePubPointActionAnswer.UNKNOWN;

        public LiveActionParams()
        {
            aPubPointData = new PubPointData();
        }
    }
}
