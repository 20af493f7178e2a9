namespace ChessFrameWork
{
    public static class Utf8Checker
    {
        /// <summary>
        /// Whether the first _len bytes are valid UTF-8; if not, _posError is where the first
        /// invalid sequence starts.
        /// </summary>
        public static bool IsUtf8(byte[] _arrData, int _len, ref int _posError)
        {
            var i = 0;
            while (i < _len)
            {
                var bt = _arrData[i];
                var cntFollow = bt < 0x80 ? 0 : (bt & 0xE0) == 0xC0 && bt >= 0xC2 ? 1 : (bt & 0xF0) == 0xE0 ? 2 : (bt & 0xF8) == 0xF0 && bt <= 0xF4 ? 3 : -1;
                var bOk = cntFollow >= 0 && i + cntFollow < _len;
                for (var k = 1; bOk && k <= cntFollow; k++)
                    bOk = (_arrData[i + k] & 0xC0) == 0x80;
                if (!bOk)
                {
                    _posError = i;
                    return false;
                }

                i += cntFollow + 1;
            }

            return true;
        }
    }
}
