/*
 * Anything that logs in with uid and pwd, yielding a ValviNixTicket.
 */
using ValviNix.Messages;
using System.Threading.Tasks;

namespace ValviNix.Objects
{
    public interface ILoginable
    {
        Task<ValviNixTicket> LoginAsync(string uid, string pwd);
    }
}
