/*
 * Annotation record carrying a square list as one string, stored as UTF-8. CalcAnnoLen reports its
 * byte count, and ReadFromDataBuffer reads back that many bytes.
 */
using System.Text;
using FrameWork;

namespace ChessFrameWork
{

public class SquareListAnno : AnnoRec
{
	////////////////////////////////////////////////////////////
	// Constructor/Destructor

	public SquareListAnno() : base(AnnoType.AT_SQUARE_LIST)
	{
	}

	public SquareListAnno(string _sqList) : this()
	{
		m_sqList = _sqList;
	}

	////////////////////////////////////////////////////////////
	// Reading, writing
	public override bool ReadFromDataBuffer(ushort _ulAnnoLen, DataBuffer _buf)
	{
		m_sqList = _buf.ReadString(_ulAnnoLen, Encoding.UTF8);
		return true;
	}

	protected override int CalcAnnoLen()
	{
		// A null list yields a length of zero.
		if(m_sqList == null) return 0;

		return Encoding.UTF8.GetByteCount(m_sqList);
	}

	protected override void _Write(DataBuffer _buf)
	{
		_buf.WriteStringData(m_sqList, Encoding.UTF8);
	}

	////////////////////////////////////////////////////////////
	// Set/get data

	public string GetSquareListStr()
	{
		return m_sqList;
	}

	public override AnnoRec Clone()
	{
		return new SquareListAnno(m_sqList);
	}

	/// <summary>
	/// Two annotations are equal only if the base records compare equal and both strings match; two
	/// nulls count as equal.
	/// </summary>
	public override bool Equals(object _obj)
	{
		if (!(base.Equals(_obj))) return false;
		if (!(_obj is SquareListAnno)) return false;

		return string.Equals(m_sqList, ((SquareListAnno)_obj).m_sqList);
	}

	public override int GetHashCode()
	{
		// A null string contributes 0, so annotations with null lists hash alike.
		return (m_sqList?.GetHashCode() ?? 0) ^ base.GetHashCode();
	}
	
	////////////////////////////////////////////////////////////////
	// Member data

	private string m_sqList;
}

} // namespace
