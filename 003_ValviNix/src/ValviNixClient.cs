using System;
using System.Text;
using System.Threading.Tasks;

using ValviNix.Messages;

namespace ValviNix
{
	/// <summary>
	/// Helpers of the account client: the typed Execute and ExecuteAsync that take the result type from the request,
	/// and the Base64 form of the text fields of a request.
	/// </summary>
	public static class ValviNixClient
	{
		public static T Execute<T>(this IAuthClient authClient, TGenericRequest<T> req) where T : IGenericResult
		{
			return authClient.Execute<T>(req);
		}

		public static Task<T> ExecuteAsync<T>(this IAuthClient authClient, TGenericRequest<T> req) where T : IGenericResult
		{
			return authClient.ExecuteAsync<T>(req);
		}

		/// <summary>Base64 of the UTF-8 bytes of the text.</summary>
		public static string EncodeAndBase64(string txt)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(txt));
		}
	}
}
