/*
 * Code-behind for the feedback page; it only loads its markup.
 */
using Avalonia.Controls;

namespace UCIGUI.Views;

public partial class FeedbackView : UserControl
{
    public FeedbackView()
    {
        InitializeComponent();
    }
}
