/// ////////////////////////////////
/// PKG_WMS Package 
/// -- DOCUMENTS Table
/// -- DOCUMENTS Sequence
/// ////////////////////////////////

#region Libraries
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;
#endregion

namespace DAL.WMS
{
	/// <summary>
    /// ///////////////////////////////////////////////////////
    /// PACKAGE NAME         : PKG_WMS
    /// TABLE NAME           : DOCUMENTS
    /// SEQUENCE NAME        : SEQ_DOCUMENTS
    /// DESCRIPTION          : DOCUMENTS
    /// CREATED DATE         : 20/06/2010 02:37:32
    /// ///////////////////////////////////////////////////////
	/// </summary>
	public class Documents
	{
        #region Variables
        //the connection string
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// As in the delivery class, each method replaces these three fields at its start. An
        /// instance carries nothing between calls beyond the connection string read at
        /// construction.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;
        #endregion

        #region Method vWAMDocumentsInsert
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for insert : WAM_DOCUMENTS_INSERT 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMDocumentsInsert ( String sCode
										, Int32 nPaperTypeID
										, Int32 nNOofPapers
										, DateTime dtCreationDate
										, String sCreatedBy )
		{
			// The insert follows the same sequence as every void method here: build new objects,
			// bind parameters by the procedure's argument names, then run ExecuteNonQuery with the
			// connection closed in finally.
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOCUMENTS_INSERT"; 
            OracleParameter oc_P_CODE = new OracleParameter ( "P_CODE", OracleType.VarChar );
            oc_P_CODE.Direction = ParameterDirection.Input;
            oc_P_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(oc_P_CODE);
            OracleParameter oc_P_PAPER_TYPE_ID = new OracleParameter ( "P_PAPER_TYPE_ID", OracleType.Number );
            oc_P_PAPER_TYPE_ID.Direction = ParameterDirection.Input;
            oc_P_PAPER_TYPE_ID.Value = nPaperTypeID;
            _cmdCommand.Parameters.Add(oc_P_PAPER_TYPE_ID);
            OracleParameter oc_P_NO_OF_PAPERS = new OracleParameter ( "P_NO_OF_PAPERS", OracleType.Number );
            oc_P_NO_OF_PAPERS.Direction = ParameterDirection.Input;
            oc_P_NO_OF_PAPERS.Value = nNOofPapers;
            _cmdCommand.Parameters.Add(oc_P_NO_OF_PAPERS);
            // OracleType.DateTime sends the DateTime as an Oracle date value. The creation date is
            // whatever the caller passes; nothing here stamps the current time.
            OracleParameter oc_P_CREATION_DATE = new OracleParameter ( "P_CREATION_DATE", OracleType.DateTime );
            oc_P_CREATION_DATE.Direction = ParameterDirection.Input;
            oc_P_CREATION_DATE.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(oc_P_CREATION_DATE);
            OracleParameter oc_P_CREATED_BY = new OracleParameter ( "P_CREATED_BY", OracleType.VarChar );
            oc_P_CREATED_BY.Direction = ParameterDirection.Input;
            // The creator string is passed as given, with no DBNull mapping, unlike the nullable
            // filters in the search methods.
            oc_P_CREATED_BY.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(oc_P_CREATED_BY);

            _conConnection.Open ();
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

        #region Method vWAMDocumentsUpdate
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for update : WAM_DOCUMENTS_UPDATE 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMDocumentsUpdate ( Int32 nID
										, String sCode
										, Int32 nPaperTypeID
										, Int32 nNOofPapers		)
		{
			// The update sends only ID, code, paper type and paper count. Creation date and
			// creator are not parameters, so this method cannot change them.
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Procedure names are written out in each method, so a renamed procedure in PKG_WMS
            // has to be changed in every method that calls it.
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOCUMENTS_UPDATE"; 
            OracleParameter oc_P_ID = new OracleParameter ( "P_ID", OracleType.Number );
            oc_P_ID.Direction = ParameterDirection.Input;
            oc_P_ID.Value = nID;
            _cmdCommand.Parameters.Add(oc_P_ID);
            OracleParameter oc_P_CODE = new OracleParameter ( "P_CODE", OracleType.VarChar );
            oc_P_CODE.Direction = ParameterDirection.Input;
            oc_P_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(oc_P_CODE);
            OracleParameter oc_P_PAPER_TYPE_ID = new OracleParameter ( "P_PAPER_TYPE_ID", OracleType.Number );
            oc_P_PAPER_TYPE_ID.Direction = ParameterDirection.Input;
            oc_P_PAPER_TYPE_ID.Value = nPaperTypeID;
            _cmdCommand.Parameters.Add(oc_P_PAPER_TYPE_ID);
            OracleParameter oc_P_NO_OF_PAPERS = new OracleParameter ( "P_NO_OF_PAPERS", OracleType.Number );
            oc_P_NO_OF_PAPERS.Direction = ParameterDirection.Input;
            oc_P_NO_OF_PAPERS.Value = nNOofPapers;
            _cmdCommand.Parameters.Add(oc_P_NO_OF_PAPERS);

            _conConnection.Open ();
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

        #region Method vWAMDocumentsDelete
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for delete : WAM_DOCUMENTS_DELETE 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMDocumentsDelete ( Int32 nID )
		{
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Deletes by key only. Like the other void methods it returns nothing, so the caller
            // learns of a failure only through an exception.
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOCUMENTS_DELETE"; 
            OracleParameter oc_P_ID = new OracleParameter ( "P_ID", OracleType.Number );
            oc_P_ID.Direction = ParameterDirection.Input;
            oc_P_ID.Value = nID;
            _cmdCommand.Parameters.Add(oc_P_ID);

            _conConnection.Open ();
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

        #region Method dtWAMDocumentsGet
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for getting 1 record : WAM_DOCUMENTS_GET 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMDocumentsGet ( Int32 nID )
		{
			#region Variables	
			// Fill supplies both schema and rows from the cursor, so an ID with no match gives an
			// empty table, never null.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOCUMENTS_GET"; 
			#endregion

            #region oc_P_ID
            // The key is the only input value. Which row or rows match it is decided inside the
            // procedure.
            OracleParameter oc_P_ID = new OracleParameter ( "P_ID", OracleType.Number );
            oc_P_ID.Direction = ParameterDirection.Input;
            oc_P_ID.Value = nID;
            _cmdCommand.Parameters.Add(oc_P_ID);
            #endregion
            #region oc_P_REF_CUR
            // The procedure's rows come back only through this output cursor; the adapter reads it
            // during Fill.
            OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
            oc_P_REF_CUR.Direction = ParameterDirection.Output;
            oc_P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(oc_P_REF_CUR);
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			// Fill opens the connection if it is closed and closes it afterwards, which is why
			// there is no explicit Open or finally here.
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

        #region Method dtWAMDocumentsGetAll
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for getting all records : WAM_DOCUMENTS_GET_ALL 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMDocumentsGetAll ( Boolean bNotUsed )
		{
			#region Variables	
			// The flag is the procedure's only input. Which rows it selects is decided inside the
			// procedure.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOCUMENTS_GET_ALL"; 
			#endregion

            #region oc_P_NOT_USED
            OracleParameter oc_P_NOT_USED = new OracleParameter ( "P_NOT_USED", OracleType.Number );
            oc_P_NOT_USED.Direction = ParameterDirection.Input;
            // Oracle NUMBER has no boolean form, so the flag is converted first: true is sent as 1
            // and false as 0.
            oc_P_NOT_USED.Value = Convert.ToInt32(bNotUsed);
            _cmdCommand.Parameters.Add(oc_P_NOT_USED);
            #endregion
            #region oc_P_REF_CUR
            OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
            oc_P_REF_CUR.Direction = ParameterDirection.Output;
            oc_P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(oc_P_REF_CUR);
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

        #region Method dtWAMGetDocuments
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for searching documents by code, envelope and box : WAM_GET_DOCUMENTS 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMGetDocuments ( Nullable<Int32> nEnvelopType
										, String sEnvelopNo
										, String sBoxNo
										, String sDocumentNo	)
		{
			#region Variables	
			// The four search values are bound to procedure arguments in a different order from
			// the method's own arguments; for example, the last argument, sDocumentNo, is sent as
			// P_CODE.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_GET_DOCUMENTS"; 
			#endregion

            #region Params
            // Object initializers set direction and value in one statement. The three strings are
            // passed as given, without the null check the envelope type gets below.
            OracleParameter oc_P_CODE = new OracleParameter ( "P_CODE", OracleType.VarChar ){Direction = ParameterDirection.Input , Value = sDocumentNo};   
            OracleParameter oc_P_ENV_NO = new OracleParameter ( "P_ENV_NO", OracleType.VarChar ){Direction = ParameterDirection.Input ,Value = sEnvelopNo};
            OracleParameter oc_P_BOX_NO = new OracleParameter ( "P_BOX_NO", OracleType.VarChar ){Direction = ParameterDirection.Input ,Value = sBoxNo};
            // The envelope type needs a branch because reading Value on an empty Nullable<Int32>
            // throws. An envelope type of 3 is sent as 3, and null as DBNull.Value, which the
            // procedure sees as NULL.
            OracleParameter oc_P_ENV_TYPE = new OracleParameter ( "P_ENV_TYPE", OracleType.Number ){Direction = ParameterDirection.Input};
            if (nEnvelopType!=null)
            oc_P_ENV_TYPE.Value = nEnvelopType.Value;  
            else oc_P_ENV_TYPE.Value = DBNull.Value;
            // Rows come back through this output cursor, which the adapter reads in Fill.
            OracleParameter oc_P_REF_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor){Direction = ParameterDirection.Output , Value = null};
            // The parameters are added only after all are built, in the order code, envelope
            // number, box number, envelope type, cursor.
            _cmdCommand.Parameters.Add(oc_P_CODE);
            _cmdCommand.Parameters.Add(oc_P_ENV_NO);
            _cmdCommand.Parameters.Add(oc_P_BOX_NO);
            _cmdCommand.Parameters.Add(oc_P_ENV_TYPE);
            _cmdCommand.Parameters.Add(oc_P_REF_CUR); 
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

        #region Method dtWAMDocumentsSearch
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for searching records on some important fields : WAM_DOCUMENTS_SEARCH 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMDocumentsSearch ( String sCode
										, Nullable<Int32> nPaperTypeID	)
		{
			#region Variables	
			// Searches by code and an optional paper type. The result is an empty table rather
			// than null when nothing matches.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOCUMENTS_SEARCH"; 
			#endregion

            #region oc_P_CODE
            OracleParameter oc_P_CODE = new OracleParameter ( "P_CODE", OracleType.VarChar );
            oc_P_CODE.Direction = ParameterDirection.Input;
            // The code is sent as given, without the DBNull mapping the paper type gets.
            oc_P_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(oc_P_CODE);
            #endregion
            #region oc_P_PAPER_TYPE_ID
            OracleParameter oc_P_PAPER_TYPE_ID = new OracleParameter ( "P_PAPER_TYPE_ID", OracleType.Number );
            oc_P_PAPER_TYPE_ID.Direction = ParameterDirection.Input;
            // A missing paper type becomes DBNull.Value and a set one is boxed, so both branches
            // share the object type; for example, 2 is sent as 2.
            oc_P_PAPER_TYPE_ID.Value = nPaperTypeID == null ? DBNull.Value : (object)nPaperTypeID;
            _cmdCommand.Parameters.Add(oc_P_PAPER_TYPE_ID);
            #endregion
            #region oc_P_REF_CUR
            OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
            oc_P_REF_CUR.Direction = ParameterDirection.Output;
            oc_P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(oc_P_REF_CUR);
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

        #region Method vWAMInsertDocumentTransaction
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for insert into document history : WAM_DOC_TRAN_INSERT 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMInsertDocumentTransaction ( Int32 nDocumentID
										, Int32 nDocumentStatus
										, DateTime dtCreationDate
										, String sCreatedBy
                                        , String sComments)
		{
			// Adds one history entry for a document through DP_WAM_DOC_TRAN_INSERT. All five
			// values are always sent, since none of the arguments is nullable.
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DOC_TRAN_INSERT"; 
            // These two names use mixed case, while the creation date and creator use the
            // upper-case names of the other methods. Each must match its procedure argument as
            // written.
            OracleParameter oc_P_DocumentID = new OracleParameter ( "P_DocumentID", OracleType.Number );
            oc_P_DocumentID.Direction = ParameterDirection.Input;
            oc_P_DocumentID.Value = nDocumentID;
            _cmdCommand.Parameters.Add(oc_P_DocumentID);
            OracleParameter oc_P_DocumentStatus = new OracleParameter ( "P_DocumentStatus", OracleType.Number );
            oc_P_DocumentStatus.Direction = ParameterDirection.Input;
            oc_P_DocumentStatus.Value = nDocumentStatus;
            _cmdCommand.Parameters.Add(oc_P_DocumentStatus);
            OracleParameter oc_P_CREATION_DATE = new OracleParameter ( "P_CREATION_DATE", OracleType.DateTime );
            oc_P_CREATION_DATE.Direction = ParameterDirection.Input;
            oc_P_CREATION_DATE.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(oc_P_CREATION_DATE);
            OracleParameter oc_P_CREATED_BY = new OracleParameter ( "P_CREATED_BY", OracleType.VarChar );
            oc_P_CREATED_BY.Direction = ParameterDirection.Input;
            oc_P_CREATED_BY.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(oc_P_CREATED_BY);
            // Comments are passed as given, so a null or empty string reaches the procedure
            // without any conversion here.
            OracleParameter oc_P_Comments = new OracleParameter("P_Comments", OracleType.VarChar);
            oc_P_Comments.Direction = ParameterDirection.Input;
            oc_P_Comments.Value = sComments;
            _cmdCommand.Parameters.Add(oc_P_Comments);



            // The connection is opened before the try and closed in finally, so an error from the
            // procedure still reaches the caller with the connection closed.
            _conConnection.Open ();
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

		/// <summary>
		/// Sends a document ID and an archive ID to DP_Link_With_DMS in one non-query call. Nothing
		/// is returned, so success means only that no exception was raised.
		/// </summary>
		public void vLinkWithDMS(int nDocumentID, int  nArchiveID)
												
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Both arguments are plain ints, so both IDs are always sent; neither can be NULL from
            // here.
            _cmdCommand.CommandText = "PKG_WMS.DP_Link_With_DMS";
            OracleParameter oc_P_DocumentID = new OracleParameter("P_DocumentID", OracleType.Number);
            oc_P_DocumentID.Direction = ParameterDirection.Input;
            oc_P_DocumentID.Value = nDocumentID;
            _cmdCommand.Parameters.Add(oc_P_DocumentID);
            OracleParameter oc_P_ArchiveID = new OracleParameter("P_ArchiveID", OracleType.Number);
            oc_P_ArchiveID.Direction = ParameterDirection.Input;
            oc_P_ArchiveID.Value = nArchiveID;
            _cmdCommand.Parameters.Add(oc_P_ArchiveID);


            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

		/// <summary>
		/// Reads the history of one document: the ID goes in as P_DOCUMENT_ID, and the rows come
		/// back through the output cursor and are loaded by Fill into a new table.
		/// </summary>
		public DataTable dtGetDocumentHistory(int nID)
		{
			    #region Variables	
				
				DataTable dtbResult = new DataTable();
				_conConnection = new OracleConnection();
				_cmdCommand = new OracleCommand();
				_dataAdapter = new OracleDataAdapter();

				_conConnection.ConnectionString = _ConnectionString;
				_cmdCommand.Connection = _conConnection;
				_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
				_cmdCommand.CommandText = "PKG_WMS.DP_WAM_GET_DOCUMENT_HISTORY"; 
				#endregion

				#region oc_P_DOCUMENT_ID
				// The procedure's argument is P_DOCUMENT_ID, not the P_ID used by the
				// single-record read.
				OracleParameter oc_P_DOCUMENT_ID = new OracleParameter ( "P_DOCUMENT_ID", OracleType.Number );
				oc_P_DOCUMENT_ID.Direction = ParameterDirection.Input;
				oc_P_DOCUMENT_ID.Value = nID;
				_cmdCommand.Parameters.Add(oc_P_DOCUMENT_ID);
				#endregion
				#region oc_P_REF_CUR
				OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
				oc_P_REF_CUR.Direction = ParameterDirection.Output;
				oc_P_REF_CUR.Value = null;
				_cmdCommand.Parameters.Add(oc_P_REF_CUR);
				#endregion
			
			// Fill manages the connection itself, opening and closing it around the read. An ID
			// with no history gives an empty table.
			_dataAdapter.SelectCommand = _cmdCommand;
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}


        /// <summary>
        /// Returns a count from DP_WAM_CHECK_ON_DOCUMENTNO for a document number, with an optional
        /// document ID. The value comes only from the P_COUNT output parameter, not from a result
        /// set.
        /// </summary>
        public int nCheckOnDocumentNO(int? nDoc , string sDocumentNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_DOCUMENTNO";
            #region Params
            // A null ID is sent as DBNull.Value, so the procedure receives NULL rather than 0; for
            // example, an nDoc of 15 is sent as 15.
            OracleParameter oc_P_DOC_ID = new OracleParameter("P_DOC_ID", OracleType.Number) { Direction = ParameterDirection.Input };
            if (nDoc.HasValue)
                oc_P_DOC_ID.Value = nDoc.Value;
            else
                oc_P_DOC_ID.Value = DBNull.Value; 
            
            // P_COUNT is output-only, so the initial 0 is not passed to the procedure. After
            // execution, Value holds whatever the procedure assigned.
            OracleParameter oc_P_COUNT = new OracleParameter("P_COUNT", OracleType.Number) { Direction = ParameterDirection.Output, Value=0 };
            OracleParameter oc_P_DOC_NO = new OracleParameter("P_DOC_NO", OracleType.VarChar) { Direction = ParameterDirection.Input, Value=sDocumentNo };

            // The parameters are added in the order ID, count, document number.
            _cmdCommand.Parameters.Add(oc_P_DOC_ID);
            _cmdCommand.Parameters.Add(oc_P_COUNT);
            _cmdCommand.Parameters.Add(oc_P_DOC_NO); 
            #endregion

            _conConnection.Open();
            // ExecuteScalar runs the procedure, and its own return value is discarded because the
            // count is taken from the output parameter. Output values are set once execution
            // finishes, so they can still be read after Close.
            try { _cmdCommand.ExecuteScalar(); }
            finally { _conConnection.Close(); }

            // Convert.ToInt32 turns the NUMBER the procedure wrote into an int; for example, a
            // count of 2 returns 2.
            return Convert.ToInt32(oc_P_COUNT.Value);
        }
	}
}
