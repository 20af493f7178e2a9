/*
 * Holds a game's header fields plus free-form tags and moves them to and from a DataBuffer.
 * WriteToDataBuffer emits the four name strings as UTF-8, then seven ints (date, round, sub-round,
 * the two ratings, result, ECO code), then the tag count and each key/value pair.
 * ReadFromDataBuffer consumes exactly that sequence, so the two methods must change together. The
 * last-name getters cut a "Last, First" name at its first comma.
 */
using System.Collections.Generic;
using System.Text;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// The header of a game: players, event, site, date, round, ratings, result, ECO code and the
    /// other tags a PGN header carries, in their order.
    /// </summary>
    public class CHeader
    {
        public CHeader()
        {
        }

        /// <summary>
        /// Copies every field. The new header gets its own Tags list filled with the same key/value
        /// pairs, so adding or removing tags on one header leaves the other unchanged.
        /// </summary>
        public CHeader(CHeader _hdr)
        {
            White = _hdr.White;
            Black = _hdr.Black;
            Event = _hdr.Event;
            Site = _hdr.Site;
            Date = _hdr.Date;
            Round = _hdr.Round;
            SubRound = _hdr.SubRound;
            WhElo = _hdr.WhElo;
            BlElo = _hdr.BlElo;
            Result = _hdr.Result;
            ECOCode = _hdr.ECOCode;
            Tags.AddRange(_hdr.Tags);
        }

        public string White { get; set; } = "";
        public string Black { get; set; } = "";
        public string Event { get; set; } = "";
        public string Site { get; set; } = "";

        /// <summary>
        /// CBDate packing (year * 512 + month * 32 + day); 0 is no date.
        /// </summary>
        public int Date { get; set; }

        /// <summary>
        /// 0 for none.
        /// </summary>
        public int Round { get; set; }
        public int SubRound { get; set; }
        public int WhElo { get; set; }
        public int BlElo { get; set; }
        /// <summary>
        /// A new header counts as unfinished until a result is set or read.
        /// </summary>
        public GameResult Result { get; set; } = GameResult.GAME_UNFINISHED;

        /// <summary>
        /// 0 for none, else the ECO letter's index * 100 + its number + 1 (A00 = 1, E99 = 500).
        /// </summary>
        public int ECOCode { get; set; }

        /// <summary>
        /// The other tags, in their order.
        /// </summary>
        public List<KeyValuePair<string, string>> Tags { get; } = new List<KeyValuePair<string, string>>();

        public CBDate GetDate()
        {
            return new CBDate(Date);
        }

        public string GetSite()
        {
            return Site;
        }

        public string GetWhiteLastName()
        {
            return LastName(White);
        }

        public string GetBlackLastName()
        {
            return LastName(Black);
        }

        /// <summary>
        /// "Last, First" gives Last.
        /// </summary>
        private static string LastName(string _strName)
        {
            // Only the first comma counts, so "Xyz, Q, R" gives "Xyz". A name without a comma is
            // returned whole, trimmed.
            var inx = _strName.IndexOf(',');
            return (inx < 0 ? _strName : _strName.Substring(0, inx)).Trim();
        }

        public bool ReadFromDataBuffer(DataBuffer _buf)
        {
            White = _buf.ReadString(Encoding.UTF8);
            Black = _buf.ReadString(Encoding.UTF8);
            Event = _buf.ReadString(Encoding.UTF8);
            Site = _buf.ReadString(Encoding.UTF8);
            Date = _buf.ReadInt();
            Round = _buf.ReadInt();
            SubRound = _buf.ReadInt();
            WhElo = _buf.ReadInt();
            BlElo = _buf.ReadInt();
            Result = (GameResult)_buf.ReadInt();
            ECOCode = _buf.ReadInt();
            // Cleared first so that reading into a used header replaces its tags instead of
            // appending to them.
            Tags.Clear();
            var cnt = _buf.ReadInt();
            for (var i = 0; i < cnt; i++)
            {
                var strTag = _buf.ReadString(Encoding.UTF8);
                // Duplicate keys are kept as separate entries, in buffer order.
                Tags.Add(new KeyValuePair<string, string>(strTag, _buf.ReadString(Encoding.UTF8)));
            }

            // Reports success whatever was read; the return value carries no check of the data.
            return true;
        }

        public void WriteToDataBuffer(DataBuffer _buf)
        {
            _buf.WriteString(White, Encoding.UTF8);
            _buf.WriteString(Black, Encoding.UTF8);
            _buf.WriteString(Event, Encoding.UTF8);
            _buf.WriteString(Site, Encoding.UTF8);
            _buf.WriteInt(Date);
            _buf.WriteInt(Round);
            _buf.WriteInt(SubRound);
            _buf.WriteInt(WhElo);
            _buf.WriteInt(BlElo);
            _buf.WriteInt((int)Result);
            _buf.WriteInt(ECOCode);
            // A count of zero writes no pairs, and reading it back leaves Tags empty.
            _buf.WriteInt(Tags.Count);
            foreach (var tag in Tags)
            {
                _buf.WriteString(tag.Key, Encoding.UTF8);
                _buf.WriteString(tag.Value, Encoding.UTF8);
            }
        }
    }
}
