/*
 * Business-layer mail operations that pass almost every call to a single data-layer Mail object,
 * which the constructor creates and keeps in the dms field, so all calls on one instance share it.
 * The layer adds only a little logic of its own. It picks the serial and builds the segment code
 * when a mail is added, and it turns MailObject values into formatted strings for the add and
 * update overloads. It also fills in default date bounds for sent-mail searches and returns null
 * when a contact lookup finds nothing. The MailObject overloads end up in the same string-based
 * methods defined here.
 */
using System;
using System.Collections.Generic;
using Mibera.WorkFlow.DAL.DMS;
using System.Data;
using MIBERA.Workflow.Configuration;
namespace Mibera.WorkFlow.BLL.DMS
{
    public class Mail
    {
        /// <summary>
        /// Data-layer object used by every method. It is created once per instance, so it is never
        /// null after construction.
        /// </summary>
        Mibera.WorkFlow.DAL.DMS.Mail dms;
        public Mail()
        {

            dms = new Mibera.WorkFlow.DAL.DMS.Mail();
        }
        /// <summary>
        /// To retriev all mail's information according to the given filter
        /// </summary>
        /// <param name="sMAIL_NO"></param>
        /// <returns></returns>
        public System.Data.DataTable getMail(string sMAIL_NO)
        {
            return dms.getMail(sMAIL_NO);
        }
        /// <summary>
        /// To add a new mail 
        /// </summary>
        /// <param name="mailType"></param>
        /// <param name="mailDate"></param>
        /// <param name="subject"></param>
        /// <param name="receivedDate"></param>
        /// <param name="mailDetails"></param>
        /// <param name="createdBy"></param>
        /// <param name="creationDate"></param>
        /// <param name="mailFrom"></param>
        /// <param name="sentTo"></param>
        /// <param name="receivedBy"></param>
        /// <returns></returns>
        public int AddMail(out long mailNo, int mailType, string mailDate, string subject, string receivedDate, string mailDetails, string createdBy, string creationDate, string mailFrom, string sentTo, string receivedBy, int mailYear,int senderSource)
        {
            // The serial is looked up for this mail type and the current calendar year, not for
            // the mailYear argument, and the returned value is converted to int and used as is. It
            // becomes the last part of the segment code and is also what the method returns.
            int mailSerial = Convert.ToInt32(dms.getMaxMailSerial(mailType.ToString(), DateTime.Now.Year.ToString()));
            // Example: with mail type 2 and serial 15, the code is DmsConfig.Customer, then " - ",
            // then the current year, then "/2/15".
            string segmentCode = DmsConfig.Customer + " - " + DateTime.Now.Year + "/" + mailType + "/" + mailSerial;
            // The new mail number comes back through the out parameter and is separate from the
            // serial that the method returns.
            mailNo = dms.AddMail(mailType, mailDate, subject, receivedDate, mailDetails, createdBy, creationDate, mailFrom, sentTo, receivedBy,segmentCode,mailYear,mailSerial,senderSource);
            return mailSerial;
        }


        /// <summary>
        /// Updates any mail existing in the database
        /// </summary>
        /// <param name="mailNo"></param>
        /// <param name="mailType"></param>
        /// <param name="mailDate"></param>
        /// <param name="subject"></param>
        /// <param name="receivedDate"></param>
        /// <param name="mailDetails"></param>
        /// <param name="modifiedBy"></param>
        /// <param name="modificationDate"></param>
        /// <param name="mailFrom"></param>
        /// <param name="sentTo"></param>
        /// <param name="receivedBy"></param>
        /// <returns></returns>
        public int UpdateMail(int mailNo, int mailType, string mailDate, string subject, string receivedDate, string mailDetails, string modifiedBy, string modificationDate, string mailFrom, string sentTo, string receivedBy,int senderSource)
        {
            return dms.UpdateMail(mailNo, mailType, mailDate, subject, receivedDate, mailDetails, modifiedBy,
                                  modificationDate, mailFrom, sentTo, receivedBy, senderSource);
        }
        /// <summary>
        /// Updates any mail existing in the database
        /// </summary>
        /// <param name="mailNo"></param>
        /// <param name="Archive_ID"></param>
        /// <returns></returns>
        public int UpdateMail(int mailNo, int Archive_ID)
        {
            return dms.UpdateMail(mailNo, Archive_ID);
        }
        /// <summary>
        /// To retrieve all attachments of the specified mail from the database
        /// </summary>
        /// <param name="sMailNo"></param>
        /// <returns></returns>
        public DataTable getMailAttachments(string sMailNo)
        {
            return dms.getMailAtt(sMailNo);
        }
        /// <summary>
        /// To retrieve a single attachment of the specified mail from the database
        /// </summary>
        /// <param name="sID"></param>
        /// <returns></returns>
        public DataTable getMailAtt_byID(string sID)
        {
            return dms.getMailAtt_byID(sID);
        }
        /// <summary>
        /// To delete an attachment from the database
        /// </summary>
        /// <param name="attID"></param>
        public void deleteAttachment(string attID)
        {
            dms.deleteAttachment(attID);
        }
        /// <summary>
        /// To remove any mail from the database
        /// </summary>
        /// <param name="MailID"></param>
        public void deleteMail(int MailID)
        {
            dms.deleteMail(MailID);
        }
        /// <summary>
        /// To check whether a mail has been transfared or not
        /// </summary>
        /// <param name="MailNo"></param>
        /// <returns></returns>
        public DataTable checkMailTransExist(long MailNo)
        {
            // Calls the two-argument overload with a transaction ID of -1.
            return checkMailTransExist(MailNo, -1);
        }

        public DataTable checkMailTransExist(long MailNo, int transID)
        {
            return dms.checkMailTransExist(MailNo, transID);
        }

        /// <summary>
        /// To add a new mail 
        /// </summary>
        /// <param name="mailObject"></param>
        /// <param name="mailNo"></param>
        /// <returns></returns>
        public int AddMail(MailObject mailObject, out long mailNo)
        {

            // Each date becomes "dd/MM/yyyy HH:mm:ss" text. In .NET custom formats, "/" and ":"
            // are replaced by the current culture's date and time separators, so the stored text
            // depends on the thread culture. mailYear is always the current year on this path.
            return AddMail(out mailNo, (int)mailObject.MailType, mailObject.MailDate.ToString("dd/MM/yyyy HH:mm:ss"), mailObject.Subject, mailObject.ReceivedDate.ToString("dd/MM/yyyy HH:mm:ss"), mailObject.MailDetails, mailObject.CreatedBy, mailObject.CreationDate.ToString("dd/MM/yyyy HH:mm:ss"),
                              mailObject.MailFrom, mailObject.SentTo, mailObject.ReceivedBy, DateTime.Now.Year,mailObject.SenderSource);
        }

        /// <summary>
        /// Updates any mail existing in the database
        /// </summary>
        /// <param name="mailObject"></param>
        /// <returns></returns>
        public int UpdateMail(MailObject mailObject)
        {

            // Uses the same date format as the add overload, but takes the modification user and
            // date instead of the creation ones. The MailType enum is cast to its int value.
            return UpdateMail(mailObject.MailNo, (int)mailObject.MailType, mailObject.MailDate.ToString("dd/MM/yyyy HH:mm:ss"), mailObject.Subject, mailObject.ReceivedDate.ToString("dd/MM/yyyy HH:mm:ss"), mailObject.MailDetails, mailObject.ModifiedBy, mailObject.ModificationDate.ToString("dd/MM/yyyy HH:mm:ss"),
                             mailObject.MailFrom, mailObject.SentTo, mailObject.ReceivedBy,mailObject.SenderSource);
        }

        public void SendInwardMail(long mailNo, string senderUserName, int transID, string receivedBy, string toRecepientIDs, string toRecepientUserNames, string ccRecepientIDs, string ccRecepientUserNames, string sComment)
        {
            dms.SendInwardMail(mailNo, senderUserName, transID, receivedBy, toRecepientIDs, toRecepientUserNames, ccRecepientIDs, ccRecepientUserNames, sComment);
        }

        public List<MailObject> GetUserSideMail(string userName, string fromDate, string toDate, Mibera.WorkFlow.DAL.DMS.Mail.MailStatus status)
        {
            return dms.GetUserSideMail(userName, fromDate, toDate, status);
        }

        public List<MailObject> GetUserSideMail(string userName, string fromDate, string toDate, string segmentNo, string mailSubject,
                                                string fromSender, string toRecipent, string details, string archivedFromDate,
                                                string archivedToDate, string mailFromDate, string mailToDate, Mibera.WorkFlow.DAL.DMS.Mail.MailStatus status,string ActionFromDate,string ActionToDate)
        {
            return dms.GetUserSideMail(userName, fromDate, toDate, segmentNo, mailSubject, fromSender,
                                       toRecipent, details, archivedFromDate, archivedToDate, mailFromDate, mailToDate, status,ActionFromDate,ActionToDate);
        }

        public void UpdateMailTransStatus(int transID, Mibera.WorkFlow.DAL.DMS.Mail.MailStatus mailStatus)
        {
            dms.UpdateMailTransStatus(transID, mailStatus);
        }


        public List<MailObject> GetUserSentMail(string fromDate, string toDate, string userName, MailObject.MailTypeEnum mailType, string segmentNo, string mailSubject,
                                                string fromSender, string toRecipent, string details, string archivedFromDate,
                                                string archivedToDate, string mailFromDate, string mailToDate)
        {
            // If the lower bound is empty or still holds the "dd-mm-yyyy" placeholder (in any
            // letter case), it becomes "1-1-1900", so the search has no effective start.
            if (string.IsNullOrEmpty(fromDate) || fromDate.ToLower() == "dd-mm-yyyy")
            {
                fromDate = "1-1-1900";
            }
            // An empty or placeholder upper bound becomes today's date as "dd-MM-yyyy", so an
            // unset range covers 1-1-1900 through today. Only these two bounds get defaults; the
            // archived and mail date ranges are passed on unchanged.
            if (string.IsNullOrEmpty(toDate) || toDate.ToLower() == "dd-mm-yyyy")
            {
                toDate = DateTime.Now.ToString("dd-MM-yyyy");
            }
            return dms.GetUserSentMail(fromDate, toDate, userName, mailType, segmentNo, mailSubject, fromSender,
                                       toRecipent, details, archivedFromDate, archivedToDate, mailFromDate,
                                       mailToDate);
        }


        public List<MailObject> GetUserSentMail(string fromDate, string toDate, string userName, MailObject.MailTypeEnum mailType)
        {
            // Fills in the same defaults for the two date bounds as the longer overload, then runs
            // the shorter data-layer search.
            if (string.IsNullOrEmpty(fromDate) || fromDate.ToLower() == "dd-mm-yyyy")
            {
                fromDate = "1-1-1900";
            }
            if (string.IsNullOrEmpty(toDate) || toDate.ToLower() == "dd-mm-yyyy")
            {
                toDate = DateTime.Now.ToString("dd-MM-yyyy");
            }
            return dms.GetUserSentMail(fromDate, toDate, userName, mailType);
        }

        public void SetMailStatusIsClosed(string sTransIDs)
        {
            // The transaction IDs go to the data layer as one string, without being split or
            // checked here.
            dms.SetMailStatusIsClosed(sTransIDs);
        }

        public void DeleteLastAttachmentSerial(string documentID)
        {
            dms.DeleteLastAttachmentSerial(documentID);
        }

        public DataTable getGroupUsers(string groupIds)
        {
            return dms.getGroupUsers(groupIds);
        }

        public DataTable GetMailHistory(int nMailNo)
        {
            return dms.GetMailHistory(nMailNo);
        }

        public void copy_mail_attachments(int old_doc_id, int new_doc_id)
        {
            // Both document IDs are passed through unchanged; the source is the first argument and
            // the target is the second.
            dms.copy_mail_attachments(old_doc_id, new_doc_id);
        }

        public DataTable GetContactName(string sEmail)
        {
            DataTable dt = dms.GetContactName(sEmail);
            // An empty result becomes null, so callers must test for null rather than count rows.
            if (dt.Rows.Count > 0) { return dt; } else { return null; }
        }
        public int CheckMailcopies(int p_document_ID)
        {
            return dms.CheckMailcopies(p_document_ID);
        }
    }
}
