/*
 * Implements the message dialog interface on top of the standard WPF MessageBox. Show translates
 * the caller's button and icon choices into MessageBox enums, displays the box modally, then maps
 * the returned MessageBoxResult back into the application's result enum. Each private converter is
 * a one-to-one switch that throws ArgumentOutOfRangeException for any value it does not list, so a
 * new member in one of these enums needs a matching case here.
 */
using Shared.Client.Enums;
using Shared.Client.Interfaces;
using System;
using System.Windows;

namespace Shared.Client.Wpf.Managers
{
    public class WpfMessageDialogManager : IMessageDialogManager
    {
        public MessageDialogResult Show(string messageBoxText, string caption = "", MessageDialogButton button = MessageDialogButton.OK, MessageDialogIcon icon = MessageDialogIcon.None)
        {
            // Both input conversions run before the box appears, so an unsupported button or icon
            // throws without anything being shown.
            var result = MessageBox.Show(messageBoxText, caption, ConvertToMessageBoxButton(button), ConvertToMessageBoxImage(icon));
            return ConvertToMessageDialogResult(result);
        }

        private MessageDialogResult ConvertToMessageDialogResult(MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.OK:
                    return MessageDialogResult.OK;
                case MessageBoxResult.Cancel:
                    return MessageDialogResult.Cancel;
                case MessageBoxResult.Yes:
                    return MessageDialogResult.Yes;
                case MessageBoxResult.No:
                    return MessageDialogResult.No;
                case MessageBoxResult.None:
                    return MessageDialogResult.None;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        private MessageBoxButton ConvertToMessageBoxButton(MessageDialogButton button)
        {
            switch (button)
            {
                case MessageDialogButton.OK:
                    return MessageBoxButton.OK;
                case MessageDialogButton.OKCancel:
                    return MessageBoxButton.OKCancel;
                case MessageDialogButton.YesNo:
                    return MessageBoxButton.YesNo;
                case MessageDialogButton.YesNoCancel:
                    return MessageBoxButton.YesNoCancel;
                // An unlisted value, such as an integer cast to the enum, lands here and throws
                // instead of falling back to a plain OK box.
                default:
                    throw new ArgumentOutOfRangeException(nameof(button), button, null);
            }
        }

        private MessageBoxImage ConvertToMessageBoxImage(MessageDialogIcon icon)
        {
            switch (icon)
            {
                case MessageDialogIcon.None:
                    return MessageBoxImage.None;
                case MessageDialogIcon.Information:
                    return MessageBoxImage.Information;
                case MessageDialogIcon.Warning:
                    return MessageBoxImage.Warning;
                case MessageDialogIcon.Question:
                    return MessageBoxImage.Question;
                case MessageDialogIcon.Error:
                    return MessageBoxImage.Error;
                // Hand and Error both pass straight through; in WPF these two MessageBoxImage
                // names share one underlying value, so they show the same icon.
                case MessageDialogIcon.Hand:
                    return MessageBoxImage.Hand;
                default:
                    throw new ArgumentOutOfRangeException(nameof(icon), icon, null);
            }
        }
    }
}
