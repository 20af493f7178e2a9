/*
 * Alert carried in a socket message: ReadFromDataBuffer reads the text and then an int alert type,
 * always returns true, and the two properties expose both values.
 */
namespace FrameWork
{
	public class AlertMessage : SocketMessageable
	{
		private string m_strMsg;
		private AlertMsgType m_type;

		public AlertMessage(CSocketsMessage _msg) :
			base(_msg)
		{

		}





		public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
		{
			this.m_strMsg = _pDataBuf.ReadString();
			this.m_type = (AlertMsgType)_pDataBuf.ReadInt();

			return true;
		}


		public string Message
		{
			get { return m_strMsg; }
			set { m_strMsg = value; }
		}

		public AlertMsgType AlertType
		{
			get { return m_type; }
			set { m_type = value; }
		}


	}
}
