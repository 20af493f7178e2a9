namespace ValviNix.Objects
{
    /// <summary>
    /// The addresses of the account a ticket names; IRepoManager hands it out, nothing calls a member of it.
    /// </summary>
    public interface IAsyncAddressRepository
    {
    }
}
