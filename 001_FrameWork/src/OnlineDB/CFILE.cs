/*
 * Defines CFile, an empty class with only a no-argument constructor.
 */
namespace OnlineDB
{
    public class CFile
    {
        public CFile()
        { 
        }
    }
}
