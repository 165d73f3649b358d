/*
 * Window code-behind that passes key presses and closing to the view model, and hooks the window
 * procedure to keep the window's aspect ratio while the user drags an edge or corner. On
 * WM_SIZING, the proposed rectangle is read from lParam. One side is then recomputed from the
 * other dimension and the current ratio of ActualWidth to ActualHeight, and the rectangle is
 * written back so Windows uses it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Valletra.Create3DPhotoViewer.ViewModels;
using Valletra.Create3DPhotoViewer.Utils;

namespace Valletra.Create3DPhotoViewer.Views
{
    public partial class AppWindow : System.Windows.Window
    {
        /// <summary>
        /// Windows message and edge codes for WM_SIZING; wParam holds the code of the edge being
        /// dragged.
        /// </summary>
        public const int WM_SIZING = 532;       /* 0x0214 */
        public const int WMSZ_LEFT = 1;
        public const int WMSZ_RIGHT = 2;
        public const int WMSZ_TOP = 3;
        public const int WMSZ_TOPLEFT = 4;
        public const int WMSZ_TOPRIGHT = 5;
        public const int WMSZ_BOTTOM = 6;
        public const int WMSZ_BOTTOMLEFT = 7;
        public const int WMSZ_BOTTOMRIGHT = 8;

        /// <summary>
        /// Mirrors the Win32 RECT layout, four ints in screen coordinates, so lParam can be
        /// marshaled in and out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct tagRECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        public readonly AppWindowViewModel _vm;

        public AppWindow(AppWindowViewModel vm)
        {
            _vm = vm;
            DataContext = _vm;

            InitializeComponent();
        }

        private void AppWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // The view model decides whether the key counts as handled.
            e.Handled = _vm.OnAppWindowKeyDown(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            bool isClosingForRestart;
            // When the view model reports a restart, the close is cancelled.
            _vm.OnAppWindowClosing(out isClosingForRestart);

            e.Cancel = isClosingForRestart;
            base.OnClosing(e);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                // The hook can be added only once the window has an HWND, which is why it is done
                // in this override.
                source.AddHook(new HwndSourceHook(this.WinProc));
            }
        }

        private IntPtr WinProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            IntPtr ret = IntPtr.Zero;

            switch (msg)
            {
                // WM_SIZING message
                case WM_SIZING:
                    tagRECT rect;
                    try
                    {
                        rect = (tagRECT)Marshal.PtrToStructure(lParam, typeof(tagRECT));
                    }
                    catch (Exception ex)
                    {
                        UTrace.TraceOut.Error(ex);
                        return ret;
                    }

                    switch (wParam.ToInt32())
                    {
                        // Side edges keep the height and recompute the width. Example: an
                        // 800-by-600 window dragged to a rectangle 700 high gets a width of 700 ×
                        // 800 / 600 = 933.
                        case WMSZ_RIGHT:
                            //Right side
                            rect.right = rect.left + (int)((rect.bottom - rect.top)
                             * (ActualWidth / ActualHeight));
                            break;
                        case WMSZ_LEFT:
                            //Left side
                            rect.left = rect.right - (int)((rect.bottom - rect.top)
                             * (ActualWidth / ActualHeight));
                            break;
                        case WMSZ_BOTTOM:
                            //Bottem side
                            rect.bottom = rect.top + (int)((rect.right - rect.left)
                             * (ActualHeight / ActualWidth));
                            break;
                        case WMSZ_TOP:
                            //Top side
                            rect.top = rect.bottom - (int)((rect.right - rect.left)
                             * (ActualHeight / ActualWidth));
                            break;

                        // Corners keep the dragged width and move the bottom or top edge, so the
                        // height follows the width.
                        case WMSZ_BOTTOMLEFT:
                        case WMSZ_BOTTOMRIGHT:
                            //Bottom corners
                            rect.bottom = rect.top + (int)((rect.right - rect.left) * ActualHeight / ActualWidth);
                            break;

                        case WMSZ_TOPLEFT:
                        case WMSZ_TOPRIGHT:
                            //Top corners			
                            rect.top = rect.bottom - (int)((rect.right - rect.left) * ActualHeight / ActualWidth);
                            break;
                    }

                    //Marshal the adjusted rectangle back to unmanaged memory.
                    try
                    {
                        Marshal.StructureToPtr(rect, lParam, false);
                    }
                    catch (Exception ex)
                    {
                        UTrace.TraceOut.Error(ex);
                        return ret;
                    }

                    // Marking the message handled makes WPF return ret, which is zero, to Windows
                    // without further processing. A marshaling failure above returns early without
                    // this step, so the proposed rectangle is used unchanged.
                    handled = true;

                    break;
            }
            return ret;
        }
    }
}
