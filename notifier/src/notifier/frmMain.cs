/*
 * Hidden main window of the notifier: it never becomes visible, but its handle receives requests
 * forwarded by later instances and hosts the work that must run on the UI thread. The constructor
 * wires the Notifier's events to handlers here, starts a background update check and watches for
 * session unlock. When the check ends, the form either installs an update and restarts, or starts
 * the Notifier, which raises ShowOfferNotice and CloseOfferNotice to open and close a single offer
 * window. Tracking URLs are loaded in throwaway WebBrowser controls that dispose themselves when
 * their page completes, and an optional timer closes a notice after a set time.
 */
using notifier.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using notifierlib;

namespace notifier
{
    public class frmMain : Form
    {
        /// <summary>
        /// WS_EX_TOOLWINDOW keeps the window off the taskbar and out of the Alt+Tab list.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var baseParams = base.CreateParams;

                const int WS_EX_TOOLWINDOW = 0x00000080;
                baseParams.ExStyle |= WS_EX_TOOLWINDOW;

                return baseParams;
            }
        }

        /// <summary>
        /// The one offer window; replaced for each notice and set to null after a normal close.
        /// </summary>
        public frmHtmlOfferNag ofrmNotice;
        /// <summary>
        /// Created on the first auto-close notice and reused after that; its Tag carries the
        /// notification that the tick reports.
        /// </summary>
        private System.Windows.Forms.Timer oTimer;

        /// <summary>
        /// Null only until the first SetVisibleCore call, so it works as a first-call flag.
        /// </summary>
        private static frmMain mInstance = null;
        private string xml_Link = "http://offers.drarotec.com/win/dpf/ChristmasOfferhtm/notifier_curent.json";
        private string newProgramUrl = string.Empty;
        public string jsonPath = string.Empty;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lblStart;
        private System.Windows.Forms.Label lblReset;
        private System.ComponentModel.BackgroundWorker oBgCheckForUpdate;

        protected override void SetVisibleCore(bool value)
        {
            // On the first call the handle is created here, so WndProc can receive the broadcast
            // message and BeginInvoke has a target, even though the form is never shown.
            if (mInstance == null)
            {
                CreateHandle();
            }

            mInstance = this;

            // Every request to show is turned into a hide.
            value = false;
            base.SetVisibleCore(value);
        }

        public frmMain()
        {
            // Set before anything else so static handlers can reach this form.
            Program.MainFormReference = this;
            InitializeComponent();
            this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            // Handlers are attached before RunWorkerAsync below, whose completion calls
            // Notifier.Start, so every event it raises already has a handler.
            GlobalObjects.notifier = new Notifier();
            GlobalObjects.notifier.ShowOfferNotice += new Notifier.ShowOfferNoticeProcess(notifier_ShowOfferNotice);
            GlobalObjects.notifier.CloseOfferNotice += new Notifier.CloseOfferNoticeProcess(notifier_CloseOfferNotice);
            GlobalObjects.notifier.FireEventTrackingPixelInThread += new Notifier.FireEventTrackingGA(notifier_FireEventTrackingPixelInThread);
            GlobalObjects.notifier.LoadUrlForTrackingSilently += new Notifier.FireEventTracking(notifier_LoadUrlForTrackingSilently);
            
            this.Size = new Size(0, 0);
            // DoWork runs on a pool thread; RunWorkerCompleted then chooses between installing an
            // update and starting the Notifier.
            oBgCheckForUpdate.RunWorkerAsync();

            // SystemEvents keeps this static handler for the life of the process.
            Microsoft.Win32.SystemEvents.SessionSwitch += new Microsoft.Win32.SessionSwitchEventHandler(SystemEvents_SessionSwitch);
        }

        public static void SystemEvents_SessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
        {
            if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionLock)
            {
                cGlobalSettings.oLogger.WriteLogVerbose("I left my desk", false, true);
            }
            else if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionUnlock)
            {
                cGlobalSettings.oLogger.WriteLogVerbose("I returned to my desk", false, true);
                DateTime lastShowNagTime = OfferRegistryOperations.GetLastShowNagDateTime();
                DateTime currentDate = DateTime.Now.Date;
                // Only whole days count. Example: a nag last shown yesterday at 23:00 and an
                // unlock today at 00:10 gives today 00:00 minus yesterday 23:00, one hour, so Days
                // is 0 and no restart happens.
                if (currentDate.Subtract(lastShowNagTime).Days > 0)
                {
                    // Restarts with the original arguments, which runs the startup path again.
                    Program.MainFormReference.RestartApp(System.Diagnostics.Process.GetCurrentProcess().Id, Program.strArgsAll);
                }
            }
        }

        public void LoadUrlForTrackingSilently(string strTrackUrl)
        {
            notifier_LoadUrlForTrackingSilently(strTrackUrl);
        }

        private void notifier_LoadUrlForTrackingSilently(string strTrackUrl)
        {
            try
            {
                // Runs on the form's thread because WebBrowser is an ActiveX control that needs
                // the STA UI thread.
                this.UIThread(delegate
                {
                    try
                    {
                        // Vista and older get plain http, newer systems https; only the scheme
                        // text is swapped.
                        if (GlobalFunctions.OSId <= GlobalFunctions.OSNameIds.VistaOrLess)
                            strTrackUrl = strTrackUrl.Replace("https:", "http:");
                        else
                            strTrackUrl = strTrackUrl.Replace("http:", "https:");

                        cGlobalSettings.oLogger.WriteLogVerbose("LoadUrlForTrackingSilently:: " + strTrackUrl, false, true);

                        WebBrowser oBrowser = new WebBrowser();
                        // The browser is never added to a form; DocumentCompleted disposes it once
                        // the page has loaded.
                        oBrowser.DocumentCompleted += oBrowser_DocumentCompleted;
                        oBrowser.ScriptErrorsSuppressed = true;
                        oBrowser.Navigate(strTrackUrl);
                        Thread.Sleep(500);
                    }
                    catch (Exception) { }
                });
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("frmMain:: LoadUrlForTrackingSilently: ", ex, false);
            }
        }

        public void FireEventTrackingPixelInThread(string format, params object[] args)
        {
            notifier_FireEventTrackingPixelInThread(format, args);
        }

        private void notifier_FireEventTrackingPixelInThread(string format, params object[] args)
        {
            try
            {
                // Queued to the pool so the caller returns at once; the work itself comes back to
                // the UI thread through BeginInvoke below.
                System.Threading.ThreadPool.QueueUserWorkItem(delegate(object _)
                {
                    FireEventTrackingPixel(format, args);
                });
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("frmMain::FireEventTrackingPixelInThread", ex, false);
            }
        }

        private void FireEventTrackingPixel(string format, params object[] args)
        {
            try
            {
                // For example, format "{1}-{0}" with "AutoClose" and an offer named X gives the
                // label "X-AutoClose".
                var eventLabel = string.Format(format, args);
                FireEventTrackingPixel(eventLabel, "noticewinapp", "onshow", 1);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("frmMain::FireEventTrackingPixel-format", ex, false);
            }
        }

        private void FireEventTrackingPixel(string eventLabel, string eventCategory = "noticewinapp", string eventAction = "onshow", int eventValue = 1)
        {

            try
            {
                // BeginInvoke posts to the form's thread, which relies on the handle created in
                // SetVisibleCore.
                this.BeginInvoke((Action)(() =>
                    {
                        WebBrowser oBrowser;
                        try
                        {
                            cGlobalSettings.oLogger.WriteLogVerbose("EventTrackingPixel:called ", false, true);
                            // An "EC" resource string, when present, replaces the category passed
                            // in.
                            string newEventCategory = cResourceManager.LoadString("EC");
                            if (!string.IsNullOrEmpty(newEventCategory))
                                eventCategory = newEventCategory;

                            string gaFormatString = cGlobalSettings.ReturnFormattedPixelURL(eventLabel, eventCategory, eventAction, eventValue);
                            if (GlobalFunctions.OSId <= GlobalFunctions.OSNameIds.VistaOrLess)
                                gaFormatString = gaFormatString.Replace("https:", "http:");
                            else
                                gaFormatString = gaFormatString.Replace("http:", "https:");

                            cGlobalSettings.oLogger.WriteLogVerbose("EventTrackingPixel:called with URL: {0} ", gaFormatString);
                            oBrowser = new WebBrowser();
                            oBrowser.DocumentCompleted += oBrowser_DocumentCompleted;
                            oBrowser.ScriptErrorsSuppressed = true;
                            oBrowser.Navigate(gaFormatString);
                        }
                        catch (Exception ex)
                        {
                            cGlobalSettings.oLogger.WriteLogException("frmMain::FireEventTrackingPixel-1", ex, false);
                        }
                        cGlobalSettings.oLogger.WriteLogVerbose("EventTrackingPixel:exit ", false, true);
                    }));
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("frmMain::FireEventTrackingPixel", ex, false);
            }
        }
        private void oBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                (sender as WebBrowser).Dispose();
                sender = null;

            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLog(string.Format("{0}|oBrowser_DocumentCompleted()|exception:{1}", this, ex.Message), false);
            }
        }

        /// <summary>
        /// Shows one notice at a time. When IsAutoClose is "true" in any letter case, the single
        /// shared timer is re-armed for the new notice; otherwise it is stopped.
        /// </summary>
        private void notifier_ShowOfferNotice(AppNotificationsClasses.AppNotification notification)
        {
            try
            {
                // The timer is stopped before being re-armed, so the previous notice's countdown
                // is dropped and the new interval starts from zero.
                if (string.Compare(notification.IsAutoClose, "true", true) == 0)
                {
                    if (oTimer == null)
                    {
                        oTimer = new System.Windows.Forms.Timer();
                        oTimer.Tick += OTimer_Tick;
                    }
                    else
                    {
                        oTimer.Stop();
                        oTimer.Enabled = false;
                    }

                    // Interval is in milliseconds: 5 minutes gives 1000 * 60 * 5 = 300000. With 0
                    // or less, the previous interval stays, or for a new timer its default of 100
                    // ms.
                    if (notification.AutoCloseTimeInMinutes > 0)
                        oTimer.Interval = 1000 * 60 * notification.AutoCloseTimeInMinutes;
                    // Tag lets OTimer_Tick report which notice was closed.
                    oTimer.Tag = notification;
                    oTimer.Start();
                    oTimer.Enabled = true;
                }
                else if (oTimer != null)
                {
                    oTimer.Stop();
                }

                // An open notice is closed first, so only one exists at a time.
                if (ofrmNotice != null && !ofrmNotice.IsDisposed && ofrmNotice.Visible)
                    notifier_CloseOfferNotice(false);

                ofrmNotice = new frmHtmlOfferNag(notification);
                int wd = 0;
                // Frame sizes arrive as strings; anything that does not parse as an integer falls
                // back to 470 by 263.
                if (int.TryParse(notification.ViewNotifySettings.FrameWidth, out wd))
                    ofrmNotice.Width = wd;
                else
                    ofrmNotice.Width = 470;

                int ht = 0;
                if (int.TryParse(notification.ViewNotifySettings.FrameHeight, out ht))
                    ofrmNotice.Height = ht;
                else
                    ofrmNotice.Height = 263;
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("ShowNotificationForm:: ", ex, false);
            }
        }

        /// <summary>
        /// Closes the current notice, stops the timer until the next notice re-arms it, then reports
        /// the auto-close through both tracking routes.
        /// </summary>
        private void OTimer_Tick(object sender, EventArgs e)
        {
            // The close comes before the sender checks, so a tick always closes the visible notice
            // even when the tracking part returns early.
            CloseNotification(false);

            try
            {
                if (!(sender is System.Windows.Forms.Timer))
                    return;
                System.Windows.Forms.Timer oTim = (System.Windows.Forms.Timer)sender;
                // Stopped so it fires once per notice; a later auto-close notice starts it again.
                oTim.Stop();
                if (oTim.Tag == null)
                    return;
                if (!(oTim.Tag is AppNotificationsClasses.AppNotification))
                    return;
                AppNotificationsClasses.AppNotification notification = (AppNotificationsClasses.AppNotification)oTim.Tag;
                // For an offer named X this gives "&nagaction=autoClose&nagname=X", added to the
                // offer's tracking URL.
                string trackTags = string.Format("&nagaction={0}&nagname={1}", "autoClose", notification.OfferName);
                LoadUrlForTrackingSilently(cGlobalSettings.GetUrlNagTracking(notification.TrackOfferUrl, trackTags));
                // Arguments fill "{1}-{0}", giving "X-AutoClose" as the event label.
                FireEventTrackingPixelInThread("{1}-{0}", "AutoClose", notification.OfferName);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("frmMain:: OTimer_Tick: ", ex, false);
            }
        }

        /// <summary>
        /// Does nothing when no notice is visible. True hands the close to the notice's CloseMain;
        /// false closes and disposes it here and clears the field, so the next ShowOfferNotice
        /// builds a new window.
        /// </summary>
        public void CloseNotification(bool bCloseMainApp)
        {
            try
            {
                if (ofrmNotice != null && !ofrmNotice.IsDisposed && ofrmNotice.Visible)
                {
                    this.UIThread(delegate
                    {
                        try
                        {
                            if (bCloseMainApp)
                                ofrmNotice.CloseMain(true);
                            else
                            {
                                ofrmNotice.Close();
                                ofrmNotice.Dispose();
                                ofrmNotice = null;
                            }
                        }
                        catch (Exception cex)
                        {
                            cGlobalSettings.oLogger.WriteLogException("CloseNotification:: While closing notice nag.", cex, false);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("CloseNotification:: ", ex, false);
            }
        }
        public void notificationAction(AppNotificationsClasses.AppNotification notification, string id)
        {
            // The notification is passed by reference, so DoHtmlAction may replace this local
            // copy; the caller's own variable is not affected.
            GlobalObjects.notifier.DoHtmlAction(ref notification, id);
        }

        private void notifier_CloseOfferNotice(bool bCloseMainApp)
        {
            try
            {
                CloseNotification(bCloseMainApp);
            }
            catch (Exception) { }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {

        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // Start runs on a new thread instead of the UI thread; when no offer is found, the
                // whole process exits.
                System.Threading.Thread th = new System.Threading.Thread(new ThreadStart(() =>
                {
                    GlobalObjects.notifier.Start();
                    if (!GlobalObjects.OfferFoundToShow)
                        CloseApplication();
                }));
                th.Start();
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("btnStart_Click:: ", ex, false);
            }
        }
        
        private void oBgCheckForUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Preset to false, so any exception below leaves the result meaning no update.
                e.Result = false;
                cUpdator updator = new cUpdator();
                try
                {
                    // Deletes notifier_old.exe next to the executable when present; a failure is
                    // ignored so the update check still runs.
                    if (File.Exists(Path.Combine(Application.StartupPath, "notifier_old.exe")))
                        File.Delete(Path.Combine(Application.StartupPath, "notifier_old.exe"));
                }
                catch (Exception) { }

                cClientEnum.eUpdateStatus status = updator.CheckForUpdate(false);
                switch (status)
                {
                    case cClientEnum.eUpdateStatus.NewUpdatesAvailable:
                    case cClientEnum.eUpdateStatus.UpdateSelfAvailable:
                    case cClientEnum.eUpdateStatus.BackgroundApplicationsUpdatesAvailable:
                    case cClientEnum.eUpdateStatus.NoUpdatesAvailable:
                    case cClientEnum.eUpdateStatus.CleanMainNotifier:
                        // Only these two statuses lead to the download path; the other listed
                        // statuses, NoInternetConnection and any unlisted one leave the result
                        // false.
                        if (status == cClientEnum.eUpdateStatus.BackgroundApplicationsUpdatesAvailable || status == cClientEnum.eUpdateStatus.CleanMainNotifier)
                        {
                            e.Result = true;
                            return;
                        }
                        break;
                    case cClientEnum.eUpdateStatus.NoInternetConnection:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLog(string.Format("{0}|oBgCheckForUpdate_DoWork()|Error:{1}", this.Name, ex.Message), false);
            }
        }

        private void oBgCheckForUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // true downloads the update and, once it is installed, restarts with -afterupdate
                // appended. false, or an update that failed, starts the notifier, and a Setup
                // install exits when no offer is found.
                bool bUpdated = false;
                // DoWork catches all of its exceptions, so the worker never ends with an error and
                // reading Result cannot throw.
                if ((bool)e.Result)
                {
                    cUpdator updator = new cUpdator();
                    updator.CheckForUpdate();
                    bUpdated = updator.StartDownloadUpdates();
                    // When installing succeeds, RestartApp ends this process on every path, so the
                    // code below does not run.
                    if (bUpdated)
                        RestartApp(System.Diagnostics.Process.GetCurrentProcess().Id, Program.strArgsAll + " -afterupdate");
                }
                if (!bUpdated)
                {
                    // Notifier.Start runs on the UI thread, so the notice windows it raises are
                    // created there.
                    this.UIThread(delegate
                    {
                        cGlobalSettings.SetSetupType();
                        GlobalObjects.notifier.Start();
                        // Only a Setup install exits when nothing is shown; other setup types keep
                        // running in the background.
                        if (cGlobalSettings.setupType == cGlobalSettings.eSetupType.Setup && !GlobalObjects.OfferFoundToShow)
                            CloseApplication();
                    });
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLog(string.Format("{0}|oBgCheckForUpdate_RunWorkerCompleted()|Error:{1}", this.Name, ex.Message), false);
            }
        }

        /// <summary>
        /// Waits at most one second for process pid, starts the notifier's own executable (under
        /// Mono the process's name is the runtime's), then kills the current process.
        /// </summary>
        public void RestartApp(int pid, string parmArgs = "")
        {
            string ApplicationName = string.Empty;
            try
            {
                // Throws ArgumentException when no process has that id; ApplicationName then stays
                // empty, the Process.Start below fails, and the catch starts ExecutablePath
                // instead.
                System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById(pid);

                // get the file name of the process executable
                ApplicationName = Application.ExecutablePath;

                // wait for it to exit
                p.WaitForExit(1000);

            }
            catch (ArgumentException ex)
            {
                cGlobalSettings.oLogger.WriteLogException("RestartApp ::", ex, false);
            }

            cGlobalSettings.oLogger.WriteLog("Application name: " + ApplicationName, false);
            // start the updated file
            try
            {
                System.Diagnostics.Process.Start(ApplicationName, parmArgs);
                // Kill ends the process at once without leaving the message loop, so Stop and the
                // mutex release in Main do not run.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            catch (Exception)
            {
                System.Diagnostics.Process.Start(Application.ExecutablePath, parmArgs);
                CloseApplication();
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
        }

        public void CloseApplication()
        {
            // Exit closes the forms, then Environment.Exit ends the process without returning to
            // Main.
            Application.Exit();
            Environment.Exit(0);
        }

        #region Handle Window Messages
        protected override void WndProc(ref Message m)
        {
            try
            {
                // Every WM_SHOWFIRSTINSTANCE returns before base.WndProc, even with an
                // unrecognised code; other messages, and ones whose handling threw, go on to the
                // base.
                if (m.Msg == ApplicationInstance.WinSingleInstance.WM_SHOWFIRSTINSTANCE)
                {
                    // Mapping of wParam codes to flags: NewEventTrigger sets only the new-event
                    // flag, StartupSchedules only the schedule flag, StartScheduleForNewEvent both
                    // and CreateSchedules neither; each case then calls Notifier.Start.
                    if (m.WParam.ToInt32() == (int)WinProcMessages.NewEventTrigger)
                    {
                        GlobalObjects.bCheckSchedules = false;
                        GlobalObjects.bCheckNewEventTrigger = true;
                        cGlobalSettings.oLogger.WriteLog("ShowTrayOfferFixFiles call, m.WParam: " + m.WParam.ToInt32().ToString(), false);
                        GlobalObjects.notifier.Start();
                    }
                    else if (m.WParam.ToInt32() == (int)WinProcMessages.StartupSchedules)
                    {
                        GlobalObjects.bCheckSchedules = true;
                        GlobalObjects.bCheckNewEventTrigger = false;
                        cGlobalSettings.oLogger.WriteLog("ShowTrayOfferFixFiles call, m.WParam: " + m.WParam.ToInt32().ToString(), false);
                        GlobalObjects.notifier.Start();
                    }
                    else if (m.WParam.ToInt32() == (int)WinProcMessages.StartScheduleForNewEvent)
                    {
                        GlobalObjects.bCheckSchedules = true;
                        GlobalObjects.bCheckNewEventTrigger = true;
                        cGlobalSettings.oLogger.WriteLog("ShowTrayOfferFixFiles call, m.WParam: " + m.WParam.ToInt32().ToString(), false);
                        GlobalObjects.notifier.Start();
                    }
                    else if (m.WParam.ToInt32() == (int)WinProcMessages.CreateSchedules)
                    {
                        GlobalObjects.bCheckSchedules = false;
                        GlobalObjects.bCheckNewEventTrigger = false;
                        cGlobalSettings.oLogger.WriteLog("ShowTrayOfferFixFiles call, m.WParam: " + m.WParam.ToInt32().ToString(), false);
                        GlobalObjects.notifier.Start();
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLog(string.Format("WndProc({0})|Error:{1}", m.Msg.ToString(), ex.Message), false);
            }
            base.WndProc(ref m);
        }
        #endregion Handle Window Messages

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the buttons and labels, which stay unseen because the form is never shown; the
        /// part the program depends on is wiring the update worker's DoWork and RunWorkerCompleted
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStart = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.lblStart = new System.Windows.Forms.Label();
            this.lblReset = new System.Windows.Forms.Label();
            this.oBgCheckForUpdate = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStart.Location = new System.Drawing.Point(12, 75);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(260, 54);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnReset
            // 
            this.btnReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold);
            this.btnReset.Location = new System.Drawing.Point(12, 186);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(260, 45);
            this.btnReset.TabIndex = 1;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // lblStart
            // 
            this.lblStart.Location = new System.Drawing.Point(12, 31);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(260, 41);
            this.lblStart.TabIndex = 2;
            this.lblStart.Text = "Start Click will set schedules to start nags according to notifier.xml";
            // 
            // lblReset
            // 
            this.lblReset.Location = new System.Drawing.Point(9, 158);
            this.lblReset.Name = "lblReset";
            this.lblReset.Size = new System.Drawing.Size(260, 25);
            this.lblReset.TabIndex = 3;
            this.lblReset.Text = "Reset Click will remove all schedules";
            // 
            // oBgCheckForUpdate
            // 
            this.oBgCheckForUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.oBgCheckForUpdate_DoWork);
            this.oBgCheckForUpdate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.oBgCheckForUpdate_RunWorkerCompleted);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.lblReset);
            this.Controls.Add(this.lblStart);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMain";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
        }
    }
}
