/*
 * Holds the logged-in player's credentials. SetAuthenticationData keeps the data, copies user id,
 * password, hint and login mode into the player, and stamps a GUID derived from the hardware.
 */
namespace FrameWork
{
	public class LocalPlayerItem : PlayerItem
	{
		private AuthenticationData m_aAuthData;

		public LocalPlayerItem() {}

		public int m_nLoginMode { get; set; }

		public void SetAuthenticationData(AuthenticationData rAD)
		{
        	m_aAuthData = rAD;
			SetUserId(rAD.UID);
			m_aData.PWD = rAD.PWD;
			m_aData.PasswordHint = rAD.Hint;
			m_nLoginMode = rAD.m_nMode;
			
            CBGuid aGuid = CBGuid.SCreateFromHardware();
            m_aData.GUID = aGuid;
        }
	    public AuthenticationData GetAuthenticationData() { return m_aAuthData; }

    }
}
