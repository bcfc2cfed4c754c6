/*
 * Code-behind for the editor view; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Soltarix.App.ViewModels;

namespace Soltarix.App.Views;

public partial class EditorView : UserControl
{
    public EditorView()
    {
        InitializeComponent();
    }
}
