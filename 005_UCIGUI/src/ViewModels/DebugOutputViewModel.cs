/*
 * Shares the debug listener's own message collection, so messages it adds show up in the bound
 * view.
 */
using System.Collections.ObjectModel;
using UCIGUI.Debugging;

namespace UCIGUI.ViewModels
{
    public class DebugOutputViewModel : ViewModelBase
    {
        public ObservableCollection<string> DebugOutput { get; private set; }

        public DebugOutputViewModel(DebugListener debugListener)
        {
            DebugOutput = debugListener.Messages;
        }
    }
}
