// Stand-in for Outlook's windows (Microsoft.Office.Interop.Outlook Explorer and Inspector), plain
// Windows Forms that show the add-in's ribbon buttons and form regions; it is not Outlook. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// A window with its own instance of each add-in ribbon whose RibbonType names the window; the
    /// visible buttons of the ribbon's tabs that are among the window's tabs are shown at its top.
    /// </summary>
    public abstract class OutlookWindow : Form
    {
        internal readonly List<RibbonBase> ribbons = new List<RibbonBase>();
        internal readonly List<FormRegionBase> regions = new List<FormRegionBase>();

        internal OutlookWindow(Application application, string ribbonId, params string[] tabs)
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            foreach (Type type in application.addIn.AddInTypes<RibbonBase>())
            {
                var ribbon = (RibbonBase)Activator.CreateInstance(type);
                if (!ribbon.RibbonType.Split(',').Select(name => name.Trim()).Contains(ribbonId))
                    continue;
                ribbons.Add(ribbon);
                ribbon.Context = this;
                foreach (RibbonGroup group in ribbon.Tabs.Where(tab => tabs.Contains(tab.ControlId.OfficeId)).SelectMany(tab => tab.Groups))
                {
                    var box = new GroupBox { Text = group.Label, Height = 90 };
                    var row = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
                    foreach (RibbonButton item in group.Items.OfType<RibbonButton>().Where(item => item.Visible))
                    {
                        var button = new Button { Text = item.Label, AutoSize = true, Image = item.ShowImage ? item.Image : null, TextImageRelation = TextImageRelation.ImageAboveText };
                        button.Click += (sender, e) =>
                        {
                            application.Activate(this);
                            item.PerformClick();
                        };
                        row.Controls.Add(button);
                    }
                    box.Width = row.PreferredSize.Width + 12;
                    box.Controls.Add(row);
                    bar.Controls.Add(box);
                }
                ribbon.OnLoad();
            }
            Controls.Add(bar);
            Activated += (sender, e) => application.Activate(this);
        }
    }

    /// <summary>
    /// The main window. Closing it ends the host.
    /// </summary>
    public class Explorer : OutlookWindow
    {
        internal Explorer(Application application)
            : base(application, "Microsoft.Outlook.Explorer", "TabMail")
        {
            Text = "Outlook";
            Width = 800;
            Height = 500;
        }
    }

    /// <summary>
    /// An appointment's window: its fields, editable, a Send button, the ribbon buttons and the
    /// appointment form regions docked at the bottom.
    /// </summary>
    public class Inspector : OutlookWindow
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm";
        private readonly AppointmentItem item;
        private readonly TextBox subject = new TextBox(), start = new TextBox(), end = new TextBox(), location = new TextBox();
        private readonly TextBox body = new TextBox { Multiline = true, Height = 140, ScrollBars = ScrollBars.Vertical };

        internal Inspector(Application application, AppointmentItem item)
            : base(application, "Microsoft.Outlook.Appointment", "TabAppointment")
        {
            this.item = item;
            Text = "约会";
            Width = 720;
            Height = 860;
            subject.Text = item.Subject;
            start.Text = item.Start.ToString(TimeFormat);
            end.Text = item.End.ToString(TimeFormat);
            location.Text = item.Location;
            body.Text = item.Body;
            var send = new Button { Text = "发送", AutoSize = true };
            send.Click += (sender, e) =>
            {
                ReadFields();
                item.Send();
            };
            var fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            fields.Controls.Add(send, 1, 0);
            string[] labels = { "主题", "开始时间", "结束时间", "地点", "正文" };
            Control[] boxes = { subject, start, end, location, body };
            for (int i = 0; i < boxes.Length; i++)
            {
                fields.Controls.Add(new Label { Text = labels[i], AutoSize = true }, 0, i + 1);
                boxes[i].Anchor = AnchorStyles.Left | AnchorStyles.Right;
                fields.Controls.Add(boxes[i], 1, i + 1);
            }
            foreach (IFormRegionFactory factory in application.addIn.formRegionFactories)
            {
                var messageClass = (FormRegionMessageClassAttribute)Attribute.GetCustomAttribute(factory.GetType(), typeof(FormRegionMessageClassAttribute));
                if (messageClass?.MessageClass != FormRegionMessageClassAttribute.Appointment
                    || !factory.IsDisplayedForItem(item, OlFormRegionMode.olFormRegionCompose, OlFormRegionSize.olFormRegionTypeAdjoining))
                    continue;
                var region = (FormRegionBase)factory.CreateFormRegion(new FormRegion());
                region.Dock = DockStyle.Bottom;
                regions.Add(region);
                Controls.Add(region);
            }
            Controls.Add(fields);
            fields.BringToFront();
            Load += (sender, e) => regions.ForEach(region => region.OnShowing());
            FormClosed += (sender, e) =>
            {
                regions.ForEach(region => region.OnClosed());
                application.inspectors.Remove(this);
                if (application.activeWindow == this)
                    application.activeWindow = application.explorer;
                item.Print("closed");
            };
        }

        public object CurrentItem
        {
            get { return item; }
        }

        /// <summary>
        /// Asks whether to save: yes saves and closes, no discards and closes, cancel keeps it open.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            // SaveMode is ignored and the prompt always appears. Outlook instead saves without
            // asking for olSave, discards for olDiscard, and asks only for olPromptForSave.
            DialogResult answer = MessageBox.Show(this, "是否保存对此项目所做的更改?", "Outlook", MessageBoxButtons.YesNoCancel);
            if (answer == DialogResult.Cancel)
                return;
            if (answer == DialogResult.Yes)
            {
                ReadFields();
                item.Save();
            }
            Close();
        }

        private void ReadFields()
        {
            item.Subject = subject.Text;
            item.Start = DateTime.ParseExact(start.Text, TimeFormat, CultureInfo.InvariantCulture);
            item.End = DateTime.ParseExact(end.Text, TimeFormat, CultureInfo.InvariantCulture);
            item.Location = location.Text;
            item.Body = body.Text;
        }
    }
}
