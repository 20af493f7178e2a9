/*
 * Creates a PgnDatabase from a file name, passing through the read-only and create flags.
 */
namespace ChessFrameWork
{
    public class PgnFileFactory : IChessDatabaseFactory
    {
        public IChessDatabase Factory(string _strName, bool _bReadOnly,bool _bCreate)
        {
            return new PgnDatabase(_strName,_bReadOnly,_bCreate);
        }
    }
}
