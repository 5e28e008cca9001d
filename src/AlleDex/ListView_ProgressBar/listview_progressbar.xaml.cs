/*
 * User control whose constructor only loads its XAML layout; it holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlleDex.ListView_ProgressBar
{
    /// <summary>
    /// listview_progressbar.xaml 的互動邏輯
    /// </summary>
    public partial class ListView_ProgressBar : UserControl
    {
        public ListView_ProgressBar()
        {
            InitializeComponent();
        }
    }
}
