/*
 * Shows a borderless HTML offer notification. The constructor adds language and theme parameters
 * to the notification's offer URL, probes it with a HEAD request, and navigates the embedded
 * browser only if the server answers OK, then sends tracking requests. The form is kept fully
 * transparent while Load either slides it up at a corner chosen from the taskbar position or
 * leaves it centred. It becomes opaque only in DocumentCompleted, after page script calls run and
 * the click handler is attached. Clicks on elements whose id is a configured action id go to the
 * main form on a worker thread. Because the form is the browser's scripting object, page script
 * can also reach its public methods such as CloseMain and DoAction.
 */
using notifierlib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

namespace notifier
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public partial class frmHtmlOfferNag : Form
    {
        /// <summary>
        /// Set on the first DocumentCompleted that has a document; later completions remove and
        /// then re-add the Click handler instead of only adding it.
        /// </summary>
        bool bDocumentLoaded;
        public AppNotificationsClasses.AppNotification Notification;
        /// <summary>
        /// Field initialisers run before the constructor body, so the taskbar query made here
        /// happens outside the constructor's try block.
        /// </summary>
        cTaskbar taskbar = new cTaskbar();
        cTaskbar.TaskbarPosition oTaskBarPosition = cTaskbar.TaskbarPosition.Unknown;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // CreateParams is read when the window handle is created, so the shadow style is
                // in place from the first show of this borderless window.
                cp.ClassStyle |= 0x20000; // CS_DROPSHADOW
                return cp;
            }
        }

        /// <summary>
        /// Action element ids flattened from every WebReminderAction; stays null when the
        /// notification has no view settings or actions, which Document_Click checks before
        /// matching.
        /// </summary>
        List<string> HtmlIds;
        /// <summary>
        /// Created lazily in DocumentCompleted and used as a one-shot timer that turns TopMost off
        /// after AlwaysOnTopTime seconds.
        /// </summary>
        System.Windows.Forms.Timer oTimerOnTop;
        public frmHtmlOfferNag(AppNotificationsClasses.AppNotification _notification)
        {
            InitializeComponent();

            try
            {
                this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

                this.SetStyle(ControlStyles.DoubleBuffer, true);
                this.UpdateStyles();

                this.Notification = _notification;
                // This return happens before Opacity is set to zero and before any navigation, so
                // nothing is loaded into the browser for such a notification.
                if (this.Notification == null || string.IsNullOrEmpty(this.Notification.OfferUrl))
                {
                    return;
                }

                if (this.Notification.ViewNotifySettings != null && this.Notification.ViewNotifySettings.WebReminderAction != null)
                {
                    // Example: actions whose id arrays are [b, a] and [c] give the list [b, a, c],
                    // which the sort turns into [a, b, c].
                    HtmlIds = this.Notification.ViewNotifySettings.WebReminderAction.SelectMany(x => x.WebReminderActionHtmlId).ToList();
                    HtmlIds.Sort();
                    HtmlIds.Distinct();
                }

                // Keeps the window invisible while Load positions and animates it;
                // DocumentCompleted restores full opacity once the page is ready.
                this.Opacity = 0;

                webBrowserOffer.AllowWebBrowserDrop = false;
                webBrowserOffer.IsWebBrowserContextMenuEnabled = false;
                webBrowserOffer.WebBrowserShortcutsEnabled = false;
                // Exposes this form to page script through window.external, which is why the class
                // is marked ComVisible.
                webBrowserOffer.ObjectForScripting = this;
                webBrowserOffer.ScriptErrorsSuppressed = cGlobalSettings.SUPRESS_JAVASCRIPT_ERRORS;

                // Subscribed before Navigate so the first completion of the offer page is not
                // missed.
                webBrowserOffer.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowserOffer_DocumentCompleted);

                string navigateUrl = GetNavigateUrl(this.Notification.OfferUrl);

                // Any failure without an HTTP response leaves the status at BadRequest, so an
                // unreachable URL also stops here and the form stays transparent.
                var urlStatus = this.GetLinkStatus(navigateUrl);

                if (urlStatus != HttpStatusCode.OK)
                {
                    return;
                }

                webBrowserOffer.Navigate(navigateUrl);

                try
                {
                    // The "true" comparison ignores case; otherwise the tracking URL is built with
                    // an empty parameter string, even when TrackOfferUrl itself is empty.
                    if (string.Compare(this.Notification.AppendParamsToTrackingUrl, @"true", true) == 0 && !string.IsNullOrEmpty(this.Notification.TrackOfferUrl))
                    {
                        Program.MainFormReference.LoadUrlForTrackingSilently(cGlobalSettings.GetUrlNagTracking(this.Notification.TrackOfferUrl, this.Notification.TrackUrlParams));
                    }
                    else
                    {
                        Program.MainFormReference.LoadUrlForTrackingSilently(cGlobalSettings.GetUrlNagTracking(this.Notification.TrackOfferUrl, ""));
                    }

                    Program.MainFormReference.FireEventTrackingPixelInThread("{0}", Notification.GAEvent);
                }
                catch (Exception ex)
                {
                    cGlobalSettings.oLogger.WriteLogException("While nag show track", ex, false);
                }

            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("frmHtmlOfferNag:: ", ex, false);
            }
        }

        /// <summary>
        /// Get Navigate Url string with the language and theme params in it
        /// </summary>
        private string GetNavigateUrl(string sInput)
        {
            try
            {
                if (!sInput.EndsWith("?") && !sInput.EndsWith("&"))
                {
                    if (!sInput.Contains("="))
                    {
                        sInput += "?";
                    }
                    else
                    {
                        sInput += "&";
                    }
                }

                string sParams = string.Empty;
                sParams = string.Format("ccode={0}&theme={1}", cResourceManager.LoadString("lang_code"), (int)cGlobalSettings.GetWindowsTheme());
                sParams = string.Format("{0}{1}", sInput, sParams + cResourceManager.LoadString(@"FINALPARAMS"));

                sInput = sParams;
                // Windows 7 and earlier get the http scheme and later systems get https; Replace
                // acts on every occurrence in the whole string, parameters included.
                if (GlobalFunctions.OSId <= GlobalFunctions.eOSType.Win7)
                {
                    sInput = sInput.Replace(@"https:", @"http:");
                }
                else
                {
                    sInput = sInput.Replace(@"http:", @"https:");
                }
            }
            catch (Exception)
            {

            }
            // If an exception is thrown part way through, the partly built string is returned as
            // it stood; a null input comes back as null.
            return sInput;
        }

        public HttpStatusCode GetLinkStatus(string strUrl)
        {
            // The default for failures that carry no HTTP response, such as name resolution errors
            // or timeouts.
            HttpStatusCode status = HttpStatusCode.BadRequest;
            WebRequest objWebRequest = null;
            WebResponse objWebResponse = null;
            try
            {
                objWebRequest = WebRequest.Create(strUrl);
                // HEAD asks the server for headers only, so the page body is not downloaded just
                // to check its status.
                objWebRequest.Method = "HEAD";

                objWebResponse = objWebRequest.GetResponse();

                status = ((HttpWebResponse)objWebResponse).StatusCode;

                objWebResponse.Close();
            }
            catch (WebException webex)
            {
                // For 4xx and 5xx replies GetResponse throws, but the exception carries the
                // response, so the real status code (404, for instance) is still returned.
                HttpWebResponse errorResponse = webex.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    status = errorResponse.StatusCode;
                    errorResponse.Close();
                }
            }
            finally
            {
                // Closing an already closed response a second time here is harmless; the request
                // object itself holds nothing to release.
                if (objWebRequest != null)
                {
                    objWebRequest = null;
                }
                if (objWebResponse != null)
                {
                    objWebResponse.Close();
                    objWebResponse = null;
                }
            }
            return status;
        }

        bool showAtCenter = false;
        private void frmHtmlOfferNag_Load(object sender, EventArgs e)
        {
            this.Refresh();
            this.Invalidate();
            // Any display style other than "center" (compared without regard to case) puts the nag
            // near the taskbar.
            if (string.Compare(this.Notification.NotifyDisplayStyle, "center", true) != 0)
            {
                this.showAtCenter = false;
                double dLeft = 0, dTop = 0;
                // No DPI factor is applied, so the raw pixel size is used: with the taskbar at the
                // bottom, a 1920x1040 working area and this 746x466 form give left 1174 and top
                // 574.
                this.taskbar.GetSystemTrayNagLocation(this, out dLeft, out dTop, false);

                // Mono centres a CenterScreen form after Load, so the tray position needs Manual.
                this.StartPosition = FormStartPosition.Manual;
                // The double coordinates are truncated toward zero when cast to int.
                this.Left = (int)dLeft;
                this.Top = (int)dTop;
                // AnimateWindow's show animation expects a hidden window; AW_ACTIVATE then shows
                // and activates it, still at opacity zero.
                this.Hide();
                this.TopMost = true;
                this.Invalidate();
                this.Refresh();

                // The slide lasts 500 ms, and AW_VER_NEGATIVE moves the window upward into place.
                cWin32APIs.AnimateWindow(this.Handle, 500, (cWin32APIs.AW_SLIDE | cWin32APIs.AW_VER_NEGATIVE | cWin32APIs.AW_ACTIVATE)); //slide from bottom

                this.Invalidate();
            }
            else
            {
                // StartPosition stays CenterScreen from the designer here, and TopMost ends false
                // until DocumentCompleted sets it again.
                this.showAtCenter = false;
                this.Hide();
                this.TopMost = true;
                this.Invalidate();
                this.Refresh();
                this.Invalidate();
                this.TopMost = false;
            }

            this.Refresh();
        }

        private void webBrowserOffer_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.webBrowserOffer.Document != null)
            {
                if (!bDocumentLoaded)
                {
                    bDocumentLoaded = true;
                    this.webBrowserOffer.Document.Click += new HtmlElementEventHandler(Document_Click);
                }
                else
                {
                    this.webBrowserOffer.Document.Click -= new HtmlElementEventHandler(Document_Click);
                    this.webBrowserOffer.Document.Click += new HtmlElementEventHandler(Document_Click);
                }
            }
            // Script injection and the configured calls are each logged under their own message,
            // and the finally block shows the form whatever either of them throws.
            try
            {
                this.InjectsJavaScriptsInMain();
                try
                {
                    ExecuteJSCalls();
                }
                catch (Exception ex)
                {
                    cGlobalSettings.oLogger.WriteLogException("While call JS function:: ", ex, false);
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("webBrowserOffer_DocumentCompleted:: ", ex, false);
            }
            finally
            {
                this.TopMost = true;
                // This is where the form first becomes opaque, so a page that never completes
                // loading is never seen.
                this.Opacity = 1;
                this.Show();
                if (this.oTimerOnTop == null)
                {
                    this.oTimerOnTop = new System.Windows.Forms.Timer();
                }
                // AlwaysOnTopTime is in seconds: 10 gives a 10000 ms interval. Zero turns TopMost
                // off at once, and a negative value leaves the form on top.
                if (Notification.AlwaysOnTopTime > 0)
                {
                    this.oTimerOnTop.Interval = (1000 * Notification.AlwaysOnTopTime);
                    this.oTimerOnTop.Tick += new EventHandler(OTimerOnTop_Tick);
                    this.oTimerOnTop.Enabled = true;
                    this.oTimerOnTop.Start();
                }
                else if (Notification.AlwaysOnTopTime == 0)
                {
                    this.TopMost = false;
                }
            }
        }

        private void OTimerOnTop_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping on the first tick turns the timer into a single delayed action.
                this.oTimerOnTop.Stop();
                this.oTimerOnTop.Enabled = false;
                this.TopMost = false;
            }
            catch (Exception)
            {

            }
        }



        private string[] LoadString()
        {
            List<string> sList = new List<string>();
            return sList.ToArray();
        }

        /// <summary>
        /// Calls are grouped by JSFunctionGroupID, and within each group the entries are tried in
        /// order until one succeeds, so later entries act as fallbacks. Plain entries always count
        /// as done. A registry entry counts as done only if ValidateJSParameters accepts its
        /// values, otherwise the next entry in the group is tried.
        /// </summary>
        public void ExecuteJSCalls()
        {
            if (Notification.JavaScriptsToCall == null || Notification.JavaScriptsToCall.Count <= 0)
            {
                return;
            }

            var oJSCallGroups = Notification.JavaScriptsToCall.GroupBy(p => p.JSFunctionGroupID);

            if (oJSCallGroups == null)
            {
                return;
            }

            foreach (var group in oJSCallGroups)
            {
                bool bDone = false;
                foreach (var js in group)
                {
                    if (bDone)
                    {
                        break;
                    }

                    List<string> sFunctionParamList = null;
                    if (js.JSFunctionParameters == null || js.JSFunctionParameters.Length == 0)
                    {
                        sFunctionParamList = new List<string>();
                        // With no configured parameters the function is invoked with an empty
                        // argument array.
                        webBrowserOffer.Document.InvokeScript(js.JSFunctionName, sFunctionParamList.ToArray());
                        bDone = true;
                        sFunctionParamList = null;
                    }
                    else
                    {

                        //if is registry the parameter should be read and send
                        //use get registry and then post it to js
                        if (string.Compare(js.IsRegistry, "true", true) == 0)
                        {
                            List<string> sRegistryValues = null;
                            List<string> sRegFinalValues = null;
                            try
                            {
                                // Values are read twice, with the final flag false for validation
                                // and true for the arguments actually passed.
                                sRegistryValues = GlobalObjects.notifier.GetJSParameters(js.RegistryHive, js, Notification, false);

                                // If the first read throws, bDone stays false and the group falls
                                // through to its next entry; if the second read or the call throws
                                // after validation, the group still stops.
                                bDone = GlobalObjects.notifier.ValidateJSParameters(js, sRegistryValues);
                                if (bDone)
                                {
                                    sRegFinalValues = GlobalObjects.notifier.GetJSParameters(js.RegistryHive, js, Notification, true);
                                    webBrowserOffer.Document.InvokeScript(js.JSFunctionName, sRegFinalValues.ToArray());
                                    sRegFinalValues = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                cGlobalSettings.oLogger.WriteLogException("While gettings registry key values:: ", ex, false);
                            }
                            finally
                            {
                                sRegistryValues = null;
                                sRegFinalValues = null;
                            }
                        }
                        else
                        {
                            sFunctionParamList = new List<string>();
                            if (js.ValueSepratorStrings != null && js.ValueSepratorStrings.Length > 0)
                            {
                                for (int i = 0; i < js.JSFunctionParameters.Length; i++)
                                {
                                    // Each parameter may expand to several arguments: if each of
                                    // two parameters splits into two values, four arguments are
                                    // passed.
                                    sFunctionParamList.AddRange(GlobalObjects.notifier.GetStringSplitValues(js.JSFunctionParameters[i], js));
                                }
                            }
                            else
                            {
                                sFunctionParamList = js.JSFunctionParameters.ToList();
                            }
                            webBrowserOffer.Document.InvokeScript(js.JSFunctionName, sFunctionParamList.ToArray());
                            bDone = true;
                            sFunctionParamList.Clear();
                            sFunctionParamList = null;
                        }
                    }
                }
            }
        }

        private void Document_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlElement elem;
            if (this.webBrowserOffer.Document != null)
            {
                // ClientMousePosition is in document client coordinates, so this finds the element
                // under the click.
                elem = this.webBrowserOffer.Document.GetElementFromPoint(e.ClientMousePosition);

                if (elem != null && !string.IsNullOrEmpty(elem.Id))
                {
                    // Ids are matched without regard to case against the notification's configured
                    // action ids.
                    if (this.HtmlIds != null && this.HtmlIds.Any(p => string.Compare(p, elem.Id, true) == 0))
                    {
                        // Only the id string is captured, so the worker thread never touches the
                        // HtmlElement itself.
                        string sElementId = elem.Id;
                        // A separate thread lets the click handler return without waiting for
                        // notificationAction to finish.
                        Thread actionThread = new Thread(() =>
                        {
                            DoAction(sElementId);
                        });
                        actionThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the click's worker thread or from page script; exceptions are logged here
        /// because an unhandled exception on a worker thread would end the process.
        /// </summary>
        public void DoAction(string id)
        {
            try
            {
                Program.MainFormReference.notificationAction(Notification, id);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("Document_Click-inner", ex, false);
            }
        }

        private void InjectsJavaScriptsInMain()
        {
            try
            {
                // disallowSelection must be defined by the loaded page; if the call fails, the
                // error is logged and the completion handler carries on.
                webBrowserOffer.Document.InvokeScript("disallowSelection");
            }
            catch (Exception exc)
            {
                cGlobalSettings.oLogger.WriteLogException("frmHtmlOfferNag:: InjectsJavaScriptsInMain: ", exc, false);
            }
        }

        /// <summary>
        /// Public so page script can call it through window.external; the form is closed first and
        /// then CloseApplication is called, both inside the same UIThread callback.
        /// </summary>
        public void CloseMain(bool nUrlHit = true)
        {
            try
            {
                this.UIThread(() =>
                {
                    this.Close();

                    Program.MainFormReference.CloseApplication();
                });
            }
            catch (Exception exc)
            {
                cGlobalSettings.oLogger.WriteLogException("frmHtmlOfferNag:: CloseMain: ", exc, false);
            }
        }
    }
}
