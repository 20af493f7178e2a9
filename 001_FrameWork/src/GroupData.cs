namespace FrameWork
{
    /// <summary>
    /// The description of a group (GROUPDATA); the lobby frame takes it, no field is read yet.
    /// </summary>
    public class GroupData
    {
    }
}
