/*
 * An empty view model for the loading window, with no state or logic.
 */
namespace UCIGUI.ViewModels
{
    public class LoadingWindowViewModel : ViewModelBase
    {
        public LoadingWindowViewModel()
        {
        }
    }
}
