/*
 * Ties one sized read to a using block: the constructor calls BeginSizedRead and Dispose calls
 * EndSizedRead. Later Dispose calls do nothing, because the buffer reference is cleared.
 */
using System;

namespace FrameWork
{
	public class ReadSection : IDisposable
	{
        private DataBuffer bf;

        public ReadSection(DataBuffer _bf)
        {
            bf = _bf;
            bf.BeginSizedRead();
        }

        private void End()
        {
            if (bf != null)
            {
                bf.EndSizedRead();
                bf = null;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            End();
        }

        #endregion
    }
}
