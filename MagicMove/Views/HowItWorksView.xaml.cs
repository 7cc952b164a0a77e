/*
 * Loads the how-it-works control and adds its merged resource dictionaries to
 * Globals.MergedDictionaries.
 */
using MagicMove.Utils;
using System.Windows.Controls;

namespace MagicMove.Views
{
    /// <summary>
    /// Interaction logic for HowItWorksView.xaml
    /// </summary>
    public partial class HowItWorksView : UserControl
    {
        public HowItWorksView()
        {
            InitializeComponent();
            Globals.MergedDictionaries.Add(this.Resources.MergedDictionaries);
        }
    }
}
