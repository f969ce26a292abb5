/*
 * Common base for view models: raises PropertyChanged for a named property and offers a Dispose
 * that does nothing.
 */
using System;
using System.ComponentModel;

namespace DorveTra.ViewModel
{
    [Serializable]
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps the null check and the call on the same handler
            // list, even if subscribers change in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDisposable Members

        public void Dispose() { }
        #endregion
    }
}
