/*
 * Annotation holding three time-control entries, encoded one after another into a single byte
 * block. Each TControl's Decode and Encode return the number of bytes used, which advances the
 * offset for the next entry. CalcAnnoLen sums the entries' lengths to size the block. The two
 * add-time values are kept as shorts but are not part of the encoded data.
 */
using System;
using System.Linq;
using FrameWork;

namespace ChessFrameWork
{
public class TControlAnno : AnnoRec
{
	////////////////////////////////////////////////////////////
	// Constructor/Destructor

	public TControlAnno() : base(AnnoType.AT_TIME_CONTROL)
	{
		m_arrTControl[0] = new TControl();
		m_arrTControl[1] = new TControl();
		m_arrTControl[2] = new TControl();
	}

	////////////////////////////////////////////////////////////
	// Reading

	public override bool ReadFromDataBuffer(ushort _ulAnnoLen, DataBuffer _buf)
	{
 		byte[] data = new byte[_ulAnnoLen];
		_buf.ReadData(data, _ulAnnoLen);

		// now decode
		
		int offs = 0;

		int nUsedBytes = 	m_arrTControl[0].Decode(data, offs);

		nUsedBytes += 		m_arrTControl[1].Decode(data, offs + nUsedBytes);
			
		nUsedBytes += 		m_arrTControl[2].Decode(data, offs + nUsedBytes);

		return true;
	}

	protected override void _Write(DataBuffer _buf)
	{
		// The buffer is sized from the same per-entry lengths the encoders use, so their total has
		// to match what Encode writes.
		var nAnnoLen = CalcAnnoLen();
 		var data = new byte[nAnnoLen];
		var offs = 0;

		foreach (var tControl in m_arrTControl)
		{
			offs += tControl.Encode(data, offs);			
		}

		_buf.WriteData(data);
	}

	protected override int CalcAnnoLen()
	{
		return m_arrTControl.Sum(_c => _c.CalcAnnoLen());
	}
	
	////////////////////////////////////////////////////////////
	// Set/get data
	
	public void SetAddTime0(int nAddTime0)
	{
		m_nAddTime0 = (short)nAddTime0;
	}
	
	public int GetAddTime0()
	{
		return m_nAddTime0;
	}

	public void SetAddTime1(int nAddTime1)
	{
		m_nAddTime1 = (short)nAddTime1;
	}
	
	public int GetAddTime1()
	{
		return m_nAddTime1;
	}

	public TControl[] TControl
	{
		get
		{
			return m_arrTControl;
		}
		set
		{
			// Copies references, not entries; slots beyond a shorter input array get fresh
			// TControl objects.
			Array.Copy(value, m_arrTControl, Math.Min(value.Length, m_arrTControl.Length));
			
			for (int i = value.Length ; i < m_arrTControl.Length ; i++)
				m_arrTControl[i] = new TControl();
		}
	}

	public override AnnoRec Clone()
	{
		var clone = _Clone<TControlAnno>();
		// The clone therefore shares its TControl objects with the source.
		clone.TControl = TControl;
		return clone;
	}

	////////////////////////////////////////////////////////////////
	// Member data

	private short m_nAddTime0;
	private short m_nAddTime1;

	private readonly TControl[] m_arrTControl = new TControl[3];
}

} // namespace
