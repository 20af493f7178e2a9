/*
 * Shared ReactiveObject base for the view models the router shows.
 */
using ReactiveUI;

namespace UCIGUI.ViewModels;

public class ViewModelBase : ReactiveObject
{
}
