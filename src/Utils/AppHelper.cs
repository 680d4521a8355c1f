/*
 * Runs the wait dialog for a request sent to the local meeting app, and launches that app.
 * OpenLoadingFrm(msg, param) builds a LoadingFrm that sends the request when it is shown, wires
 * its close, timeout and send-error callbacks back to this class, and blocks in ShowDialog.
 * CloseLoadingFrm closes the current dialog from any thread and clears the shared loadingFrm
 * field. Outcomes show up as Globals.ThisAddIn.IsCancelMeeting and error message boxes.
 * StartTorreraApp finds the app's executable in the registry and starts it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SolmeBex.Beans;
using SolmeBex.Service.MySocket;
using SolmeBex.Views;

namespace SolmeBex.Utils
{
    public class AppHelper
    {

        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(AppHelper).Name);

        /// <summary>
        /// Created on the first getInstance call and shared after that.
        /// </summary>
        private static AppHelper app = null;
        /// <summary>
        /// Holds the most recently opened dialog. CloseLoadingFrm sets it to null, so only that
        /// dialog can be closed through this class.
        /// </summary>
        LoadingFrm loadingFrm;
        public static AutoResetEvent operaFormEvent = new AutoResetEvent(false);
        private delegate void invokeCloseForm();

        private delegate void openMessageShowForm();

        public static AppHelper getInstance()
        {
            if (app == null)
            {
                app = new AppHelper();
            }
            return app;
        }

        /// <summary>
        /// Opens the dialog without blocking and reuses it if one exists. With no param, its Shown
        /// handler sends nothing, and with no callbacks wired a timeout only closes it.
        /// </summary>
        public void OpenLoadingFrm()
        {
            try
            {
                if (loadingFrm == null)
                {
                    loadingFrm = new LoadingFrm();
                }
                loadingFrm.StartPosition = FormStartPosition.CenterParent;
                loadingFrm.Show();
                loadingFrm.Activate();
            }
            catch (Exception e)
            {
                log.Error("OpenLoadingFrm : " + e.Message);
            }
        }

        public void OpenLoadingFrm(NamedPipeProtocol msg, object param)
        {
            try
            {
                // A local copy is kept because CloseLoadingFrm sets the field to null before
                // ShowDialog returns, and Dispose below still needs the form.
                LoadingFrm dialog = loadingFrm = new LoadingFrm(msg, param);
                loadingFrm.timeOutSeconds = Globals.ThisAddIn.timeOutSeconds;
                loadingFrm.StartPosition = FormStartPosition.CenterParent;
                loadingFrm.CloseEvent += new Action<bool>(LoadingFrm_FormClosed);
                loadingFrm.TimeOutEvent += new Action(TimeOut);
                loadingFrm.SendDataError += new Action<NamedPipeProtocol>(SendDataError);
                // Blocks until the dialog closes. Its Shown handler sends the request, and a later
                // CloseLoadingFrm(true) ends it as a success.
                loadingFrm.ShowDialog();
                // A closed dialog is not disposed of by itself.
                dialog.Dispose();
                log.Info("关闭Outlook插件等待窗口");
            }
            catch (Exception e)
            {
                log.Error("OpenLoadingFrm : " + e.Message);
            }
        }

        /// <summary>
        /// The cancel button and the timer close with false, while a send error closes with true.
        /// So during a meeting request, only a user cancel or a timeout sets IsCancelMeeting.
        /// </summary>
        private void LoadingFrm_FormClosed(bool closeFlag)
        {
            if (!closeFlag && Globals.ThisAddIn.IsRequestMeeting)
            {
                Globals.ThisAddIn.IsCancelMeeting = true;
            }
        }

        /// <summary>
        /// Runs on the System.Timers.Timer thread, not the UI thread.
        /// </summary>
        private void TimeOut()
        {
            if (Globals.ThisAddIn.IsRequestMeeting)
            {
                getInstance().OpenMessageBox("预约会议超时，发送失败!");
            }
            else
            {
                getInstance().OpenMessageBox("请求超时，发送失败!");
            }
        }

        /// <summary>
        /// When disconnected, SendData has already queued the request and tried to launch the app,
        /// so the dialog stays open until a reply or the timeout. When connected, closing with true
        /// keeps IsCancelMeeting unchanged.
        /// </summary>
        private void SendDataError(NamedPipeProtocol msg)
        {
            if (!TcpSocketClient.GetInstance().SocketConnected)
            {
                log.Error(string.Format("socket status:{0}", TcpSocketClient.GetInstance().SocketConnected));
            }
            else
            {
                getInstance().OpenMessageBox("请求失败！");
                getInstance().CloseLoadingFrm(true);
            }
        }

        public void CloseLoadingFrm(bool closeFlag)
        {
            try
            {
                if (loadingFrm != null)
                {
                    // The timer thread calls this method, so the close is marshalled to the thread
                    // that owns the form.
                    if (loadingFrm.InvokeRequired)
                    {
                        loadingFrm.Invoke(new invokeCloseForm(delegate ()
                        {
                            loadingFrm.closeFlag = closeFlag;
                            loadingFrm.Close();
                        }));
                    }
                    else
                    {
                        loadingFrm.closeFlag = closeFlag;
                        loadingFrm.Close();
                    }
                }

            }
            catch (Exception e)
            {
                log.Error("CloseLoadingFrm : " + e.Message);
            }
            finally
            {
                // Runs even when Close throws, so a failed close still leaves the field empty.
                loadingFrm = null;
            }
        }


        public void OpenMessageBox(string sContent)
        {
            MessageBox.Show(sContent, "警告", MessageBoxButtons.OK, MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            log.Error(string.Format("{0}", sContent));
        }

        /// <summary>
        /// Returns 0 after a launch attempt (even when the idle wait fails), -1 when no executable
        /// path is registered, and -2 when anything throws.
        /// </summary>
        public int StartTorreraApp()
        {
            int nRet = 0;
            try
            {
                // An empty value name reads the key's default value, the open command of the
                // torrera URL protocol; the quoted part is the exe path.
                string regEditValue = Common.ReadRegedit(Registry.CurrentUser, @"SOFTWARE\Classes\torrera\shell\open\command", "");
                // For example, "C:\App\app.exe" "%1" gives C:\App\app.exe.
                regEditValue = Common.getSubStringMid(regEditValue);
                if (regEditValue == null || string.IsNullOrEmpty(regEditValue))
                {
                    log.Info("StartTorreraApp - can not find PC-Client");
                    return -1;
                }
                
                log.Info("StartTorreraApp - " + regEditValue);
                Process p = Process.Start(new ProcessStartInfo(regEditValue, "torrera://OutlookAddin"));
                
                // WaitForInputIdle throws for a process without a message loop, and that exception
                // is caught below and gives -2.
                if (!p.WaitForInputIdle())
                {
                    this.OpenMessageBox("启动视讯会议App异常，请确认已安装应用或者手动启动应用。");
                }
            }
            catch (Exception e)
            {
                nRet = -2;
                log.Error("StartTorreraApp - " + e.Message);
            }
            return nRet;
        }
    }
}
