/*
 * Starts the notification service through its start.sh in a background bash process, against the
 * tests' database, with a fresh temporary work folder. It also gives tests static helpers to queue
 * notifications, read their is_send status and poll for a condition. The constructor blocks until
 * the service has written forms/missa.txt. Dispose sends SIGTERM, waits and deletes the work
 * folder. Each subclass picks the ports and decides whether the script starts its own SMTP
 * debugging server; RefusingSmtpHost serves SMTP itself on a background thread.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using MIBERA.Workflow.Configuration;
using WFLHTMLCONVERTOR;

namespace Tests.Service
{
    // The notification service run the way it is run (003_WorkflowHTMLConvertor/start.sh: the web-site stand-in, SMTP,
    // a work folder, mono-service) on the tests' database, once per test class; stopped (SIGTERM) on Dispose.
    public abstract class ServiceHost : IDisposable
    {
        /// <summary>
        /// Unique per host, so two fixtures alive at once share no logs, forms or images.
        /// </summary>
        public readonly string Work = Path.Combine(Path.GetTempPath(), "wflhtmlconvertor-" + Guid.NewGuid().ToString("N"));
        private readonly Process _start;

        protected ServiceHost(int smtpPort, int webPort, bool smtpStandIn)
        {
            // With the trailing slash removed, bin names net48. Four Parent steps then reach the
            // folder above tests, and bin.Parent.Name is the build configuration.
            DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));  // tests/bin/<configuration>/net48
            string root = bin.Parent.Parent.Parent.Parent.FullName;
            Directory.CreateDirectory(Work);
            // bash -c runs with $0 as the script path and $1 as the work folder. exec replaces
            // that bash with the script, and all output goes to start.log, which the start failure
            // message reads.
            ProcessStartInfo start = new ProcessStartInfo("bash", "-c 'exec bash \"$0\" \"$1\" > \"$1/start.log\" 2>&1' "
                + root + "/003_WorkflowHTMLConvertor/start.sh " + Work) { UseShellExecute = false };
            // Only the database name is taken from the connection string; PostgreSQL client tools
            // read it from PGDATABASE.
            start.EnvironmentVariables["PGDATABASE"] = Regex.Match(DatabaseConfig.WorkflowDBConnectionString, "Database=([^;]+)").Groups[1].Value;
            start.EnvironmentVariables["LOAD_DB"] = "0";
            start.EnvironmentVariables["SMTP_PORT"] = smtpPort.ToString();
            start.EnvironmentVariables["WEB_PORT"] = webPort.ToString();
            start.EnvironmentVariables["SMTP_STANDIN"] = smtpStandIn ? "1" : "0";
            // Uses the same configuration folder name as the tests' own build.
            start.EnvironmentVariables["SERVICE_BIN"] = Path.Combine(root, "003_WorkflowHTMLConvertor", "bin", bin.Parent.Name, "net48");
            _start = Process.Start(start);
            // Allows 60 seconds, twice WaitFor's default, for the whole chain to come up.
            if (!WaitFor(() => File.Exists(Path.Combine(Work, "forms", "missa.txt")), 60))  // written by OnStart
                throw new Exception("The service did not start: " + File.ReadAllText(Path.Combine(Work, "start.log")));
        }

        public virtual void Dispose()
        {
            // Because of exec, _start.Id is the script's own process, so SIGTERM reaches it
            // directly. The wait is capped at 20 seconds, and the folder is deleted after it
            // either way.
            Process.Start("kill", "-TERM " + _start.Id).WaitForExit();
            _start.WaitForExit(20000);
            Directory.Delete(Work, true);
        }

        // What the web-site stand-in answers: actions/<workflow>.txt (GetuUserAction), forms/<form>.html (RetriveformContent).
        public void WebFile(string path, string text)
        {
            // The path is taken relative to Work/web, and each call overwrites any earlier answer.
            File.WriteAllText(Path.Combine(Work, "web", path), text);
        }

        // Queued the way the web site does it (NotificationQueue.Enqueue, then AcceptChanges); returns the row's id.
        public static string Queue(string from, string subject, string body, string form, string workflow, NotificationBodyTemplate template)
        {
            NotificationQueue queue = new NotificationQueue();
            // Recipient, form suffix, action, document id 12 and user are fixed here. Only sender,
            // subject, body, form, workflow and template vary.
            queue.Enqueue(from, "ali@example.com", subject, body, form + "#ali", workflow, "Approve", 12, "ali", template);
            queue.AcceptChanges();
            // The row is found again by its workflow id, so each call needs a workflow id not used
            // before. Rows[0] throws if nothing was stored.
            return Db.Query("SELECT id FROM wfl_notification_queue WHERE workflow_id = '" + workflow + "'").Rows[0][0].ToString();
        }

        public static int Status(string id)
        {
            // In these tests 1 means sent, 2 marks a refused mail, and 0 one still pending.
            return Convert.ToInt32(Db.Query("SELECT is_send FROM wfl_notification_queue WHERE id = " + id).Rows[0][0]);
        }

        public static bool WaitFor(Func<bool> done, int seconds = 30)
        {
            // Checks every 200 ms until the deadline, then once more, so a condition that turns
            // true during the last sleep still counts.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
                if (done()) return true;
            return done();
        }
    }

    // With the SMTP stand-in (python3 -m smtpd DebuggingServer; the mails go to smtp.log).
    public sealed class SmtpStandInHost : ServiceHost
    {
        /// <summary>
        /// SMTP on 8331 and web answers on 8381; the action links that HTMLConvertorTests asserts
        /// use the web port.
        /// </summary>
        public SmtpStandInHost() : base(8331, 8381, true) { }
    }

    // With an SMTP server that refuses the senders named "refused..." (550) and throttles those named "throttled..."
    // (421 4.7.0 Too many messages.), counting each sender's attempts.
    public sealed class RefusingSmtpHost : ServiceHost
    {
        /// <summary>
        /// Keyed by the MAIL FROM address. The tests read it while Serve updates it from its own
        /// thread.
        /// </summary>
        public readonly ConcurrentDictionary<string, int> Attempts = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Field initializers run before the base constructor launches the service, so the port is
        /// already listening when the service first connects.
        /// </summary>
        private readonly TcpListener _smtp = Listen(8332);

        /// <summary>
        /// Port 8332 matches the listener. Passing false keeps the script from starting its own
        /// SMTP server.
        /// </summary>
        public RefusingSmtpHost() : base(8332, 8382, false) { new Thread(Serve) { IsBackground = true }.Start(); }

        private static TcpListener Listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            return listener;
        }

        private void Serve()
        {
            for (;;)
            {
                try
                {
                    using (TcpClient client = _smtp.AcceptTcpClient())
                    {
                        StreamReader reader = new StreamReader(client.GetStream());
                        StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                        writer.WriteLine("220 localhost");
                        // Reads commands until QUIT or until the client closes the connection.
                        for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT");)
                        {
                            // Counts one attempt for each MAIL FROM, so every retry of a mail adds
                            // one.
                            string sender = Regex.Match(line, "^MAIL FROM:<(.*)>").Groups[1].Value;
                            if (sender.Length > 0) Attempts.AddOrUpdate(sender, 1, (key, n) => n + 1);
                            if (line.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                // Discards the message text up to the lone '.' line, then falls
                                // through to the reply below.
                                while ((line = reader.ReadLine()) != null && line != ".") { }
                            }
                            // The sender comes from the current line only, so only the MAIL FROM
                            // reply is refused or throttled. Every other command, including the
                            // end of DATA, gets 250 OK.
                            writer.WriteLine(sender.StartsWith("refused") ? "550 5.7.1 Sender refused." :
                                sender.StartsWith("throttled") ? "421 4.7.0 Too many messages." : "250 OK");
                        }
                        writer.WriteLine("221 bye");
                    }
                }
                catch (IOException) { }
                catch (Exception) { return; }  // stopped
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Stopping the listener makes the pending AcceptTcpClient throw, which ends Serve
            // through its general catch.
            _smtp.Stop();
        }
    }
}
