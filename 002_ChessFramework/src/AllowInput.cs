/*
 * Holds a bit mask of permitted user actions and answers each query by testing single bits. The
 * parameterless constructor sets all 28 low bits, and that exact value is the only one AllCommands
 * accepts.
 */
namespace ChessFrameWork
{

public class AllowInput
{
	private const int TAKEBACK = 0x2;
	private const int NAVIGATE = 0x4;
	private const int ENGINE = 0x8;
	private const int BOOK = 0x10;
	private const int CHANGE_GAME = 0x40;
	private const int CHANGE_ENGINE = 0x4000;
	private const int CHANGE_BOARD_COLORS = 0x400000;
	private const int CHANGE_BOARD_ANIMATION = 0x800000;
	private const int HELPING_HINTS = 0x2000000;
	private const int BOARD_MOVE_ANIMATION = 0x8000000;
	/// <summary>
	/// Combines bit 0x1 with the BOARD_MOVE_ANIMATION bit. CanUseBoard is therefore true when
	/// either bit is set, and SetCanUseBoard(false) clears both, which also turns off
	/// CanShowBoardMoveAnimation.
	/// </summary>
	private const int BOARD = 0x8000001;

	public AllowInput(int eType)
	{
		m_eType = eType;	
	}

	public AllowInput()
	{
		m_eType = 0xFFFFFFF;
	}

	public int GetMask()
	{
		return m_eType;
	}

	public bool CanNavigate()
	{
		return ((m_eType & NAVIGATE) != 0); 
	}

	public bool CanUseBoard()
	{
		return ((m_eType & BOARD) != 0); 
	}

	public bool CanTakeBack()
	{
		return ((m_eType & TAKEBACK) != 0); 
	}

	public bool CanUseBook()
	{
		return ((m_eType & BOOK) != 0); 
	}

	public bool CanUseEngine()
	{
		return ((m_eType & ENGINE) != 0); 
	}

	public bool CanChangeEngine()
	{
		return ((m_eType & CHANGE_ENGINE) != 0); 
	}
	
	public bool CanChangeGame()
	{
		return ((m_eType & CHANGE_GAME) != 0); 
	}

	public bool CanChangeBoardColors()
	{
		return ((m_eType & CHANGE_BOARD_COLORS) != 0); 
	}

	public bool CanChangeBoardAnimation()
	{
		return ((m_eType & CHANGE_BOARD_ANIMATION) != 0);
	}

	public bool CanShowBoardMoveAnimation()
	{
		return ((m_eType & BOARD_MOVE_ANIMATION) != 0); 
	}

	public bool CanUseHelpingHints()
	{
		return ((m_eType & HELPING_HINTS) != 0); 
	}
	
	public void SetCanUseBoard(bool b)
	{
		if (b)
			m_eType |= BOARD;
		else
			m_eType &= ~BOARD;
	}

	public bool AllCommands()
	{    
		return m_eType == 0xFFFFFFF;
	}

	public void InhibitEngines()
	{    
		// Clears the engine-use and engine-change bits in one step and keeps the other
		// permissions. AllCommands is false afterwards.
		m_eType &= ~(ENGINE | CHANGE_ENGINE);
	}

	protected int m_eType;
}
} // namespace
