namespace ChessFrameWork
{
    /// <summary>
    /// User types under the names the challenge formula uses; they share the numbers of UserDataMsgType.
    /// </summary>
    public enum USERMESSAGE
    {
        CHALLENGEFORMULA = UserDataMsgType.FORMULA,
    }
}
