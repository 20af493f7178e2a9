namespace FrameWork
{
    #region classDataBufferSerializable
    /***** Interface class CDataBufferSerializable ************************************************/
    public interface IDataBufferSerializable
    {
        /// <summary>
        /// reads this object's data in sync manner
        /// </summary>
        /// <param name="_pDataBuf"></param>
        /// <returns>
        /// true at success or false at failure (maybe data isn't complete)
        /// </returns>
        bool    ReadFromDataBuffer(DataBuffer _pDataBuf) ;

        /// <summary>
        /// writes this object's data in sync manner
        /// </summary>
        /// <param name="_pDataBuf"></param>
        void    WriteToDataBuffer(DataBuffer _pDataBuf) ;
    }
    #endregion
}
