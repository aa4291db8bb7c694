/*
 * Implements BaseProperty on a DirectShow IAMCameraControl interface, passing the stored property
 * id to each Get and Set call. The Flags given at construction decide which modes SupportsAuto and
 * SupportsManual report.
 */
using DirectShowLib;
using System;

namespace VideoDeviceSettingsManager
{
    public class CameraProperty : BaseProperty
    {
        IAMCameraControl Device { get; }
        public CameraControlProperty Property { get; }
        CameraControlFlags Flags { get; }

        public CameraProperty(IAMCameraControl Device, CameraControlProperty Property, int Minimum, int Maximum, int Step, int Default, CameraControlFlags Flags) : base(Minimum, Maximum, Step, Default)
        {
            this.Device = Device;
            this.Property = Property;
            this.Flags = Flags;
        }

        public override string Name { get => Property.ToString(); }
        protected override bool SupportsAuto { get => Flags.HasFlag(CameraControlFlags.Auto); }
        protected override bool SupportsManual { get => Flags.HasFlag(CameraControlFlags.Manual); }

        public override bool GetValue(out int Value, out bool Auto)
        {
            // This local Flags shadows the capability Flags property and receives the mode the
            // device reports now. Any result other than zero (S_OK) counts as failure.
            int Result = Device.Get(Property, out Value, out CameraControlFlags Flags);

            if (Result != 0)
            {
                System.Diagnostics.Debug.Print("Get Failed: {0}: {1}: ", Result, DsError.GetErrorText(Result));
                // On failure the default value and manual mode are reported, so callers such as
                // the editor show the default instead of unset data.
                Value = Default;
                Auto = false;
                return false;
            }
            else
            {
                Auto = Flags.HasFlag(CameraControlFlags.Auto);
                return true;
            }
        }

        public override bool SetValue(int Value, bool Auto)
        {
            // The value is sent in both modes; the flag alone selects auto or manual.
            int Result = Device.Set(Property, Value, Auto ? CameraControlFlags.Auto : CameraControlFlags.Manual);

            if (Result != 0)
            {
                System.Diagnostics.Debug.Print("Set Failed: {0}: {1}: ", Result, DsError.GetErrorText(Result));
                return false;
            }
            else return true;
        }
    }
}
