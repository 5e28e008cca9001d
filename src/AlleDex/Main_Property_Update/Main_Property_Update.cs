/*
 * Holds the progress bar's percentage text, visibility and value for data binding, raising
 * PropertyChanged with the property's name from every setter so bound controls refresh.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlleDex.Main_Property_Update
{
    class Main_Property_Update : INotifyPropertyChanged
    {
        private string main_ProgressBar_Percentage;
        public string Main_ProgressBar_Percentage
        {
            get
            {
                return main_ProgressBar_Percentage;
            }
            set
            {
                // Raises the event even when the new value equals the old one; the other two
                // setters do the same.
                main_ProgressBar_Percentage = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Main_ProgressBar_Percentage"));
            }
        }

        private Visibility main_ProgressBar_Visibility;
        public Visibility Main_ProgressBar_Visibility
        {
            get
            {
                return main_ProgressBar_Visibility;
            }
            set
            {
                main_ProgressBar_Visibility = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Main_ProgressBar_Visibility"));
            }
        }

        private double main_ProgressBar_Value;
        public double Main_ProgressBar_Value
        {
            get
            {
                return main_ProgressBar_Value;
            }
            set
            {
                main_ProgressBar_Value = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Main_ProgressBar_Value"));
            }
        }

        /// <summary>
        /// Starts hidden with empty text and value 0; these assignments raise PropertyChanged,
        /// which does nothing while no handler is attached.
        /// </summary>
        public Main_Property_Update()
        {
            Main_ProgressBar_Percentage = "";
            Main_ProgressBar_Visibility = System.Windows.Visibility.Hidden;
            Main_ProgressBar_Value = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }
}
