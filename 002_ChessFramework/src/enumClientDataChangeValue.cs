namespace ChessFrameWork
{
    /// <summary>
    /// What a client data change (ClientDataChange value 1) reports.
    /// </summary>
    public enum enumClientDataChangeValue
    {
        PLAYER_RATCHNAGE = 1,
    }
}
