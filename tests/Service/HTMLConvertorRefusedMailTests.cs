using System;
using System.IO;
using WFLHTMLCONVERTOR;
using Xunit;

namespace Tests.Service
{
    // The service under mono-service with an SMTP server that refuses or throttles: what becomes of a notification
    // whose mail can't be sent.
    public class HTMLConvertorRefusedMailTests : IClassFixture<RefusingSmtpHost>
    {
        private readonly RefusingSmtpHost _service;
        /// <summary>
        /// Attempts are counted by sender address, so this id keeps this test's senders apart from
        /// any others.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 10);

        public HTMLConvertorRefusedMailTests(RefusingSmtpHost service) { _service = service; }

        [Fact]
        public void RefusedMailIsLoggedAndMarkedFailedOnceButThrottledMailStaysPending()
        {
            string refused = ServiceHost.Queue("refused" + _id + "@example.com", "Refused " + _id, "Dear Ali^Task.^", "form" + _id,
                "wf" + _id + "r", NotificationBodyTemplate.ActionOrNotifiedTemplate);
            string throttled = ServiceHost.Queue("throttled" + _id + "@example.com", "Throttled " + _id, "Dear Ali^Task.^", "form" + _id,
                "wf" + _id + "t", NotificationBodyTemplate.ActionOrNotifiedTemplate);
            try
            {
                // Tried again on the next tick: by then the refused one had its own chance to be tried again.
                Assert.True(ServiceHost.WaitFor(() => _service.Attempts.GetOrAdd("throttled" + _id + "@example.com", 0) >= 2));
                // is_send 2: marked failed after the 550 reply.
                Assert.Equal(2, ServiceHost.Status(refused));
                // One MAIL FROM only: the refused mail is not tried again, although the throttled
                // one is.
                Assert.Equal(1, _service.Attempts["refused" + _id + "@example.com"]);
                // Still 0 (pending) after the 421 reply, so a later tick tries it again.
                Assert.Equal(0, ServiceHost.Status(throttled));
                string log = File.ReadAllText(Path.Combine(_service.Work, "logs", "ErrorLog.xml"));
                Assert.Contains("Source=\"Send Notification(" + refused + ")\"", log);
                Assert.Contains("Source=\"Send Notification(" + throttled + ")\"", log);
                // The server's reply text reaches the error log.
                Assert.Contains("4.7.0 Too many messages.", log);
            }
            finally
            {
                Db.Execute("DELETE FROM wfl_notification_queue WHERE id = " + throttled);  // or any other service run would send it
            }
        }
    }
}
