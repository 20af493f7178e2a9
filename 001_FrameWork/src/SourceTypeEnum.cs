/*
 * Four kinds with implicit values: Linear 0, Concave 1, Convex 2, Switch 3.
 */
using System.Diagnostics;
using System.Windows;

namespace FrameWork
{
    public enum SourceTypeEnum
    {
        Linear,
        Concave,
        Convex,
        Switch
    }
}
