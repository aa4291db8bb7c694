/*
 * Base for bindable model objects: property setters go through SetField or one of its variants.
 * Each stores a new value only when it differs under the default equality comparer, then raises
 * PropertyChanged with the calling property's name. The two variants also move a given handler
 * from the old value to the new one, so an owner hears about changes inside a list or child object
 * it holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VideoDeviceSettingsManager
{
    public class BaseItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Null or blank names raise nothing.
            if (!String.IsNullOrWhiteSpace(propertyName))
                 PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); 
        }

        protected void SetField<T>(ref T property, T value, [CallerMemberName]string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(property, value))
            {
                property = value;
                OnPropertyChanged(propertyName);
            }
        }

        protected void SetBindingList<T>(ref T property, T value, ListChangedEventHandler listChanged, [CallerMemberName]string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(property, value))
            {
                // The handler is detached from the old list before the swap and attached to the
                // new one. A null old or new value fails the pattern test and is skipped.
                if (property is IBindingList oldList)
                    oldList.ListChanged -= listChanged;
                property = value;
                if (property is IBindingList newList)
                    newList.ListChanged += listChanged;
                OnPropertyChanged(propertyName);
            }
        }

        protected void SetNotifyObject<T>(ref T property, T value, PropertyChangedEventHandler propertyChanged, [CallerMemberName]string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(property, value))
            {
                if (property is INotifyPropertyChanged oldObject)
                    oldObject.PropertyChanged -= propertyChanged;
                property = value;
                if (property is INotifyPropertyChanged newObject)
                    newObject.PropertyChanged += propertyChanged;
                OnPropertyChanged(propertyName);
            }
        }
    }
}
