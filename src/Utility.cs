/*
 * Bridges DirectShow capture devices and saved profiles. ScanDevices lists video input devices
 * with every video-processing and camera-control property that reports a range. CreateProfile
 * snapshots those properties' current values into a Profile, and ApplyProfile writes a profile's
 * values back. Values are matched to device properties by property enum, not by position.
 */
using DirectShowLib;
using System;
using System.Diagnostics;
using System.Linq;

namespace VideoDeviceSettingsManager
{
    public static class Utility
    {
        public static DeviceList ScanDevices()
        {
            DeviceList deviceList = new DeviceList();
            // Interface identifier passed to BindToObject; the bound object is then cast to each
            // of the two control interfaces.
            Guid iid = new Guid("56a86895-0ad4-11ce-b03a-0020af0ba770");
            foreach (DsDevice dsDevice in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
            {
                object source;
                dsDevice.Mon.BindToObject(null, null, ref iid, out source);
                // A device that yields no bound object is left out of the list.
                if (source == null) continue;
                // The device is added before probing, so one that supports neither interface still
                // appears, with empty property lists.
                var device = new Device(dsDevice.Name, dsDevice.DevicePath);
                deviceList.Devices.Add(device);

                var videoProcAmp = source as IAMVideoProcAmp;
                if (videoProcAmp != null)
                {
                    // Every enum value is tried; any the driver rejects in GetRange, meaning any
                    // nonzero HRESULT, is logged and skipped, so the list holds only properties
                    // with a reported range.
                    foreach (VideoProcAmpProperty item in Enum.GetValues(typeof(VideoProcAmpProperty)))
                    {
                        int hr, min, max, step, def;
                        VideoProcAmpFlags flag;
                        hr = videoProcAmp.GetRange(item, out min, out max, out step, out def, out flag);
                        if (hr != 0)
                        {
                            Debug.Print("{0}: {1}", item, DsError.GetErrorText(hr));
                            continue;
                        }
                        device.VideoProperties.Add(new VideoProperty(videoProcAmp, item, min, max, step, def, flag));
                    }
                }
                var cameraControl = source as IAMCameraControl;
                if (cameraControl != null)
                {
                    // Same probing as above, over the camera-control enum and interface.
                    foreach (CameraControlProperty item in Enum.GetValues(typeof(CameraControlProperty)))
                    {
                        int hr, min, max, step, def;
                        CameraControlFlags flag;
                        hr = cameraControl.GetRange(item, out min, out max, out step, out def, out flag);
                        if (hr != 0)
                        {
                            Debug.Print("{0}: {1}", item, DsError.GetErrorText(hr));
                            continue;
                        }
                        device.CameraProperties.Add(new CameraProperty(cameraControl, item, min, max, step, def, flag));
                    }
                }
            }
            return deviceList;
        }

        public static Profile CreateProfile(Device device)
        {
            // Returns null when the device reports no supported properties, so an empty profile is
            // never made. Unlike Profile.CreateProfile, it fills DeviceName, which Program matches
            // on, and leaves Name to the caller.
            if (device == null || device.AllProperties.Count() == 0) return null;
            Profile profile = new Profile()
            {
                DeviceName = device.DeviceName,
                Path = device.Path,
            };
            foreach (VideoProperty videoProperty in device.VideoProperties)
            {
                profile.VideoValues.Add(new VideoValue()
                {
                    Property = videoProperty.Property,
                    Value = videoProperty.Value,
                    Auto = videoProperty.Auto,
                });
            }
            foreach (CameraProperty cameraProperty in device.CameraProperties)
            {
                profile.CameraValues.Add(new CameraValue()
                {
                    Property = cameraProperty.Property,
                    Value = cameraProperty.Value,
                    Auto = cameraProperty.Auto,
                });
            }
            return profile;
        }

        /// <summary>
        /// Walks the device's properties, not the profile's values, so values for properties this
        /// device lacks are ignored and properties missing from the profile are left unchanged. If
        /// one property appears twice, only its first entry is used.
        /// </summary>
        public static bool ApplyProfile(Device device, Profile profile)
        {
            if (device == null || profile == null) return false;
            bool result = true;
            foreach (VideoProperty prop in device.VideoProperties)
            {
                VideoValue val = (from x in profile.VideoValues where x.Property == prop.Property select x).FirstOrDefault();
                if (val == null) continue;
                // One failed SetValue makes the result false, but the remaining properties are
                // still attempted.
                if (!prop.SetValue(val.Value, val.Auto))
                    result = false;
            }
            foreach (CameraProperty prop in device.CameraProperties)
            {
                CameraValue val = (from x in profile.CameraValues where x.Property == prop.Property select x).FirstOrDefault();
                if (val == null) continue;
                if (!prop.SetValue(val.Value, val.Auto))
                    result = false;
            }
            return result;
        }

    }
}
