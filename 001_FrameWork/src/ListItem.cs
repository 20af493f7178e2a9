/*
 * Serializable list entry holding a title and a short type, written as a string then a short and
 * read back in that order.
 */
namespace FrameWork
{
	public class ListItem : IDataBufferSerializable
	{

		protected short m_eType;
		protected string m_strTitle = "";


		public ListItem() { }

		public ListItem(string strTitle, int eType)
		{
			m_strTitle = strTitle;
			m_eType = (short)eType;
		}

		public virtual void WriteToDataBuffer(DataBuffer _pDataBuf)
		{
			_pDataBuf.WriteString(m_strTitle);
			_pDataBuf.WriteShort(m_eType);
		}


		/// <summary>
		/// Returns false and leaves the type unchanged when ReadString fails; 500 is the limit
		/// passed for the title.
		/// </summary>
		public virtual bool ReadFromDataBuffer(DataBuffer _pDataBuf)
		{
			if (_pDataBuf.ReadString(ref m_strTitle, 500))
			{
				m_eType = _pDataBuf.ReadShort();

				return true;
			}
			return false;
		}

		public virtual string Title
		{
			get { return m_strTitle; }
			set { m_strTitle = value; }
		}

		public short eType
		{
			get { return m_eType; }
			set { m_eType = value; }
		}
	}
}
