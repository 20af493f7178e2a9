namespace FrameWork
{
    /// <summary>
    /// Class OneTimeConnection.
    /// </summary>
    public class OneTimeConnection : ClientSideConnection
    {
        /// <summary>
        /// The m_p requester
        /// </summary>
        private OneTimeRequester m_pRequester;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneTimeConnection" /> class.
        /// </summary>
        /// <param name="rNetAddr">The r net addr.</param>
        /// <param name="pRequester">The p requester.</param>
		public OneTimeConnection(NetAddress rNetAddr, OneTimeRequester pRequester)
			:base("", rNetAddr)
		{
			m_pRequester = pRequester;
		}

        /// <summary>
        /// Connects the HDL.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FrameWork.ConnectArgs" /> instance containing the event data.</param>
        public override void ConnectHdl(object sender, ConnectArgs e)
        {
			// The base handler runs first so the connection is set up before the requester sends
			// anything.
			base.ConnectHdl(sender, e);
			RequestHdl();
        }

        /// <summary>
        /// Requests the HDL.
        /// </summary>
        private void RequestHdl()
        {
            // m_pRequester must not be null, or this call throws on the first connect.
            m_pRequester.Request();
        }
    }
}
