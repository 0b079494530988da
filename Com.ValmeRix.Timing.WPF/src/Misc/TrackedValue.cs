namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System.ComponentModel;
    using System.Windows.Data;

    /// <summary>
    /// A value that bindings can follow: Create_Data_Binding gives a one-way binding to Data, and every
    /// change of Data reaches the bound targets.
    /// </summary>
    public class TrackedValue<T> : INotifyPropertyChanged
    {
        T _data;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Data
        {
            get { return _data; }
            set
            {
                _data = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Data)));
            }
        }

        public Binding Create_Data_Binding()
        {
            return new Binding(nameof(Data)) { Source = this, Mode = BindingMode.OneWay };
        }
    }
}
