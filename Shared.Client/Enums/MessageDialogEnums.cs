/*
 * Button sets, icons and closing results of the message dialog window.
 */
namespace Shared.Client.Enums;

public enum MessageDialogResult
{
    None,
    OK,
    Cancel,
    Yes,
    No
}

public enum MessageDialogButton
{
    OK,
    OKCancel,
    YesNo,
    YesNoCancel
}

public enum MessageDialogIcon
{
    None,
    Information,
    Warning,
    Question,
    Error,
    Hand
}
