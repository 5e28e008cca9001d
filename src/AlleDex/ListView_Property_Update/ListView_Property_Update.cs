/*
 * Row model for a list view, holding a row's tag, check and enabled state, name, version, status
 * text, text brush and progress bar state. Every setter stores the value and then raises
 * PropertyChanged with the property's name, so bound controls refresh. The event fires even when
 * the new value equals the old one. The constructor sets every property through these setters, so
 * each row starts enabled, with a hidden progress bar at a value of zero.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace AlleDex.ListView_Property_Update
{
    class ListView_Property_Update : System.ComponentModel.INotifyPropertyChanged
    {
        private int listView_Tag;
        private bool listView_IsChecked;
        private bool listView_IsEnabled;
        private string listView_Name;
        private string listView_Version;
        private string listView_Status;
        private Brush listView_Foreground;

        private Visibility listView_ProgressBar_Visibility;
        private double listView_ProgressBar_Value;

        public int ListView_Tag 
        {
            get { return listView_Tag; }
            set
            {
                listView_Tag = value;
                // The string must match the property name exactly, or bindings to ListView_Tag
                // won't refresh. Renaming the property needs the same change here, and the same
                // holds for every setter below.
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_Tag"));
            }
        }

        public bool ListView_IsChecked
        {
            get { return listView_IsChecked; }
            set
            {
                listView_IsChecked = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_IsChecked"));
            }
        }

        public bool ListView_IsEnabled
        {
            get { return listView_IsEnabled; }
            set
            {
                listView_IsEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_IsEnabled"));
            }
        }

        public string ListView_Name
        {
            get { return listView_Name; }
            set
            {
                listView_Name = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_Name"));
            }
        }

        public string ListView_Version
        {
            get { return listView_Version; }
            set
            {
                listView_Version = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_Version"));
            }
        }

        public string ListView_Status
        {
            get { return listView_Status; }
            set
            {
                listView_Status = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_Status"));
            }
        }

        public Brush ListView_Foreground
        {
            get { return listView_Foreground; }
            set
            {
                listView_Foreground = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_Foreground"));
            }
        }
        
        public Visibility ListView_ProgressBar_Visibility
        {
            get { return listView_ProgressBar_Visibility; }
            set
            {
                listView_ProgressBar_Visibility = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_ProgressBar_Visibility"));
            }
        }

        public double ListView_ProgressBar_Value
        {
            get { return listView_ProgressBar_Value; }
            set
            {
                listView_ProgressBar_Value = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ListView_ProgressBar_Value"));
            }
        }
        
        /// <summary>
        /// Only six values come from the caller, and ListView_IsEnabled always starts true. The
        /// events raised here reach no handler, since nothing can subscribe before the constructor
        /// returns.
        /// </summary>
        public ListView_Property_Update(int listView_Tag, bool listView_IsChecked, string listView_Name, string listView_Version, string listView_Status, Brush listView_Foreground)
        {
            ListView_Tag = listView_Tag;
            ListView_IsChecked = listView_IsChecked;
            ListView_IsEnabled = true;
            ListView_Name = listView_Name;
            ListView_Version = listView_Version;
            ListView_Status = listView_Status;
            ListView_Foreground = listView_Foreground;

            // Hidden, unlike Collapsed, keeps the bar's space in the layout, so a row's height
            // stays the same whether or not the bar shows.
            ListView_ProgressBar_Visibility = Visibility.Hidden;
            ListView_ProgressBar_Value = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so outside code can raise a notification without setting a value.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no handler attached, the notification is simply dropped.
            if (PropertyChanged != null) 
                PropertyChanged(this, e);
        }
    }
}
