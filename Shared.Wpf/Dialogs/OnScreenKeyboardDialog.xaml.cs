using System.Windows;
using System.Windows.Controls;

namespace Shared.Wpf.Dialogs;

/// <summary>
/// On-screen keyboard: letters, digits, space and delete, with OK and Cancel.
/// <see cref="Result"/> holds the text typed when the dialog closes with OK.
/// </summary>
public partial class OnScreenKeyboardDialog : Window
{
    /// <summary>
    /// The character keys, one string per row of the keyboard.
    /// </summary>
    private static readonly string[] KeyRows = ["1234567890", "QWERTYUIOP", "ASDFGHJKLÇ", "ZXCVBNM"];

    /// <summary>
    /// Creates the keyboard showing the given text, which the keys then edit.
    /// </summary>
    /// <param name="text">The text to start from.</param>
    /// <param name="title">The heading shown above the text.</param>
    public OnScreenKeyboardDialog(string text, string title)
    {
        InitializeComponent();
        Title = title;
        HeadingTextBlock.Text = title;
        HeadingTextBlock.Visibility = string.IsNullOrEmpty(title) ? Visibility.Collapsed : Visibility.Visible;
        DisplayTextBox.Text = text;
        Result = text;

        foreach (string keys in KeyRows)
        {
            StackPanel row = NewRow();
            foreach (char key in keys)
            {
                row.Children.Add(NewKey(key.ToString(), 56, (_, _) => DisplayTextBox.Text += key));
            }

            KeyRowsPanel.Children.Add(row);
        }

        StackPanel lastRow = NewRow();
        lastRow.Children.Add(NewKey("Espaço", 360, (_, _) => DisplayTextBox.Text += " "));
        lastRow.Children.Add(NewKey("Apagar", 140, DeleteButton_Click));
        KeyRowsPanel.Children.Add(lastRow);
    }

    /// <summary>
    /// Gets the text typed, set when the user confirms with OK.
    /// </summary>
    public string Result { get; private set; }

    /// <summary>
    /// Creates an empty, centred row of keys.
    /// </summary>
    private static StackPanel NewRow() => new()
    {
        Orientation = Orientation.Horizontal,
        HorizontalAlignment = HorizontalAlignment.Center
    };

    /// <summary>
    /// Creates a key button with the given caption, width and click action.
    /// </summary>
    private static Button NewKey(string caption, double width, RoutedEventHandler onClick)
    {
        Button button = new()
        {
            Content = caption,
            Width = width,
            Height = 56,
            Margin = new Thickness(3),
            Focusable = false
        };
        button.Click += onClick;
        return button;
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
