/*
 * One option's name and the value to set, both strings.
 */
namespace ChessFrameWork
{
    public class SetOptionCmd
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
