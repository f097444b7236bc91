/*
 * Window base class that merges the shared theme resource dictionary into its own resources,
 * checking by source URI so repeated checks never add a second copy.
 */
using System;
using System.Linq;
using System.Windows;

namespace Shared.Client.Wpf.Common
{
    public class BackofficeWindow : Window
    {
        private static readonly Uri ThemeUri = new Uri("pack://application:,,,/Shared.Wpf;component/Themes/BackofficeTheme.xaml");

        public BackofficeWindow()
        {

            AddThemeResourceDictionaryIfMissing();

            // Checks again after initialization, since XAML in a derived window may replace
            // Resources after the constructor's first check.
            Initialized += (_, __) => AddThemeResourceDictionaryIfMissing();
        }

        private void AddThemeResourceDictionaryIfMissing()
        {
            var exists = Resources.MergedDictionaries.Any(rd =>
                rd.Source != null && rd.Source.Equals(ThemeUri));

            if (!exists)
            {
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = ThemeUri });
            }
        }
    }
}
