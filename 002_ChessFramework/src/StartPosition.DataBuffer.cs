using FrameWork;

namespace ChessFrameWork
{
public partial class StartPosition
{
	//////////////////////////////////////////////////////
	// Reading / Writing

	public bool ReadFromDataBuffer(DataBuffer rBuf, GameType eGameType)
	{
		var bRead = true;

		m_posType = 1;
		m_moveOffs = 1;
		m_pos = new ChessPosition();
		
		m_bNormalInit = rBuf.ReadBool();

		if (!m_bNormalInit)
		{
			bRead = m_pos.ReadFromDataBuffer(rBuf);

			if (bRead)
			{
				m_posType = rBuf.ReadUShort();
				m_moveOffs = rBuf.ReadUShort();

				m_bNormalInit = rBuf.ReadBool();
			}
		}

		return bRead;
	}

	public void WriteToDataBuffer(DataBuffer rBuf)
	{
		rBuf.WriteBool(m_bNormalInit);
		
		if (!m_bNormalInit)
		{
			m_pos.WriteToDataBuffer(rBuf);
			rBuf.WriteUShort((ushort)m_posType);
			rBuf.WriteUShort((ushort)m_moveOffs);

			rBuf.WriteBool(m_bNormalInit);
		}
	}
}

} // namespace
