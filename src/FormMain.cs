using DirectShowLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VideoDeviceSettingsManager
{
    /// <summary>
    /// The main window: the scanned devices, one editor row per picture and lens setting, and the
    /// saved profiles, which are written to profile.xml whenever the list changes.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Relative, like the command line's, so both starts share the file in the working folder.
        /// </summary>
        const string ProfileFile = "profile.xml";

        public ComboBox Devices { get; } = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DeviceName" };
        public TableLayoutPanel Properties { get; } = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 5, AutoScroll = true };
        public DataGridView Profiles { get; } = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
        public TextBox ProfileName { get; } = new TextBox { Dock = DockStyle.Top };
        public Button Save { get; } = new Button { Dock = DockStyle.Top, Text = "Save" };
        public Button Apply { get; } = new Button { Dock = DockStyle.Top, Text = "Apply" };

        /// <summary>
        /// Each row's editor with the lookup that finds its setting on a device (null where the
        /// device lacks it).
        /// </summary>
        public List<(BasePropertyEditor Editor, string Name, Func<Device, BaseProperty> Find)> Rows { get; } = new List<(BasePropertyEditor, string, Func<Device, BaseProperty>)>();

        DeviceList deviceList = Utility.ScanDevices();
        ProfileList profileList = LoadSaveXML.Load<ProfileList>(ProfileFile) ?? new ProfileList();

        public FormMain()
        {
            Text = "Video Device Settings Manager";
            Width = 900;
            Height = 820;

            foreach (VideoProcAmpProperty p in Enum.GetValues(typeof(VideoProcAmpProperty)))
                Rows.Add((new BasePropertyEditor(), p.ToString(), d => d.GetVideoProperty(p)));
            foreach (CameraControlProperty p in Enum.GetValues(typeof(CameraControlProperty)))
                Rows.Add((new BasePropertyEditor(), p.ToString(), d => d.GetCameraProperty(p)));

            Properties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170));
            Properties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Properties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70));
            Properties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80));
            Properties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70));
            foreach (var row in Rows)
            {
                // A row stays named even while the shown device lacks its setting.
                row.Editor.Name.Text = row.Name;
                Properties.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
                Properties.Controls.AddRange(new Control[] { row.Editor.Name, row.Editor.Track, row.Editor.Auto, row.Editor.Value, row.Editor.Reset });
            }

            Profiles.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "Profile", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Profiles.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "DeviceName", HeaderText = "Device", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Profiles.DataSource = profileList.Profiles;
            // A new, renamed or deleted profile changes the list, and each change is saved.
            profileList.PropertyChanged += (s, e) => LoadSaveXML.Save(profileList, ProfileFile);

            var buttons = new Panel { Dock = DockStyle.Right, Width = 200 };
            buttons.Controls.AddRange(new Control[] { Apply, Save, ProfileName });
            var profilePanel = new Panel { Dock = DockStyle.Bottom, Height = 180 };
            profilePanel.Controls.AddRange(new Control[] { Profiles, buttons });
            // Docking is laid out from the last control added, so the fill comes first.
            Controls.AddRange(new Control[] { Properties, profilePanel, Devices });

            Devices.SelectedIndexChanged += (s, e) => ShowDevice();
            Save.Click += Save_Click;
            Apply.Click += Apply_Click;
            Devices.DataSource = deviceList.Devices;
        }

        void ShowDevice()
        {
            var device = Devices.SelectedItem as Device;
            foreach (var row in Rows)
                row.Editor.SetProperty(device == null ? null : row.Find(device), row.Name);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Gives null for a device with no settings, and then nothing is saved.
            Profile profile = Utility.CreateProfile(Devices.SelectedItem as Device);
            if (profile == null) return;
            profile.Name = ProfileName.Text;
            profileList.Profiles.Add(profile);
        }

        private void Apply_Click(object sender, EventArgs e)
        {
            if (!(Profiles.CurrentRow?.DataBoundItem is Profile profile)) return;
            Device device = deviceList.Devices.FirstOrDefault(x => x.DeviceName == profile.DeviceName);
            if (device == null) return;
            Utility.ApplyProfile(device, profile);
            // The rows show the profile's device with what it now holds; a change of selection
            // shows it by itself.
            if (Devices.SelectedItem == device) ShowDevice();
            else Devices.SelectedItem = device;
        }
    }
}
