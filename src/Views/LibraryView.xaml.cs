/*
 * Code-behind for the library view; it only loads its layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soltarix.App.Views;

public partial class LibraryView : UserControl
{
    public LibraryView()
    {
        InitializeComponent();
    }
}
