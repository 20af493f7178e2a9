namespace ComponentAce.Compression.Libs.zlib
{
    /// <summary>
    /// zlib constants.
    /// </summary>
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
    }
}
