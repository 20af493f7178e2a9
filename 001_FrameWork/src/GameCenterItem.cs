/*
 * Turns a match's nStatus into display text. 1 is an open game, prefixed with "Your turn: " when
 * bMyTurn is set. 2 is ended and 3 is waiting for an opponent. Any other value, including 0,
 * yields "?" from GetString and GetDetailString.
 */
namespace FrameWork
{
	public class GameCenterItem
	{
		public string strId = "";
		public string strIdPlayer1 = "";
		public string strIdPlayer2 = "";
		public string strName1 = "";
		public string strName2 = "";
		public bool bMyTurn = false;
		public int nStatus = 0;
        /// <summary>
        /// Kept as a string and copied verbatim into the detail text for status 1.
        /// </summary>
        public string dateLastTurn = "";

		public string GetString()
		{
			switch(nStatus)
			{
			case 1:
				if(bMyTurn) return "Your turn: " + strName1 + " - " + strName2;
				return strName1 + " - " + strName2;
			case 2:
				return "Ended: " + strName1 + " - " + strName2;
			case 3:
				return "Waiting for an opponent";
			default:
                    return "?";
			}
		}

		public string GetDetailString()
		{
			switch(nStatus)
			{
			case 1:
                    return "Last move " + dateLastTurn;
			case 2:
                    return "Ended";
			case 3:
                    return "";
			default:
                    return "?";
			}
		}

		/// <summary>
		/// Unlike the other two methods, status 0 here gives "unknown" instead of "?".
		/// </summary>
		public string GetStatusString()
		{
			switch(nStatus)
			{
			case 0:
					return "unknown";
			case 1:
					return "Open";
			case 2:
					return "Ended";
			case 3:
					return "Matching";
			default:
					return "?";
			}
		}
	}
}
