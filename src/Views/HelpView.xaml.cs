/*
 * Code-behind for the help view; it only loads its layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soltarix.App.Views;

public partial class HelpView : UserControl
{
    public HelpView()
    {
        InitializeComponent();
    }
}
