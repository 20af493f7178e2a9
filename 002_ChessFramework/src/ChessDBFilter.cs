namespace ChessFrameWork
{
    /// <summary>
    /// A game search: name masks (parts of the text, any case), years and ratings (0 = open), the
    /// results from White's side (none set = all), a position reached in the game and a free
    /// text found in any name field. It also selects the games an opening book is built from.
    /// </summary>
    public class ChessDBFilter
    {
        public ChessPosition Position { get; set; }
        public string WhiteMask { get; set; } = "";
        public string BlackMask { get; set; } = "";
        public string EventMask { get; set; } = "";
        public string SiteMask { get; set; } = "";
        public string FreePattern { get; set; } = "";
        public int MinYear { get; set; }
        public int MaxYear { get; set; }
        public int MinWhElo { get; set; }
        public int MinBlElo { get; set; }
        public bool Wins { get; set; }
        public bool Draws { get; set; }
        public bool Loses { get; set; }

        /// <summary>
        /// The white and black masks and ratings may match either player.
        /// </summary>
        public bool IgnoreColors { get; set; }

        public bool IsSet => Position != null || WhiteMask.Length > 0 || BlackMask.Length > 0 || EventMask.Length > 0
            || SiteMask.Length > 0 || FreePattern.Length > 0 || MinYear > 0 || MaxYear > 0 || MinWhElo > 0 || MinBlElo > 0
            || Wins || Draws || Loses;

        public ChessDBFilter Clone()
        {
            var fltr = (ChessDBFilter)MemberwiseClone();
            fltr.Position = Position == null ? null : new ChessPosition(Position);
            return fltr;
        }

        /// <summary>
        /// Whether a game with this header passes everything but the position.
        /// </summary>
        public bool Matches(CHeader _hdr)
        {
            var year = _hdr.GetDate().GetYear();
            var bResult = !(Wins || Draws || Loses)
                || (Wins && _hdr.Result == GameResult.WHITE_WINS) || (Draws && _hdr.Result == GameResult.DRAW)
                || (Loses && _hdr.Result == GameResult.BLACK_WINS);
            return bResult && (MinYear <= 0 || year >= MinYear) && (MaxYear <= 0 || year <= MaxYear)
                && Contains(_hdr.Event, EventMask) && Contains(_hdr.Site, SiteMask)
                && (FreePattern.Length == 0 || Contains(_hdr.White, FreePattern) || Contains(_hdr.Black, FreePattern)
                    || Contains(_hdr.Event, FreePattern) || Contains(_hdr.Site, FreePattern))
                && (MatchesPlayers(_hdr.White, _hdr.WhElo, _hdr.Black, _hdr.BlElo)
                    || (IgnoreColors && MatchesPlayers(_hdr.Black, _hdr.BlElo, _hdr.White, _hdr.WhElo)));
        }

        private bool MatchesPlayers(string _strWhite, int _whElo, string _strBlack, int _blElo)
        {
            return Contains(_strWhite, WhiteMask) && Contains(_strBlack, BlackMask) && _whElo >= MinWhElo && _blElo >= MinBlElo;
        }

        private static bool Contains(string _str, string _strMask)
        {
            return string.IsNullOrEmpty(_strMask) || (_str ?? "").IndexOf(_strMask, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
