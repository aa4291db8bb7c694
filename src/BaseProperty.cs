/*
 * Abstract device setting with a fixed range, step and default. Every read of Value or Auto
 * queries the device through GetValue, and every write goes through SetValue, so nothing is cached
 * here.
 */
namespace VideoDeviceSettingsManager
{
    public abstract class BaseProperty
    {
        public BaseProperty(int Minimum, int Maximum, int Step, int Default)
        {
            this.Minimum = Minimum;
            this.Maximum = Maximum;
            this.Step = Step;
            this.Default = Default;
        }

        public int Minimum { get; }
        public int Maximum { get; }
        public int Step { get; }
        public int Default { get; }
        /// <summary>
        /// When both modes exist, the current Auto state is read back and kept. Otherwise the mode
        /// sent is auto only if auto is supported, so single-mode properties keep their one mode.
        /// </summary>
        public int Value { get { GetValue(out int Value, out bool Auto); return Value; } set { if (SupportsAutoManual) SetValue(value, Auto); else SetValue(value, SupportsAuto); } }
        public bool Auto { get { GetValue(out int Value, out bool Auto); return Auto; } set { if (SupportsAutoManual) SetValue(Value, value); } }

        public abstract string Name { get; }

        protected abstract bool SupportsAuto { get; }
        protected abstract bool SupportsManual { get; }
        public bool SupportsAutoManual { get => SupportsAuto && SupportsManual; }

        public abstract bool GetValue(out int Value, out bool Auto);
        public abstract bool SetValue(int Value, bool Auto);

        public void ResetValue()
        {
            SetValue(Default, SupportsAuto);
        }
    }
}
