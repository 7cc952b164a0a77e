/*
 * Loads the status bar control and adds its merged resource dictionaries to
 * Globals.MergedDictionaries.
 */
using MagicMove.Utils;
using System.Windows.Controls;

namespace MagicMove.Views
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        public StatusBarView()
        {
            InitializeComponent();
            Globals.MergedDictionaries.Add(this.Resources.MergedDictionaries);
        }
    }
}
