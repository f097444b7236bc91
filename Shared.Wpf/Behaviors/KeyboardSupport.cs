using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Shared.Wpf.Dialogs;
using WindowsInput;
using WindowsInput.Native;

namespace Shared.Wpf.Behaviors;

/// <summary>
/// Provides attached properties and helper methods to configure TextBox controls
/// with custom on-screen keyboard and numeric keypad behaviors.
/// </summary>
public static class KeyboardSupport
{
    /// <summary>
    /// Attached property that stores the optional title displayed in keyboard dialogs.
    /// </summary>
    /// <remarks>
    /// This property defines a custom heading that appears
    /// when the user triggers an on-screen keyboard or numeric keypad.
    /// </remarks>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.RegisterAttached(
            "Title",
            typeof(string),
            typeof(KeyboardSupport),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// Attached property that enables or disables custom keyboard support for a TextBox.
    /// </summary>
    /// <remarks>
    /// When set to <c>true</c>, the TextBox becomes read-only and responds to mouse-down events
    /// by showing either a numeric keypad or an on-screen keyboard,
    /// depending on its <see cref="TextBox.InputScope"/>.
    /// </remarks>
    public static readonly DependencyProperty IsKeyboardEnabledProperty =
        DependencyProperty.RegisterAttached(
            "IsKeyboardEnabled",
            typeof(bool),
            typeof(KeyboardSupport),
            new PropertyMetadata(false, OnIsKeyboardEnabledChanged));

    /// <summary>
    /// Gets the <see cref="TitleProperty"/> value from a given dependency object.
    /// </summary>
    public static string GetTitle(DependencyObject obj)
        => (string)obj.GetValue(TitleProperty);

    /// <summary>
    /// Sets the <see cref="TitleProperty"/> value on a given dependency object.
    /// </summary>
    public static void SetTitle(DependencyObject obj, string value)
        => obj.SetValue(TitleProperty, value);

    /// <summary>
    /// Gets the <see cref="IsKeyboardEnabledProperty"/> value from a given dependency object.
    /// </summary>
    public static bool GetIsKeyboardEnabled(DependencyObject obj)
        => (bool)obj.GetValue(IsKeyboardEnabledProperty);

    /// <summary>
    /// Sets the <see cref="IsKeyboardEnabledProperty"/> value on a given dependency object.
    /// </summary>
    public static void SetIsKeyboardEnabled(DependencyObject obj, bool value)
        => obj.SetValue(IsKeyboardEnabledProperty, value);

    /// <summary>
    /// Property changed callback for <see cref="IsKeyboardEnabledProperty"/>.
    /// Adds or removes the mouse-down handler for the TextBox accordingly.
    /// </summary>
    private static void OnIsKeyboardEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBox textBox)
        {
            if ((bool)e.NewValue)
            {
                // Read-only blocks typing from a hardware keyboard so text only comes from the
                // dialogs; clearing the flag later leaves the box read-only.
                textBox.IsReadOnly = true;
                textBox.PreviewMouseDown += TextBox_MouseDown;
            }
            else
            {
                textBox.PreviewMouseDown -= TextBox_MouseDown;
            }
        }
    }

    /// <summary>
    /// Event handler attached to the TextBox's PreviewMouseDown event.
    /// Triggers either the on-screen keyboard or the numeric keypad
    /// depending on the TextBox's InputScope.
    /// </summary>
    private static void TextBox_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        var original = e.OriginalSource as DependencyObject;
        // Clicks on a Button inside the template, found by walking up the visual tree, pass
        // through untouched.
        if (original != null && FindAncestor<Button>(original) != null)
        {
            // If the click originated from a child button, do not handle it.
            // This allows interactive controls (e.g., remove button or spin button) to work.
            return;
        }    
        
        // Force a single behavior 
        e.Handled = true;

        // Only the Digits input scope selects the number pad; a missing scope or names list counts
        // as text input.
        var isDigitsInput = textBox.InputScope?.Names?
            .Cast<InputScopeName>()
            .Any(n => n.NameValue == InputScopeNameValue.Digits) ?? false;

        // Run keyboard logic after focus is applied
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            // Background priority lets the pending mouse-down and focus work finish before a modal
            // dialog is opened.
            if (isDigitsInput)
            {
                ShowNumericKeypad(textBox);
            }
            else
            {
                ShowOnScreenKeyboard(textBox);
            }

            textBox.Focusable = true;
        }), System.Windows.Threading.DispatcherPriority.Background);
    }
    
    /// <summary>
    /// Displays the numeric keypad dialog and applies the result to the TextBox.
    /// </summary>
    /// <param name="textBox">The TextBox to update with the keypad result.</param>
    private static void ShowNumericKeypad(TextBox textBox)
    {
        var dialog = new NumericKeypadDialog(textBox.Text, GetTitle(textBox));
        if (dialog.ShowDialog() == true)
        {
            // Cancelling leaves the text unchanged; only a true dialog result writes back.
            textBox.Text = dialog.Result;
        }
        
        textBox.Focus();
    }

    /// <summary>
    /// Displays the on-screen keyboard dialog and applies the result to the TextBox.
    /// </summary>
    /// <param name="textBox">The TextBox to update with the keyboard result.</param>
    private static void ShowOnScreenKeyboard(TextBox textBox)
    {
        var dialog = new OnScreenKeyboardDialog(textBox.Text, GetTitle(textBox));
        if (dialog.ShowDialog() == true)
        {
            // Focus is restored before the text is set so the simulated Enter below is delivered
            // to this box and its window.
            textBox.Focus();
            textBox.Text = dialog.Result;
            // The Enter press goes through the OS input queue, so whatever handles Enter in this
            // window runs as if the user pressed it.
            SendKey(VirtualKeyCode.RETURN);
        }
        
        textBox.Focus();
    }

    /// <summary>
    /// Sends a hardware key press (e.g., ENTER) to the OS for accept action.
    /// </summary>
    /// <param name="key">The key to press.</param>
    private static void SendKey(VirtualKeyCode key)
    {
        InputSimulator sim = new();
        sim.Keyboard.KeyPress(key);
    }

    /// <summary>
    /// Walks up the visual tree from a starting element to find an ancestor of the specified type.
    /// </summary>
    /// <typeparam name="T">The type of ancestor to locate.</typeparam>
    /// <param name="current">The starting dependency object.</param>
    /// <returns>The nearest parent matching type <typeparamref name="T"/>,
    /// or <c>null</c> if none is found.</returns>
    private static T? FindAncestor<T>(DependencyObject? current) where T : DependencyObject
    {
        while (current != null)
        {
            if (current is T match)
            {
                return match;
            }

            // Only the visual parent is followed; elements outside the visual tree end the walk
            // and give null.
            current = VisualTreeHelper.GetParent(current);
        }
        return null;
    }
}
