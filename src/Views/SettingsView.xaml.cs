/*
 * Code-behind for the settings view; it only loads its layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soltarix.App.Views;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
