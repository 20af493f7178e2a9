namespace ChessFrameWork
{
    /// <summary>
    /// An option the engine advertised; Select holds the choices of a combo.
    /// </summary>
    public class OptionMetaData
    {
        public string Name { get; set; }
        public OptionType Type { get; set; }
        public object Default { get; set; }
        public object Min { get; set; }
        public object Max { get; set; }
        public object[] Select { get; set; }
    }
}
