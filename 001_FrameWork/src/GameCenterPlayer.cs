/*
 * Holds a player's alias and picture bytes. Both start empty rather than null.
 */
using System.Collections.Generic;

namespace FrameWork
{
	public class GameCenterPlayer
	{
		public string strAlias = "";
		public List<byte> vecPictureData = new List<byte>();
	}

}
