using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RALRARIX.Pro.Components.MVVM
{
    /// <summary>
    /// Base of the view models, parameters and actions: notifies bindings of property changes.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property changed its value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets whether the object lives in a designer rather than in the running add-in: the
        /// component model's usage mode, which a designer sets to design time. Not part of the
        /// saved settings.
        /// </summary>
        [JsonIgnore]
        public bool IsDesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/>; called from a property setter, the name may be left out.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
