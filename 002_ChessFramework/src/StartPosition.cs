/*
 * Describes where a game begins: either the normal starting position, or a custom position with a
 * move-number offset and a position type. The normal-init flag governs the rest. When it is set,
 * serialization writes only that flag and move numbering starts at 1. Setting a custom position
 * clears the flag, while SetNormalInit resets the stored position to the ground position.
 */
using FrameWork;

namespace ChessFrameWork
{
public class StartPosition
{
	///////////////////////////////////////////////////////
	// Constructors

	public StartPosition()
	{
		m_posType = 1;
		m_moveOffs = 1;
		m_pos = new ChessPosition();
		m_bNormalInit = true;
	}

	public StartPosition(StartPosition rPos)
	{
		m_posType = rPos.m_posType;
		m_moveOffs = rPos.m_moveOffs;
		m_pos = new ChessPosition(rPos.m_pos);
		m_bNormalInit = rPos.m_bNormalInit;
	}

	public StartPosition(ChessPosition _pos, int _nMoveOffs)
	{
		m_posType = 1;
		m_moveOffs = _nMoveOffs;
		m_pos = new ChessPosition(_pos);
		m_bNormalInit = false;
	}

	public int GetPosType()
	{
		return m_posType;
	}
	
	public void SetPosType(int newPosType)
	{
		m_posType = newPosType;
	}

	public int GetMoveOffs()
	{
		return m_moveOffs;
	}

	public ChessPosition GetPosition()
	{
		return m_pos;
	}

	public int GetPosLen()
	{
		if (m_posType == 1) return 28;
		else return 36;
	}

	public void SetMoveOffs(int n)
	{
		m_moveOffs = n;
	}

	public bool GetNormalInit()
	{
		return m_bNormalInit;
	}

	public void SetPosition(ChessPosition newPos)
	{
		m_pos = new ChessPosition(newPos);
		// The copied position's move number is zeroed and the offset reset to 1, so numbering
		// restarts for the new position.
		m_pos.MoveNo = 0;
		m_moveOffs = 1;
		m_bNormalInit = false;
	}

	public void SetNormalInit()
	{
		if (!m_bNormalInit)
		{
			m_pos.SetGroundPos();
			m_moveOffs = 0;
			m_bNormalInit = true;
		}
	}

	//////////////////////////////////////////////////////
	// Properties

	public bool NormalInit
	{
		get 
		{
		    return m_bNormalInit;
		}
		set
		{
			// Assigning false only clears the flag and leaves the stored position and offset as
			// they are.
			if (value) SetNormalInit();
			else m_bNormalInit = false;
		}		
	}

	public ChessPosition Position 
	{
		get 
		{
	        return m_pos;
		}
		set
		{
			SetPosition(value);
		}
	}
	
	public int PosType
	{
		get 
		{
	        return GetPosType();
		}
		set
	    {
			SetPosType(value);
		}
	}

	public int MovesOffset
	{
		get 
		{
		    return GetMoveOffs();
		}
		set
		{
			SetMoveOffs(value);
	    }
	}

	//////////////////////////////////////////////////////
	// Reading / Writing

	public bool ReadFromDataBuffer(DataBuffer rBuf, GameType eGameType)
	{
		// Fields are reset to defaults first, so a normal-init record, which carries only the
		// flag, leaves a fresh position behind.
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

			// The flag is written a second time after the offset, matching the second ReadBool in
			// ReadFromDataBuffer.
			rBuf.WriteBool(m_bNormalInit);
		}
	}

	public int GetMoveOffset(int _mvNo)
	{
		var nOffset = 1;
		var nColor = 0;
	
		if (!NormalInit)
		{
			nOffset = MovesOffset;
			nColor = Position.IsBTM ? 1 : 0;
			
			if (nOffset == 0)
				nOffset = 1;
		}
		
		// Converts a half-move index to a move number. For example, a custom position with offset
		// 10 and black to move gives 10 for index 0 and 11 for index 1; an offset of 0 counts as
		// 1.
		return nOffset + (nColor + _mvNo) / 2;
	}

	////////////////////////////////////////////////////////////////////
	// Member data

	private int m_posType;
	private int m_moveOffs;
	private ChessPosition m_pos;
	private bool m_bNormalInit;
}

} // namespace
