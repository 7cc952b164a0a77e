/*
 * Hosts the image preview control. Every mouse move over its border calls
 * GalleryProxy.Instance.RefreshWebRTC, as the image grid does when the mouse moves over an image.
 */
using MagicMove.Services;
using System.Windows.Controls;
using System.Windows.Input;

namespace MagicMove.Views
{
    /// <summary>
    /// Interaction logic for ImagePreviewView.xaml
    /// </summary>
    public partial class ImagePreviewView : UserControl
    {

        public ImagePreviewView()
        {
            InitializeComponent();
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            GalleryProxy.Instance.RefreshWebRTC();
        }

    }
}
