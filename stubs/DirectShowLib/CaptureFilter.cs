// Stand-in for the capture devices that DirectShow would find (see README): each keeps its own
// settings in memory, checks what is written to it as a driver does, and prints each accepted write.
using System;
using System.Collections.Generic;

namespace DirectShowLib
{
    class Setting
    {
        public const int Auto = 1, Manual = 2;

        public int Minimum, Maximum, Step, Default, Caps, Value, Mode;
    }

    /// <summary>
    /// A device with picture settings; the settings it lacks answer "not supported".
    /// </summary>
    class CaptureFilter : IAMVideoProcAmp
    {
        public const int E_INVALIDARG = unchecked((int)0x80070057);
        public const int E_PROP_ID_UNSUPPORTED = unchecked((int)0x80070490);

        readonly string name;
        /// <summary>
        /// Keyed by the boxed property, so a picture and a lens setting never share a key.
        /// </summary>
        public Dictionary<object, Setting> Settings { get; } = new Dictionary<object, Setting>();

        public CaptureFilter(string name) { this.name = name; }

        /// <summary>
        /// A setting at its default, in auto where it has auto, as a camera starts when plugged in.
        /// </summary>
        public static Setting Range(int min, int max, int step, int def, bool auto)
        {
            return new Setting
            {
                Minimum = min, Maximum = max, Step = step, Default = def, Value = def,
                Caps = auto ? Setting.Auto | Setting.Manual : Setting.Manual,
                Mode = auto ? Setting.Auto : Setting.Manual,
            };
        }

        protected int GetRange(object property, out int min, out int max, out int step, out int def, out int caps)
        {
            min = max = step = def = caps = 0;
            if (!Settings.TryGetValue(property, out Setting setting)) return E_PROP_ID_UNSUPPORTED;
            min = setting.Minimum; max = setting.Maximum; step = setting.Step; def = setting.Default; caps = setting.Caps;
            return 0;
        }

        protected int Get(object property, out int value, out int mode)
        {
            value = mode = 0;
            if (!Settings.TryGetValue(property, out Setting setting)) return E_PROP_ID_UNSUPPORTED;
            value = setting.Value;
            mode = setting.Mode;
            return 0;
        }

        protected int Set(object property, int value, int mode)
        {
            if (!Settings.TryGetValue(property, out Setting setting)) return E_PROP_ID_UNSUPPORTED;
            // One mode at a time, one the setting has, and a value inside its range.
            if ((mode != Setting.Auto && mode != Setting.Manual) || (mode & setting.Caps) == 0
                || value < setting.Minimum || value > setting.Maximum)
                return E_INVALIDARG;
            setting.Value = value;
            setting.Mode = mode;
            Console.WriteLine("{0}: {1} = {2} ({3})", name, property, value, mode == Setting.Auto ? "Auto" : "Manual");
            return 0;
        }

        public int GetRange(VideoProcAmpProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out VideoProcAmpFlags pCapsFlags)
        {
            int hr = GetRange(Property, out pMin, out pMax, out pSteppingDelta, out pDefault, out int caps);
            pCapsFlags = (VideoProcAmpFlags)caps;
            return hr;
        }

        public int Get(VideoProcAmpProperty Property, out int lValue, out VideoProcAmpFlags Flags)
        {
            int hr = Get(Property, out lValue, out int mode);
            Flags = (VideoProcAmpFlags)mode;
            return hr;
        }

        public int Set(VideoProcAmpProperty Property, int lValue, VideoProcAmpFlags Flags)
        {
            return Set(Property, lValue, (int)Flags);
        }
    }

    /// <summary>
    /// A device with lens settings beside its picture settings, like a webcam.
    /// </summary>
    class CameraFilter : CaptureFilter, IAMCameraControl
    {
        public CameraFilter(string name) : base(name) { }

        public int GetRange(CameraControlProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out CameraControlFlags pCapsFlags)
        {
            int hr = GetRange(Property, out pMin, out pMax, out pSteppingDelta, out pDefault, out int caps);
            pCapsFlags = (CameraControlFlags)caps;
            return hr;
        }

        public int Get(CameraControlProperty Property, out int lValue, out CameraControlFlags Flags)
        {
            int hr = Get(Property, out lValue, out int mode);
            Flags = (CameraControlFlags)mode;
            return hr;
        }

        public int Set(CameraControlProperty Property, int lValue, CameraControlFlags Flags)
        {
            return Set(Property, lValue, (int)Flags);
        }
    }
}
