/*
 * Treats a PGN text stream as a game database. The constructor detects the encoding, then one scan
 * builds an index holding each game's byte offset, total size and header size. Loads seek to an
 * indexed range, decode it with the detected encoding, parse it and cache the result by index.
 * Appends, replacements and deletions rewrite the stream and adjust the index offsets so the two
 * stay in step. The lock on the instance keeps each seek together with its read or write, and
 * after Close the load and write methods throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FrameWork;
using System.IO;
using FrameWork.Utilities.Diagnostics;

namespace ChessFrameWork
{
    public class PgnDatabase : IChessDatabase, IDisposable,IUpdatableChessDatabase
    {
        private const string TAG = "PgnDatabase";
        private readonly Stream m_stmDb;
        private bool m_closed;
        private Encoding m_enc;
        /// <summary>
        /// Besides limiting the encoding check, this is the block size for the index scan and the
        /// buffer size passed to StreamReplacer.
        /// </summary>
        private const int ANSI_DETECT_BUF = 4096;       // frst length bytes to verify use of UTF8
        private void CheckClosed()
        {
            if (m_closed)
                throw new Exception("Already closed");
        }
        private bool CanReadFile(string _strPath)
        {
            try
            {
                using (File.OpenRead(_strPath)) { return true; }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// A missing file counts as writable because the constructor may create it. An existing
        /// file is tested by opening it for writing, and any exception means it is not writable.
        /// </summary>
        private bool CanWriteFile(string _strPath)
        {
            try
            {
                if (!File.Exists(_strPath))
                    return true;
                using (FileStream fs = File.OpenWrite(_strPath))
                {
                    return fs.CanWrite;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        public PgnDatabase(string _strFileName,bool _bReadOnly=false,bool _bCreate=true)
        {
            // A file that can't be opened for writing falls back to read access instead of
            // failing.
            bool bReadOnly = _bReadOnly | !CanWriteFile(_strFileName);
            // With _bCreate, a missing file is created empty. An empty stream reads as UTF-8 with
            // no prefix and gets no index entries.
            FileMode fm = _bCreate ? FileMode.OpenOrCreate : FileMode.Open;
            FileAccess fa = bReadOnly ? FileAccess.Read : FileAccess.ReadWrite;
            m_stmDb = new FileStream(_strFileName,fm,fa,FileShare.ReadWrite);
            Path = _strFileName;
            Init();
        }
        /// <summary>
        /// The stream is used as given, so ReadOnly depends only on its CanWrite.
        /// </summary>
        public PgnDatabase(Stream _stm, string _strName, bool _bReadOnly)
        {
            m_stmDb = _stm;
            Path = _strName;
            Init();
        }
        /// <summary>
        /// Detect returns the encoding and how many leading bytes still come before the text (a
        /// byte order mark or a two-byte length field), and indexing starts after them.
        /// </summary>
        private void Init()
        {
            int sz = 0;
            m_enc = Detect(m_stmDb, out sz);
            InitIndex(m_stmDb,m_enc,sz, m_lstIndex);
        }
        public DBFormat Format { get { return DBFormat.DBF_PGN; } }
        public string Path { get; }
        public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(Path); } }
        public DBType ContentType { get { return DBType.DBT_UNKNOWN; } }
        struct PGNFileIndexEntry
        {
            public PGNFileIndexEntry(long _off,int _sz,int _headsz) : this()
            {
                Offset = _off;
                Size = _sz;
                HeaderSize = _headsz;
            }
            public int HeaderSize { get; set; } // size of header incl first new line(i.e. \r\n\r\n or \n\n)
            public long Offset { get; set; }    // file offset in stream
            public int Size { get; set; }       // entry size in stream
        }
        readonly List<PGNFileIndexEntry> m_lstIndex = new List<PGNFileIndexEntry>();
        /// <summary>
        /// Entries are keyed by index position, and deletions shift those positions, so DeleteGames
        /// clears the whole cache.
        /// </summary>
        readonly ChessItemCache m_cache = new ChessItemCache();
        /// <summary>
        /// The cache is checked first. On a miss the whole entry is read, parsed and stored under
        /// the same index. The caller gets DeepClone's result, not the cached instance.
        /// </summary>
        public CBGame LoadGame(int _inx)
        {
            CheckClosed();
            lock(this)
            using (OneShotProfiledSection.Create("LoadGame"))
            {
                CBGame gm = m_cache.ProbeGame(_inx);
                if (gm == null)
                {
                    gm = PgnParser.ParseGame(LoadGameEntry(_inx));
                    m_cache.StoreGame(_inx, gm);
                }
                return gm.DeepClone<CBGame>();
            }
        }
        private string LoadGameEntry(int _inx)
        {
            return LoadEntry(m_lstIndex[_inx].Offset, m_lstIndex[_inx].Size);
        }
        /// <summary>
        /// Only the first HeaderSize bytes of the entry are read, so header parsing never touches
        /// the move text.
        /// </summary>
        private string LoadHeaderEntry(int _inx)
        {
            return LoadEntry(m_lstIndex[_inx].Offset, m_lstIndex[_inx].HeaderSize);
        }
        /// <summary>
        /// Setting the position and reading share one lock, so no other call can move the stream
        /// between them. Read may return fewer than _sz bytes, and only the cnt bytes it returned
        /// are decoded.
        /// </summary>
        private string LoadEntry(long _offset,int _sz)
        {
            lock (this)
            {
                byte[] arrDt = new byte[_sz];
                m_stmDb.Position = _offset;
                int cnt = 0;
                cnt = m_stmDb.Read(arrDt, 0, _sz);
                return m_enc.GetString(arrDt, 0, cnt);
            }
        }
        /// <summary>
        /// Unlike LoadGame, a cached header is returned as the same object, not a clone.
        /// </summary>
        public CHeader LoadHeader(int _inx)
        {
            CheckClosed();
            CHeader hdr = m_cache.ProbeHeader(_inx);
            if (hdr != null)
                return hdr;
            hdr = PgnParser.ParseHeader(LoadHeaderEntry(_inx), true);
            m_cache.StoreHeader(_inx, hdr);
            return hdr;
        }
        public CBGame[] LoadGamesRange(int _inxStart, int _cnt)
        {
            CheckClosed();
            return ChessDatabaseUtils.LoadGamesRange(this, _inxStart, _cnt);
        }
        public CHeader[] LoadHeadersRange(int _inxStart, int _cnt)
        {
            CheckClosed();
            return ChessDatabaseUtils.LoadHeadersRange(this, _inxStart, _cnt);
        }
        public CBGame[] LoadGames(IEnumerable<int> _enuInx)
        {
            CheckClosed();
            return ChessDatabaseUtils.LoadGames(this, _enuInx);
        }
        public CHeader[] LoadHeaders(IEnumerable<int> _enuInx)
        {
            CheckClosed();
            return ChessDatabaseUtils.LoadHeaders(this, _enuInx);
        }
        public int Count { get { return m_lstIndex.Count; } }
        public bool ReadOnly { get { return !m_stmDb.CanWrite; } }
        /// <summary>
        /// The stream is closed under the lock so that no load is in the middle of a read. Close
        /// errors are swallowed, so the cache is still cleared and the closed flag is still set.
        /// </summary>
        public void Close()
        {
            lock(this)
            {
                try
                {
                    m_stmDb.Close();
                }
                catch { }
            }
            m_cache.Clear();
            m_closed = true;
        }
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// Game indexes are list positions, and a deletion moves later games down to fill the gap.
        /// </summary>
        public bool StableIds { get { return false; } }


        /// <summary>
        /// Compares only the first _len bytes. Detect sizes arrPref to the longest preamble, so
        /// every preamble fits, and bytes past a short read stay zero.
        /// </summary>
        private static bool CMP(byte[] _arrData, int _len, byte[] _arrData2)
        {
            for (int i = 0; i < _len; i++)
            {
                if (_arrData[i] != _arrData2[i])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Tests for a two-byte big-endian length field ahead of the text that holds the stream
        /// length minus 2; the first byte must not be '['. For a 300-byte stream the value is 298,
        /// so the two bytes must be 0x01 and 0x2A. Only the low 16 bits are compared, and if fewer
        /// than 2 bytes were read there is no field.
        /// </summary>
        static bool ShredderHack(Stream _stmDb, byte[] _arrPref,int _bytes,out int _prefLen)
        {
            _prefLen = 0;
            if (_bytes < 2)
                return false;
            int lenPrefix = (int)_stmDb.Length;
            lenPrefix -= 2; // length field itself
            bool bIsShredderLengthPrefix = _arrPref[0] != '[' && (byte)((lenPrefix & 0xFF00)>>8) == _arrPref[0] && 
                (byte)(lenPrefix & 0xFF) == _arrPref[1];
            if (bIsShredderLengthPrefix)
                _prefLen = 2;
            return bIsShredderLengthPrefix;
        }
        /// <summary>
        /// Reads up to three bytes and picks the first of UTF-8, UTF-16 LE and UTF-16 BE whose byte
        /// order mark those bytes start with, and reports the mark's length as the prefix to skip.
        /// With no mark it defaults to UTF-8, removes a length field if the stream is writable, and
        /// lets DetectANSI substitute a culture encoding.
        /// </summary>
        private static Encoding Detect(Stream _stmDb,out int _prefLen)
        {
            _stmDb.Position = 0;
            Encoding[] arrEncs = { Encoding.UTF8, Encoding.Unicode, Encoding.BigEndianUnicode };
            int maxPrefSz = arrEncs.Max(_enc => _enc.GetPreamble().Length);
            byte[] arrPref = new byte[maxPrefSz];
            int cnt = _stmDb.Read(arrPref, 0, maxPrefSz);
            Encoding enc = arrEncs.FirstOrDefault(_enc => CMP(_enc.GetPreamble(), _enc.GetPreamble().Length, arrPref));
            if (enc == null)
            {
                enc = Encoding.UTF8;
                // Deleting the two bytes moves the text to offset 0, so the prefix becomes 0. On a
                // read-only stream the field stays in place and _prefLen remains 2, so indexing
                // skips it.
                if (ShredderHack(_stmDb,arrPref,cnt,out _prefLen) && _stmDb.CanWrite)
                {
                    StreamReplacer.Delete(_stmDb, 0, _prefLen, ANSI_DETECT_BUF);
                    _prefLen = 0;
                }
                Encoding encANSI = DetectANSI(_stmDb);
                Logger.Info(TAG, "ANSI ENC {0}", encANSI);
                // A null result means the bytes look like UTF-8, so UTF-8 is kept.
                enc = encANSI ?? enc;
            }
            else
                _prefLen = enc.GetPreamble().Length;
            return enc;
        }

        /// <summary>
        /// Reads at most the first 4096 bytes. Valid UTF-8 returns null, and so does an error
        /// position in the last three bytes read, where a multi-byte character may be cut off at
        /// the buffer edge. Otherwise the encoding comes from LCID.GetEncoding for the current
        /// culture. With three or fewer bytes read, any non-negative error position passes this
        /// test.
        /// </summary>
        private static Encoding DetectANSI(Stream _stmDb)
        {
            _stmDb.Position = 0;
            byte[] arrHdr = new byte[ANSI_DETECT_BUF];      // first bytes of the stream, at most the buffer size
            int cnt = (int)Math.Min(_stmDb.Length, arrHdr.Length);
            int read = _stmDb.Read(arrHdr, 0, cnt);
            int posError = 0;
            if(Utf8Checker.IsUtf8(arrHdr,read,ref posError) || posError >= read-3)
                return null;            // utf8 w/o format info
            return LCID.GetEncoding(System.Globalization.CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// HeadersStart marks a '[' after a blank line, meaning a new game begins. NotationStart
        /// marks the first other text byte after a blank line, meaning the header has ended.
        /// </summary>
        private enum IndexEvent
        {
            None,
            HeadersStart,
            NotationStart
        }
        /// <summary>
        /// Reads the stream one byte at a time and counts the line-end bytes since the last text
        /// byte, with CR and LF counted separately. So "\r\n\r\n" gives two of each, and either
        /// count reaching 2 means a blank line. Any other byte except '[' resets both counts, so a
        /// line holding only spaces breaks up a blank line. m_marker records every line-end kind
        /// seen, so appended text can match the file.
        /// </summary>
        class GameStartAcceptor
        {
            [Flags]
            public enum LineEndMarker
            {
                Unknown = 0,
                Cr = 0x1,
                Lf = 0x2
            }
            private int m_cntCr;
            private int m_cntLf;
            private LineEndMarker m_marker;
            private static readonly byte[] g_arrLF = new byte[] { (byte)'\n' };
            private static readonly byte[] g_arrCR = new byte[] { (byte)'\r' };
            private static readonly byte[] g_arrCRLF = new byte[] { (byte)'\r', (byte)'\n' };
            public IndexEvent AcceptGameStart(byte _btCur)
            {
                char curc = (char)_btCur;
                switch (curc)
                {
                    case '\n':
                        m_cntLf++;
                        m_marker |= LineEndMarker.Lf;
                        break;
                    case '\r':
                        m_cntCr++;
                        m_marker |= LineEndMarker.Cr;
                        break;
                    // A '[' right after a blank line starts a game. Resetting the counts stops the
                    // next text byte from reporting NotationStart.
                    case '[' when m_cntLf >= 2 || m_cntCr >= 2:
                        {
                            m_cntCr = m_cntLf = 0;
                            return IndexEvent.HeadersStart;

                        }
                    case '[':
                        break;
                    default:
                        if (m_cntLf >= 2 || m_cntCr >= 2)
                        {
                            m_cntCr = m_cntLf = 0;
                            return IndexEvent.NotationStart;
                        }
                        m_cntCr = m_cntLf = 0;
                        break;
                }
                return IndexEvent.None;
            }
            /// <summary>
            /// After the whole scan, this is how many line-end bytes of the more frequent kind end
            /// the file: "1-0\r\n" gives 1.
            /// </summary>
            public int LineEnds => Math.Max(m_cntLf, m_cntCr);
            public LineEndMarker LineEndMarkerType => m_marker;
            /// <summary>
            /// If both CR and LF were seen this gives CRLF, a single kind gives that byte, and none
            /// gives LF.
            /// </summary>
            public byte[] LineEndMarkerData
            {
                get
                {
                    return m_marker switch
                    {
                        LineEndMarker.Unknown => g_arrLF,
                        LineEndMarker.Cr => g_arrCR,
                        LineEndMarker.Lf => g_arrLF,
                        LineEndMarker.Lf | LineEndMarker.Cr => g_arrCRLF,
                        _ => g_arrLF,
                    };
                }
            }
        }
        /// <summary>
        /// fprev is the stream offset of arrBuf[0], so fprev + i is the offset of the current byte,
        /// and fnow is where the current game began. When the next game's '[' appears, the previous
        /// game spans from fnow up to it. For "[A]\n\n1.e4\n\n[B]", NotationStart at the '1' sets
        /// szHeader to 5, and HeadersStart at offset 11 adds the entry (0, 11, 5).
        /// </summary>
        private static void InitIndex(Stream _stm,Encoding _enc,int _prefLen,List<PGNFileIndexEntry> _lstIndex)
        {
            if (_stm.Length == 0)
                return;
            using (OneShotProfiledSection.Create("PGN.InitIndex"))
            {
                int cntBuf = ANSI_DETECT_BUF;       // read by access
                byte[] arrBuf = new byte[cntBuf];
                long fnow = _prefLen;               // current game start(file position)
                long fprev = _prefLen;              // start of the current read block
                _stm.Position = fprev;
                int szHeader = 0;
                bool bText = false;
                var gmAcc = new GameStartAcceptor();
                while (_stm.Position < _stm.Length)       // until bottom
                {
                    int read = _stm.Read(arrBuf, 0, cntBuf);
                    if (read == 0)
                        break;
                    for (int i = 0; i < read; i++)
                    {
                        byte btCur = arrBuf[i];
                        var evt = gmAcc.AcceptGameStart(btCur);
                        if (evt == IndexEvent.HeadersStart)
                        {
                            long fn = fprev + i;
                            var entry = new PGNFileIndexEntry(fnow, (int)(fn - fnow), szHeader);
                            // Blank lines before the first '[' after the prefix add no entry, and
                            // a file starting with '[' has no such event for its first game.
                            if (bText)
                                _lstIndex.Add(entry);
                            fnow = fn;
                        }
                        else if (evt == IndexEvent.NotationStart)
                        {
                            szHeader = (int)(fprev + i - fnow);
                        }
                        bText |= btCur != '\r' && btCur != '\n';
                    }
                    fprev += read;
                }
                // No later '[' closes the last game, so it runs from its '[' to the end of the
                // stream.
                long fLast = _stm.Length - fnow;// last game
                if (fLast > 0)
                {
                    var entry = new PGNFileIndexEntry(fnow, (int)fLast, szHeader);
                    _lstIndex.Add(entry);
                }
                // ensure empty endline after notation
                if (_stm.CanWrite && gmAcc.LineEnds < 2)        // bot game has no endlines
                {
                    // Padding a writable stream to two trailing line ends means a '[' appended
                    // later follows a blank line, so the next scan sees it as a new game. For
                    // example, "1-0\r\n" gets one more CRLF. These bytes lie outside the last
                    // entry's Size.
                    _stm.Seek(0, SeekOrigin.End);
                    for (int i = gmAcc.LineEnds; i < 2; i++)
                    {
                        byte[] end = (gmAcc.LineEndMarkerData);
                        _stm.Write(end, 0, end.Length);
                    }
                }
            }
        }
        /// <summary>
        /// Encodes with the detected encoding so that the stored offsets and sizes match the
        /// stream's bytes; GetBytes adds no byte order mark.
        /// </summary>
        private void AddEntry(string _strPGN)
        {
            byte[] arrData = m_enc.GetBytes(_strPGN);
            int szHeader = GetHeaderSize(_strPGN);
            AddEntry(arrData, szHeader);
        }
        /// <summary>
        /// The header size is the encoded byte count up to and including the blank line.
        /// </summary>
        private int GetHeaderSize(string _strPGN)
        {
            // CRLF is tried first, then LF, and with neither the whole text counts as header. For
            // "[A]\n\n1.e4" the header is 5 characters, which is 5 bytes in UTF-8.
            int inx = _strPGN.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (inx >= 0)
                inx += 4;
            else
            {
                inx = _strPGN.IndexOf("\n\n", StringComparison.Ordinal);
                inx = inx >= 0 ? inx + 2 : _strPGN.Length;
            }
            return m_enc.GetByteCount(_strPGN, 0, inx);
        }
        /// <summary>
        /// The offset is the stream length taken before the write at the end, and the index entry
        /// is added before that write.
        /// </summary>
        private void AddEntry(byte[] _arrData, int _szHeader)
        {
            long file = m_stmDb.Length;
            var entry = new PGNFileIndexEntry()
            {
                Offset = file,
                HeaderSize = _szHeader,
                Size = _arrData.Length
            };
            m_lstIndex.Add(entry);
            m_stmDb.Seek(0, SeekOrigin.End);
            m_stmDb.Write(_arrData, 0, _arrData.Length);
            m_stmDb.Flush();
        }
        /// <summary>
        /// An index at or past the end appends instead. Otherwise every later entry moves by the
        /// size change: replacing a 100-byte game with 120 bytes adds 20 to each later offset. The
        /// index is updated before StreamReplacer.Replace rewrites the old byte range.
        /// </summary>
        private void ReplaceEntry(byte[] _arrData, int _szHeader, int _inx)
        {
            if (_inx >= m_lstIndex.Count) { AddEntry(_arrData, _szHeader); return; }
            long file = m_lstIndex[_inx].Offset;
            int szFile = m_lstIndex[_inx].Size;
            var delta = _arrData.Length - szFile;
            for (int i = _inx + 1; i < m_lstIndex.Count; i++)
            {
                var entry = m_lstIndex[i];
                entry.Offset += delta;
                m_lstIndex[i] = entry;
            }
            var entryMy = new PGNFileIndexEntry()
            {
                Offset = file,
                HeaderSize = _szHeader,
                Size = _arrData.Length
            };
            m_lstIndex[_inx] = entryMy;
            StreamReplacer.Replace(m_stmDb, file, szFile, _arrData, ANSI_DETECT_BUF);
        }
        private void ReplaceEntry(string _strPGN, int _inx)
        {
            byte[] arrData = m_enc.GetBytes(_strPGN);
            int szHeader = GetHeaderSize(_strPGN);
            ReplaceEntry(arrData, szHeader, _inx);
        }
        private void DeleteEntry(int _inx)
        {
            DeleteEntries(new int[] { _inx });
        }
        private void DeleteEntries(IEnumerable<int> _enuEntries)
        {
            // Sorting lets one pass shift each block of surviving entries between two deleted ones
            // by the total deleted so far. Duplicate indexes are removed, and an empty list
            // deletes nothing.
            var lstEntries = new List<int>(_enuEntries.Distinct());
            if (lstEntries.Count == 0)
                return;
            lstEntries.Sort();
            var arrFragments = new StreamReplacer.FileFragment[lstEntries.Count];
            long szDeleted = 0;
            int num = lstEntries[0];
            // num is the slot the next surviving entry moves into, starting at the first deleted
            // index. For five 10-byte games at offsets 0 to 40 with {1,3} deleted, game 2 moves to
            // slot 1 at offset 10, game 4 moves to slot 2 at offset 20, and RemoveRange drops the
            // last two slots.
            for (int i = 0; i < lstEntries.Count; i++)
            {
                int inx = lstEntries[i];
                PGNFileIndexEntry entry = m_lstIndex[inx];
                szDeleted += entry.Size;
                int end;
                if (i == lstEntries.Count - 1)
                    end = m_lstIndex.Count;
                else
                    end = lstEntries[i + 1];
                for (int k = inx + 1; k < end; k++)
                {
                    PGNFileIndexEntry entryOther = m_lstIndex[k];
                    entryOther.Offset -= szDeleted;
                    m_lstIndex[num++] = entryOther;
                }
                // The fragments keep their offsets from before the deletion, in ascending order,
                // for StreamReplacer.Delete to cut from the stream.
                arrFragments[i] = new StreamReplacer.FileFragment()
                {
                    Offset = entry.Offset,
                    Size = entry.Size,
                };
            }
            m_lstIndex.RemoveRange(num, m_lstIndex.Count - num);
            StreamReplacer.Delete(m_stmDb, arrFragments, ANSI_DETECT_BUF);
        }
        private void CheckReadOnly()
        {
            if (ReadOnly)
                throw new Exception("Database is readonly");
        }
        /// <summary>
        /// The game is serialized before the lock is taken, and the instance passed in then becomes
        /// the cached game for that index.
        /// </summary>
        public void ReplaceGame(CBGame _gm, int _inx)
        {
            CheckClosed();
            CheckReadOnly();
            string strPGN = PGNSerializer.ToPGN(_gm);
            lock (this)
            {
                ReplaceEntry(strPGN, _inx);
                m_cache.StoreGame(_inx, _gm);
            }
        }
        /// <summary>
        /// Count is read inside the lock, so the returned index is the one just added even when
        /// appends run concurrently.
        /// </summary>
        public int AppendGame(CBGame _gm)
        {
            CheckClosed();
            CheckReadOnly();
            string strPGN = PGNSerializer.ToPGN(_gm);
            lock (this)
            {
                AddEntry(strPGN);
                return Count - 1;
            }
        }
        /// <summary>
        /// Always throws, whatever the arguments.
        /// </summary>
        public void ReplaceHeader(CHeader _hdr, int _inx)
        {
            throw new NotSupportedException("Replacing headers is not supported");
        }
        public void DeleteGame(int _inx)
        {
            CheckClosed();
            CheckReadOnly();
            DeleteGames(new int[] { _inx });
        }
        /// <summary>
        /// The whole cache is cleared because games after a deleted one now sit at lower indexes.
        /// </summary>
        public void DeleteGames(IEnumerable<int> _enuInx)
        {
            CheckClosed();
            CheckReadOnly();
            lock (this)
            {
                DeleteEntries(_enuInx);
                m_cache.Clear();
            }
        }
    }
}
