/*
 * Reads an FBK opening book into memory and answers lookups by walking its move tree from a
 * working position. The file is a depth-first sequence of two-byte move records. The first byte
 * holds the from-square plus last-sibling and end-of-line flags. The second byte holds the
 * to-square and a two-bit move type. GetMoves reads one level of siblings at a time and executes,
 * recurses into and retracts each move. When the working position equals the target, it collects
 * that level's moves. CanCut and SkipMoves jump over subtrees that cannot lead to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ChessFrameWork;

namespace ChessFramework
{
	// FBK opening book
	// only lookup functionality provided
	public class FBKBook : IChessBook
	{
		/// <summary>
		/// Values equal the top two bits of the to-byte, which Read casts directly to this enum.
		/// </summary>
		private enum MvType
		{
			// do not change values!
			GOOD_MV = 0,
			PLAYABLE_MV = 1,
			GAMBIT_MV = 2,
			BAD_MV = 3
		}

		private class FBKMove : CBMove
		{
			public MvType MvType { get; set; }
			public bool HasSiblings { get; set; }
			public bool EndOfLine { get; set; }
        }

		/// <summary>
		/// When set, no further sibling follows, so HasSiblings is its inverse.
		/// </summary>
		private const byte FBK_LAST_SIBLING = 0x40;
		/// <summary>
		/// When clear, the move's child line follows immediately after this record.
		/// </summary>
		private const byte FBK_END_OF_LINE = 0x80;
		/// <summary>
		/// Low six bits hold a square index, 0 to 63.
		/// </summary>
		private const byte FBK_FLD_MASK = 0x3F;

		private byte[] m_arrContent;
		/// <summary>
		/// Reused record for SkipMoves, which only needs the flags.
		/// </summary>
		private FBKMove m_tmp = new FBKMove();

		/// <summary>
		/// Converts a six-bit file square by passing Chess.R and Chess.C of the value to Chess.I,
		/// mapping the file's numbering onto the board's.
		/// </summary>
		private static byte SwapRC(byte _val)
		{
			return (byte)Chess.I(Chess.R(_val), Chess.C(_val));
		}

		public FBKBook(string _strFile) : this(new FileStream(_strFile, FileMode.Open, FileAccess.Read, FileShare.Read))
		{

		}
		/// <summary>
		/// Copies the whole stream into m_arrContent; every later lookup reads only that array.
		/// </summary>
		public FBKBook(Stream _stmContent)
		{
			using(var ms = new MemoryStream())
			{
				_stmContent.CopyTo(ms);
				m_arrContent = ms.ToArray();
			}
		}
		public FBKBook(byte[] _arrData) : this(new MemoryStream(_arrData))
		{

		}
		
		public BookResult Lookup(ChessPosition _pos)
		{
			// GetMoves mutates this position by Execute and Retract while descending; the caller's
			// _pos is only compared against.
			var posWork = new ChessPosition();
			var lstMvs = new List<FBKMove>();
			GetMoves(_pos, posWork, 0, lstMvs);
			BookResult ret = new BookResult() {
				Position=_pos,
				PosInfo=new BookMoveInfo(),
				BookMoves = lstMvs.Select(ToBookMoveInfo).ToList()
			};
			return ret;
		}

		private BookMoveInfo ToBookMoveInfo(FBKMove _mv)
        {
			return new BookMoveInfo() {
				Move= _mv,
				Mark = ToMark(_mv),
				Weight = GetWeigt(_mv)
			};
        }

		/// <summary>
		/// Weights rank good 10, playable 3, gambit 1 and bad -1; default shares the good branch.
		/// </summary>
		private double GetWeigt(FBKMove _mv)
        {
			switch(_mv.MvType)
            {
				case MvType.BAD_MV: return -1;
				default:
				case MvType.GOOD_MV: return +10;
				case MvType.GAMBIT_MV: return 1;
				case MvType.PLAYABLE_MV: return 3;
            }
        }

		private CBSymbol.SMARK ToMark(FBKMove _mv)
        {
			switch(_mv.MvType)
            {
				case MvType.BAD_MV: return CBSymbol.SMARK.MARK_BAD;
				default:
				case MvType.GOOD_MV: return CBSymbol.SMARK.MARK_NONE;
				case MvType.GAMBIT_MV: return CBSymbol.SMARK.MARK_DUBIOUS;
				case MvType.PLAYABLE_MV: return CBSymbol.SMARK.MARK_INTERESTING;
			}
        }

		public void Close()
		{
			// nothing
		}
		public bool Can(BookCapabilty _cap)
		{
			switch(_cap)
			{
                case BookCapabilty.Mark:
                    return true;
                default:
                    return false;
            }
		}
		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Returns the index just past this level's siblings. bMatchFast is fixed on entry, so at a
		/// matching node every sibling is collected and its subtree skipped. The loop stops after
		/// the record flagged as last sibling or at the end of the array.
		/// </summary>
		private int GetMoves(ChessPosition _pos, ChessPosition _posWrk, int _inx, List<FBKMove> _lstMvs)
        {
			bool bMatchFast = _pos.Equals(_posWrk);
			bool bGear = true;
			while (bGear && _inx < m_arrContent.Length)
            {
				var mv = new FBKMove();
				_inx = Read(_inx, mv);
				bool bEnd = mv.EndOfLine;
				bGear = mv.HasSiblings;
				// if we've found the line or a base of line
				if (bMatchFast) _lstMvs.Add(mv);
                if(!bEnd)
                {
					if (bMatchFast || CanCut(mv, _pos, _posWrk))
						_inx = SkipMoves(_inx);
					else
					{
						// Execute before recursing and Retract after it, so every sibling is tried
						// from the same parent position.
						_posWrk.Execute(mv);
						_inx = GetMoves(_pos, _posWrk, _inx, _lstMvs);
						_posWrk.Retract(mv);
					}
				}
            }
			return _inx;
        }
		/// <summary>
		/// The counter starts at 1 for the pending subtree; a record with siblings opens a branch
		/// and an end-of-line record closes one. For records A (no flags), B (siblings, end) and C
		/// (end), the count goes 1, then 2 and back to 1, then 0, stopping after C.
		/// </summary>
		private int SkipMoves(int _inx)
        {
			int iCnt = 1;
			while(iCnt != 0 && _inx < m_arrContent.Length)
            {
				_inx = Skip(_inx, m_tmp);
				if (m_tmp.HasSiblings) iCnt++;
				if (m_tmp.EndOfLine) iCnt--;
			}
			return _inx;
        }

		// determine if this move can be cut because of specific reasons
		private static bool CanCut(CBMove _mv, ChessPosition _pos, ChessPosition _posWrk)
        {
			// PAWN move
			_mv.CalcMoveContext(_posWrk);
			var side = _posWrk.SideToMove;
			var mvPiece = _mv.Piece;
			var toPiece = _posWrk[_mv.To];
			int iFrom = _mv.From;
			int iTo = _mv.To;
			
			// normal move cut?
			int iFRow = Chess.R(iFrom);
			int iTRow = Chess.R(iTo);
			var pl = Piece.PAWN.SetSide(side);
			int iHomeRow = side == Side.WHITE ? 1 : 6;
			// A pawn never returns to its home row, so if the target still has this pawn there, a
			// line moving it away can never reach the target.
			if (mvPiece == pl && iFRow == iHomeRow && _pos[iFrom] == pl) return true;
			// capture?
			var pd = pl.ChangeSide();
			int iHomeRowB = side == Side.WHITE ? 6 : 1;
			if (mvPiece == pd && iTRow == iHomeRowB && _pos[iTo] == pd) return true;

			// white castle?
			if ((_pos.CastleRights & CastleRights.W_ALL) != 0 &&
				mvPiece == Piece.KING) return true;
			// black castle?
			if ((_pos.CastleRights & CastleRights.B_ALL) != 0 &&
				mvPiece == Piece.BLACK_KING) return true;
			// King moves while the target still holds that side's castling rights are cut above,
			// since those rights could not come back; every remaining move is explored.
			return false;
        }

		/// <summary>
		/// Reads both bytes to advance but decodes only the first byte's flags.
		/// </summary>
		private int Skip(int _inx, FBKMove _dst)
        {
			byte cFrom = m_arrContent[_inx++];
			byte cTo = m_arrContent[_inx++];
			_dst.HasSiblings = (cFrom & FBK_LAST_SIBLING) == 0;
			_dst.EndOfLine = (cFrom & FBK_END_OF_LINE) != 0;
			return _inx;
		}
		/// <summary>
		/// Example: bytes 0xCC, 0x9C give from-field 12 with last-sibling and end-of-line set,
		/// to-field 28, and 0x9C &gt;&gt; 6 = 2, a gambit move.
		/// </summary>
		private int Read(int _inx, FBKMove _dst)
		{
			byte cFrom = m_arrContent[_inx++];
			byte cTo = m_arrContent[_inx++];
			_dst.From = SwapRC((byte)(cFrom & FBK_FLD_MASK));
			_dst.To = SwapRC((byte)(cTo & FBK_FLD_MASK));
			_dst.HasSiblings = (cFrom & FBK_LAST_SIBLING) == 0;
			_dst.EndOfLine = (cFrom & FBK_END_OF_LINE) != 0;
			_dst.MvType = (MvType)(cTo >> 6);
			return _inx;
		}
	}
}
