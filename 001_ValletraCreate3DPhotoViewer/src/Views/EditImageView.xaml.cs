/*
 * The code-behind for the image-editing page, which turns mouse and keyboard input into calls on
 * EditImageViewModel. Hovering a crop handle with no button pressed sets the mouse override cursor
 * and a direction flag. A press while one of the four resize cursors is shown starts a drag. Each
 * move then sends that cursor, the flag, the mouse position and the last stored image size to the
 * view model, and a button release or leaving the control ends the drag. The override cursor thus
 * records which handle is active, and the adjust buttons call StartAdjustImage on press and
 * StopAdjustImage on release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.ViewModels;
using Valletra.Create3DPhotoViewer.Models;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for EditImageView.xaml
    /// </summary>
    public partial class EditImageView : Page
    {
        EditImageViewModel _vm;
        /// <summary>
        /// True from a handle press until the button is released or the control is left; only while
        /// it is true do mouse moves resize the crop.
        /// </summary>
        bool _IsDraggingMouse = false;
        /// <summary>
        /// False after entering the top-left, left, bottom-left or bottom handle, and true after
        /// the bottom-right, right, top-right or top handle; it is sent with each drag move.
        /// </summary>
        bool _InverseDirection = false;
        /// <summary>
        /// The last size of the editing image, stored by OnEditingImgSizeChanged and sent as the
        /// new size with every drag move.
        /// </summary>
        double _EditingImgSizeWidth;
        double _EditingImgSizeHeight;

        public EditImageView(EditImageViewModel vm)
        {
            _vm = vm;
            DataContext = _vm;
            InitializeComponent();
        }

        #region Event Handlers

        private void OnEditingImgSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A size change is reported with no cursor, no inversion and the origin point, so the
            // view model gets only the old and new sizes. The new size is then kept for later drag
            // moves.
            _vm.OnEditingImgThumbSizeChanged(Cursors.None, false, new Point(0, 0),
                e.PreviousSize.Width, e.PreviousSize.Height, e.NewSize.Width, e.NewSize.Height);

            EditingImgSizeWidth = e.NewSize.Width;
            EditingImgSizeHeight = e.NewSize.Height;
        }

        private void CropTopLeftMark_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only with the button released, so that crossing another handle during a drag cannot
            // swap the active cursor or direction.
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeNWSE;
                _InverseDirection = false;
            }
        }

        private void CropCenterLeftMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeWE;
                _InverseDirection = false;
            }
        }

        private void CropBottomLeftMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeNESW;
                _InverseDirection = false;
            }
        }

        private void CropBottomCenterMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeNS;
                _InverseDirection = false;
            }
        }

        private void CropBottomRightMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeNWSE;
                _InverseDirection = true;
            }
        }

        private void CropCenterRightMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeWE;
                _InverseDirection = true;
            }
        }

        private void CropTopRightMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeNESW;
                _InverseDirection = true;
            }
        }

        private void CropTopCenterMark_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.MouseDevice.OverrideCursor = Cursors.SizeNS;
                _InverseDirection = true;
            }
        }

        private void CropMark_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving a handle during a drag keeps the resize cursor, so the drag goes on outside
            // the handle.
            if (e.LeftButton == MouseButtonState.Released)
                e.MouseDevice.OverrideCursor = Cursors.Arrow;
        }

        private void CropMark_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cursor set on MouseEnter identifies the handle, and a press under the plain
            // arrow starts nothing. For example, entering the right handle sets SizeWE, so a press
            // then sets _IsDraggingMouse.
            if (e.MouseDevice.OverrideCursor == Cursors.SizeNWSE ||
                e.MouseDevice.OverrideCursor == Cursors.SizeWE ||
                e.MouseDevice.OverrideCursor == Cursors.SizeNESW ||
                e.MouseDevice.OverrideCursor == Cursors.SizeNS)
            {
                _IsDraggingMouse = true;
            }
        }

        private void EditingImg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnDraggingMouseCompleted(e);
        }

        private void EditingImage_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to EditImageCtrl; when no drag is in progress the
            // move is ignored.
            Point mousePoint = e.GetPosition(EditImageCtrl);

            if (_IsDraggingMouse)
            {
                // Zeros go in the previous-size slots, and the stored image size goes in as the
                // new size.
                _vm.OnEditingImgThumbSizeChanged(e.MouseDevice.OverrideCursor, _InverseDirection, mousePoint,
                    0.0, 0.0, EditingImgSizeWidth, EditingImgSizeHeight);
            }
        }

        private void EditingImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 2 marks a double-click; single clicks do nothing here.
            if (e.ClickCount == 2)
            {
                _vm.OnEditingImgThumbDoubleClick();
            }
        }

        private void CropTool_MouseEnter(object sender, MouseEventArgs e)
        {
            _vm.ShowCropCtrlBorder = System.Windows.Media.Brushes.LightGray;
        }

        private void CropTool_MouseLeave(object sender, MouseEventArgs e)
        {
            // While the crop control is shown, the light-gray hover border stays; it turns white
            // again only when the control is hidden.
            if (!_vm.ShowCropCtrl)
            {
                _vm.ShowCropCtrlBorder = System.Windows.Media.Brushes.White;
            }
        }

        private void OnAdjustLeftBtnDown(object sender, MouseButtonEventArgs e)
        {
            _vm.StartAdjustImage(AdjustImageDirection.Left);
        }

        private void OnAdjustRightBtnDown(object sender, MouseButtonEventArgs e)
        {
            _vm.StartAdjustImage(AdjustImageDirection.Right);
        }

        private void OnAdjustTopBtnDown(object sender, MouseButtonEventArgs e)
        {
            _vm.StartAdjustImage(AdjustImageDirection.Up);
        }

        private void OnAdjustBottomBtnDown(object sender, MouseButtonEventArgs e)
        {
            _vm.StartAdjustImage(AdjustImageDirection.Bottom);
        }

        private void OnAdjustLeftRotateBtnDown(object sender, MouseButtonEventArgs e)
        {
            _vm.StartAdjustImage(AdjustImageDirection.LeftRotate);
        }

        private void OnAdjustRightRotateBtnDown(object sender, MouseButtonEventArgs e)
        {
            _vm.StartAdjustImage(AdjustImageDirection.RightRotate);
        }

        private void OnAdjustBtnUp(object sender, MouseButtonEventArgs e)
        {
            _vm.StopAdjustImage();
        }

        private void EditImageCtrl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Sends one last move at the leave point, with the current cursor, before the drag is
            // cleared, so the view model gets the final position.
            EditingImage_MouseMove(sender, e);
            OnDraggingMouseCompleted(e);
        }

        private void EditImage_KeyDown(object sender, KeyEventArgs e)
        {            
            // disable the arrow keys since we don't want the focus to leave the window
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
            }

            // Every key, arrows included, still reaches the view model; setting Handled only stops
            // WPF's own handling of the arrows.
            _vm.OnKeyboardInput(e.Key);            
        }

        private void EditImageArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _vm.OnEditImgAreaSizeChanged(e.PreviousSize.Width, e.PreviousSize.Height,
                e.NewSize.Width, e.NewSize.Height);
        }

        private void OnCropToolAnimation_Completed(object sender, EventArgs e)
        {
            // The crop control is marked shown only once its animation has finished.
            _vm.ShowCropCtrl = true;
        }

        #endregion

        #region internal methods

        private void OnDraggingMouseCompleted(MouseEventArgs e)
        {
            // Both the button-up and control-leave paths end here. Resetting to Arrow means a
            // later press off a handle cannot start a drag until a handle is entered again.
            _IsDraggingMouse = false;
            e.MouseDevice.OverrideCursor = Cursors.Arrow;
        }

        #endregion

        /// <summary>
        /// Written on each image size change and read by drag moves; it raises no change
        /// notification.
        /// </summary>
        public double EditingImgSizeWidth
        {
            get { return _EditingImgSizeWidth; }
            set { _EditingImgSizeWidth = value; }
        }

        public double EditingImgSizeHeight
        {
            get { return _EditingImgSizeHeight; }
            set { _EditingImgSizeHeight = value; }
        }
    }
}
