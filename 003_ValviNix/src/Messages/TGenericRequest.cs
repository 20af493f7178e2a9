namespace ValviNix.Messages
{
    /// <summary>
    /// Base of every request that expects a reply of type TResult. Its other public properties travel as the request's
    /// fields.
    /// </summary>
    public abstract class TGenericRequest<TResult> : IGenericRequest where TResult : IGenericResult
    {
        /// <summary>The app name sent with every request.</summary>
        public const string DefaultApp = "elrarel";

        protected TGenericRequest(string cmd)
        {
            Cmd = cmd;
        }

        public string Debug { get; set; }

        public string Cmd { get; }

        public string App { get; } = DefaultApp;
    }
}
