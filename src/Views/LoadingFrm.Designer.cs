namespace SolmeBex.Views
{
    public class LoadingFrm : System.Windows.Forms.Form
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(LoadingFrm).Name);

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadingFrm));
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // LoadingFrm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadingFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LoadingFrm_FormClosing);
            this.Load += new System.EventHandler(this.LoadingFrm_Load);
            this.Shown += new System.EventHandler(this.LoadingFrm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private object _param;
        private System.Timers.Timer timer;
        private System.Windows.Forms.Button button1;
        public System.Action<bool> CloseEvent;
        public System.Action TimeOutEvent;
        public System.Action<Beans.NamedPipeProtocol> SendDataError;
        public bool closeFlag = false;
        #region 

        private string _msgJson = "";
        private Beans.NamedPipeProtocol _msg = new Beans.NamedPipeProtocol();
        public int timeOutSeconds = 30;


        public LoadingFrm()
        {
            InitializeComponent(); 
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LoadingFrm_FormClosed);
        }

        

        public LoadingFrm(string msgJson, object param) : this()
        {
            _msgJson = msgJson;
            _param = param;
        }

        public LoadingFrm(Beans.NamedPipeProtocol msg, object param) : this()
        {
            _msg = msg;
            _msgJson = VellaLix.Utils.Common.JsonUtil.toJson(msg);
            _param = param;
             
        }
        #endregion

        private void LoadingFrm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            this.timer.Dispose();
            this.CloseEvent?.Invoke(this.closeFlag);
        }
        private void LoadingFrm_Load(object sender, System.EventArgs e) { }
        private void button1_Click(object sender, System.EventArgs e)
        {
            Utils.AppHelper.getInstance().CloseLoadingFrm(false);
        }

        private void LoadingFrm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) { }
        private void LoadingFrm_Shown(object sender, System.EventArgs e)
        {
            if (_param != null && !string.IsNullOrEmpty(_msgJson))
            {
                if (!Service.MySocket.TcpSocketClient.GetInstance().SendData(_msgJson, _param))
                {
                    SendDataError?.Invoke(_msg);
                    log.Error(string.Format("--请求失败--请求信息：{0} ", _msgJson));
                }
            }
            timer = new System.Timers.Timer(timeOutSeconds * 1000);
            timer.Elapsed += new System.Timers.ElapsedEventHandler((s, ee) =>
            {
                Utils.AppHelper.getInstance().CloseLoadingFrm(false);
                TimeOutEvent?.Invoke();
                return;
            });
            timer.AutoReset = false;
            timer.Enabled = true;
            System.Threading.Thread.Sleep(100);
        }
    }
}
