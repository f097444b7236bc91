/*
 * Builds a message window in code. The caption becomes the title, and the icon value maps to one
 * symbol character, or to no text for None. The button value maps to an ordered list of result and
 * label pairs, and one Button is created per pair in that order.
 */
using System.Windows;
using System.Windows.Controls;
using Shared.Client.Enums;

namespace Shared.Client.Wpf.Views;

/// <summary>
/// The terminals' message box: the text, an icon and the buttons asked for. Closing it without a
/// button gives Cancel, or No when there is no Cancel button, as the system message box does.
/// </summary>
public partial class MessageDialog : Window
{
    public MessageDialogResult Result { get; private set; }

    public MessageDialog(string messageBoxText, string caption, MessageDialogButton button, MessageDialogIcon icon)
    {
        InitializeComponent();
        Title = caption;
        MessageTextBlock.Text = messageBoxText;
        IconTextBlock.Text = icon switch
        {
            MessageDialogIcon.Information or MessageDialogIcon.Hand => "ℹ",
            MessageDialogIcon.Warning => "⚠",
            MessageDialogIcon.Question => "?",
            MessageDialogIcon.Error => "✖",
            _ => string.Empty,
        };

        (MessageDialogResult Result, string Text)[] buttons = button switch
        {
            MessageDialogButton.OKCancel => [(MessageDialogResult.OK, "OK"), (MessageDialogResult.Cancel, "Cancelar")],
            MessageDialogButton.YesNo => [(MessageDialogResult.Yes, "Sim"), (MessageDialogResult.No, "Não")],
            MessageDialogButton.YesNoCancel => [(MessageDialogResult.Yes, "Sim"), (MessageDialogResult.No, "Não"), (MessageDialogResult.Cancel, "Cancelar")],
            _ => [(MessageDialogResult.OK, "OK")],
        };
        // This is the result kept when the window closes without a click. With the single OK
        // button it is OK; otherwise it is the last pair's result, so Cancel for OKCancel and
        // YesNoCancel, and No for YesNo.
        Result = buttons.Length == 1 ? MessageDialogResult.OK : buttons[^1].Result;

        foreach (var (result, text) in buttons)
        {
            var dialogButton = new Button { Content = text, MinWidth = 100, MinHeight = 40, Margin = new Thickness(8, 0, 0, 0) };
            // Each handler captures its own pair's result, and setting DialogResult closes a
            // window shown with ShowDialog.
            dialogButton.Click += (_, _) =>
            {
                Result = result;
                DialogResult = true;
            };
            ButtonsPanel.Children.Add(dialogButton);
        }
    }
}
