/*
 * Parses one game in two steps. ReadTags takes the leading tag pairs into the header and returns
 * where the movetext begins. ReadMoves then scans the rest character by character, splitting it
 * into comments, parentheses and tokens, and ReadToken turns each token into a result, a NAG or a
 * move. Moves are resolved against the GameDescriptor's current position, and a stack of saved
 * line states lets a variation step back one move and later return. Malformed movetext throws
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace ChessFrameWork
{
    /// <summary>
    /// Reads one game of PGN text: the tag pairs into the header (FEN and SetUp give the start
    /// position), then the moves in SAN with their move numbers, comments ({...} and ; to the
    /// line end, after a move its text, before a variation's first move that move's text before),
    /// NAGs ($n, and !, ?, !!, ??, !?, ?! as $1..$6), variations in parentheses and the result.
    /// </summary>
    public static class PgnParser
    {
        /// <summary>
        /// Matches one tag pair at a line start, and the value may hold backslash escapes.
        /// Multiline makes ^ match after any newline.
        /// </summary>
        private static readonly Regex g_rxTag = new Regex("^\\s*\\[\\s*(\\w+)\\s+\"((?:[^\"\\\\]|\\\\.)*)\"\\s*\\]", RegexOptions.Multiline);
        private static readonly string[] g_arrSuffixNags = { "!", "?", "!!", "??", "!?", "?!" };

        public static CBGame ParseGame(string _strPGN)
        {
            var gm = new CBGame();
            var inxMoves = ReadTags(_strPGN, gm);
            ReadMoves(_strPGN.Substring(inxMoves), gm);
            return gm;
        }

        /// <summary>
        /// The header of the game; with _bHeaderOnly the text is taken to hold no moves, else the
        /// result after the moves fills a missing Result tag.
        /// </summary>
        public static CHeader ParseHeader(string _strPGN, bool _bHeaderOnly)
        {
            if (!_bHeaderOnly)
                return ParseGame(_strPGN).Header;
            var gm = new CBGame();
            ReadTags(_strPGN, gm);
            return gm.Header;
        }

        /// <summary>
        /// Reads the tag pairs at the start; returns where the moves begin.
        /// </summary>
        private static int ReadTags(string _strPGN, CBGame _gm)
        {
            var hdr = _gm.Header;
            var inx = 0;
            // Tags are read only while the text between them is blank. The first other text ends
            // the header, and anything tag-like after it is left to the movetext.
            for (var m = g_rxTag.Match(_strPGN); m.Success && _strPGN.Substring(inx, m.Index - inx).Trim().Length == 0; m = m.NextMatch())
            {
                inx = m.Index + m.Length;
                // Undoes the \" and \\ escapes that PGNSerializer.Tag writes.
                var strVal = m.Groups[2].Value.Replace("\\\"", "\"").Replace("\\\\", "\\");
                switch (m.Groups[1].Value)
                {
                    case "Event": hdr.Event = Unknown(strVal); break;
                    case "Site": hdr.Site = Unknown(strVal); break;
                    case "Date": hdr.Date = ParseDate(strVal); break;
                    case "Round": ParseRound(strVal, hdr); break;
                    case "White": hdr.White = Unknown(strVal); break;
                    case "Black": hdr.Black = Unknown(strVal); break;
                    case "Result": hdr.Result = ParseResult(strVal) ?? GameResult.GAME_UNFINISHED; break;
                    case "WhiteElo": hdr.WhElo = ParseInt(strVal); break;
                    case "BlackElo": hdr.BlElo = ParseInt(strVal); break;
                    case "ECO": hdr.ECOCode = ParseECO(strVal); break;
                    // SetUp carries nothing needed here, and a FEN tag alone sets the start
                    // position.
                    case "SetUp": break;
                    case "FEN": _gm.Moves.SetStartPosition(new ChessPosition(strVal)); break;
                    default: hdr.Tags.Add(new KeyValuePair<string, string>(m.Groups[1].Value, strVal)); break;
                }
            }

            return inx;
        }

        private static string Unknown(string _str)
        {
            // "?" marks an unknown value and is stored empty. PGNSerializer.Known turns it back
            // into "?".
            return _str == "?" ? "" : _str;
        }

        private static int ParseInt(string _str)
        {
            return int.TryParse(_str, out var n) ? n : 0;
        }

        /// <summary>
        /// "YYYY.MM.DD" with ?? for unknown parts, packed as CBDate.
        /// </summary>
        private static int ParseDate(string _str)
        {
            var arr = _str.Split('.');
            var year = ParseInt(arr[0]);
            var month = arr.Length > 1 ? ParseInt(arr[1]) : 0;
            var day = arr.Length > 2 ? ParseInt(arr[2]) : 0;
            // Unknown parts parse to 0, and a 0 year gives the empty date 0, so "????.??.??" gives
            // 0. Otherwise the result is year * 512 + month * 32 + day.
            return year == 0 ? 0 : (year << 9) | (month << 5) | day;
        }

        private static void ParseRound(string _str, CHeader _hdr)
        {
            var arr = _str.Split('.');
            _hdr.Round = ParseInt(arr[0]);
            _hdr.SubRound = arr.Length > 1 ? ParseInt(arr[1]) : 0;
        }

        private static int ParseECO(string _str)
        {
            if (_str.Length != 3 || _str[0] < 'A' || _str[0] > 'E' || !int.TryParse(_str.Substring(1), out var n))
                return 0;
            // The + 1 keeps 0 free for "none". For example, "B12" gives 100 + 12 + 1 = 113.
            return (_str[0] - 'A') * 100 + n + 1;
        }

        internal static GameResult? ParseResult(string _str)
        {
            switch (_str)
            {
                case "1-0": return GameResult.WHITE_WINS;
                case "0-1": return GameResult.BLACK_WINS;
                case "1/2-1/2": return GameResult.DRAW;
                case "*": return GameResult.GAME_UNFINISHED;
            }

            return null;
        }

        private static void ReadMoves(string _str, CBGame _gm)
        {
            var gd = new GameDescriptor(_gm);
            var stkVariations = new Stack<Tuple<object, int>>();
            string strPreText = null;
            // A decided Result tag wins over the result at the end of the movetext. An unfinished
            // or missing tag lets the movetext result fill it.
            var bResultTag = _gm.Header.Result != GameResult.GAME_UNFINISHED;
            var i = 0;
            while (i < _str.Length)
            {
                var ch = _str[i];
                if (char.IsWhiteSpace(ch))
                {
                    i++;
                }
                else if (ch == '{' || ch == ';')
                {
                    // A brace comment ends at '}' and a semicolon comment at the line end. An
                    // unclosed comment runs to the end of the text.
                    var end = _str.IndexOf(ch == '{' ? '}' : '\n', i + 1);
                    if (end < 0)
                        end = _str.Length;
                    var strText = _str.Substring(i + 1, end - i - 1).Trim();
                    i = end + 1;
                    // Inside a variation before its first move, comments gather as that move's pre
                    // text. Before any move, they go to the game annotation. Otherwise they follow
                    // the previous move.
                    if (strPreText != null)
                        strPreText = strPreText.Length == 0 ? strText : strPreText + " " + strText;
                    else if (gd.MoveNo == 0)
                        _gm.Moves.GetOrCreatePAnnotation().AddPostText(strText);
                    else
                        gd.GetPreviousMove().GetOrCreatePAnnotation().AddPostText(strText);
                }
                else if (ch == '(')
                {
                    i++;
                    // Saves where to return, then steps back one move so the variation's first
                    // move is an alternative to the move just played. The empty pre text below
                    // marks that this first move is still to come.
                    stkVariations.Push(Tuple.Create(gd.GetLineStack(), gd.MoveNo));
                    gd.GotoMove(gd.MoveNo - 1);
                    strPreText = "";
                }
                else if (ch == ')')
                {
                    i++;
                    if (stkVariations.Count == 0)
                        throw new FormatException("PGN: ')' without '('");
                    var tpl = stkVariations.Pop();
                    // Returns to the line and move saved at the matching '(' and stops gathering
                    // pre text.
                    gd.GotoMove(tpl.Item1, tpl.Item2);
                    strPreText = null;
                }
                else
                {
                    var end = i;
                    // A token runs up to whitespace or a comment or parenthesis character, so
                    // "e4{x}" splits into "e4" and a comment.
                    while (end < _str.Length && !char.IsWhiteSpace(_str[end]) && "{;()".IndexOf(_str[end]) < 0)
                        end++;
                    ReadToken(_str.Substring(i, end - i), gd, ref strPreText, bResultTag);
                    i = end;
                }
            }
        }

        private static void ReadToken(string _strToken, GameDescriptor _gd, ref string _strPreText, bool _bResultTag)
        {
            var result = ParseResult(_strToken);
            if (result != null)
            {
                if (!_bResultTag)
                    _gd.Game.Header.Result = result.Value;
                return;
            }

            if (_strToken[0] == '$')
            {
                // Adds NAG n to the previous move, or drops the token when GetPreviousMove gives
                // null. byte.Parse throws when the rest isn't a number from 0 to 255.
                _gd.GetPreviousMove()?.GetOrCreatePAnnotation().AddSymbol(byte.Parse(_strToken.Substring(1)));
                return;
            }

            // A lone suffix, as in "e4 !?", becomes NAG 1 to 6 by its place in g_arrSuffixNags.
            // For example, "!?" is index 4, which gives NAG 5.
            var inxSuffix = Array.IndexOf(g_arrSuffixNags, _strToken);
            if (inxSuffix >= 0)
            {
                _gd.GetPreviousMove()?.GetOrCreatePAnnotation().AddSymbol((byte)(inxSuffix + 1));
                return;
            }

            // Strips a leading move number with its dots. For example, "1.e4" leaves "e4", while a
            // lone "1..." leaves nothing and is skipped.
            var strMove = Regex.Replace(_strToken, "^\\d+\\.+", "");
            if (strMove.Length == 0)
                return;

            // Suffix marks are cut off before SAN parsing and added as a NAG below. For example,
            // "Nf3!?" parses "Nf3" and adds NAG 5.
            var strSan = strMove.TrimEnd('!', '?');
            var mv = CBNotation.Parse(_gd.CurrentPosition, strSan);
            if (mv == null)
                throw new FormatException("PGN: no legal move " + strMove + " in " + _gd.CurrentPosition.GetFENString());

            mv = _gd.MakeMove(mv, MoveEnterType.MET_NEWLINE, 0);
            if (!string.IsNullOrEmpty(_strPreText))
                mv.GetOrCreatePAnnotation().AddPreText(_strPreText);
            // Only a variation's first move takes pre text. Clearing it here makes later comments
            // attach as post text.
            _strPreText = null;

            inxSuffix = Array.IndexOf(g_arrSuffixNags, strMove.Substring(strSan.Length));
            if (inxSuffix >= 0)
                mv.GetOrCreatePAnnotation().AddSymbol((byte)(inxSuffix + 1));
        }
    }
}
