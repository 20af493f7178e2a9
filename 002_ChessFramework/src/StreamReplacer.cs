using System.IO;

namespace ChessFrameWork
{
    /// <summary>
    /// Deletes and replaces byte ranges of a stream in place, moving the bytes behind them in
    /// blocks of the given size.
    /// </summary>
    public static class StreamReplacer
    {
        public struct FileFragment
        {
            public long Offset { get; set; }
            public int Size { get; set; }
        }

        public static void Delete(Stream _stm, long _offset, int _size, int _bufSize)
        {
            Delete(_stm, new[] { new FileFragment { Offset = _offset, Size = _size } }, _bufSize);
        }

        /// <summary>
        /// Deletes fragments given in ascending order that do not overlap.
        /// </summary>
        public static void Delete(Stream _stm, FileFragment[] _arrFragments, int _bufSize)
        {
            if (_arrFragments.Length == 0)
                return;

            var len = _stm.Length;
            var posWrite = _arrFragments[0].Offset;
            for (var i = 0; i < _arrFragments.Length; i++)
            {
                var posRead = _arrFragments[i].Offset + _arrFragments[i].Size;
                var posEnd = i + 1 < _arrFragments.Length ? _arrFragments[i + 1].Offset : len;
                Copy(_stm, posRead, posWrite, posEnd - posRead, _bufSize);
                posWrite += posEnd - posRead;
            }

            _stm.SetLength(posWrite);
            _stm.Flush();
        }

        /// <summary>
        /// Puts _arrData in place of the _oldSize bytes at _offset.
        /// </summary>
        public static void Replace(Stream _stm, long _offset, int _oldSize, byte[] _arrData, int _bufSize)
        {
            var len = _stm.Length;
            var posTail = _offset + _oldSize;
            var delta = _arrData.Length - _oldSize;
            if (delta > 0)
            {
                _stm.SetLength(len + delta);
                CopyBackward(_stm, posTail, posTail + delta, len - posTail, _bufSize);
            }
            else if (delta < 0)
            {
                Copy(_stm, posTail, posTail + delta, len - posTail, _bufSize);
                _stm.SetLength(len + delta);
            }

            _stm.Position = _offset;
            _stm.Write(_arrData, 0, _arrData.Length);
            _stm.Flush();
        }

        /// <summary>
        /// Copies front to back: right for a target before the source.
        /// </summary>
        private static void Copy(Stream _stm, long _posFrom, long _posTo, long _cnt, int _bufSize)
        {
            var arrBuf = new byte[_bufSize];
            while (_cnt > 0)
            {
                _stm.Position = _posFrom;
                var read = _stm.Read(arrBuf, 0, (int)System.Math.Min(_bufSize, _cnt));
                if (read <= 0)
                    break;
                _stm.Position = _posTo;
                _stm.Write(arrBuf, 0, read);
                _posFrom += read;
                _posTo += read;
                _cnt -= read;
            }
        }

        /// <summary>
        /// Copies back to front: right for a target behind the source.
        /// </summary>
        private static void CopyBackward(Stream _stm, long _posFrom, long _posTo, long _cnt, int _bufSize)
        {
            var arrBuf = new byte[_bufSize];
            while (_cnt > 0)
            {
                var n = (int)System.Math.Min(_bufSize, _cnt);
                _cnt -= n;
                _stm.Position = _posFrom + _cnt;
                var read = 0;
                while (read < n)
                    read += _stm.Read(arrBuf, read, n - read);
                _stm.Position = _posTo + _cnt;
                _stm.Write(arrBuf, 0, n);
            }
        }
    }
}
