namespace FrameWork
{
    /// <summary>
    /// Group masks of a player's status (CPlayerStatus.Status): player type, action, idle state and
    /// games wanted.
    /// </summary>
    public enum GSTAT
    {
        CS_PMASK = CPlayerStatus.Status.PS_PLAYERTYPE,
        CS_AMASK = CPlayerStatus.Status.PS_ACTIONTYPE,
        CS_BMASK = CPlayerStatus.Status.PS_IDLETYPE,
        CS_SMASK = CPlayerStatus.Status.PS_NOGAMETYPE
    }
}
