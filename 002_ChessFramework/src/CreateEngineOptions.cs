namespace ChessFrameWork
{
    /// <summary>
    /// What IChessEngineFactory.CreateEngine is asked for: the engine by name.
    /// </summary>
    public class CreateEngineOptions
    {
        public string EngineName { get; set; }

        public static implicit operator CreateEngineOptions(string _strEngineName)
        {
            return new CreateEngineOptions { EngineName = _strEngineName };
        }
    }
}
