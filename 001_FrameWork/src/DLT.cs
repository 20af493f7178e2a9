namespace FrameWork
{
    /// <summary>
    /// User types of the rank info request.
    /// </summary>
    public enum DLT
    {
        USERTYPE_XML_CHC = 0,
    }
}
