/*
 * Code-behind for the profiles view; it only loads its layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soltarix.App.Views;

public partial class ProfilesView : UserControl
{
    public ProfilesView()
    {
        InitializeComponent();
    }
}
