/*
 * Loads the XAML layout, then adds its merged resource dictionaries, created by
 * InitializeComponent, to the shared Globals collection.
 */
using MagicMove.Utils;
using System.Windows;
using System.Windows.Controls;

namespace MagicMove.Views
{
    /// <summary>
    /// Interaction logic for FTUView.xaml
    /// </summary>
    public partial class FTUView : UserControl
    {
        public FTUView()
        {
            InitializeComponent();

            Globals.MergedDictionaries.Add(Resources.MergedDictionaries);
        }
    }
}
