/*
 * Backs the preview window by exposing the controller's preview image. Escape, a double-click and
 * FullScreenImageCommand all end in a call to the controller's OnFullScreenChanged with false.
 */
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Controller;
using System.Windows.Media;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class PreviewViewModel : BaseViewModel
    {
        private DelegateCommand _FullScreenImageCommand;
        public PreviewViewModel(IApplicationController ac)
        {
            _AppController = ac;
        }

        public void OnPreviewAreaKeyDown(Key key)
        {
            // Only Escape is handled; every other key is ignored.
            switch (key)
            {
                case Key.Escape:
                    FullScreenImage();
                    break;
            }
        }
        public void OnPreviewAreaDoubleClick()
        {
            FullScreenImage();
        }
        public ICommand FullScreenImageCommand
        {
            get
            {
                // The command is created on first read, and the same instance is returned
                // afterwards.
                if (_FullScreenImageCommand == null)
                {
                    _FullScreenImageCommand = new DelegateCommand(FullScreenImage);
                }
                return _FullScreenImageCommand;
            }
        }
        private void FullScreenImage()
        {
            // All three entry points end here, and each passes false.
            _AppController.OnFullScreenChanged(false);
        }
        //////////////////////////////////////////////////////////////////////////
        // Bindings properties
        //////////////////////////////////////////////////////////////////////////
        public ImageSource PreviewImgSrc
        {
            get
            {
                // Read-only pass-through that fetches the image from the controller on every read;
                // no change notification is raised here.
                return _AppController.PreviewImgSrc;
            }
        }
    }
}
