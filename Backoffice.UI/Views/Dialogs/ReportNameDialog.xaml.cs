using System.Windows;

namespace Backoffice.UI.Views.Dialogs;

/// <summary>
/// Asks for a report's name, starting from a suggested one.
/// </summary>
public partial class ReportNameDialog : Window
{
    /// <summary>
    /// The name typed, once confirmed with OK.
    /// </summary>
    public string? Result { get; private set; }

    public ReportNameDialog(string? defaultName)
    {
        InitializeComponent();
        NameTextBox.Text = defaultName ?? string.Empty;
        Loaded += (_, _) =>
        {
            NameTextBox.Focus();
            NameTextBox.SelectAll();
        };
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        Result = NameTextBox.Text.Trim();
        DialogResult = true;
    }
}
