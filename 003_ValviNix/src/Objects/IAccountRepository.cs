/*
 * A loginable account store that also creates accounts from uid, email and pwd.
 */
using ValviNix.Messages;
using System.Threading.Tasks;

namespace ValviNix.Objects
{
    public interface IAccountRepository : ILoginable
    {
        Task<bool> CreateAccount(string uid, string email, string pwd);
    }
}
