/*
 * Annotation holding a text with a type and a language id, stored as a type byte, a language byte
 * and then the UTF-8 text.
 */
using System.Text;
using FrameWork;

namespace ChessFrameWork
{

public class TextAnno : AnnoRec
{
	////////////////////////////////////////////////////////////
	// Constructor/Destructor
	public TextAnno() : base(AnnoType.AT_POSTTEXT)
	{
	}

	public TextAnno(AnnoType _textType) : base(_textType)
	{
		// Only this constructor copies the annotation type into m_textType; the default
		// constructor leaves it 0.
		m_textType = (ushort)_textType;
	}

	////////////////////////////////////////////////////////////
	// Set/get data
	public ushort GetTextType() 
	{
		return m_textType; 
	}

	public void SetTextType(ushort newTextType)
	{
		m_textType = newTextType;
	}

	public ushort GetLanguageID() 
	{
		return m_langID; 
	}

	public void SetLanguageID(ushort newLangID)
	{
		m_langID = newLangID;
	}

	public string GetText() 
	{
		return m_strText; 
	}

	public void SetText(string newText) 
	{
		m_strText = newText;
	}
	
	public string Text 
	{	
		get
		{
			return m_strText;
		}
		set
		{
			m_strText = value;
		}
	}

	public ushort TextType 
	{	
		get
		{
			return m_textType;
		}
		set
		{
			m_textType = value;
		}
	}

	public ushort LangID 
	{	
		get
		{
			return m_langID;
		}
		set
		{
			m_langID = value;
		}
	}

	////////////////////////////////////////////////////////////
	// Reading, writing

	public override bool ReadFromDataBuffer(ushort _ulAnnoLen, DataBuffer _buf)
	{
		m_textType = _buf.ReadByte();
		m_langID = _buf.ReadByte();

		// Two bytes of the record length go to the type and the language, and the rest is text;
		// for example, a length of 7 leaves 5 text bytes.
		ushort nLen = (ushort)(_ulAnnoLen - 2); // 2 = sizeof(TextType)+sizeof(byte)

		m_strText = _buf.ReadStringSafe(nLen, CBSpecEncodings.UTF8Exc);
		return true;
	}

	protected override void _Write(DataBuffer _buf)
	{
		// Type and language are held as ushort but written as single bytes, so only their low 8
		// bits survive a round trip.
		_buf.WriteByte((byte)m_textType);
		_buf.WriteByte((byte)m_langID);
		_buf.WriteStringData(m_strText, Encoding.UTF8);
	}

	protected override int CalcAnnoLen()
	{
		// Byte count of the UTF-8 text plus the two header bytes.
		return Encoding.UTF8.GetByteCount(m_strText) + 2;
	}

	public override AnnoRec Clone()
	{
		var clone = _Clone<TextAnno>();
		clone.Text = Text;
		clone.LangID = LangID;
		clone.TextType = TextType;
		return clone;
	}

	////////////////////////////////////////////////////////////////
	// Member data

	private ushort m_textType;
	private ushort m_langID;
	private string m_strText = "";
}

} // namespace
