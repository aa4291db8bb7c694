/*
 * Bindable device collection; any ListChanged from its list, including item changes, is raised as
 * PropertyChanged for Devices.
 */
using System.ComponentModel;

namespace VideoDeviceSettingsManager
{
    public class DeviceList : BaseItem
    {
        BindingList<Device> _Devices;
        public BindingList<Device> Devices { get => _Devices; set => SetBindingList(ref _Devices, value, (s, e) => { OnPropertyChanged(nameof(Devices)); }); }

        public DeviceList()
        {
            Devices = new BindingList<Device>();
        }
    }
}
