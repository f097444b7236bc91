/*
 * Mutable key/value pair whose toolkit-generated Key and Value properties raise change
 * notifications, so bound views follow edits.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Shared.Client.Wpf.Common
{
    public partial class ObservablePair<T1, T2> : ObservableObject
    {
        [ObservableProperty]
        private T1 key;

        [ObservableProperty]
        private T2 value;

        public ObservablePair(T1 key, T2 value)
        {
            Key = key;
            Value = value;
        }
    }
}
