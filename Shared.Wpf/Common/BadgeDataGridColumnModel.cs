using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Shared.Wpf.Common;

/// <summary>
/// Defines a badge-style column for <see cref="DataGrid"/> that renders text inside a card rectangle.
/// Includes configuration for text binding, styling (background, foreground, font weight), and layout properties.
/// </summary>
public class BadgeDataGridColumnModel : DataGridColumnModel
{
    /// <summary>
    /// Gets or sets the binding path used to retrieve the text to display inside the badge.
    /// </summary>
    public required string Binding { get; init; }

    /// <summary>
    /// Gets or sets the format string applied to the displayed text.
    /// </summary>
    /// <value>Default is <see cref="string.Empty"/> (no formatting).</value>
    public string StringFormat { get; init; } = string.Empty;

    /// <summary>
    /// Gets or sets the binding path used to retrieve the fill color of the badge.
    /// </summary>
    public string Background { get; init; } = string.Empty;

    /// <summary>
    /// Gets or sets the text color of the badge as a hex or named color string.
    /// </summary>
    /// <value>Default is <see cref="string.Empty"/> (no custom color, uses default theme).</value>
    public string Foreground { get; init; } = string.Empty;

    /// <summary>
    /// Gets or sets the font weight of the badge text (e.g., Normal, Bold).
    /// </summary>
    /// <value>Default is <see cref="string.Empty"/> (no custom font weight).</value>
    public string FontWeight { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the corner radius of the badge rectangle.
    /// </summary>
    /// <value>Default is 10px for rounded corners.</value>
    public CornerRadius CornerRadius { get; set; } = new(10); // Default radius

    /// <summary>
    /// Gets or sets the padding inside the badge rectangle.
    /// </summary>
    /// <value>Default is 8px left/right and 2px top/bottom.</value>
    public Thickness Padding { get; set; } = new(8, 2, 8, 2); // Default padding

    /// <summary>
    /// Gets or sets the minimum width of the badge rectangle.
    /// </summary>
    /// <value>Default is 20 device-independent pixels.</value>
    public double MinWidth { get; set; } = 20;

    /// <summary>
    /// Creates a <see cref="DataGridTemplateColumn"/> with a custom cell template rendering text inside a card rectangle.
    /// </summary>
    /// <returns>A <see cref="DataGridTemplateColumn"/> configured with the badge template and model properties.</returns>
    public override DataGridColumn CreateColumn()
    {
        DataGridTemplateColumn column = new()
        {
            Header = Header,
            Width = ConvertToDataGridLength(Width),
            CanUserSort = IsSortable,
            SortMemberPath = SortMemberPath,
            CellTemplate = CreateCellTemplate()
        };
        return column;
    }

    /// <summary>
    /// Creates the cell template for the badge column, which includes a card rectangle with styled text.
    /// </summary>
    /// <returns>
    /// A <see cref="DataTemplate"/> containing a Border with padding and background, 
    /// and a TextBlock with the configured text binding and styling.
    /// </returns>
    private DataTemplate CreateCellTemplate()
    {
        // Create the card rectangle (border with background and rounded corners)
        var borderFactory = new FrameworkElementFactory(typeof(Border));
        // All values are copied into the factory now, so changing the model after CreateColumn has
        // no effect on columns already built.
        borderFactory.SetValue(Border.PaddingProperty, Padding);
        borderFactory.SetValue(Border.CornerRadiusProperty, CornerRadius);
        borderFactory.SetValue(FrameworkElement.MinWidthProperty, MinWidth);
        borderFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);
        borderFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, System.Windows.VerticalAlignment.Center);

        // Configure background from binding
        if (!string.IsNullOrWhiteSpace(Background))
        {
            // Background is a path on the row item, not a colour string, so the bound property
            // must yield a Brush or something WPF can convert to one.
            var backgroundBinding = new Binding(Background);
            borderFactory.SetBinding(Border.BackgroundProperty, backgroundBinding);
        }
        else
        {
            // Default background color if not specified
            borderFactory.SetValue(Border.BackgroundProperty, Brushes.Red);
        }

        // Create the text block for the badge text
        var textBinding = new Binding(Binding);
        // An empty format is skipped because assigning it would still mark the binding as
        // formatted.
        if (!string.IsNullOrEmpty(StringFormat))
        {
            textBinding.StringFormat = StringFormat;
        }

        var textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
        textBlockFactory.SetBinding(TextBlock.TextProperty, textBinding);
        textBlockFactory.SetValue(TextBlock.TextAlignmentProperty, System.Windows.TextAlignment.Center);
        textBlockFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);
        textBlockFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, System.Windows.VerticalAlignment.Center);

        // Apply foreground color if specified
        if (!string.IsNullOrWhiteSpace(Foreground))
        {
            // Foreground is parsed once here; a string ColorConverter cannot read throws while the
            // template is being built, not when a cell renders.
            textBlockFactory.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(Foreground)));
        }

        // Apply font weight if specified
        if (!string.IsNullOrWhiteSpace(FontWeight))
        {
            // FontWeight is likewise converted up front, so a misspelled weight name fails in
            // CreateColumn.
            textBlockFactory.SetValue(TextBlock.FontWeightProperty,
                new FontWeightConverter().ConvertFromString(FontWeight));
        }

        // Build the visual tree: Border -> TextBlock
        borderFactory.AppendChild(textBlockFactory);

        // Create and return the DataTemplate
        var dataTemplate = new DataTemplate
        {
            VisualTree = borderFactory
        };

        return dataTemplate;
    }
}
