using System.Collections.Generic;
using System.Linq;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// The annotation of a move or of the game start: a set of records, at most one per type
    /// (text before and after the move, symbols, squares, time, ...).
    /// </summary>
    public class CBAnnotation
    {
        private readonly List<AnnoRec> m_lstRecs = new List<AnnoRec>();

        public CBAnnotation()
        {
        }

        public CBAnnotation(CBAnnotation _anno)
        {
            m_lstRecs.AddRange(_anno.m_lstRecs.Select(_rec => _rec.Clone()));
        }

        public IEnumerable<AnnoRec> Records => m_lstRecs;

        public bool IsEmpty => m_lstRecs.Count == 0;

        public AnnoRec Get(AnnoType _type)
        {
            return m_lstRecs.FirstOrDefault(_rec => _rec.Type == _type);
        }

        /// <summary>
        /// Puts _rec in place of the record of its type.
        /// </summary>
        public void Set(AnnoRec _rec)
        {
            var inx = m_lstRecs.FindIndex(_r => _r.Type == _rec.Type);
            if (inx < 0)
                m_lstRecs.Add(_rec);
            else
                m_lstRecs[inx] = _rec;
        }

        public void RemoveAll(System.Predicate<AnnoRec> _match)
        {
            m_lstRecs.RemoveAll(_match);
        }

        public void AddPostText(string _strText)
        {
            AddText(AnnoType.AT_POSTTEXT, _strText);
        }

        public void AddPreText(string _strText)
        {
            AddText(AnnoType.AT_PRETEXT, _strText);
        }

        /// <summary>
        /// Adds to the text of the type, a space between.
        /// </summary>
        private void AddText(AnnoType _type, string _strText)
        {
            if (Get(_type) is TextAnno anno && anno.Text.Length > 0)
                anno.Text += " " + _strText;
            else
                Set(new TextAnno(_type) { Text = _strText });
        }

        public bool HasPostText()
        {
            return Get(AnnoType.AT_POSTTEXT) != null;
        }

        public bool HasPreText()
        {
            return Get(AnnoType.AT_PRETEXT) != null;
        }

        public string GetPostText()
        {
            return (Get(AnnoType.AT_POSTTEXT) as TextAnno)?.Text;
        }

        public string GetPreText()
        {
            return (Get(AnnoType.AT_PRETEXT) as TextAnno)?.Text;
        }

        /// <summary>
        /// The move symbols (NAG numbers) in the order they were added.
        /// </summary>
        public List<byte> GetSymbols()
        {
            var lst = new List<byte>();
            for (var l = (Get(AnnoType.AT_SYMBOL) as SymbolAnno)?.GetSymbols() ?? 0; l != 0; l = (long)((ulong)l >> 8))
            {
                if ((l & 0xFF) != 0)
                    lst.Insert(0, (byte)(l & 0xFF));
            }

            return lst;
        }

        public void AddSymbol(byte _symbol)
        {
            if (!(Get(AnnoType.AT_SYMBOL) is SymbolAnno anno))
                Set(anno = new SymbolAnno());
            anno.AddSymbol(_symbol);
        }

        /// <summary>
        /// Reads the records filling _size bytes; a record of a type this build does not read is
        /// skipped.
        /// </summary>
        public void ReadFromDataBuffer(ushort _size, DataBuffer _buf)
        {
            m_lstRecs.Clear();
            var posEnd = _buf.GetPosition() + _size;
            while (_buf.GetPosition() + 3 <= posEnd)
            {
                var type = (AnnoType)_buf.ReadByte();
                var len = _buf.ReadUShort();
                var posNext = _buf.GetPosition() + len;
                var rec = AnnoRec.Create(type);
                if (rec != null && rec.ReadFromDataBuffer(len, _buf))
                    Set(rec);
                _buf.SetPosition(posNext);
            }

            _buf.SetPosition(posEnd);
        }

        /// <summary>
        /// The size (ushort), then the records.
        /// </summary>
        public void WriteToDataBuffer(DataBuffer _buf)
        {
            var bufRecs = new DataBuffer();
            foreach (var rec in m_lstRecs)
                rec.WriteToDataBuffer(bufRecs);
            var arrData = bufRecs.GetLogicalArray();
            _buf.WriteUShort((ushort)arrData.Length);
            _buf.WriteData(arrData);
        }

        public override string ToString()
        {
            return string.Join(" ", new[] { GetPreText(), GetPostText() }.Where(_s => _s != null));
        }
    }
}
