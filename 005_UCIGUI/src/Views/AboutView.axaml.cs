/*
 * Avalonia user control whose constructor only builds its markup-declared content.
 */
using Avalonia.Controls;

namespace UCIGUI.Views
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
