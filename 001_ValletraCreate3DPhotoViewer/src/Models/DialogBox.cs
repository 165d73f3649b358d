namespace Valletra.Create3DPhotoViewer.Models
{
    /// <summary>
    /// DialogButtons and ButtonMask list the same three button sets.
    /// </summary>
    public enum DialogButtons
    {
        OK,
        OKCancel,
        YesNo,
    }

    /// <summary>
    /// None is the result when no button was chosen.
    /// </summary>
    public enum DialogBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public enum DialogBoxImage
    {
        None,
        Error,
        Warning,
        Question,
    }

    /// <summary>
    /// Specifies the buttons to be displayed on a message box dialog.
    /// </summary>
    public enum ButtonMask
    {
       OK_BTN,
       OK_CANCEL,
       YES_NO,
    }
}
