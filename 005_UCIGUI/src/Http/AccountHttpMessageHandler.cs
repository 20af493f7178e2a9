using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UCIGUI.State;

namespace UCIGUI.Http;

/// <summary>
/// Adds the signed-in account to each request of the default HttpClient (engine catalog, bills, versions). The
/// engine hub connection sends the same headers (UCIManager).
/// </summary>
public class AccountHttpMessageHandler : DelegatingHandler
{
    /// <summary>Base64 of the UTF-8 user name.</summary>
    public const string AccountNameHeader = "AccountName64";
    public const string AccountTokenHeader = "AccountToken";

    private readonly IUserState userState;

    public AccountHttpMessageHandler(IUserState userState)
    {
        this.userState = userState;
    }

    public static string EncodeName(string? username) => Convert.ToBase64String(Encoding.UTF8.GetBytes(username ?? ""));

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (!string.IsNullOrEmpty(userState.Username))
        {
            request.Headers.Add(AccountNameHeader, EncodeName(userState.Username));
            request.Headers.Add(AccountTokenHeader, userState.Token);
        }
        return base.SendAsync(request, cancellationToken);
    }
}
