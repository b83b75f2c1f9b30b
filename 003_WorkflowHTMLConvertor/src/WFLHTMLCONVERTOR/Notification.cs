/*
 * Holds one queued message: its sender, recipient, subject and body, the workflow context it came
 * from, and the image reference used for cleanup once it has been sent.
 */
using System;

namespace WFLHTMLCONVERTOR
{
    /// <summary>
    /// A notification to send.
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// The send pass dequeues by this value and marks errors against it.
        /// </summary>
        private string sID;
        private string sFrom;
        private string sTo;
        private string sSubject;
        private string sBody;
        /// <summary>
        /// Only the text before the first '#' is used: that text plus ".png" under the HTML forms
        /// path is the image deleted after a successful send.
        /// </summary>
        private string sImagePath;
        private string sWorkflowID;
        private string sActivityName;
        /// <summary>
        /// A numeric document identifier, unlike the string IDs above.
        /// </summary>
        private int nDocumentID;
        private string sUserName;
        /// <summary>
        /// Stored alongside Body; this class does not combine the two.
        /// </summary>
        private NotificationBodyTemplate oBodyTemplate;
        private DateTime dtCreationDate;

        public string ID
        {
            get { return sID; }
            set { sID = value; }
        }

        public string From
        {
            get { return sFrom; }
            set { sFrom = value; }
        }

        public string To
        {
            get { return sTo; }
            set { sTo = value; }
        }

        public string Subject
        {
            get { return sSubject; }
            set { sSubject = value; }
        }

        public string Body
        {
            get { return sBody; }
            set { sBody = value; }
        }

        public string ImagePath { 
            get { return sImagePath; }
            set { sImagePath = value; }
        }

        public string WorkflowID { 
            get {return sWorkflowID;} 
            set {sWorkflowID = value;} 
        }
        
        public string ActivityName { get { return sActivityName; } set { sActivityName = value; } }

        public int DocumentID { get { return nDocumentID; } set { nDocumentID = value; } }

        public string UserName { get { return sUserName; } set { sUserName = value; } }

        public NotificationBodyTemplate BodyTemplate { get { return oBodyTemplate; } set { oBodyTemplate = value; } }

        public DateTime CreationDate { get { return dtCreationDate; } set { dtCreationDate = value; } }
    }
}
