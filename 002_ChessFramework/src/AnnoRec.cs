using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// One annotation record of a move: its type, then its length (ushort), then the payload the
    /// subclass reads and writes. Create makes the record class of a type.
    /// </summary>
    public abstract class AnnoRec
    {
        protected AnnoRec(AnnoType _type)
        {
            Type = _type;
        }

        public AnnoType Type { get; private set; }

        public abstract bool ReadFromDataBuffer(ushort _annoLen, DataBuffer _buf);

        /// <summary>
        /// The payload length; negative when it is only known once written.
        /// </summary>
        protected abstract int CalcAnnoLen();

        protected abstract void _Write(DataBuffer _buf);

        public abstract AnnoRec Clone();

        protected T _Clone<T>() where T : AnnoRec, new()
        {
            return new T { Type = Type };
        }

        public void WriteToDataBuffer(DataBuffer _buf)
        {
            _buf.WriteByte((byte)Type);
            var len = CalcAnnoLen();
            var posLen = _buf.GetPosition();
            _buf.WriteUShort((ushort)System.Math.Max(len, 0));
            var posData = _buf.GetPosition();
            _Write(_buf);
            if (len < 0)
            {
                var lenWritten = (ushort)(_buf.GetPosition() - posData);
                _buf.WriteAtPrevPos(posLen, () => _buf.WriteUShort(lenWritten));
            }
        }

        /// <summary>
        /// The record class of a type; null for types this build does not read.
        /// </summary>
        public static AnnoRec Create(AnnoType _type)
        {
            switch (_type)
            {
                case AnnoType.AT_POSTTEXT:
                case AnnoType.AT_PRETEXT:
                    return new TextAnno(_type);
                case AnnoType.AT_SYMBOL:
                    return new SymbolAnno();
                case AnnoType.AT_SQUARE_LIST:
                    return new SquareListAnno();
                case AnnoType.AT_TIME:
                    return new TimeAnno();
                case AnnoType.AT_TIME_CONTROL:
                    return new TControlAnno();
                case AnnoType.AT_TRAINING:
                    return new TrainingItem();
            }

            return null;
        }

        public override bool Equals(object _obj)
        {
            return _obj is AnnoRec rec && rec.Type == Type;
        }

        public override int GetHashCode()
        {
            return (int)Type;
        }
    }
}
