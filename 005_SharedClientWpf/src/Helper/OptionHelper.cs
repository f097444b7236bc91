using System.Collections.ObjectModel;

namespace Shared.Client.Wpf.Helper;

public static class OptionHelper
{
    /// <summary>
    /// Body is empty: the collection, list and selection are never touched.
    /// </summary>
    public static void UpdateObservableCollection<T>(
        ObservableCollection<T> observableCollection,
        List<T> list,
        T selected)
    {
    }
}
