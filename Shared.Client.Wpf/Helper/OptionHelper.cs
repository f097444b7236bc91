using System.Collections.ObjectModel;

namespace Shared.Client.Wpf.Helper;

public static class OptionHelper
{
    /// <summary>
    /// Changes the collection in place to the list's items, keeping the selected item even when the list no longer has it.
    /// </summary>
    public static void UpdateObservableCollection<T>(
        ObservableCollection<T> observableCollection,
        List<T> list,
        T selected)
    {
        foreach (var item in observableCollection.Where(i => !list.Contains(i) && !Equals(i, selected)).ToList())
        {
            observableCollection.Remove(item);
        }

        foreach (var item in list.Where(i => !observableCollection.Contains(i)))
        {
            observableCollection.Add(item);
        }
    }
}
