/*
 * Declares a client that sends any IGenericRequest and hands back a reply typed as an
 * IGenericResult.
 */
using ValviNix.Messages;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;

namespace ValviNix
{
    public interface IAuthClient
    {
        /// <summary>
        /// Awaitable form; the caller picks the reply type T.
        /// </summary>
        Task<T> ExecuteAsync<T>(IGenericRequest req) where T : IGenericResult;
        /// <summary>
        /// Blocking form of the same call.
        /// </summary>
        T Execute<T>(IGenericRequest req) where T : IGenericResult;
    }
}
