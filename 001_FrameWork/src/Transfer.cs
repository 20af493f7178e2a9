/*
 * Carries one request for OnlineSingleClient: an id passed to the outgoing message's constructor,
 * a DataBuffer sent as its payload, and a trigger id. The parameterless constructor leaves the
 * buffer null.
 */
using System;

namespace FrameWork
{
    public class Transfer
    {
        public Int16 nId;
        public Int16 nTriggerId;
        public DataBuffer aDataBuffer;

        public Transfer()
        {
        }

        public Transfer(Int16 id, Int16 idTrigger, DataBuffer aBuf)
        {
            nId = id;
            nTriggerId = idTrigger;
            aDataBuffer = aBuf;
        }
    }
}
