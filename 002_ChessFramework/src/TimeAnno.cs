/*
 * Annotation storing one time value as a 4-byte big-endian integer. Ticks converts between that
 * stored unit and milliseconds through CBTime.
 */
using FrameWork;

namespace ChessFrameWork
{

public class TimeAnno : AnnoRec
{

	////////////////////////////////////////////////////////////
	// Constructor/Destructor

	public TimeAnno() : base(AnnoType.AT_TIME)
	{
	}

	////////////////////////////////////////////////////////////
	// Reading, writing

	public override bool ReadFromDataBuffer(ushort _ulAnnoLen, DataBuffer _buf)
	{
		// The record length is not consulted; exactly four bytes are read, matching the fixed
		// CalcAnnoLen.
		m_time = _buf.ReadBEInt32();
		return true;
	}

	protected override int CalcAnnoLen()
	{
		return 4;
	}

	protected override void _Write(DataBuffer _buf)
	{
		_buf.WriteBEInt32(m_time);
	}

	////////////////////////////////////////////////////////////
	// Set/get data
	public long GetTime() 
	{ 
		// Returns the same value as Time, widened to long.
		return m_time; 
	}

	public void SetTime(int _val) 
	{ 
		m_time = _val; 
	}

	public int Time 
	{
		get
		{
			return m_time;
		}
		set
		{
			m_time = value;
		}
	}


	public int Ticks 
	{
		get
		{
			return CBTime.ToMilliSeconds(m_time);
		}
		set
		{
			// Setting Ticks stores the converted value, so Time then reads back in the stored
			// unit.
			m_time = CBTime.ToCBTime(value);
		}
	}

	public override AnnoRec Clone()
	{
		var clone = _Clone<TimeAnno>();
		clone.Time = m_time;
		return clone;
	}

	////////////////////////////////////////////////////////////////
	// Member data

	private int m_time;
}
} // namespace
