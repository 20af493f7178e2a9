using System;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace UCIGUI.Routing;

/// <summary>
/// Page navigation: GoTo makes a new page from the factory and makes it Current.
/// </summary>
public partial class Router<T> : ReactiveObject where T : class
{
    private readonly Func<Type, T> factory;

    [Reactive] public partial T? Current { get; private set; }

    public Router(Func<Type, T> factory)
    {
        this.factory = factory;
    }

    public void GoTo<TViewModel>() where TViewModel : T
    {
        Current = factory(typeof(TViewModel));
    }
}
