/*
 * Keeps a queue of e-mail notifications in a DataSet and sends each one as an HTML message.
 * Enqueue adds rows, the enumerator turns rows into Notification objects, Dequeue records IDs to
 * mark as sent, and AcceptChanges applies those marks and writes the DataSet through WriteDB. Send
 * builds one message: it fetches the user's allowed action from a web page, makes sure a PNG
 * snapshot of the form exists (rendering it with an external capture program if not), and embeds
 * that image. It then adds approve/reject links or the assign or notify text, plus an attachment
 * list, and delivers the message over SMTP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace WFLHTMLCONVERTOR
{
    /// <summary>
    /// Enumerable over Notification so callers can foreach the queue; it reads the first DataTable
    /// live, so rows added by Enqueue during a loop are also visited.
    /// </summary>
    public class NotificationQueue : IEnumerable<Notification>
    {
        /// <summary>
        /// Accumulates quoted, comma-terminated IDs from Dequeue until AcceptChanges turns them
        /// into a Select filter and clears it.
        /// </summary>
        private StringBuilder sbDeleted;
        /// <summary>
        /// Backing store for the queue; all members use only Tables[0].
        /// </summary>
        private DataSet dsNotification = null;
        /// <summary>
        /// LoadQueue runs first so the table exists before Enqueue or enumeration touch Tables[0].
        /// </summary>
        public NotificationQueue()
        {
            LoadQueue();
            sbDeleted = new StringBuilder();
        }

        /// <summary>
        /// Adds a row with a new Guid ID, IS_SEND 0 and the local time as CREATION_DATE. The row
        /// stays in memory until AcceptChanges calls WriteDB. Every column name used here must
        /// exist in Tables[0], or the DataRow indexer throws ArgumentException.
        /// </summary>
        public void Enqueue(string From, string To, string Subject, string Body, string ImagePath, string WorkflowID, string ActivityName, int DocumentID,
            string UserName, NotificationBodyTemplate BodyTemplate)
        {
            DataRow row = dsNotification.Tables[0].NewRow();
            row["ID"] = Guid.NewGuid();
            row["From"] = From;
            row["To"] = To;
            row["Subject"] = Subject;
            row["Body"] = Body;
            row["ImagePath"] = ImagePath;
            row["WorkflowID"] = WorkflowID;
            row["ActivityName"] = ActivityName;
            row["DocumentID"] = DocumentID;
            row["UserName"] = UserName;
            // The enum is stored as its integer value and cast back in GetEnumerator, so changing
            // enum values alters how stored rows are read.
            row["BodyTemplate"] = (int)BodyTemplate;
            row["IS_SEND"] = 0;
            row["CREATION_DATE"] = DateTime.Now;
            dsNotification.Tables[0].Rows.Add(row);
        }

        /// <summary>
        /// Only records the ID; the row itself is untouched until AcceptChanges. Calling it twice
        /// with the same ID just repeats the ID in the IN list, which selects the row once.
        /// </summary>
        public void Dequeue(string ID)
        {
            sbDeleted.Append("'");
            sbDeleted.Append(ID);
            sbDeleted.Append("'");
            sbDeleted.Append(",");
        }

        /// <summary>
        /// Flags the recorded IDs as sent, persists the DataSet and clears the list, so each
        /// Dequeue is applied at most once.
        /// </summary>
        public void AcceptChanges()
        {
            if (sbDeleted.Length > 0)
            {
                // After two Dequeue calls the builder holds 'a','b', and TrimEnd removes the final
                // comma, giving the filter ID in ('a','b').
                DataRow[] rows = dsNotification.Tables[0].Select("ID in (" + sbDeleted.ToString().TrimEnd(',') + ")");
                foreach (DataRow row in rows)
                {
                    row["IS_SEND"] = 1;
                    // DataSet.AcceptChanges commits the state of every row in every table,
                    // including newly enqueued rows, to Unchanged.
                    dsNotification.AcceptChanges();
                }
            }
            // Runs even when nothing was dequeued, so rows added by Enqueue are written too.
            dsNotification.WriteDB();
            // Clearing here keeps already applied IDs out of the next AcceptChanges.
            sbDeleted.Length = 0;
        }

        /// <summary>
        /// Yields every row of the first table regardless of its IS_SEND value, building a fresh
        /// Notification for each.
        /// </summary>
        public IEnumerator<Notification> GetEnumerator()
        {
            // The Tables.Count check yields nothing if no table exists. Rows.Count is re-read on
            // every pass.
            for (int i = 0; i < (dsNotification.Tables.Count > 0 ? dsNotification.Tables[0].Rows.Count : 0); i++)
            {
                // Subject gets &apos; turned back into an apostrophe, and Body is HTML-decoded.
                // Convert.ToInt32 and Convert.ToDateTime throw on DBNull, while Convert.ToString
                // gives an empty string for a null UserName.
                yield return new Notification()
                {
                    ID = dsNotification.Tables[0].Rows[i]["ID"].ToString(),
                    To = dsNotification.Tables[0].Rows[i]["To"].ToString(),
                    From = dsNotification.Tables[0].Rows[i]["From"].ToString(),
                    ImagePath = dsNotification.Tables[0].Rows[i]["ImagePath"].ToString(),
                    WorkflowID = dsNotification.Tables[0].Rows[i]["WorkflowID"].ToString(),
                    ActivityName = dsNotification.Tables[0].Rows[i]["ActivityName"].ToString(),
                    Subject = dsNotification.Tables[0].Rows[i]["Subject"].ToString().Replace("&apos;","'"),
                    Body = HttpUtility.HtmlDecode(dsNotification.Tables[0].Rows[i]["Body"].ToString()),
                    DocumentID = Convert.ToInt32(dsNotification.Tables[0].Rows[i]["DocumentID"]),
                    UserName = Convert.ToString(dsNotification.Tables[0].Rows[i]["UserName"]),
                    BodyTemplate = (NotificationBodyTemplate)Convert.ToInt32(dsNotification.Tables[0].Rows[i]["BodyTemplate"]),
                    CreationDate = Convert.ToDateTime(dsNotification.Tables[0].Rows[i]["CREATION_DATE"])
                };
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Core Mechanism - Send

        /// <summary>
        /// Builds and sends one HTML mail for the notification, overwriting its Body on the way.
        /// Exceptions from the web calls, file access or SMTP are not caught here; the finally only
        /// disposes the message.
        /// </summary>
        public static void Send(Notification oNotification)
        {

            // Disposed in the finally block, which also disposes the attachments added to it.
            MailMessage msg = new MailMessage();
            try
            {

                //From
                msg.From = new MailAddress(oNotification.From);

                // To
                msg.To.Add(oNotification.To);

                // Subject
                msg.Subject = oNotification.Subject;

                // Encoding
                msg.BodyEncoding = System.Text.Encoding.UTF8;

                //Html Body
                msg.IsBodyHtml = true;

                //Priority
                msg.Priority = MailPriority.Normal;

                //Smtp
                SmtpClient client = new SmtpClient
                                        (MIBERA.Workflow.Configuration.MiberaMailMsg.SmtpHost);
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                // With Exchange the process identity authenticates; otherwise explicit credentials
                // are set further down.
                client.UseDefaultCredentials = MIBERA.Workflow.Configuration.MiberaMailMsg.IsExchange;

                //Action Links//
                Boolean bIsListen = false, bIsAssign = false;

                //sAction Title is only for approve//
                String sActionTitle = String.Empty;
                // Calls the page variant with Process.aspx replaced by Process2.aspx. The flags
                // come back false and sActionTitle stays empty unless the page answers with
                // exactly three comma-separated values.
                GetUserAction(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPath.Replace("Process.aspx",
                    "Process2.aspx"),
                    ref bIsListen, ref bIsAssign, ref sActionTitle, oNotification.WorkflowID,
                    oNotification.ActivityName,oNotification.UserName);
                HTMLConvertor.vLogProgress("       jab  user action   \n");
                // Collects the HTML that later replaces {0} in the body: form image, action table
                // and attachment list.
                string formHtml = "";
                //form Image 
                HTMLConvertor.vLogProgress("  before  checking the  image  \n");
                HTMLConvertor.vLogProgress("  ####");
                HTMLConvertor.vLogProgress(MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsPhysicalPath + "\\" + oNotification.ImagePath.Split('#')[0] + ".png");
                // The PNG acts as a cache keyed by form name. For an ImagePath of FormA#user1, the
                // file FormA.png is looked up and is generated only when missing.
                if (!System.IO.File.Exists(MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsPhysicalPath + "\\" + oNotification.ImagePath.Split('#')[0] + ".png"))
                {
                    HTMLConvertor.vLogProgress("       the image does not exist  \n");
                    // Part 1 of ImagePath is the user name used to fetch the form; an ImagePath
                    // without '#' makes this index throw IndexOutOfRangeException.
                    GenerateFormImage(oNotification.ImagePath.Split('#')[0], oNotification.ImagePath.Split('#')[1]);
                    HTMLConvertor.vLogProgress("       finish  generating the image  :)  \n");
                }


                // Attachment opens the file immediately, so if generation produced no PNG (for
                // example, the form content came back empty) this throws.
                Attachment formImage = new Attachment(MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsPhysicalPath +
                                                    "\\" + oNotification.ImagePath.Split('#')[0] + ".png");
                formImage.ContentDisposition.Inline = true;
                // Content ID 1 is what cid:1 in formHtml refers to; IDs 2 and 3 are used for the
                // approve and reject icons.
                formImage.ContentId = "1";
                msg.Attachments.Add(formImage);
                formHtml = formHtml + "<br/><img src='cid:" + formImage.ContentId +
                                                "'/>";
                formHtml = formHtml + "<br/>";
                //Action
                formHtml = formHtml ?? "";
                // Only this template splits the body on '^'. For any other template the body is
                // used as the final format string as is, so its {0} receives formHtml and any
                // other unescaped brace makes string.Format throw FormatException.
                if (oNotification.BodyTemplate == NotificationBodyTemplate.ActionOrNotifiedTemplate)
                {
                    // Doubling the braces lets the body parts pass through the template format and
                    // the final string.Format(Body, formHtml) as literal text, with the second
                    // format undoing the doubling.
                    oNotification.Body = oNotification.Body.Replace("{", "{{").Replace("}", "}}");
                    // Listen takes priority: when both flags are true, the approve/reject table is
                    // built and the assign template is not used.
                    if (bIsListen || bIsAssign)
                    {
                        if (bIsListen)
                        {
                            // For a body A^B^C, the template gets A as {0}, B as {1} and the
                            // literal {0} as {2}, then C is appended. The {0} left in the result
                            // is filled with formHtml at the end. Fewer than two '^' in the body
                            // makes Split indexing throw.
                            oNotification.Body = string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.ActionBodyTemplate,
                                oNotification.Body.Split('^')[0],
                                oNotification.Body.Split('^')[1], "{0}") + oNotification.Body.Split('^')[2];



                            //Attachments
                            Attachment approveImage = new Attachment(MIBERA.Workflow.Configuration.MiberaMailMsg.ApprovePath);
                            // Inline disposition with content ID 2 makes the approve icon render
                            // inside the HTML through cid:2.
                            approveImage.ContentDisposition.Inline = true;
                            approveImage.ContentId = "2";
                            msg.Attachments.Add(approveImage);

                            // Reject icon, referenced as cid:3.
                            Attachment rejectImage = new Attachment(MIBERA.Workflow.Configuration.MiberaMailMsg.RejectPath);
                            rejectImage.ContentDisposition.Inline = true;
                            rejectImage.ContentId = "3";
                            msg.Attachments.Add(rejectImage);

                            //Action Links
                            formHtml = formHtml + "<br/>";
                            formHtml = formHtml + "<table  cellspacing=\"0\" cellpadding=\"0\">";

                            // A non-empty title is expected in the form ApproveLabel#RejectLabel.
                            // Index 0 labels the approve link and index 1 the reject link, so a
                            // title without '#' throws IndexOutOfRangeException.
                            if (!string.IsNullOrEmpty(sActionTitle))
                            {
                                string[] arrActionTitles = sActionTitle.Split('#');
                                formHtml = formHtml + "<tr>";

                                //Approve Cell 
                                formHtml = formHtml + "<td style=''>";
                                // The workflow ID, activity, document ID and user are each
                                // encrypted with CRYPTO.Encrypt and then URL-encoded. CD carries
                                // CreationDate in its default ToString form, unencoded, and AT
                                // carries the label text unencoded.
                                formHtml = formHtml + "<a href='" + string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPathExternal,
                                        "action=approve&AT=" + arrActionTitles[0] + "&CD=" + oNotification.CreationDate +
                                        "&WFID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.WorkflowID)) +
                                        "&ACTIVITY=" +
                                        HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.ActivityName)) +
                                        "&DOCID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.DocumentID.ToString())) +
                                        "&AUTUSER=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.UserName))) +
                                        "'><img src='cid:" + approveImage.ContentId + "' width='30px' height='30px' /></a>";
                                formHtml = formHtml + "</td>";

                                //------
                                formHtml = formHtml + "<td width='10'>";
                                formHtml = formHtml + "</td>";


                                //Reject Cell 
                                formHtml = formHtml + "<td style=''>";
                                formHtml = formHtml + "<a href='" + string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPathExternal
                                            , "action=Reject&AT=" + arrActionTitles[1] + "&CD=" + oNotification.CreationDate +
                                            "&WFID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.WorkflowID)) +
                                            "&ACTIVITY=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.ActivityName)) +
                                            "&DOCID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.DocumentID.ToString())) +
                                            "&AUTUSER=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.UserName))) +
                                            "'><img src='cid:" + rejectImage.ContentId + "' width='30px' height='30px' /></a>";
                                formHtml = formHtml + "</td>";
                                formHtml = formHtml + "</tr>";


                                // Action Labels
                                formHtml = formHtml + "<tr>";
                                formHtml = formHtml + "<td>";
                                formHtml = formHtml +
                                                "<span id=\"lblApprove\" style=\"font-size:12px\">" + arrActionTitles[0] +
                                                "</span>";

                                formHtml = formHtml + "</td>";

                                formHtml = formHtml + "<td width='10'>";
                                formHtml = formHtml + "</td>";

                                formHtml = formHtml + "<td>";
                                formHtml = formHtml +
                                                "<span id=\"lblReject\" style=\"font-size:12px\">" + arrActionTitles[1] +
                                                "</span><br/>";
                                formHtml = formHtml + "</td>";
                                formHtml = formHtml + "</tr>";
                            }
                            else
                            {
                                // Without a title, the fixed words Approve and Reject are used
                                // both as AT values and as labels.
                                formHtml = formHtml + "<tr>";

                                //Approve Cell 
                                formHtml = formHtml + "<td style=''>";
                                formHtml = formHtml + "<a href='" + string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPathExternal
                                            , "action=approve&AT=Approve&CD=" + oNotification.CreationDate +
                                            "&WFID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.WorkflowID)) +
                                            "&ACTIVITY=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.ActivityName)) +
                                            "&DOCID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.DocumentID.ToString())) +
                                            "&AUTUSER=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.UserName))) +
                                            "'><img src='cid:" + approveImage.ContentId + "' width='30px' height='30px' /></a>";
                                formHtml = formHtml + "</td>";

                                //------
                                formHtml = formHtml + "<td width='10'>";
                                formHtml = formHtml + "</td>";


                                //Reject Cell 
                                formHtml = formHtml + "<td style=''>";
                                formHtml = formHtml + "<a href='" + string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPathExternal
                                                , "action=Reject&AT=Reject&CD=" + oNotification.CreationDate +
                                                "&WFID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.WorkflowID)) +
                                                "&ACTIVITY=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.ActivityName)) +
                                                "&DOCID=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.DocumentID.ToString())) +
                                                "&AUTUSER=" + HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.UserName))) +
                                                "'><img src='cid:" + rejectImage.ContentId + "' width='30px' height='30px' /></a>";
                                formHtml = formHtml + "</td>";
                                formHtml = formHtml + "</tr>";


                                //Action Labels
                                formHtml = formHtml + "<tr>";
                                formHtml = formHtml + "<td >";
                                formHtml = formHtml + "<span id=\"lblApprove\" style=\"font-size:12px\">Approve</span>";

                                formHtml = formHtml + "</td>";

                                formHtml = formHtml + "<td width='10'>";
                                formHtml = formHtml + "</td>";

                                formHtml = formHtml + "<td >";
                                formHtml = formHtml + "<span id=\"lblReject\" style=\"font-size:12px\">Reject</span><br/>";
                                formHtml = formHtml + "</td>";
                                formHtml = formHtml + "</tr>";
                            }

                            // The table is closed only in the listen branch, the only branch that
                            // opens it.
                            formHtml = formHtml + "</table>";
                        }
                        else
                        {
                            // Assign uses its own template with the same three-part split, and no
                            // action links are added.
                            oNotification.Body = string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.AssignBodyTemplate,
                                oNotification.Body.Split('^')[0],
                                oNotification.Body.Split('^')[1], "{0}") + oNotification.Body.Split('^')[2];
                        }
                    }
                    else
                    {
                        // When neither flag is set, the notify template is used with the same
                        // three-part split.
                        oNotification.Body = string.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.NotifyBodyTemplate,
                            oNotification.Body.Split('^')[0],
                            oNotification.Body.Split('^')[1], "{0}") + oNotification.Body.Split('^')[2];
                    }
                }
                else
                {
                    oNotification.Body = oNotification.Body;
                }

                //Attachments
                formHtml += sDrawAttachments(oNotification.WorkflowID, HttpUtility.UrlEncode(OBRITIX.Framework.Common.CRYPTO.Encrypt(oNotification.UserName)));

                //Message
                msg.Body = string.Format(oNotification.Body, formHtml).Replace("&apos;","'");

                // Outside Exchange, the sender address becomes the SMTP user name with the
                // configured password, and SSL and host come from configuration.
                if (!MIBERA.Workflow.Configuration.MiberaMailMsg.IsExchange)
                {
                    client.Credentials =
                        new NetworkCredential(oNotification.From,
                            MIBERA.Workflow.Configuration.MiberaMailMsg.EmailPassword);
                    client.EnableSsl = MIBERA.Workflow.Configuration.MiberaMailMsg.EnableSsl;
                    // Replaces the SmtpHost given to the SmtpClient constructor, so in this mode
                    // the Host setting decides the server.
                    client.Host = MIBERA.Workflow.Configuration.MiberaMailMsg.Host;
                }
                // The port is applied in both modes.
                client.Port = MIBERA.Workflow.Configuration.MiberaMailMsg.SmtpPort;
               
                client.Send(msg);
            }
            finally
            {
                // Runs whether sending succeeded or threw, releasing the message and its
                // attachment file handles.
                if (msg != null)
                    msg.Dispose();
            }

        }



        #endregion

        #region Miscellaneous

        /// <summary>
        /// Builds the DataSet named Notifications and fills it through Load; if that leaves it with
        /// no tables, the empty schema is created.
        /// </summary>
        private void LoadQueue()
        {
            dsNotification = new DataSet("Notifications");
            dsNotification.Load();
            if (dsNotification.Tables.Count == 0)
            {
                AddInitialTable();
            }
        }

        /// <summary>
        /// Defines the schema that Enqueue writes and GetEnumerator reads; the column names here
        /// must match theirs.
        /// </summary>
        private void AddInitialTable()
        {
            DataTable tblNotification = new DataTable("Notification");
            tblNotification.Columns.Add("ID", typeof(string));
            tblNotification.Columns.Add("From", typeof(string));
            tblNotification.Columns.Add("To", typeof(string));
            tblNotification.Columns.Add("Body", typeof(string));
            tblNotification.Columns.Add("Subject", typeof(string));
            tblNotification.Columns.Add("ImagePath", typeof(string));
            tblNotification.Columns.Add("WorkflowID", typeof(string));
            tblNotification.Columns.Add("ActivityName", typeof(string));
            tblNotification.Columns.Add("DocumentID", typeof(int));
            tblNotification.Columns.Add("UserName", typeof(string));
            tblNotification.Columns.Add("BodyTemplate", typeof(int));
            tblNotification.Columns.Add("IS_SEND", typeof(int));
            tblNotification.Columns.Add("CREATION_DATE", typeof(DateTime));
            dsNotification.Tables.Add(tblNotification);
        }

        //get User Action
        private static void GetUserAction(String PageURL, ref Boolean bIsListen, ref Boolean bIsAssign, ref String sActionTitle, String WorkflowID, String ActivityName, string UserName)
        {
            // The flags are reset, but sActionTitle keeps the caller's value when the response
            // does not parse.
            bIsListen = false;
            bIsAssign = false;

            
            // Logs the query with raw values, while the real request below URL-encodes them.
            HTMLConvertor.vLogProgress(String.Format(PageURL,
                "action=GetuUserAction&WorkflowID=" + WorkflowID + "&ActivityName=" + ActivityName + "&UserName=" + UserName));
            // PageURL holds a {0} placeholder, and the whole query string is formatted into it.
            var request = (HttpWebRequest)WebRequest.Create(String.Format(PageURL,
            "action=GetuUserAction&WorkflowID=" + HttpUtility.UrlEncode(WorkflowID) + "&ActivityName=" + HttpUtility.UrlEncode(ActivityName)+"&UserName="+HttpUtility.UrlEncode(UserName)));

            // POST with a zero-length body; all input travels in the query string.
            request.Method = "POST";
            request.ContentType = "text/xml; encoding='utf-8';";

            //POST the data.
            var bytes = new byte[0];
            request.ContentLength = bytes.Length;

            // Authenticates with the credentials of the running process.
            request.Credentials = CredentialCache.DefaultCredentials;
            var reqStream = request.GetRequestStream();
            reqStream.Write(bytes, 0, bytes.Length);
            reqStream.Close();

            using (var response = (HttpWebResponse)request.GetResponse())
            if (response != null)
            {
                var objReader = new System.IO.StreamReader(response.GetResponseStream());
                var result = objReader.ReadToEnd();
                // A response of true,false,Approve#Reject gives listen true, assign false and the
                // title Approve#Reject. Any other part count leaves the defaults.
                // Convert.ToBoolean throws FormatException for text other than true or false, and
                // a title containing a comma breaks the three-part split.
                if (!string.IsNullOrEmpty(result) && result.Split(',').Length == 3)
                {
                    bIsListen = Convert.ToBoolean(result.Split(',')[0]);
                    bIsAssign = Convert.ToBoolean(result.Split(',')[1]);
                    sActionTitle = Convert.ToString(result.Split(',')[2]);
                }
            }
        }




        //Generate Form Image

        private static void GenerateFormImage(string formName, string UserName)
        {
            // Fetches the form HTML, strips its scripts, writes it beside the forms as
            // formName_Email.html, has the capture program render that page to formName.png, then
            // deletes the HTML.
            HTMLConvertor.vLogProgress("  INSIDE  GENERATE IMAGE FUNCTION");
            // Uses the same Process2.aspx variant of the page path as GetUserAction.
            string formContent = GetFormContent(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPath.Replace("Process.aspx",
                "Process2.aspx"), formName, UserName);
            if (!string.IsNullOrEmpty(formContent))
            {
                HTMLConvertor.vLogProgress("formContent = there is  a content in the file  ");
                // Lazily matches from an opening script tag to the first /> or closing tag, with
                // (?s) letting the match span lines. Matching is case-sensitive, so a second pass
                // handles upper case.
                Regex oScriptTag = new Regex(@"(?s)<\s?script.*?(/\s?>|<\s?/\s?script\s?>)",
                        RegexOptions.IgnorePatternWhitespace);
                formContent = oScriptTag.Replace(formContent, string.Empty);
                // Same pattern for upper-case SCRIPT tags.
                oScriptTag = new Regex(@"(?s)<\s?SCRIPT.*?(/\s?>|<\s?/\s?SCRIPT\s?>)",
                        RegexOptions.IgnorePatternWhitespace);
                formContent = oScriptTag.Replace(formContent, string.Empty);
                //Replacing <adsm:header main server control with its script code
                if (formContent.IndexOf("<h3 id=\"bug_title\" style=\"text-align:center;color:blue\"> </h3>") != -1)
                {
                    // Puts back a single script that copies document.title into the empty
                    // bug_title heading. Two exact spellings are checked, one with a space inside
                    // the heading and one without.
                    formContent = formContent.Replace("<h3 id=\"bug_title\" style=\"text-align:center;color:blue\"> </h3>", "<h3 id=\"bug_title\" style=\"text-align:center;color:blue\"><script type=\"text/javascript\">document.getElementById(\"bug_title\").innerHTML= document.title</script></h3>");
                }
                else if (formContent.IndexOf("<h3 id=\"bug_title\" style=\"text-align:center;color:blue\"></h3>") != -1)
                {
                    formContent = formContent.Replace("<h3 id=\"bug_title\" style=\"text-align:center;color:blue\"></h3>", "<h3 id=\"bug_title\" style=\"text-align:center;color:blue\"><script type=\"text/javascript\">document.getElementById(\"bug_title\").innerHTML= document.title</script></h3>");
                }
                else
                {
                    //add as it no title found
                    formContent += ' ';
                }

                // The HTML goes into the physical forms folder so the capture program can reach it
                // through the virtual path built below.
                string filePath = MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsPhysicalPath + "\\" +
                                    formName + "_Email.html";
                HTMLConvertor.vLogProgress("Time Before Write File All Text : " + DateTime.Now.ToString());
                // Written as UTF-8, overwriting any earlier file with the same name.
                System.IO.File.WriteAllText(filePath, formContent , Encoding.UTF8);
                HTMLConvertor.vLogProgress("Time After Write File All Text : " + DateTime.Now.ToString());

                //Generate Image
                string imagePath = MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsPhysicalPath + "\\" +
                                    formName + ".png";
                // The capture program is started directly, without the shell, and disposed after
                // it exits.
                using (System.Diagnostics.Process proc = new System.Diagnostics.Process())
                {
                    proc.StartInfo.UseShellExecute = false;
                    // The executable is expected in the same directory as the configured compiler
                    // path.
                    proc.StartInfo.FileName = System.IO.Path.GetDirectoryName(MIBERA.Workflow.Configuration.DesignerConfig.WFCompilerPath) + "\\IECapt.exe";
                    HTMLConvertor.vLogProgress(System.IO.Path.GetDirectoryName(MIBERA.Workflow.Configuration.DesignerConfig.WFCompilerPath) + "\\IECapt.exe");
                    HTMLConvertor.vLogProgress("  URL= " + MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsVirtualPath + "/" + formName + "_Email.html");
                    HTMLConvertor.vLogProgress(" imagePath  =  " + imagePath);
                    // Each argument is wrapped in quotes after removing any quotes inside the
                    // values, so paths with spaces stay one argument.
                    proc.StartInfo.Arguments = "\"--url="
                                                + (MIBERA.Workflow.Configuration.WebsiteConfig.WorkflowHtmlFormsVirtualPath +
                                                "/" + formName + "_Email.html").Replace("\"", string.Empty)
                                                + "\" \"--out=" + imagePath.Replace("\"", string.Empty) + "\"";
                    HTMLConvertor.vLogProgress("arguments    : = " + proc.StartInfo.Arguments);
                    // Waits two seconds after writing the HTML before starting the capture.
                    System.Threading.Thread.Sleep(2000);
                    proc.Start();
                    HTMLConvertor.vLogProgress("   START ");
                    // Blocks with no timeout until the capture program exits.
                    proc.WaitForExit();
                    HTMLConvertor.vLogProgress("  End Generating Image ");
                }
                // Only the temporary HTML is deleted; the PNG stays so later sends find it through
                // File.Exists.
                System.IO.File.Delete(filePath);
            }
        }

        //Get Form Content
        private static String GetFormContent(String PageURL, String formName, String UserName)
        {
            // Returns the page's response body, or an empty string when the request fails or
            // yields no response.
            HTMLConvertor.vLogProgress("  ### Inside  GetFormContent ### ");
            try
            {
                // The user name is sent with a literal Domain\ prefix before the URL-encoded name.
                var request = (HttpWebRequest)WebRequest.Create(String.Format(PageURL,
                "action=RetriveformContent&formName=" + HttpUtility.UrlEncode(formName)+"&UserName=Domain\\"+HttpUtility.UrlEncode(UserName)));

                HTMLConvertor.vLogProgress("URL =   " + String.Format(PageURL,
               "action=RetriveformContent&formName=" + formName + "&UserName=Domain\\" + UserName));
                request.Method = "POST";
                request.ContentType = "text/xml; encoding='utf-8';";

                //POST the data.
                var bytes = new byte[0];
                request.ContentLength = bytes.Length;

                request.Credentials = CredentialCache.DefaultCredentials;
             
                
                var reqStream = request.GetRequestStream();
                HTMLConvertor.vLogProgress(" RequestStream " + reqStream);
                reqStream.Write(bytes, 0, bytes.Length);
                reqStream.Close();

                // The response and its stream are read to the end and returned as the form
                // content.
                using (var response = (HttpWebResponse)request.GetResponse())
                if (response != null)
                {
                    var objReader = new System.IO.StreamReader(response.GetResponseStream());
                    return objReader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                // Any exception is logged by message and swallowed, so GenerateFormImage sees an
                // empty string and skips rendering.
                HTMLConvertor.vLogProgress("Exception = " + e.Message);
            }
            return string.Empty;
        }


        //Get Document Attachments
        private static string sDrawAttachments(string sWorkflowID, string sAuthorizedUser)
        {
            // Builds an HTML Attachments section from the workflow's document rows, with one
            // paragraph of view links per row that has attachments.
            Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions oWorkflowUserTransactions = new Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions();
            DataTable documentTable = oWorkflowUserTransactions.GetWorkflowDocuments(sWorkflowID);

            String sAttachment = string.Empty;
            string sCurrentAttachment = string.Empty;
            StringBuilder sbControl = new StringBuilder();
            // The header colour comes from configuration.
            sbControl.Append("</br></br><table style='width: 600px'><tr style='background: " + MIBERA.Workflow.Configuration.MiberaMailMsg.PanelEmailNotificationcolor + "'><td><span style='color: white; font-weight: bold'>Attachments</span></td></tr></table>");
            bool bNoneFound = true;


            // Rows with an empty attachments value add nothing.
            for (int index = 0; index < documentTable.Rows.Count; index++)
            {
                sAttachment = documentTable.Rows[index]["attachments"].ToString();
                if (!String.IsNullOrEmpty(sAttachment))
                {
                    sbControl.Append("<p>");
                    // The attachments column holds comma-separated full paths.
                    string[] sFullNameAttachments = sAttachment.Split(',');

                    for (int tmpAttachmentIndex = 0; tmpAttachmentIndex < sFullNameAttachments.Length; tmpAttachmentIndex++)
                    {
                        bNoneFound = false;
                        sCurrentAttachment = System.IO.Path.GetFileName(sFullNameAttachments[tmpAttachmentIndex]);
                        // A colon is inserted before the last seven characters: Plan[1234].pdf
                        // becomes Plan[12:34].pdf. File names shorter than seven characters make
                        // Substring throw ArgumentOutOfRangeException.
                        sCurrentAttachment = sCurrentAttachment.Substring(0, sCurrentAttachment.Length - 7) + ":" + sCurrentAttachment.Substring(sCurrentAttachment.Length - 7, 7);
                        // The link passes the already encrypted and encoded user plus the
                        // URL-encoded full path. The label text and closing tag are part of the
                        // argument formatted into the page template.
                        sbControl.Append("<a href='" + String.Format(MIBERA.Workflow.Configuration.MiberaMailMsg.DummyPageVPathExternal, "action=viewattachment&" + "AUTUSER=" + sAuthorizedUser + "&imageSrc=" + HttpUtility.UrlEncode(sFullNameAttachments[tmpAttachmentIndex]) + "'>" + sGetAttachmentName(sCurrentAttachment) + "</a>&nbsp;&nbsp;"));
                    }
                    sbControl.Append("&nbsp;&nbsp;");
                    // Each paragraph ends with the uploader name and the row's creation date.
                    sbControl.Append("By " + documentTable.Rows[index]["user_name"].ToString() + " on " + documentTable.Rows[index]["creation_date"].ToString());
                    sbControl.Append("</p>");
                }
            }

            // Stays true unless at least one attachment link was written.
            if (bNoneFound)
            {
                sbControl.Append("<p>No attachments found.</p>");
            }
            sbControl.Append("");
            // When a colour is configured, any #4481ad in the built HTML is replaced with it.
            if (!String.IsNullOrEmpty(MIBERA.Workflow.Configuration.MiberaMailMsg.PanelEmailNotificationcolor))
            {
                return sbControl.ToString().Replace("#4481ad", MIBERA.Workflow.Configuration.MiberaMailMsg.PanelEmailNotificationcolor);
            }
            return sbControl.ToString();
        }


        /// <summary>
        /// Extract the file name including the exxtension only
        /// </summary>
        /// <param name="attachmentName"></param>
        /// <returns></returns>
        private static string sGetAttachmentName(string attachmentName)
        {
            // Joins the text before the first '[' with the text after the last '.':
            // Plan[12:34].pdf gives Plan.pdf. An empty or null name gives Not Found.
            return (!string.IsNullOrEmpty(attachmentName)) ? attachmentName.Split('[')[0] + "." + attachmentName.Split('.')[attachmentName.Split('.').Length - 1] : "Not Found";
        }

        #endregion
    }
}
