using System;
using System.IO.Compression;

using ValviNix.Messages;

namespace ValviNix
{
	/// <summary>A wrapper for a user avatar URL.</summary>
	public class UserPic
	{
		/// <summary>The public constructor.</summary>
		/// <param name="_strUID">The username of the client user whose avatar address is being evaluated.</param>
		/// <param name="_inst">A formed type with ValviNixClient class</param>
		public UserPic(ValviNixClientInst _inst, string _strUID)
		{
			m_strUID = _strUID;
			m_inst = _inst;
		}
		private readonly string m_strUID;

		/// <summary>Returns _url_ to the avatar.</summary>
		public Uri ToUri()
		{
			// The user name is passed to the constructor and also set in User.
			var reqpic = new UserPicRequest(m_strUID) { User = m_strUID };
			// The address is built by the instance's GetUri, and a new Uri is made on every call.
			return new Uri(m_inst.GetUri(reqpic));
		}

		private readonly ValviNixClientInst m_inst;
	}
}
