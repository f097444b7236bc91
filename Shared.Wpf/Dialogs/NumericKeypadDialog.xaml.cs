using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Shared.Wpf.Dialogs;

/// <summary>
/// On-screen numeric keypad: digits, the current culture's decimal separator and delete, with OK
/// and Cancel. <see cref="Result"/> holds the text typed when the dialog closes with OK.
/// </summary>
public partial class NumericKeypadDialog : Window
{
    /// <summary>
    /// The decimal separator of the current culture, typed by the separator key.
    /// </summary>
    private readonly string _decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

    /// <summary>
    /// Creates the keypad showing the given text, which the keys then edit.
    /// </summary>
    /// <param name="text">The text to start from.</param>
    /// <param name="title">The heading shown above the text.</param>
    public NumericKeypadDialog(string text, string title)
    {
        InitializeComponent();
        Title = title;
        HeadingTextBlock.Text = title;
        HeadingTextBlock.Visibility = string.IsNullOrEmpty(title) ? Visibility.Collapsed : Visibility.Visible;
        DisplayTextBox.Text = text;
        DecimalSeparatorButton.Content = _decimalSeparator;
        Result = text;
    }

    /// <summary>
    /// Gets the text typed, set when the user confirms with OK.
    /// </summary>
    public string Result { get; private set; }

    /// <summary>
    /// Appends the key's character (a digit or the decimal separator) to the text.
    /// </summary>
    private void KeyButton_Click(object sender, RoutedEventArgs e)
    {
        var key = (string)((Button)sender).Content;
        // A number has at most one decimal separator, so a second press is ignored.
        if (key == _decimalSeparator && DisplayTextBox.Text.Contains(_decimalSeparator))
        {
            return;
        }

        DisplayTextBox.Text += key;
    }

    /// <summary>
    /// Removes the last character of the text.
    /// </summary>
    private void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
        if (DisplayTextBox.Text.Length > 0)
        {
            DisplayTextBox.Text = DisplayTextBox.Text[..^1];
        }
    }

    /// <summary>
    /// Confirms the typed text and closes the dialog.
    /// </summary>
    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        Result = DisplayTextBox.Text;
        DialogResult = true;
    }

    /// <summary>
    /// Closes the dialog without changing <see cref="Result"/>.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
