/*
 * A Windows service with two jobs, both started in OnStart only when message sending is enabled. A
 * file watcher renders each new "_email.html" form in the forms folder to a PNG by running an
 * external capture program and waiting for it to finish. A 5-second timer drains the notification
 * queue under a shared lock: it sends each item, records the PNG the item references and dequeues
 * it, then deletes those images before committing the queue changes. Each tick turns the timer off
 * and re-enables it only while bRunning is still true, so OnStop, which clears bRunning under the
 * same lock, leaves it off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.IO;
using MIBERA.Workflow.Configuration;
using BLL;
using System.Diagnostics;

namespace WFLHTMLCONVERTOR
{
    public class HTMLConvertor : ServiceBase
    {
        /// <summary>
        /// Raises timer1_Elapsed every 5000 ms; the handler disables it while working so no new
        /// tick is scheduled during a long send.
        /// </summary>
        private System.Timers.Timer timer1;

        /// <summary>
        /// Held in a field so the watcher stays referenced after OnStart returns.
        /// </summary>
        private FileSystemWatcher oWatcher;

        /// <summary>
        /// Whether ticks should continue; set by OnStart, cleared under the lock by OnStop, and
        /// read when a tick re-enables the timer.
        /// </summary>
        private bool bRunning;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.timer1 = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
            this.timer1.Interval = 5000D;
            this.timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.timer1_Elapsed);
            this.ServiceName = "Service1";
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
        }


        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Serialises a queue pass in timer1_Elapsed with OnStop's shutdown of the timer.
        /// </summary>
        public static object oObjectLock = new object();

        public HTMLConvertor()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            // When sending is disabled, neither the timer nor the watcher starts, so the service
            // idles.
            if (MiberaMailMsg.EnableSendMsg)
            {
                timer1.Enabled = bRunning = true;

                oWatcher = new FileSystemWatcher();

                // Select the directory you wish to scan.
                oWatcher.Path = WatcherConfig.WorkflowFormsLocation;
                // Only new .html files raise Created; OnChanged narrows this further to
                // "_email.html".
                oWatcher.Filter = "*.html";

                // Add here the event. 
                oWatcher.Created += new FileSystemEventHandler(OnChanged);

                oWatcher.EnableRaisingEvents = true;

                // Creates or truncates an empty file and closes it at once; paths here are built
                // by plain concatenation, so the configured location must end with a separator.
                File.CreateText(WatcherConfig.WorkflowFormsLocation + "missa.txt").Close();
            }

        }

        /// <summary>
        /// Runs on a watcher thread. For example, "Order_Email.html" gives "order_email", then
        /// "order", so the image is written to the HTML forms path as "order.png".
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (e.Name.ToLower().EndsWith("_email.html"))
            {

                vLogProgress(" file found");

                // The capture loads the form through the local web site's UserForms path, using
                // the created file's name.
                string url = "http://localhost/Workflow/web/UserForms/" + e.Name;

                string imagePath = WebsiteConfig.WorkflowHtmlFormsPhysicalPath + @"\" + Path.GetFileNameWithoutExtension(e.Name).ToLower().Replace("_email", "") + ".png";


                vLogProgress(url + "   " + imagePath + "\n");

                CreateImage(url, imagePath);

            }
        }

        /// <summary>
        /// Blocks the caller until the capture process exits; a failure to start is logged and not
        /// rethrown, and the exit code is not checked.
        /// </summary>
        private void CreateImage(string url, string imagePath)
        {
            try
            {
                using (Process proc = new Process())
                {
                    vLogProgress(" open ie capture");

                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.FileName = @"C:\inetpub\wwwroot\Workflow\Web\bin\IECapt.exe";

                    // Double quotes are stripped from both values so that each one stays inside
                    // its own quoted argument.
                    proc.StartInfo.Arguments = "--url=\"" + url.Replace("\"", "") + "\" --out=\"" + imagePath.Replace("\"", "") + "\"";

                    proc.Start();

                    proc.WaitForExit();

                    vLogProgress(" finish ie capture");
                }
            }
            catch
            {
                vLogProgress("Create Image -> error Start IECapt");
            }
        }

        protected override void OnStop()
        {
            // Because bRunning is cleared under the lock, a tick already in progress finishes and
            // then leaves the timer disabled.
            lock (oObjectLock) timer1.Enabled = bRunning = false;
            vLogProgress(" stopped");
        }

        private void timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            // Disabled first so the timer schedules no further tick while the queue is being
            // drained.
            timer1.Enabled = false;

            lock (oObjectLock)

            {
                try
                {
                    NotificationQueue nq = new NotificationQueue();

                    List<string> imagesToDelete = new List<string>();

                    foreach (Notification oEmail in nq)
                    {
                        try
                        {

                            vLogProgress(" get notificatons ");

                            NotificationQueue.Send(oEmail);                                                        

                            // Only the part of ImagePath before the first '#' names the image; for
                            // example, "order#2" becomes "order.png" under the forms path.
                            imagesToDelete.Add(WebsiteConfig.WorkflowHtmlFormsPhysicalPath + @"\" + oEmail.ImagePath.Split('#')[0] + ".png");

                            // Reached only after a successful send, so a failed item stays queued.
                            nq.Dequeue(oEmail.ID);

                        }
                        catch (Exception ex)
                        {
                            ErrorLogHandler er = new ErrorLogHandler();
                            er.nInsertToLog(WebsiteConfig.ErrorLogPath + "ErrorLog.xml", "Send Notification("+ oEmail.ID +")",
                                ex.Message, ex.StackTrace, "");


                            // An item rejected with a "Too many messages" reply is logged but not
                            // passed to WriteError, unlike other failures.
                            if (!ex.Message.Contains("4.7.0 Too many messages."))
                            {
                                oEmail.ID.WriteError(2);
                            }
                           

                        }

                    }

                    try
                    {

                        // A failed delete jumps to the catch, which skips AcceptChanges, so none
                        // of this pass's dequeues are committed.
                        foreach (string image in imagesToDelete)
                        {
                            File.Delete(image);
                        }

                        // Alterações gravadas apenas deois de poder apagar as imagens
                        nq.AcceptChanges();

                    }
                    catch (Exception ex)
                    {
                        ErrorLogHandler er = new ErrorLogHandler();
                        er.nInsertToLog(WebsiteConfig.ErrorLogPath + "ErrorLog.xml", "Send Notification",
                            ex.Message, ex.StackTrace, "");
                    }

                    

                }
                catch (Exception ex)
                {
                    ErrorLogHandler er = new ErrorLogHandler();
                    er.nInsertToLog(WebsiteConfig.ErrorLogPath + "ErrorLog.xml", "Send Notification",
                        ex.Message, ex.StackTrace, "");
                }

            }


            // Re-enables the timer only if OnStop has not cleared bRunning in the meantime.
            lock (oObjectLock) timer1.Enabled = bRunning;

        }

        /// <summary>
        /// Writes the message and a "-----" separator to ServiceLog.txt, creating the file on first
        /// use; every exception is swallowed, so logging never fails the caller.
        /// </summary>
        public static void vLogProgress(string sMsg)
        {
            try
            {

                if (!File.Exists(WatcherConfig.WorkflowFormsLocation + "ServiceLog.txt"))
                {

                    using (StreamWriter sw1 = File.CreateText(WatcherConfig.WorkflowFormsLocation + "ServiceLog.txt"))
                    {
                        sw1.WriteLine(sMsg);
                        sw1.WriteLine("-----");
                    }

                }
                else
                {
                    using (StreamWriter sw1 = File.AppendText(WatcherConfig.WorkflowFormsLocation + "ServiceLog.txt"))
                    {
                        sw1.WriteLine(sMsg);
                        sw1.WriteLine("-----");
                    }

                }




            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes each file in the forms folder whose path ends in lowercase "html", whether or
        /// not a dot comes before it.
        /// </summary>
        private void vDeleteHTMLfiles()
        {

            string[] sFiles = Directory.GetFiles(WatcherConfig.WorkflowFormsLocation);

            foreach (string sFile in sFiles)
            {
                if (sFile.EndsWith("html"))
                {
                    File.Delete(sFile);
                }
            }
        }
    }
}
