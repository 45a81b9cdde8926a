/*
 * Base for view models: keeps the page given at construction, an IsBusy flag, and a SetProperty
 * helper that raises PropertyChanged for bindings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MelbeRen.ViewModels
{
    /// <summary>
    /// Base of the view models: the page they serve, a busy flag and property change notification.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public const string IsBusyPropertyName = "IsBusy";

        bool isBusy;

        public BaseViewModel()
        {
        }

        public BaseViewModel(Page page)
        {
            Page = page;
        }

        public Page Page { get; private set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value, IsBusyPropertyName); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            // Equal values return before the event, so setting IsBusy to true twice notifies only
            // once; the name defaults to the calling property's through CallerMemberName.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return;
            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
