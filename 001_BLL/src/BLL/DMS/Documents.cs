using Mibera.WorkFlow.DAL.DMS;
using System.Data;

namespace Mibera.WorkFlow.BLL.DMS
{
    /// <summary>
    /// Business-layer front for document records. Each method creates a new DAL Documents object
    /// for that call and forwards its arguments unchanged, so no state is kept between calls.
    /// </summary>
    public class Documents
    {
         
        public Documents()
        {
           
        }
        /// <summary>
        /// To add  a document into the database for the specified mail (createwfldocumenttblmail)
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="mailNo"></param>
        /// <param name="mailType"></param>
        /// <param name="ArchivedID"></param>
        public int CreateDocument(string documentName, int mailNo,int mailType,int? ArchivedID)
        {
            // ArchivedID is passed through as nullable, so a null reaches the DAL as is. The int
            // the DAL returns is handed straight back to the caller.
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.AddMailDocument(documentName, mailNo,mailType,ArchivedID);
        }

        /// <summary>
        /// To add a new document in not mail case
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="arcID"></param>
        /// <returns></returns>
        public int CreateDocument(string documentName ,int arcID, int? ArchivedID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            // The second DAL argument is always -1 here, so callers of this overload can never
            // supply it. The mail overload calls a different DAL method, AddMailDocument.
            return doc.AddDocument(documentName, -1,arcID, ArchivedID);
        }
        /// <summary>
        /// Like the archive overload, this always passes -1 as the second argument. Both ArchivedID
        /// and nTBL_DOC_ID are forwarded as nullable, so null handling is left to the DAL.
        /// </summary>
        public int CreateWflDocument_UpdateTblDocumnet(string documentName, int arcID, int? ArchivedID,int? nTBL_DOC_ID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.CreateWflDocument_UpdateTblDocumnet(documentName, -1, arcID, ArchivedID, nTBL_DOC_ID);
        }

        /// <summary>
        /// Get the documents , that has segment no , and it's archive name , using doc_id
        /// </summary>
        /// <param name="sMailDocID"></param>
        /// <returns></returns>
        public DataTable GetMailSegmentUsingDocID(string sMailDocID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.GetMailSegmentUsingDocID(sMailDocID);
        }

        /// <summary>
        /// To retrieve all documents attached to any mail 
        /// </summary>
        /// <param name="sMailNo"></param>
        /// <param name="sMailType"></param>
        /// <returns></returns>
        public DataTable getDocuments(string sMailNo,string sMailType)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.getDocuments(sMailNo, sMailType);
        }

        /// <summary>
        /// To retrieve all documents of the specified archive
        /// </summary>
        /// <param name="nArcID"></param>
        /// <returns></returns>
        public DataTable getDocuments(int nArcID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.getDocuments(nArcID);
        }

        /// <summary>
        /// To retrieve all attachments attached to the specified document 
        /// </summary>
        /// <param name="nDocID"></param>
        /// <returns></returns>
        public DataTable getDocAttachments(long nDocID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.getDocAttachments(nDocID);
        }

        /// <summary>
        /// To upload new files into the database
        /// </summary>
        /// <param name="_filePath"></param>
        /// <param name="_fileName"></param>
        /// <param name="_fileVirtualPath"></param>
        /// <param name="_documentID"></param>
        public void AddDocumentFiles(string _filePath, string _fileName, string _fileVirtualPath, string _documentID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            doc.InsertAttachment(_filePath, _fileName, _fileVirtualPath, _documentID);
        }
        /// <summary>
        /// Rewrites both the physical and the virtual path of attachment AttID in one call.
        /// </summary>
        public void updateAttachmentPAth(int AttID,string physicalPath,string virtualPath)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            doc.updateAttachmentPAth(AttID, physicalPath,virtualPath);
        }
        /// <summary>
        /// Getting attachment path name
        /// </summary>
        /// <param name="sAttachementName"></param>
        /// <returns></returns>
        public DataTable GetAttachementInfo(string sAttachementName)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.GetAttachementInfo(sAttachementName);
        }  

        /// <summary>
        /// Get the path of the specified document version
        /// </summary>
        /// <returns></returns>
        public string sGetVersionPath(int nDocumentID, int nSerial, string sVersionName)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.sGetVersionPath(nDocumentID, nSerial, sVersionName);
        }

        /// <summary>
        /// Gwt attachment for document with all versions
        /// </summary>
        /// <param name="nDocID"></param>
        /// <returns></returns>
        public DataTable getDocAttachmentsWithVersions(long nDocID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.getDocAttachmentsWithVersions(nDocID);
        }

        /// <summary>
        /// delete documnet 
        /// </summary>
        public void DeleteDocument(int DocumentID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            doc.DeleteDocument(DocumentID);
        }

        /// <summary>
        /// To add  a document into the database for the specified mail (createwfldocumenttblmail)
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="mailNo"></param>
        /// <param name="mailType"></param>
        /// <param name="ArchivedID"></param>
        /// <param name="InwardOutwardAdded"></param>
        public int CreateDocument(string documentName, int mailNo, int mailType, int? ArchivedID, int InwardOutwardAdded)
        {
            // Same as the mail overload above, plus InwardOutwardAdded. It calls the DAL overload
            // that takes five arguments.
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return doc.AddMailDocument(documentName, mailNo, mailType, ArchivedID, InwardOutwardAdded);
        }
    }
}
