/*
 * Page that loads its XAML, then merges a caller-given resource dictionary so the page's resource
 * lookups find those keys.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlleDex.Loading_Page
{
    /// <summary>
    /// Interaction logic for loading_page.xaml
    /// </summary>
    public partial class Loading_Page : Page
    {
        public Loading_Page(ResourceDictionary dict)
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(dict);
        }
    }
}
