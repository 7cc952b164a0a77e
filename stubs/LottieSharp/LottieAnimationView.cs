// Stand-in for the LottieSharp animation player, a renderer that isn't served here: a control
// that takes the animation's file name and draws nothing.
using System.Windows;
using System.Windows.Controls;

namespace LottieSharp
{
    public class LottieAnimationView : Control
    {
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register(nameof(FileName), typeof(string), typeof(LottieAnimationView));

        public string FileName
        {
            get => (string)GetValue(FileNameProperty);
            set => SetValue(FileNameProperty, value);
        }
    }
}
