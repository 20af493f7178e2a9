namespace FrameWork
{
    /// <summary>
    /// Two values.
    /// </summary>
    public class Pair<T1, T2>
    {
        public T1 First { get; set; }
        public T2 Second { get; set; }
    }
}
