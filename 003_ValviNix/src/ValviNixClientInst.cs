using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

using ValviNix.Messages;

namespace ValviNix
{
	/// <summary>
	/// The account client: sends a request as an HTTP GET of its fields to the account service and reads the JSON
	/// reply as T. The service address is the environment variable VALVINIX_URL, else https://users.example.
	/// </summary>
	public class ValviNixClientInst : IAuthClient
	{
		private static readonly HttpClient m_http = new HttpClient();

		private readonly string m_strBaseUrl;

		public ValviNixClientInst()
		{
			m_strBaseUrl = Environment.GetEnvironmentVariable("VALVINIX_URL") ?? "https://users.example";
		}

		/// <summary>The URL of a request: ?cmd=&lt;Cmd&gt;&amp;app=&lt;App&gt; and each further property, lower case.</summary>
		public string GetUri(IGenericRequest req)
		{
			var sb = new StringBuilder(m_strBaseUrl).Append("?cmd=").Append(Uri.EscapeDataString(req.Cmd))
				.Append("&app=").Append(Uri.EscapeDataString(req.App));
			foreach (var prop in req.GetType().GetProperties())
			{
				object value = prop.GetValue(req);
				if (prop.Name == "Cmd" || prop.Name == "App" || value == null)
					continue;
				// An array sends its items under one name, one after the other.
				foreach (var item in value is string[] arr ? (IEnumerable)arr : new[] { value })
				{
					string text = item is Enum ? Convert.ToInt32(item).ToString()
						: item is DateTime dt ? dt.ToString("o")
						: Convert.ToString(item, CultureInfo.InvariantCulture);
					sb.Append('&').Append(prop.Name.ToLowerInvariant()).Append('=').Append(Uri.EscapeDataString(text));
				}
			}
			return sb.ToString();
		}

		public async Task<T> ExecuteAsync<T>(IGenericRequest req) where T : IGenericResult
		{
			string strReply = null;
			try
			{
				using var resp = await m_http.GetAsync(GetUri(req)).ConfigureAwait(false);
				strReply = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (resp.StatusCode == HttpStatusCode.ServiceUnavailable)
					throw new CBServerMaintenanceException("account service in maintenance: " + req.Cmd);
				resp.EnsureSuccessStatusCode();
				using var stream = new MemoryStream(Encoding.UTF8.GetBytes(strReply));
				return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
			}
			catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is SerializationException)
			{
				throw new ValviNixException("account service request failed: " + req.Cmd, ex, strReply);
			}
		}

		public T Execute<T>(IGenericRequest req) where T : IGenericResult
		{
			return ExecuteAsync<T>(req).GetAwaiter().GetResult();
		}
	}
}
