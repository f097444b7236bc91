using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Shared.Wpf.Behaviors;

/// <summary>
/// Provides helper methods and attached properties for controlling
/// the behavior of <see cref="TabControl"/> elements and their tabs.
/// </summary>
public static class TabControlHelper
{
    /// <summary>
    /// Identifies the attached property <see cref="AutoSelectFirstVisibleProperty"/>.
    /// </summary>
    /// <remarks>
    /// When set to <c>true</c> on a <see cref="TabControl"/>, the control automatically
    /// selects the first visible tab whenever the selected tab becomes hidden.
    /// This ensures that the <see cref="TabControl"/> does not remain on a hidden tab.
    /// </remarks>
    public static readonly DependencyProperty AutoSelectFirstVisibleProperty =
        DependencyProperty.RegisterAttached(
            "AutoSelectFirstVisible",
            typeof(bool),
            typeof(TabControlHelper),
            new PropertyMetadata(false, OnEnableChanged));

    /// <summary>
    /// Keeps the generator status handler of each tab control so it can be removed again.
    /// </summary>
    private static readonly ConditionalWeakTable<TabControl, EventHandler> GeneratorHandlers = new();

    /// <summary>
    /// Gets the value of the <see cref="AutoSelectFirstVisibleProperty"/> for a given dependency object.
    /// </summary>
    /// <param name="obj">The object to query for the property value.</param>
    /// <returns><c>true</c> if the feature is enabled; otherwise, <c>false</c>.</returns>
    public static bool GetAutoSelectFirstVisible(DependencyObject obj)
        => (bool)obj.GetValue(AutoSelectFirstVisibleProperty);

    /// <summary>
    /// Sets the value of the <see cref="AutoSelectFirstVisibleProperty"/> on a given dependency object.
    /// </summary>
    /// <param name="obj">The object to update.</param>
    /// <param name="value">Whether to enable the feature.</param>
    public static void SetAutoSelectFirstVisible(DependencyObject obj, bool value)
        => obj.SetValue(AutoSelectFirstVisibleProperty, value);

    /// <summary>
    /// Subscribes or unsubscribes to internal event handlers depending on whether
    /// the feature is enabled or disabled.
    /// </summary>
    private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TabControl tabControl)
        {
            return;
        }

        if ((bool)e.NewValue)
        {

            // Hooks are made on Loaded because item containers do not exist before the control is
            // laid out.
            tabControl.Loaded += TabControl_Loaded;
            tabControl.Unloaded += TabControl_Unloaded;
        }
        else
        {
            tabControl.Loaded -= TabControl_Loaded;
            tabControl.Unloaded -= TabControl_Unloaded;
            TabControl_Unloaded(tabControl, e: null!);
        }
    }

    /// <summary>
    /// Handles the <see cref="TabControl.Loaded"/> event to attach to items and containers.
    /// </summary>
    private static void TabControl_Loaded(object sender, RoutedEventArgs e)
    {
        var tabControl = (TabControl)sender;
        HookGenerator(tabControl);
        HookContainers(tabControl);
    }

    /// <summary>
    /// Handles the <see cref="TabControl.Unloaded"/> event to unregister generator and container events.
    /// </summary>
#pragma warning disable S1172
    private static void TabControl_Unloaded(object sender, RoutedEventArgs e)
#pragma warning restore S1172
    {
        var tabControl = (TabControl)sender;

        // The handler is kept per control so Unloaded can remove exactly the delegate added; the
        // weak table lets the control be collected meanwhile.
        if (GeneratorHandlers.TryGetValue(tabControl, out var handler))
        {
            tabControl.ItemContainerGenerator.StatusChanged -= handler;
            GeneratorHandlers.Remove(tabControl);
        }

        UnhookContainers(tabControl);
    }

    /// <summary>
    /// Listens to the item container generator's <see cref="ItemContainerGenerator.StatusChanged"/> event
    /// and attaches to all visible tabs when the containers are created.
    /// </summary>
    private static void HookGenerator(TabControl tabControl)
    {
        EventHandler handler = (s, ev) =>
        {
            if (tabControl.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Containers can be regenerated when items change, so new TabItems are hooked
                // again once generation completes.
                HookContainers(tabControl);
            }
        };

        // AddOrUpdate replaces any stored handler, so a second Loaded without Unloaded leaves the
        // earlier delegate subscribed but forgotten.
        GeneratorHandlers.AddOrUpdate(tabControl, handler);
        tabControl.ItemContainerGenerator.StatusChanged += handler;
    }

    /// <summary>
    /// Subscribes each <see cref="TabItem"/> in the <see cref="TabControl"/> to
    /// the <see cref="UIElement.IsVisibleChanged"/> event.
    /// </summary>
    private static void HookContainers(TabControl tabControl)
    {
        foreach (var item in tabControl.Items)
        {
            if (tabControl.ItemContainerGenerator.ContainerFromItem(item) is TabItem tab)
            {
                // Removing before adding keeps one subscription per tab even when hooking runs
                // repeatedly.
                tab.IsVisibleChanged -= Tab_IsVisibleChanged;
                tab.IsVisibleChanged += Tab_IsVisibleChanged;
            }
        }
    }

    /// <summary>
    /// Unsubscribes all tabs from the <see cref="UIElement.IsVisibleChanged"/> event.
    /// </summary>
    private static void UnhookContainers(TabControl tabControl)
    {
        foreach (var item in tabControl.Items)
        {
            if (tabControl.ItemContainerGenerator.ContainerFromItem(item) is TabItem tab)
            {
                tab.IsVisibleChanged -= Tab_IsVisibleChanged;
            }
        }
    }

    /// <summary>
    /// Responds when a tab's visibility changes. If the currently selected tab becomes hidden,
    /// the <see cref="TabControl"/> will automatically select the first visible tab.
    /// </summary>
    private static void Tab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not TabItem tabItem)
        {
            return;
        }

        var tabControl = ItemsControl.ItemsControlFromItemContainer(tabItem) as TabControl;
        if (tabControl == null)
        {
            return;
        }

        // SelectedItem is the data item when tabs are data-bound, so its container is looked up.
        var selectedTab = tabControl.SelectedItem == null
            ? null
            : tabControl.ItemContainerGenerator.ContainerFromItem(tabControl.SelectedItem) as TabItem;
        // Hiding a tab that is not selected changes nothing while the selected one stays visible.
        if (selectedTab == null || selectedTab.Visibility != Visibility.Visible)
        {
            SelectFirstVisible(tabControl);
        }
    }

    /// <summary>
    /// Automatically selects the first visible tab in the specified <see cref="TabControl"/>.
    /// If no tab is visible, leaves the <see cref="TabControl"/> unselected.
    /// </summary>
    private static void SelectFirstVisible(TabControl tabControl)
    {
        foreach (var item in tabControl.Items)
        {
            if (tabControl.ItemContainerGenerator.ContainerFromItem(item) is TabItem tab &&
                tab.Visibility == Visibility.Visible)
            {
                // Tabs are scanned in item order, so the first visible tab with a generated
                // container wins; the item itself is selected, which is the tab when declared directly.
                tabControl.SelectedItem = item;
                return;
            }
        }

        // With no visible tab the selection is cleared rather than left on a hidden one.
        tabControl.SelectedIndex = -1;
    }
}
