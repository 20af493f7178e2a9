namespace ChessFrameWork
{
    /// <summary>
    /// One time-control period: its kind, the time and the time added per move in hundredths of
    /// a second, and the moves it lasts (REST_OF_GAME for the rest of the game). Encoded as the
    /// kind byte and three big-endian ints.
    /// </summary>
    public class TControl
    {
        public const int REST_OF_GAME = 0;
        private const int ENCODED_LEN = 13;

        public TControl()
        {
        }

        public TCType timeType;
        public int time;
        public int moveTime;
        public int moves;

        public int Decode(byte[] _data, int _offs)
        {
            timeType = (TCType)_data[_offs];
            time = GetInt(_data, _offs + 1);
            moveTime = GetInt(_data, _offs + 5);
            moves = GetInt(_data, _offs + 9);
            return ENCODED_LEN;
        }

        public int Encode(byte[] _data, int _offs)
        {
            _data[_offs] = (byte)timeType;
            PutInt(_data, _offs + 1, time);
            PutInt(_data, _offs + 5, moveTime);
            PutInt(_data, _offs + 9, moves);
            return ENCODED_LEN;
        }

        public int CalcAnnoLen()
        {
            return ENCODED_LEN;
        }

        private static int GetInt(byte[] _data, int _offs)
        {
            return (_data[_offs] << 24) | (_data[_offs + 1] << 16) | (_data[_offs + 2] << 8) | _data[_offs + 3];
        }

        private static void PutInt(byte[] _data, int _offs, int _val)
        {
            _data[_offs] = (byte)(_val >> 24);
            _data[_offs + 1] = (byte)(_val >> 16);
            _data[_offs + 2] = (byte)(_val >> 8);
            _data[_offs + 3] = (byte)_val;
        }
    }
}
