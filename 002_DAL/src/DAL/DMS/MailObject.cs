/*
 * Holds the values of one mail item as a plain data object. Each property reads and writes its own
 * backing field with no checks or conversion. Nested enums give the mail's type and its open or
 * closed state.
 */
namespace Mibera.WorkFlow.DAL.DMS
{
	public class MailObject
	{
		#region Enumrations
		/// <summary>
		/// The values run Inward=1, Outward=2, Trans=3 and Archive=4, so a stored 0 matches none of
		/// them.
		/// </summary>
		public enum MailTypeEnum
		{
			Inward = 1,
			Outward,
			Trans,
			Archive
		}

		/// <summary>
		/// Open=0 and Close=1. This type backs the MailStatus property, which is separate from the
		/// Status property and its Mail.MailStatus type.
		/// </summary>
		public enum MailAction 
		{
			Open = 0,
			Close = 1
		}
		#endregion

		#region Fields
		/// <summary>
		/// Stays -1 until a mail number is assigned.
		/// </summary>
		private int mailNo = -1;
		private string sentTo = string.Empty;  
		private string segmentCode = string.Empty;
		/// <summary>
		/// Each DateTime field takes DateTime.Now when the object is constructed. An unset date
		/// therefore reads as the construction time, not DateTime.MinValue.
		/// </summary>
		private System.DateTime mailDate = System.DateTime.Now;
		private string subject = string.Empty;
		private string mailDetails = string.Empty;
		/// <summary>
		/// Starts at 0, outside the named MailTypeEnum values, until MailType is set.
		/// </summary>
		private MailTypeEnum mailType = 0;
		private string createdBy = string.Empty;
		private System.DateTime creationDate = System.DateTime.Now;
		private System.DateTime receivedDate = System.DateTime.Now;
		private string modifiedBy = string.Empty;
		private System.DateTime modificationDate = System.DateTime.Now;
		private string mailFrom = string.Empty;
		private string receivedBy = string.Empty;
		/// <summary>
		/// Starts at 0 of Mail.MailStatus. This field is independent of mailStatus below.
		/// </summary>
		private Mail.MailStatus status = 0;
		private string transactionID = string.Empty;
		private string senderName = string.Empty;
		/// <summary>
		/// New objects start Open.
		/// </summary>
		private MailAction mailStatus = MailAction.Open;
		private int iSenderSource;
		/// <summary>
		/// Kept as a string, unlike the DateTime fields, and empty until set.
		/// </summary>
		private string mailStatusDate="";
		#endregion

		#region Properties

		public int MailNo
		{
			get{ return mailNo;}
			set{ mailNo = value;}
		}

		public string SentTo
		{
			get{ return sentTo;}
			set{ sentTo = value;}
		}

		public System.DateTime MailDate
		{
			get{ return mailDate;}
			set{ mailDate = value;}
		}

		public string Subject
		{
			get{ return subject;}
			set{ subject = value;}
		}

		public string MailDetails
		{
			get{ return mailDetails;}
			set{ mailDetails = value;}
		}

		public MailTypeEnum MailType
		{
			get{ return mailType;}
			set{ mailType = value;}
		}

		public string CreatedBy
		{
			get{ return createdBy;}
			set{ createdBy = value;}
		}

		public System.DateTime CreationDate
		{
			get{ return creationDate;}
			set{ creationDate = value;}
		}

		public System.DateTime ReceivedDate
		{
			get{ return receivedDate;}
			set{ receivedDate = value;}
		}
        		
		public string ModifiedBy
		{
			get{ return modifiedBy;}
			set{ modifiedBy = value;}
		}

		public System.DateTime ModificationDate
		{
			get{ return modificationDate;}
			set{ modificationDate = value;}
		}

		public string MailFrom
		{
			get{ return mailFrom;}
			set{ mailFrom = value;}
		}

		public string ReceivedBy
		{
			get{ return receivedBy;}
			set{ receivedBy = value;}
		}

		public Mail.MailStatus Status
		{
			get{ return status;}
			set{ status = value;}
		}

		public string SegmentCode
		{
			get{ return segmentCode;}
			set{ segmentCode = value;}
		}

		public string TransactionID
		{
			get{ return transactionID;}
			set{ transactionID = value;}
		}

		public string SenderName
		{
			get{ return senderName;}
			set{ senderName = value;}
		}

		public int SenderSource
		{
			get { return iSenderSource; }
			set { iSenderSource = value; }
		}

		public MailAction MailStatus
		{

			get { return mailStatus; }
			set { mailStatus = value; }

		}

		public string MailStatusDate{
				
			get { return mailStatusDate; }
				set { mailStatusDate = value; }
			}

		private string parentTransaction = string.Empty;
		public string ParentTransaction
		{
			get { return parentTransaction; }
			set { parentTransaction = value; }
		}
	#endregion


	}
}
