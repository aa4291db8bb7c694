// Stand-in for the DirectShowLib wrapper (see README): only the members that the program calls,
// with DirectShow's own enum members and values.
using System;

namespace DirectShowLib
{
    /// <summary>
    /// Every type here copies a DirectShowLib name, and these are the places where its behaviour
    /// departs from the library.
    /// </summary>
    public enum VideoProcAmpProperty { Brightness = 0, Contrast, Hue, Saturation, Sharpness, Gamma, ColorEnable, WhiteBalance, BacklightCompensation, Gain }

    [Flags]
    public enum VideoProcAmpFlags { None = 0, Auto = 0x0001, Manual = 0x0002 }

    public enum CameraControlProperty { Pan = 0, Tilt, Roll, Zoom, Exposure, Iris, Focus }

    [Flags]
    public enum CameraControlFlags { None = 0, Auto = 0x0001, Manual = 0x0002 }

    public interface IAMVideoProcAmp
    {
        int GetRange(VideoProcAmpProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out VideoProcAmpFlags pCapsFlags);
        int Set(VideoProcAmpProperty Property, int lValue, VideoProcAmpFlags Flags);
        int Get(VideoProcAmpProperty Property, out int lValue, out VideoProcAmpFlags Flags);
    }

    public interface IAMCameraControl
    {
        int GetRange(CameraControlProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out CameraControlFlags pCapsFlags);
        int Set(CameraControlProperty Property, int lValue, CameraControlFlags Flags);
        int Get(CameraControlProperty Property, out int lValue, out CameraControlFlags Flags);
    }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class DsError
    {
        /// <summary>
        /// Fixed text for two codes and hex for any other, whereas DirectShowLib asks DirectShow
        /// for the message of any code.
        /// </summary>
        public static string GetErrorText(int hr)
        {
            switch (hr)
            {
                case CaptureFilter.E_INVALIDARG: return "An invalid parameter was passed.";
                case CaptureFilter.E_PROP_ID_UNSUPPORTED: return "The specified property ID is not supported.";
                default: return String.Format("Error 0x{0:X8}.", hr);
            }
        }
    }

    /// <summary>
    /// Hands out the device's filter object, as the system's device moniker does.
    /// </summary>
    public class DeviceMoniker
    {
        readonly object filter;

        internal DeviceMoniker(object filter) { this.filter = filter; }

        /// <summary>
        /// All three arguments are ignored and the same filter object comes back every time,
        /// whereas a system moniker binds the interface named by riidResult.
        /// </summary>
        public void BindToObject(object pbc, object pmkToLeft, ref Guid riidResult, out object ppvResult)
        {
            ppvResult = filter;
        }
    }

    public class DsDevice
    {
        // The stand-in devices live for the whole process, so every scan finds the same ones with
        // the values last written to them.
        static readonly DsDevice[] VideoInputDevices =
        {
            // A webcam: picture and lens settings, some with both auto and manual, some manual only.
            new DsDevice("Stand-in Camera", @"\\?\stand-in#camera#1", new CameraFilter("Stand-in Camera")
            {
                Settings =
                {
                    [VideoProcAmpProperty.Brightness] = CaptureFilter.Range(-64, 64, 1, 0, false),
                    [VideoProcAmpProperty.Contrast] = CaptureFilter.Range(0, 100, 1, 50, false),
                    [VideoProcAmpProperty.Saturation] = CaptureFilter.Range(0, 100, 1, 64, false),
                    [VideoProcAmpProperty.WhiteBalance] = CaptureFilter.Range(2800, 6500, 10, 4600, true),
                    [VideoProcAmpProperty.BacklightCompensation] = CaptureFilter.Range(0, 2, 1, 1, false),
                    [VideoProcAmpProperty.Gain] = CaptureFilter.Range(0, 100, 1, 0, true),
                    [CameraControlProperty.Zoom] = CaptureFilter.Range(100, 400, 10, 100, false),
                    [CameraControlProperty.Exposure] = CaptureFilter.Range(-11, -2, 1, -6, true),
                    [CameraControlProperty.Focus] = CaptureFilter.Range(0, 250, 5, 0, true),
                }
            }),
            // A capture card: a few picture settings, manual only, and no lens.
            new DsDevice("Stand-in Capture Card", @"\\?\stand-in#capture-card#1", new CaptureFilter("Stand-in Capture Card")
            {
                Settings =
                {
                    [VideoProcAmpProperty.Brightness] = CaptureFilter.Range(0, 255, 1, 128, false),
                    [VideoProcAmpProperty.Contrast] = CaptureFilter.Range(0, 255, 1, 128, false),
                    [VideoProcAmpProperty.Hue] = CaptureFilter.Range(-180, 180, 1, 0, false),
                    [VideoProcAmpProperty.Saturation] = CaptureFilter.Range(0, 255, 1, 128, false),
                }
            }),
        };

        DsDevice(string Name, string DevicePath, object filter)
        {
            this.Name = Name;
            this.DevicePath = DevicePath;
            Mon = new DeviceMoniker(filter);
        }

        public string Name { get; }
        public string DevicePath { get; }
        public DeviceMoniker Mon { get; }

        /// <summary>
        /// A fixed array for the video input category and an empty one for any other, instead of
        /// the devices found on the system.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid FilterCategory)
        {
            return FilterCategory == DirectShowLib.FilterCategory.VideoInputDevice ? VideoInputDevices : new DsDevice[0];
        }
    }
}
