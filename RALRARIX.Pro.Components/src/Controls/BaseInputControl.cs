using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RALRARIX.Pro.Components.Controls
{
    /// <summary>
    /// Base of the input controls (file, folder, geodatabase): a lookless control that tells whether
    /// its value is entered and whether it is valid. <see cref="IsValid"/> is set by the derived
    /// control when the value changes and binds two-way, so a view model can follow it.
    /// </summary>
    public abstract class BaseInputControl : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.Register("IsValid",
            typeof(bool),
            typeof(BaseInputControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        protected abstract bool CheckIfEntered();

        protected abstract bool CheckIfIsValid();

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
