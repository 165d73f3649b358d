/*
 * Base class for an editing step's view model. It keeps the step's name, the anaglyph maker and
 * the controller, and supplies empty virtual hooks for input, resizing and reset that subclasses
 * override. Activation calls Reset only when the controller's project data reports a change.
 */
using System.Windows.Input;
using System.Windows;

using AnaglyphMaker;
using Valletra.Create3DPhotoViewer.Controller;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class ImageActionViewModel : BaseViewModel
    {
        protected readonly IAnaglyph _AnaglyphMaker;
        string _Name = string.Empty;

        public ImageActionViewModel(string actionName, IAnaglyph anaglyph, IApplicationController ac)
        {
            _Name = actionName;
            _AnaglyphMaker = anaglyph;
            _AppController = ac;
        }

        #region Activation

        /// <summary>
        /// AdjustImageActionViewModel calls this before starting its refresh timer, so its reset
        /// happens first.
        /// </summary>
        public virtual void Activated()
        {
            if (_AppController.ProjectData.Changed)
            {
                Reset();
            }
        }

        public virtual void Deactivated()
        {
        }

        #endregion Activation

        #region Logic

        public virtual void OnAnaglyphImgThumbSizeChanged(Cursor direction, bool inverseDirection,
                Point position, double previousWidth, double previousHeight, double width, double height)
        {
        }

        public virtual void OnKeyboardInput(Key key)
        {
        }

        public virtual void Reset()
        {
        }
        
        public virtual void OnEditImgAreaSizeChanged(double width, double height)
        {
        }
        #endregion Logic

        #region Properties and Commands

        public string Name
        {
            get { return _Name; }
        }
        #endregion Properties and Commands
    }
}
