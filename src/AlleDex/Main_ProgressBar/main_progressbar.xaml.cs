/*
 * Centres the text block over the progress bar on its canvas once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlleDex.Main_ProgressBar
{
    /// <summary>
    /// Main_ProgressBar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Main_ProgressBar : UserControl
    {
        public Main_ProgressBar()
        {
            InitializeComponent();
            this.Loaded += Main_ProgressBar_Loaded;
        }

        /// <summary>
        /// Runs in Loaded because ActualWidth is measured by then: bar width 200 and text width 40
        /// give Left 80.
        /// </summary>
        private void Main_ProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            textBlock.SetValue(Canvas.LeftProperty, (progressBar.Width / 2.0) - (textBlock.ActualWidth / 2.0));
            textBlock.SetValue(Canvas.TopProperty, (progressBar.Height / 2.0) - (textBlock.ActualHeight / 2.0));
        }
    }
}
