/*
 * Implements the message dialog interface with the custom MessageDialog view: ShowDialog blocks
 * until the window closes, and only then is the dialog's recorded Result read and returned.
 */
using Shared.Client.Enums;
using Shared.Client.Interfaces;
using Shared.Client.Wpf.Views;

namespace Shared.Client.Wpf.Managers
{
    public class TerminalMessageDialogManager : IMessageDialogManager
    {
        public MessageDialogResult Show(string messageBoxText, string caption = "", MessageDialogButton button = MessageDialogButton.OK, MessageDialogIcon icon = MessageDialogIcon.None)
        {
            var dialog = new MessageDialog(messageBoxText, caption, button, icon);
            dialog.ShowDialog();

            return dialog.Result;
        }
    }
}
