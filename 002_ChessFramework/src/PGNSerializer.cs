/*
 * Builds one PGN game in a StringBuilder: tag pairs from the header, then a flat list of movetext
 * tokens that is wrapped into lines at the end. AddLine plays the main line on a copy of the start
 * position, so each SAN and check sign comes from the right position. It recurses into each
 * variation from a copy of the position before the move that the variation replaces.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ChessFrameWork
{
    /// <summary>
    /// Writes a game as PGN text with CRLF line ends: the seven tag roster, the ratings, ECO,
    /// the other tags and SetUp/FEN for a set-up start; a blank line; the moves in SAN with
    /// comments, NAGs and variations, wrapped at 79 columns, ending with the result and a blank
    /// line.
    /// </summary>
    public static class PGNSerializer
    {
        private const string CRLF = "\r\n";
        private const int LINE_LEN = 79;

        public static string ToPGN(CBGame _gm)
        {
            var hdr = _gm.Header;
            var sb = new StringBuilder();
            Tag(sb, "Event", Known(hdr.Event));
            Tag(sb, "Site", Known(hdr.Site));
            Tag(sb, "Date", DateText(hdr.Date));
            // Round 0 writes "?", and a sub-round gives "round.subround". For example, Round 3
            // with SubRound 2 writes "3.2".
            Tag(sb, "Round", hdr.Round == 0 ? "?" : hdr.SubRound == 0 ? hdr.Round.ToString() : hdr.Round + "." + hdr.SubRound);
            Tag(sb, "White", Known(hdr.White));
            Tag(sb, "Black", Known(hdr.Black));
            Tag(sb, "Result", ResultText(hdr.Result));
            if (hdr.WhElo > 0)
                Tag(sb, "WhiteElo", hdr.WhElo.ToString());
            if (hdr.BlElo > 0)
                Tag(sb, "BlackElo", hdr.BlElo.ToString());
            if (hdr.ECOCode > 0)
                Tag(sb, "ECO", (char)('A' + (hdr.ECOCode - 1) / 100) + ((hdr.ECOCode - 1) % 100).ToString("D2"));
            foreach (var tag in hdr.Tags)
                Tag(sb, tag.Key, tag.Value);

            var posStart = _gm.Moves.GetStartPosition();
            if (!posStart.NormalInit)
            {
                Tag(sb, "SetUp", "1");
                Tag(sb, "FEN", posStart.Position.GetFENString());
            }

            sb.Append(CRLF);

            var lstTokens = new List<string>();
            // A comment standing before the first move is the game annotation's post text.
            // PgnParser stores any comment met before a move there.
            AddAnnotation(lstTokens, _gm.Moves.Annotation);
            AddLine(lstTokens, new ChessPosition(posStart.Position), _gm.Moves.MainLine);
            lstTokens.Add(ResultText(hdr.Result));

            var len = 0;
            foreach (var strToken in lstTokens)
            {
                // Tokens are joined by single spaces, and a token that would pass column 79 starts
                // a new line instead. At length 75, a 3-character token fits (75 + 1 + 3 = 79),
                // but a 4-character one wraps. A longer token still goes whole on an empty line.
                if (len > 0 && len + 1 + strToken.Length > LINE_LEN)
                {
                    sb.Append(CRLF);
                    len = 0;
                }
                else if (len > 0)
                {
                    sb.Append(' ');
                    len++;
                }

                sb.Append(strToken);
                len += strToken.Length;
            }

            sb.Append(CRLF).Append(CRLF);
            return sb.ToString();
        }

        private static void Tag(StringBuilder _sb, string _strTag, string _strVal)
        {
            // Backslashes are escaped before quotes. The other order would double the backslash
            // added for each quote.
            _sb.Append('[').Append(_strTag).Append(" \"").Append(_strVal.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\"]").Append(CRLF);
        }

        private static string Known(string _str)
        {
            return string.IsNullOrEmpty(_str) ? "?" : _str;
        }

        private static string DateText(int _date)
        {
            if (_date == 0)
                return "????.??.??";
            // Packed as year * 512 + month * 32 + day, with the day in bits 0 to 4 and the month
            // in bits 5 to 8. A zero month or day prints as ??.
            int year = _date >> 9, month = (_date >> 5) & 15, day = _date & 31;
            return year.ToString("D4") + "." + (month == 0 ? "??" : month.ToString("D2")) + "." + (day == 0 ? "??" : day.ToString("D2"));
        }

        internal static string ResultText(GameResult _res)
        {
            switch (_res)
            {
                case GameResult.WHITE_WINS: return "1-0";
                case GameResult.BLACK_WINS: return "0-1";
                case GameResult.DRAW: return "1/2-1/2";
            }

            return "*";
        }

        /// <summary>
        /// The moves of _line from _pos, which is left after them. A move of Black gets its number
        /// at the line's start and after a comment or variation.
        /// </summary>
        private static void AddLine(List<string> _lstTokens, ChessPosition _pos, CBLine _line)
        {
            var bNumber = true;
            foreach (var mv in _line.Moves)
            {
                var strPre = mv.Annotation?.GetPreText();
                if (strPre != null)
                {
                    _lstTokens.Add("{" + strPre + "}");
                    bNumber = true;
                }

                var moveNo = Math.Max(1, _pos.MoveNo);
                var strSan = CBNotation.San(_pos, mv);
                // SAN needs the position before the move and the check sign needs the one after,
                // so the position is copied before Execute. Each variation also starts from this
                // copy.
                var posBefore = new ChessPosition(_pos);
                _pos.Execute(mv);
                var strMove = strSan + CBNotation.CheckSign(_pos);
                // White's moves always carry their number. Black's moves carry one only after a
                // break, such as a line start, comment or variation. For example, "1.e4 e5", but
                // "1.e4 {text} 1...e5".
                if (!posBefore.IsBTM)
                    strMove = moveNo + "." + strMove;
                else if (bNumber)
                    strMove = moveNo + "..." + strMove;
                _lstTokens.Add(strMove);
                bNumber = false;

                if (mv.Annotation != null)
                {
                    foreach (var nag in mv.Annotation.GetSymbols())
                        _lstTokens.Add("$" + nag);
                    // NAGs don't force a number on the next move, but a post comment does.
                    bNumber = AddAnnotation(_lstTokens, mv.Annotation);
                }

                if (mv.HasVariations)
                {
                    foreach (var var in mv.Variations)
                    {
                        var lstVar = new List<string>();
                        AddLine(lstVar, new ChessPosition(posBefore), var);
                        if (lstVar.Count == 0)
                            continue;
                        // Parentheses are joined to the first and last tokens, so wrapping never
                        // puts one on a line alone. A variation with no tokens is dropped.
                        lstVar[0] = "(" + lstVar[0];
                        lstVar[lstVar.Count - 1] += ")";
                        _lstTokens.AddRange(lstVar);
                    }

                    bNumber = true;
                }
            }
        }

        /// <summary>
        /// Adds the text after the move; true when there was one.
        /// </summary>
        private static bool AddAnnotation(List<string> _lstTokens, CBAnnotation _anno)
        {
            var strText = _anno?.GetPostText();
            if (strText == null)
                return false;
            _lstTokens.Add("{" + strText + "}");
            return true;
        }
    }
}
