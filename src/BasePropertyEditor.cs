/*
 * Binds one BaseProperty to a row of WinForms controls: a name label, a trackbar and numeric box
 * kept in step, an auto checkbox and a reset button. SetProperty sizes the controls from the
 * property and then reads the device through DisplayValues. User edits write to the property and
 * read it straight back, except when switching to auto or resetting a dual-mode property, where a
 * one-shot 500 ms timer delays the read. The _ignoreChangeEvents flag marks programmatic updates
 * so handlers do not write them back to the device.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VideoDeviceSettingsManager
{
    public class BasePropertyEditor
    {
        public Label Name { get; } = new Label { AutoSize = false, Dock = DockStyle.Fill, Text = "Name", TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        public TrackBar Track { get; } = new TrackBar { AutoSize = false, Dock = DockStyle.Fill };
        public CheckBox Auto { get; } = new CheckBox { AutoSize = false, Dock = DockStyle.Fill, Text = "Auto", TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        public NumericUpDown Value { get; } = new NumericUpDown { AutoSize = false, Dock = DockStyle.Fill, Value = 0 };
        public Button Reset { get; } = new Button { AutoSize = false, Dock = DockStyle.Fill, Text = "Reset", TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        BaseProperty _BaseProperty;
        bool _ignoreChangeEvents;
        Timer GetTimer = new Timer { Interval = 500, Enabled = false };

        public BasePropertyEditor()
        {
            ResetDisplay();

            EnableControls(false);

            Track.Scroll += Track_Scroll;
            Auto.CheckedChanged += Auto_CheckedChanged;
            Value.ValueChanged += Value_ValueChanged;
            Reset.Click += Reset_Click;
            GetTimer.Tick += GetTimer_Tick;
        }

        public void SetProperty(BaseProperty BaseProperty, string DisplayName)
        {
            _BaseProperty = BaseProperty;

            if (BaseProperty == null)
            {
                ResetDisplay();
                EnableControls(false);
            }
            else
            {
                EnableControls(true);
                // Ranges and step are set before the values. The flag keeps the Auto and Value
                // handlers from sending these defaults to the device, and DisplayValues then
                // replaces them with the device's current readings.
                _ignoreChangeEvents = true;

                Name.Text = DisplayName;

                Track.Minimum = BaseProperty.Minimum;
                Track.Maximum = BaseProperty.Maximum;
                Track.Value = BaseProperty.Default;
                Track.SmallChange = Track.LargeChange = BaseProperty.Step;
                Auto.Checked = false;
                // The checkbox is usable and shown only when both modes exist; for a single-mode
                // property, BaseProperty.Value fixes the mode.
                Auto.Enabled = BaseProperty.SupportsAutoManual;
                Auto.Visible = BaseProperty.SupportsAutoManual;
                Value.Minimum = BaseProperty.Minimum;
                Value.Maximum = BaseProperty.Maximum;
                Value.Value = BaseProperty.Default;
                Value.Increment = BaseProperty.Step;

                _ignoreChangeEvents = false;

                DisplayValues();
            }
        }

        public void EnableControls(bool Enabled)
        {
            Name.Enabled = Enabled;
            Track.Enabled = Enabled;
            Auto.Enabled = Enabled;
            Value.Enabled = Enabled;
            Reset.Enabled = Enabled;
        }

        public void ResetDisplay()
        {
            if (_ignoreChangeEvents)
                return;

            _ignoreChangeEvents = true;
            // A read still pending from auto or reset belongs to the property shown before.
            GetTimer.Enabled = false;

            // Collapsing both ranges to 0..0 first keeps the following assignments of 0 within
            // range.
            Track.Minimum = Track.Maximum = 0;
            Track.Value = 0;
            Track.SmallChange = Track.LargeChange = 1;
            Auto.Checked = false;
            Value.Minimum = Value.Maximum = 0;
            Value.Value = 0;
            Value.Increment = 1;

            _ignoreChangeEvents = false;
        }

        public void DisplayValues()
        {
            if (_ignoreChangeEvents)
                return;

            _ignoreChangeEvents = true;

            // Each property getter queries the device, so this makes three reads. Setting
            // Value.Value raises ValueChanged, which the flag suppresses.
            Track.Value = _BaseProperty.Value;
            Value.Value = _BaseProperty.Value;
            Auto.Checked = _BaseProperty.Auto;
            // In auto mode the manual inputs are locked and Reset is disabled, the same states
            // Auto_CheckedChanged sets.
            Track.Enabled = !Auto.Checked;
            Value.ReadOnly = Auto.Checked;
            Reset.Enabled = !Auto.Checked;

            _ignoreChangeEvents = false;
        }

        private void Reset_Click(object sender, EventArgs e)
        {
            _BaseProperty?.ResetValue();

            // With both modes, ResetValue puts the device back into auto, so the read waits for
            // the timer; otherwise values are shown at once.
            if (_BaseProperty.SupportsAutoManual)
                GetTimer.Enabled = true;
            else DisplayValues();
        }

        private void Value_ValueChanged(object sender, EventArgs e)
        {
            if (!_ignoreChangeEvents)
            {
                _BaseProperty.Value = (int)Value.Value;

                DisplayValues();
            }
        }

        private void Auto_CheckedChanged(object sender, EventArgs e)
        {
            // Enable states are updated even for programmatic changes, since SetProperty and
            // DisplayValues set Checked under the flag.
            Track.Enabled = !Auto.Checked;
            Value.ReadOnly = Auto.Checked;
            Reset.Enabled = !Auto.Checked;

            if (!_ignoreChangeEvents)
            {
                // The property ignores this unless both modes are supported. Switching to auto
                // defers the read to the timer, while switching to manual reads back at once.
                _BaseProperty.Auto = Auto.Checked;

                if (Auto.Checked)
                    GetTimer.Enabled = true;
                else DisplayValues();
            }
        }

        private void Track_Scroll(object sender, EventArgs e)
        {
            if (!_ignoreChangeEvents)
            {
                _BaseProperty.Value = Track.Value;

                DisplayValues();
            }
        }

        private void GetTimer_Tick(object sender, EventArgs e)
        {
            // Disabling first makes each start fire only one tick.
            GetTimer.Enabled = false;
            DisplayValues();
        }
    }
}
