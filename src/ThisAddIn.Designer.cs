namespace SolmeBex
{
    using System;

    /// <summary>
    ///    Represents a FormRegion for Outlook item.
    /// </summary>
    [global::System.ComponentModel.ToolboxItemAttribute(false)]
    internal partial class FRMeetingCfg : Microsoft.Office.Tools.Outlook.FormRegionBase
    {
        private void FRMeetingCfg_FormRegionShowing(object sender, System.EventArgs e)
        {
        }

        private void FRMeetingCfg_FormRegionClosed(object sender, System.EventArgs e)
        {
        }

        public FRMeetingCfg(Microsoft.Office.Interop.Outlook.FormRegion formRegion)
            : base(global::SolmeBex.Globals.Factory, formRegion)
        {
            this.InitializeComponent();
        }

        /// <summary>
        ///    Form region factory.
        /// </summary>
        [Microsoft.Office.Tools.Outlook.FormRegionMessageClassAttribute(Microsoft.Office.Tools.Outlook.FormRegionMessageClassAttribute.Appointment)]
        [Microsoft.Office.Tools.Outlook.FormRegionNameAttribute("SolmeBex.FRMeetingCfg")]
        public partial class FRMeetingCfgFactory : Microsoft.Office.Tools.Outlook.IFormRegionFactory
        {
            private Microsoft.Office.Tools.Outlook.FormRegionManifest _Manifest;

            /// <summary>
            ///    Occurs before the form region is initialized.
            /// </summary>
            /// <remarks>
            ///    To prevent the form region from appearing, set the e.Cancel property 
            ///    to true in an event handler for the FormRegionInitializing event. 
            /// </remarks>
            public event Microsoft.Office.Tools.Outlook.FormRegionInitializingEventHandler FormRegionInitializing;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FRMeetingCfgFactory()
            {
                this._Manifest = global::SolmeBex.Globals.Factory.CreateFormRegionManifest();
                FRMeetingCfg.InitializeManifest(this._Manifest, global::SolmeBex.Globals.Factory);
                this.FormRegionInitializing += new Microsoft.Office.Tools.Outlook.FormRegionInitializingEventHandler(this.FRMeetingCfgFactory_FormRegionInitializing);
            }

            /// <summary>
            ///    Occurs before the form region is initialized.
            /// </summary>
            /// <param name="sender">
            ///    The source of the event.
            /// </param>
            /// <param name="e">
            ///    A FormRegionInitializingEventArgs that contains the event data.
            /// </param>
            /// <remarks>
            ///    To prevent the form region from appearing, set the e.Cancel property 
            ///    to true in an event handler for the FormRegionInitializing event. 
            /// </remarks>
            private void FRMeetingCfgFactory_FormRegionInitializing(object sender, Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs e)
            {
            }

            #region Factory Members

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Microsoft.Office.Tools.Outlook.FormRegionManifest Manifest
            {
                get
                {
                    return this._Manifest;
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            Microsoft.Office.Tools.Outlook.IFormRegion Microsoft.Office.Tools.Outlook.IFormRegionFactory.CreateFormRegion(Microsoft.Office.Interop.Outlook.FormRegion formRegion)
            {
                FRMeetingCfg form = new FRMeetingCfg(formRegion);
                form.Factory = this;
                return form;
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            byte[] Microsoft.Office.Tools.Outlook.IFormRegionFactory.GetFormRegionStorage(object outlookItem, Microsoft.Office.Interop.Outlook.OlFormRegionMode formRegionMode, Microsoft.Office.Interop.Outlook.OlFormRegionSize formRegionSize)
            {
                throw new System.NotSupportedException();
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            bool Microsoft.Office.Tools.Outlook.IFormRegionFactory.IsDisplayedForItem(object outlookItem, Microsoft.Office.Interop.Outlook.OlFormRegionMode formRegionMode, Microsoft.Office.Interop.Outlook.OlFormRegionSize formRegionSize)
            {
                if (this.FormRegionInitializing != null)
                {
                    Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs cancelArgs = global::SolmeBex.Globals.Factory.CreateFormRegionInitializingEventArgs(outlookItem, formRegionMode, formRegionSize, false);
                    this.FormRegionInitializing(this, cancelArgs);
                    return !cancelArgs.Cancel;
                }
                else
                {
                    return true;
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            Microsoft.Office.Tools.Outlook.FormRegionKindConstants Microsoft.Office.Tools.Outlook.IFormRegionFactory.Kind
            {
                get
                {
                    return Microsoft.Office.Tools.Outlook.FormRegionKindConstants.WindowsForms;
                }
            }

            #endregion
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// <param name="disposing">
        /// Whether to dispose this instance.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(123, 116);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // FRMeetingCfg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Name = "FRMeetingCfg";
            this.Size = new System.Drawing.Size(415, 404);
            this.FormRegionShowing += new System.EventHandler(this.FRMeetingCfg_FormRegionShowing);
            this.FormRegionClosed += new System.EventHandler(this.FRMeetingCfg_FormRegionClosed);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Initializes a manifest instance that provides properties
        /// to define the form region.
        /// <param name="manifest">
        /// The manifest.
        /// </param>
        /// </summary>
        /// <param name="factory">
        /// The factory reference.
        /// </param>
        private static void InitializeManifest(Microsoft.Office.Tools.Outlook.FormRegionManifest manifest, global::Microsoft.Office.Tools.Outlook.Factory factory)
        {
            manifest.FormRegionName = "FRMeetingCfg";
            manifest.FormRegionType = global::Microsoft.Office.Tools.Outlook.FormRegionType.Adjoining;
            manifest.ShowReadingPane = false;
        }

        #endregion

        private System.Windows.Forms.Button button1;
    }

    public partial class MailRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private void MailRibbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
        }

        private void btnArrange_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            SolmeBex.Business.BusinessTorrera.getInstance().Appointment();
        }

        private void btnStartMeeting_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            SolmeBex.Business.BusinessTorrera.getInstance().StartMeeting();
        }

        public MailRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tabMail = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnArrange = this.Factory.CreateRibbonButton();
            this.btnStartMeeting = this.Factory.CreateRibbonButton();
            this.tabMail.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabMail
            // 
            this.tabMail.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabMail.ControlId.OfficeId = "TabMail";
            this.tabMail.Groups.Add(this.group1);
            this.tabMail.Label = "TabMail";
            this.tabMail.Name = "tabMail";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnArrange);
            this.group1.Items.Add(this.btnStartMeeting);
            this.group1.Label = "云会通";
            this.group1.Name = "group1";
            this.group1.Position = this.Factory.RibbonPosition.BeforeOfficeId("GroupMailDelete");
            // 
            // btnArrange
            // 
            this.btnArrange.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnArrange.Image = global::SolmeBex.Properties.Resources.appoint_meeting;
            this.btnArrange.Label = "安排会议";
            this.btnArrange.Name = "btnArrange";
            this.btnArrange.ShowImage = true;
            this.btnArrange.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnArrange_Click);
            // 
            // btnStartMeeting
            // 
            this.btnStartMeeting.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnStartMeeting.Image = global::SolmeBex.Properties.Resources.start_meeting;
            this.btnStartMeeting.Label = "发起会议";
            this.btnStartMeeting.Name = "btnStartMeeting";
            this.btnStartMeeting.ShowImage = true;
            this.btnStartMeeting.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnStartMeeting_Click);
            // 
            // MailRibbon
            // 
            this.Name = "MailRibbon";
            this.RibbonType = "Microsoft.Outlook.Explorer, Microsoft.Outlook.Mail.Read";
            this.Tabs.Add(this.tabMail);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.MailRibbon_Load);
            this.tabMail.ResumeLayout(false);
            this.tabMail.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabMail;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnArrange;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnStartMeeting;
    }

    public partial class AppointmentRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private void AppointmentRibbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
        }

        private void cancelMettingBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            (this.Context as Microsoft.Office.Interop.Outlook.Inspector)?.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olPromptForSave);
        }

        private void mettingOptionsBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
        }
        public AppointmentRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tabAppointment = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.cancelMettingBtn = this.Factory.CreateRibbonButton();
            this.mettingOptionsBtn = this.Factory.CreateRibbonButton();
            this.tabAppointment.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabAppointment
            // 
            this.tabAppointment.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabAppointment.ControlId.OfficeId = "TabAppointment";
            this.tabAppointment.Groups.Add(this.group1);
            this.tabAppointment.Label = "TabAppointment";
            this.tabAppointment.Name = "tabAppointment";
            // 
            // group1
            // 
            this.group1.Items.Add(this.cancelMettingBtn);
            this.group1.Items.Add(this.mettingOptionsBtn);
            this.group1.Label = "云会通";
            this.group1.Name = "group1";
            this.group1.Position = this.Factory.RibbonPosition.AfterOfficeId("GroupActions");

            // 
            // cancelMettingBtn
            // 
            this.cancelMettingBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.cancelMettingBtn.Image = global::SolmeBex.Properties.Resources.cancel_appoint_meeting;
            this.cancelMettingBtn.Label = "取消会议";
            this.cancelMettingBtn.Name = "cancelMettingBtn";
            this.cancelMettingBtn.ShowImage = true;
            this.cancelMettingBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cancelMettingBtn_Click);
            // 
            // mettingOptionsBtn
            // 
            this.mettingOptionsBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.mettingOptionsBtn.Image = global::SolmeBex.Properties.Resources.appoint_meeting;
            this.mettingOptionsBtn.Label = "会议选项";
            this.mettingOptionsBtn.Name = "mettingOptionsBtn";
            this.mettingOptionsBtn.ShowImage = true;
            this.mettingOptionsBtn.Visible = false;
            this.mettingOptionsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.mettingOptionsBtn_Click);
            // 
            // AppointmentRibbon
            // 
            this.Name = "AppointmentRibbon";
            this.RibbonType = "Microsoft.Outlook.Appointment, Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tabAppointment);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.AppointmentRibbon_Load);
            this.tabAppointment.ResumeLayout(false);
            this.tabAppointment.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabAppointment;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton cancelMettingBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton mettingOptionsBtn;
    }

    /// <summary>
    /// The generated part of the add-in: the host hands in its Factory and, at initialisation, its
    /// Application.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "14.0.0.0")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        internal Microsoft.Office.Interop.Outlook.Application Application;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public ThisAddIn(global::Microsoft.Office.Tools.Outlook.Factory factory)
            : base(factory)
        {
            Globals.Factory = factory;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>("Application");
            Globals.ThisAddIn = this;
            this.Startup += new System.EventHandler(this.ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(this.ThisAddIn_Shutdown);
        }
    }
}
