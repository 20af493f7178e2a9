/*
 * Two predefined buttons, with Refresh at 0 and Help at 1.
 */
using System.Windows;

namespace FrameWork
{
    public enum PredefinedButton
    {
        Refresh,
        Help
    }
}
