/*
 * Builds the menu layout from XAML, then registers its merged resource dictionaries in the shared
 * Globals collection.
 */
using MagicMove.Utils;
using MagicMove.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MagicMove.Views
{
    public partial class MenuView : UserControl
    {
        public MenuView()
        {
            InitializeComponent();

            Globals.MergedDictionaries.Add(Resources.MergedDictionaries);
        }
    }
}
