/*
 * Wraps the stored procedures of the PKG_DMS Oracle package that manage cabinets, folders, folder
 * groups, document and mail searches, user access levels, sequence numbers and archive records.
 * Nearly every public method follows one path. It builds a fresh connection and command into the
 * shared instance fields and marks the command as a stored procedure. It binds named parameters,
 * then either runs ExecuteNonQuery and reads an output parameter, or gives the command to an
 * OracleDataAdapter that fills a DataTable from a ref cursor output. Cursor reads usually let Fill
 * open and close the connection, while non-query calls open and close it explicitly around the
 * execute. The fields are reassigned at the start of each such call, so between calls they only
 * describe the most recent call's objects.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Collections;
using MIBERA.Workflow.Configuration;
using System.IO;

namespace Mibera.WorkFlow.DAL.DMS
{
    
    /// <summary>
    /// Keeps no data beyond the connection string and the ADO.NET objects of the latest call. No
    /// method reads a result left behind by another, so the methods can be called in any order; any
    /// link between them is what a caller passes from one method's return value into another's
    /// arguments.
    /// </summary>
    public class Cabinet
        {
        #region Members Declaration

        /// <summary>
        /// Connection of the current call. Most methods replace it with a new instance and assign
        /// the connection string before anything uses it.
        /// </summary>
        OracleConnection    _conConnection ;
        /// <summary>
        /// Stored-procedure command of the current call. Because a new command is built each time,
        /// its Parameters collection starts empty and parameters never carry over from an earlier
        /// call.
        /// </summary>
        OracleCommand       _cmdCommand;
        /// <summary>
        /// Adapter used by the methods that read a ref cursor. Its SelectCommand is pointed at the
        /// current command just before Fill runs it.
        /// </summary>
        OracleDataAdapter   _dataAdapter ;
        /// <summary>
        /// The field initializer reads the configured string once, when the instance is
        /// constructed, so a later change to the configuration reaches only instances created
        /// afterwards.
        /// </summary>
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        #endregion

        /// <summary>
        /// For Administration Purpose
        /// </summary>
        #region Cabinet Related
        public int InsertCabinet(string path, string enName, string arName)
        {
            // Creates a cabinet through dbp_InsertCabinet from a path and two names, and returns
            // the cabinet number that the procedure writes into the P_CAB_ID output parameter.
            _conConnection  = new OracleConnection();
            _cmdCommand     = new OracleCommand();
          
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection          = _conConnection;
            // With CommandType.StoredProcedure the CommandText is a package-qualified procedure
            // name, not SQL text, and the provider builds the call from the parameters added
            // below.
            _cmdCommand.CommandType         = CommandType.StoredProcedure;
            _cmdCommand.CommandText         = "Pkg_DMS.dbp_InsertCabinet";
            //	P_path IN NVARCHAR2, P_enName IN NVARCHAR2, P_arName IN NVARCHAR2)
            OracleParameter oParam =  new OracleParameter("P_path", OracleType.VarChar);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value =          path;
            _cmdCommand.Parameters.Add(oParam);
 
            oParam =                new OracleParameter("P_enName", OracleType.VarChar);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value =          enName;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                new OracleParameter("P_arName", OracleType.VarChar);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value =          arName;
            _cmdCommand.Parameters.Add(oParam);
            

             // P_CAB_ID is an output. oParam is left pointing at this parameter so its value can
             // still be read after the command has run and the connection has closed.
             oParam =              new OracleParameter("P_CAB_ID", OracleType.Number);
            oParam.Direction =      ParameterDirection.Output;
            oParam.Value =            null;
            _cmdCommand.Parameters.Add(oParam);

          

            // Open comes before the try, so the finally only closes a connection that really
            // opened. The close still runs when the procedure raises an Oracle error, and that
            // error then propagates to the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // The output value stays on the parameter object after Close. Convert.ToInt32 turns
            // the Oracle number into an int; if the procedure leaves the output null the value is
            // DBNull and the conversion throws InvalidCastException.
            return Convert.ToInt32(oParam.Value);
            
        }


        public void InsertIntegrationCabinet(string path, string enName, string arName,int CabID)
        {
            // Inserts a cabinet whose number the caller chooses. Unlike InsertCabinet, P_CAB_ID is
            // an input here carrying CabID, and nothing comes back to the caller.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.dbp_InsertIntegrationCabinet";
            //	P_path IN NVARCHAR2, P_enName IN NVARCHAR2, P_arName IN NVARCHAR2)
            OracleParameter oParam = new OracleParameter("P_path", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = path;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_enName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = enName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_arName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = arName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_CAB_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = CabID;
            _cmdCommand.Parameters.Add(oParam);

            // The connection is opened only for the single ExecuteNonQuery and closed right after
            // it.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }




        public void UpdateCabinet(string cabNo, string newPath, string newEnName, string newArName)
        {
            // Changes the path and both names of the cabinet identified by cabNo through
            // dbp_UpdateCabinet. The cabinet number is taken as a string and bound to a VarChar
            // parameter.
            _conConnection  = new OracleConnection();
            _cmdCommand     = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateCabinet";
            //	(P_cabNo IN NUMBER, P_newPath IN NVARCHAR2, P_newEnName IN NVARCHAR2, P_newArName IN NVARCHAR2)
            OracleParameter oParam = new OracleParameter("P_cabNo", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_newPath", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = newPath;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_newEnName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = newEnName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_newArName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = newArName;
            _cmdCommand.Parameters.Add(oParam);

            
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
            
        }


        public void DeleteCabinet(string cabNo)
        {
            // Removes the cabinet identified by cabNo through dbp_DeleteCabinet. Only the number
            // is sent, so any effect on the cabinet's folders or documents is decided inside the
            // procedure.
            _conConnection          = new OracleConnection();
            _cmdCommand             = new OracleCommand();
           
            _conConnection.ConnectionString     = _ConnectionString;
            _cmdCommand.Connection              = _conConnection;
            _cmdCommand.CommandType             = CommandType.StoredProcedure;
            _cmdCommand.CommandText             = "PKG_DMS.dbp_DeleteCabinet";
           // (P_cabNo IN NUMBER)
            OracleParameter oParam =            new OracleParameter("P_cabNo", OracleType.VarChar);
            oParam.Direction =                  ParameterDirection.Input;
            oParam.Value =                      cabNo;
            _cmdCommand.Parameters.Add(oParam);


            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();        

        }

        public string GetCabinetPath(string cabNo)
        {
            // Returns the cabinet path as the first cell of the cursor that dbp_GetCabinetPath
            // opens, or an empty string when the cursor has no rows.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetCabinetPath";
            // (P_cabNo IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_CAPNO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);
           
            // The ref cursor output needs no starting value. OracleDataAdapter.Fill reads the rows
            // of this cursor into the table.
            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            // SelectCommand has to be set before Fill, because Fill runs exactly that command.
            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill opens the closed connection itself and closes it again when it finishes, which
            // is why no explicit Open appears before it.
            _dataAdapter.Fill(dt);

            String Path=String.Empty;
            if (dt.Rows.Count > 0)
            {
                // Only cell [0][0] is used, and any further rows or columns are ignored. A
                // database null in that cell becomes an empty string through ToString.
                Path = dt.Rows[0][0].ToString();
            }
            // Fill has already returned the connection to the closed state, and closing an already
            // closed connection has no effect.
            _conConnection.Close();

            return Path;


        }

        public string GetFolderPath(int folderNo)
        {
            // Same steps as GetCabinetPath, keyed by folder number through dbp_GetFolderPath. A
            // one-row cursor yields its first cell as text, and an empty cursor yields an empty
            // string.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetFolderPath";
            OracleParameter oParam = new OracleParameter("P_FOLDERNO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            String Path = String.Empty;
            if (dt.Rows.Count > 0)
            {
                Path = dt.Rows[0][0].ToString();
            }
            _conConnection.Close();

            return Path;


        }


        public int GetCabinetIDByFolderID(int folderNo)
        {
            
            // Finds the cabinet number for folderNo by running dbp_GetCabinetIDByFolderID and
            // reading the P_CabnetID output parameter.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetCabinetIDByFolderID";
            OracleParameter oParam = new OracleParameter("P_FOLDERNO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value =  folderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_CabnetID", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            // The output is read as text before Close and parsed afterwards. An unset output gives
            // an empty string, and int.Parse then throws FormatException instead of returning a
            // sentinel value.
            string CabID = oParam.Value.ToString();
            _conConnection.Close();

            return int.Parse(CabID);
        }
        public string GetFolderPathByMenuID(int MenuID)
        {
            DataTable dt = new DataTable();
            // Resolves a menu ID to a path through dbp_GetFolderPathByMENUID. Like the other path
            // getters, it returns the first cell of the cursor, or an empty string when the cursor
            // is empty.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetFolderPathByMENUID";
            OracleParameter oParam = new OracleParameter("P_MenuID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = MenuID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            String Path = String.Empty;
            if (dt.Rows.Count > 0)
            {
                Path = dt.Rows[0][0].ToString();
            }
            _conConnection.Close();

            return Path;


        }
        public string GetFolderByMenuID(int MenuID)
        {
            DataTable dt = new DataTable();
            // Runs dbp_GetFolderByMENUID for the menu and returns the first cell of the first row
            // as text. The caller gets a string even when the column is numeric, and an empty
            // string when no row comes back.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetFolderByMENUID";
            OracleParameter oParam = new OracleParameter("P_MenuID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = MenuID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            String folderNo = String.Empty;
            if (dt.Rows.Count > 0)
            {
                folderNo = dt.Rows[0][0].ToString();
            }
            _conConnection.Close();

            return folderNo;


        }
        #endregion

        #region Folder Releated Functions
        public void InsertFolder(string folderName      ,string path     ,string cabNo   ,
                                  string folderNo2      ,string sFolderName2, out int nInsertedFolderId)
        {
            // Creates a folder through dbp_InsertFolder and hands back its number through the out
            // parameter instead of a return value. cabNo arrives as a string but is bound to a
            // Number parameter. folderNo2 and sFolderName2 may be left empty.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_InsertFolder";
            //	P_FOLDERNAME IN NVARCHAR2, P_PATH IN NVARCHAR2, P_CABNO IN NUMBER, P_FOLDERNO2 IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_FOLDERNAME", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = folderName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_PATH", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = path;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_CABNO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDERNO2", OracleType.Number);
            oParam.Direction    = ParameterDirection.Input;
            
            // A null or empty folderNo2 is sent as a database NULL instead of an empty string. Any
            // other text is sent unchanged and bound as a Number.
            if(string.IsNullOrEmpty(folderNo2))
                oParam.Value   = DBNull.Value;
            else
                oParam.Value = folderNo2;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDERNAME2", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;

            // The same null-or-empty rule applies to sFolderName2.
            if (string.IsNullOrEmpty(sFolderName2))
                oParam.Value = DBNull.Value;
            else
                oParam.Value = sFolderName2;
            _cmdCommand.Parameters.Add(oParam);

            // P_FOLDER_NO receives the number of the folder the procedure creates.
            oParam = new OracleParameter("P_FOLDER_NO", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery(); 
            _conConnection.Close();
            // Parsed after the connection is closed, because the output value stays on the
            // parameter object. An unset output gives an empty string and int.Parse throws
            // FormatException; nInsertedFolderId is then not assigned, because the exception
            // leaves the method.
            nInsertedFolderId = int.Parse(oParam.Value.ToString());

        }

        public int GetParentFolderNoByMenuId(int menuId)
        {
            // Returns the folder number that dbp_GetParentFolderNo writes into P_FOLDER_NO for the
            // given menu ID.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetParentFolderNo";
           

            OracleParameter oParam = new OracleParameter("P_MenuId", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = menuId;
            _cmdCommand.Parameters.Add(oParam);

          
           

            oParam = new OracleParameter("P_FOLDER_NO", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            // The output is parsed while the connection is still open. A null output turns into an
            // empty string, which int.Parse rejects with FormatException.
            int parentFolderNo = int.Parse(oParam.Value.ToString());
            _conConnection.Close();
            return parentFolderNo;
        }

        public int InsertIntegrationFolder(string folderName, string path, string cabNo, string folderNo2,int menuID)
        {
            // Variant of InsertFolder that calls dbp_InsertIntegrationFolder. It adds a menu ID,
            // has no second folder name, and returns the new folder number directly from
            // P_FOLDERNO_OUT.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_InsertIntegrationFolder";
            //	P_FOLDERNAME IN NVARCHAR2, P_PATH IN NVARCHAR2, P_CABNO IN NUMBER, P_FOLDERNO2 IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_FOLDERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_PATH", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = path;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_CABNO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDERNO2", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;

            // A null or empty folderNo2 becomes a database NULL, the same as in InsertFolder.
            if (string.IsNullOrEmpty(folderNo2))
                oParam.Value = DBNull.Value;
            else
                oParam.Value = folderNo2;
            _cmdCommand.Parameters.Add(oParam);

            // The int menu ID is bound to a VarChar parameter, not to a Number.
            oParam = new OracleParameter("P_MENU_ID", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = menuID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDERNO_OUT", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            // Parsed before Close. A null output fails with FormatException, as in the other
            // parse-based getters.
            int folderNoOut = int.Parse(oParam.Value.ToString());
            _conConnection.Close();
            return folderNoOut;
        }

        public DataTable GetFolderInfoByMenuId(int nMenuId)
        {
            // Returns every row of the dbp_GetFolderInfoByMenuId cursor in a new table. When
            // nothing matches, the table has no rows but is not null.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetFolderInfoByMenuId";
            OracleParameter oParam = new OracleParameter("P_MENU_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nMenuId;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            // No Close follows, because Fill has already closed the connection it opened.
            return dt;

        }


        public void UpdateFolder(string folderName, string path, string folderNo, string folderNo2, string sFolderName2)
        {
            // Updates a folder through dbp_UpdateFolder2. This overload takes five strings
            // starting with the name and can also set folderNo2. The four-string overload below
            // starts with the folder number and calls dbp_UpdateFolder.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateFolder2";
            //(P_FOLDERNAME IN NVARCHAR2, P_PATH IN NVARCHAR2, P_FOLDERNO IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_FOLDERNAME", OracleType.VarChar);
            oParam.Direction =       ParameterDirection.Input;
            oParam.Value =           folderName;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                 new OracleParameter("P_PATH", OracleType.VarChar);
            oParam.Direction =       ParameterDirection.Input;
            oParam.Value =            path;
            _cmdCommand.Parameters.Add(oParam);

            // The string folderNo is bound as a Number here, unlike the VarChar binding in the
            // four-argument overload.
            oParam =                new OracleParameter("P_FOLDERNO", OracleType.Number);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value          =   folderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_folderNo2", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            // Only a null folderNo2 is replaced with a database NULL; an empty string passes
            // through unchanged. The next parameter, sFolderName2, maps both null and empty to
            // NULL.
            oParam.Value =              folderNo2 ?? (object)System.DBNull.Value;
            _cmdCommand.Parameters.Add(oParam);


            oParam =                 new OracleParameter("P_FOLDERNAME2", OracleType.VarChar);
            oParam.Direction =       ParameterDirection.Input;
            oParam.Value =           string.IsNullOrEmpty(sFolderName2) ? (object)System.DBNull.Value : sFolderName2;
            _cmdCommand.Parameters.Add(oParam);
            
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        public void UpdateFolder(string folderNo, string folderName, string folderPath, string sFolderName2)
        {
            // Updates the name, path and sFolderName2 of the folder identified by folderNo through
            // dbp_UpdateFolder. Every value, the folder number included, is bound as VarChar.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateFolder";
            //(	P_FOLDERNO IN  NVARCHAR2,P_FOLDERNAME IN NVARCHAR2,P_FOLDERPATH IN NVARCHAR2, P_FOLDERNAME2 IN NVARCHAR2)

            OracleParameter oParam =    new OracleParameter("P_FOLDERNO", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              folderNo;
            _cmdCommand.Parameters.Add(oParam);


            oParam =                    new OracleParameter("P_FOLDERNAME", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              folderName;
            _cmdCommand.Parameters.Add(oParam);

            oParam                          =new OracleParameter("P_FOLDERPATH", OracleType.VarChar);
            oParam.Direction                =ParameterDirection.Input;
            oParam.Value                    =folderPath;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_FOLDERNAME2", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            // A null or empty sFolderName2 is sent as a database NULL, and any other text is sent
            // as is.
            oParam.Value =              string.IsNullOrEmpty(sFolderName2)?(object)System.DBNull.Value: sFolderName2;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        public void UpdateFolderByMenuID(string MenuID, string folderName, string folderPath)
        {
            // Updates the name and path of the folder tied to MenuID through
            // DBP_UpdateFolderByMenuID. The menu ID is passed as text in a VarChar parameter.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_UpdateFolderByMenuID";
            //(	P_MenuID IN NUMBER,P_FOLDERNAME IN NVARCHAR2,P_FOLDERPATH IN NVARCHAR2)

            OracleParameter oParam = new OracleParameter("P_MenuID", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = MenuID;
            _cmdCommand.Parameters.Add(oParam);


            oParam = new OracleParameter("P_FOLDERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDERPATH", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderPath;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        public void MoveFolder(int folderID      ,string path     ,int CabID       ,int ParentFolder )
        {
            // Moves a folder to a new path, cabinet and parent folder through DBP_MOVEFOLDER.
            // Unlike the other methods it uses local connection, command and parameter objects and
            // leaves the shared fields untouched.
            OracleCommand lobjCommand = null;
            OracleParameter lobjParameter = null;
            OracleConnection lobjConnection = new OracleConnection(_ConnectionString);
            try
            {
                // A newly constructed connection starts closed, so this branch opens it on every
                // call.
                if (lobjConnection.State == ConnectionState.Closed)
                    lobjConnection.Open();

                lobjCommand = new OracleCommand();
                lobjCommand.Connection = lobjConnection;
                lobjCommand.CommandType = CommandType.StoredProcedure;
                lobjCommand.CommandText = "Pkg_DMS.DBP_MOVEFOLDER";


                // Generate parameters for the stored procedure.

                lobjParameter = new OracleParameter("P_folderID",OracleType.Number);
                // These parameters set no Direction, and an OracleParameter defaults to Input, so
                // all four are inputs.
                lobjParameter.Value = folderID;
                lobjCommand.Parameters.Add(lobjParameter);

                lobjParameter = new OracleParameter("P_path",OracleType.VarChar);
                lobjParameter.Value = path;
                lobjCommand.Parameters.Add(lobjParameter);

                lobjParameter = new OracleParameter("P_CabID", OracleType.Number);
                lobjParameter.Value = CabID;
                lobjCommand.Parameters.Add(lobjParameter);

                lobjParameter = new OracleParameter("P_ParentFolder", OracleType.Number);
                // -1 stands for no parent folder. It is sent as a database NULL, while any other
                // value, 0 included, is sent as a number. For example, ParentFolder -1 gives
                // P_ParentFolder NULL, and 15 gives 15.
                if (ParentFolder == -1)
                {
                    lobjParameter.Value = DBNull.Value;
                }
                else
                {
                    lobjParameter.Value = ParentFolder;
                }
                lobjCommand.Parameters.Add(lobjParameter);

                lobjCommand.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                // The caught exception is thrown again, so the caller still receives it after the
                // finally block has run.
                throw ex;
            }
            finally
            {
                // Cleanup runs whether or not the procedure failed. The connection is closed only
                // if it reached the open state and is then disposed. The command is disposed only
                // if it was created, since a failed Open leaves lobjCommand null.
                if (lobjConnection.State == ConnectionState.Open)
                    lobjConnection.Close();
                lobjConnection.Dispose();
                if (lobjCommand != null)
                    lobjCommand.Dispose();
            }
        }

       

        public void DeleteFolder(string folderNo)
        {
            // Deletes a folder by number through dbp_DeleteFolder. The string folderNo is bound to
            // a Number parameter.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_DeleteFolder";
            //(P_folderNo IN NUMBER)
            OracleParameter oParam =    new OracleParameter("P_folderNo", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              folderNo;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }


        public void DeleteFolderbyMenuID(string menuID)
        {
            // Deletes the folder tied to menuID through DBP_DELETEFOLDERMENUID, sending the menu
            // ID as text.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_DELETEFOLDERMENUID";
            OracleParameter oParam = new OracleParameter("P_MENUID", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = menuID;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        public void FillCabinetTree(DataTable dt, string cabNo)
        {
            // Loads the rows of dbp_FillCabinetTree for cabNo into the table the caller passes in,
            // instead of returning a new one. Fill adds the rows to whatever the table already
            // holds, merging them by primary key if the table has one, so a caller wanting only
            // this cabinet's rows passes an empty table.
            _conConnection          = new OracleConnection  ();
            _cmdCommand             = new OracleCommand     ();
            _dataAdapter            = new OracleDataAdapter ();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_FillCabinetTree";
           // (P_cabNo IN NUMBER)
            OracleParameter oParam =       new OracleParameter("P_cabNo", OracleType.Number);
            oParam.Direction =             ParameterDirection.Input;
            oParam.Value =                 cabNo;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam =                  new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction =        ParameterDirection.Output;
            oParam.Value =            null;
            _cmdCommand.Parameters.Add(oParam);

            // Fill opens and closes the connection around the read, so this method leaves no open
            // connection behind when it returns normally.
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        }

        public void GetCabinetDetails(DataTable dt, string cabNo)
        {
            // Uses the same caller-supplied-table approach as FillCabinetTree, reading
            // dbp_GetCabinetDetails for one cabinet.
            _conConnection      = new OracleConnection  ();
            _cmdCommand         = new OracleCommand     ();
            _dataAdapter        = new OracleDataAdapter ();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetCabinetDetails";
            // (P_cabNo IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_cabNo", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        }

        public DataTable GetFolderDetails(int cabNo)
        {
            // The int argument named cabNo is bound to P_FOLDER_ID. The rows of
            // dbp_GetFolderDetails come back in a new table.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetFolderDetails";
            OracleParameter oParam = new OracleParameter("P_FOLDER_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        public DataTable GetIntegrationFolderByMenuId(int nMenuId)
        {
            // Returns the rows of DBP_GETINTEGRATIONFOLDERDETAIL for one menu ID in a new table.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GETINTEGRATIONFOLDERDETAIL";
            OracleParameter oParam = new OracleParameter("P_MenuId", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nMenuId;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        public DataTable GetMenusFoldersByMenuId(int nMenuId)
        {
            // Returns the rows of dbp_GetMenusFoldersByMenuId for one menu ID in a new table.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetMenusFoldersByMenuId";
            OracleParameter oParam = new OracleParameter("P_MenuID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nMenuId;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        public DataTable GetAllFoldersIntegration()
        {
            // Takes no input. The output cursor is the only parameter, and the whole result set of
            // dbp_GetAllFoldersIntegration is returned.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetAllFoldersIntegration";
            
            OracleParameter oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }
      
        public DataTable GetSuportedExtension()
        {
            // Returns the rows of DBP_GET_SUPPORTED_EXT, again with the cursor as the only
            // parameter. The column layout is whatever the procedure selects.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GET_SUPPORTED_EXT";
           
            OracleParameter oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        public void GetSubFolders(DataTable dt, string folderNo)
        {
            // Adds the rows of dbp_GetSubFolders for folderNo to the caller's table, in the same
            // way as FillCabinetTree.
            _conConnection          = new OracleConnection  ();
            _cmdCommand             = new OracleCommand     ();
            _dataAdapter            = new OracleDataAdapter ();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetSubFolders";
            // (P_folderNo IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_folderNo", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);
            
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            
        }

        public string GetNoOfFilesAndFolderSize(string folderNo)
        {
            // Returns only the first cell of the first row of dbp_GetNoOfFilesAndFolderSize as
            // text, or an empty string when there are no rows. Any further columns in the cursor
            // are dropped.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetNoOfFilesAndFolderSize";
            // (P_folderNo IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_folderNo", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderNo;
            _cmdCommand.Parameters.Add(oParam);
           
            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);
           
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            String noOfFiles = String.Empty;
            if (dt.Rows.Count > 0)
            {
                noOfFiles = dt.Rows[0][0].ToString();
            }
            _conConnection.Close();

            return noOfFiles;


        }

        public string GetNoOfFilesinCabinet(string CabID)
        {
            // Returns the first cell of dbp_GetNoOfFilesinCabinet for the cabinet as text, or an
            // empty string for an empty cursor. The string CabID is bound as a Number.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetNoOfFilesinCabinet";
            OracleParameter oParam = new OracleParameter("P_CabID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = CabID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            String noOfFiles = String.Empty;
            if (dt.Rows.Count > 0)
            {
                noOfFiles = dt.Rows[0][0].ToString();
            }
            _conConnection.Close();

            return noOfFiles;


        }

        public int GetNoOfChilds(string cabNo)
        {
            // Returns the count in the first cell of dbp_GetNoOfChilds as an int.
            DataTable dt            = new DataTable ();
            _conConnection          = new OracleConnection();
            _cmdCommand             = new OracleCommand();
            _dataAdapter            = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetNoOfChilds";
            // (P_cabNo IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_cabNo", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);
           
            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);
            
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            String allCount = String.Empty;
            if (dt.Rows.Count > 0)
            {
                allCount = dt.Rows[0][0].ToString(); 
            }
            _conConnection.Close();

            // When the cursor is empty, allCount stays empty and int.Parse throws FormatException;
            // a null cell ends the same way. Text that is not a whole number, such as 3.5, also
            // fails to parse.
            return int.Parse(allCount);

            
        }

        public void GetDocuments(DataTable dt, ArrayList arr)
        {
             // arr is positional: 0 the value for P_DOC_TITLE, 1 and 2 the from and to dates, 3
             // keywords, 4 user name, 5 access level, and an optional document number at 6. Fewer
             // than six entries throws ArgumentOutOfRangeException, and a null entry at 0, 3, 4 or
             // 5 throws when ToString is called.
             string refNo               = arr[0].ToString()             ;
             // Convert.ToDateTime accepts a DateTime or a parseable string. A null entry becomes
             // DateTime.MinValue instead of failing.
             DateTime fromDate          = Convert.ToDateTime(arr[1])    ;
             DateTime toDate            = Convert.ToDateTime(arr[2])    ;
             string keywords            = arr[3].ToString()             ;
             string username            = arr[4].ToString()             ;
             string accessLevel         = arr[5].ToString()             ;
             int nDocumentNo = 0;
             // The document number is optional. With only six entries it stays 0, and 0 is later
             // sent as NULL.
             if (arr.Count > 6)
             {
                 nDocumentNo = Convert.ToInt32(arr[6]);
             }
                
           

            _conConnection          = new OracleConnection();
            _cmdCommand             = new OracleCommand();
            _dataAdapter            = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_SEARCH_ARCHIVES";
            OracleParameter oParam = new OracleParameter("P_DOC_TITLE", OracleType.VarChar);
            oParam.Direction =      ParameterDirection.Input;
            // Empty title text reaches the procedure as a database NULL, not as an empty string.
            if(string.IsNullOrEmpty(refNo))
                oParam.Value =      System.DBNull.Value;
            else
                oParam.Value =      refNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FROM_DATE", OracleType.DateTime);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value =          fromDate;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam = new OracleParameter("P_TO_DATE", OracleType.DateTime);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              toDate;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
            oParam.Direction =      ParameterDirection.Input;
            // Keywords follow the same empty-to-NULL rule as the title.
            if(string.IsNullOrEmpty(keywords))
                oParam.Value =      System.DBNull.Value;
            else
                oParam.Value =      keywords;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam = new OracleParameter("P_USER_NAME", OracleType.VarChar);
            oParam.Direction =      ParameterDirection.Input;
            // The user name is sent as given, with no NULL substitution.
            oParam.Value =          username;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
            oParam.Direction =      ParameterDirection.Input;
            // The access level arrives as a string but is bound to a Number parameter.
            oParam.Value =          accessLevel;
            _cmdCommand.Parameters.Add(oParam);


            oParam = new OracleParameter("P_DOCUMENTNO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            // 0 means no document number. For example, a seventh entry of 25 sends 25, while six
            // entries or a seventh entry of 0 send NULL.
            if (nDocumentNo !=0)
            {
                oParam.Value = nDocumentNo;
            }
            
            else
            {
                oParam.Value = DBNull.Value;
            }
            _cmdCommand.Parameters.Add(oParam);
            
            oParam =                new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction =      ParameterDirection.Output;
            oParam.Value =          null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        }

        public void GetDocumentsByCabinet(DataTable dt,ArrayList arr)
        {
             // arr needs at least eight entries: 0 title value, 1 and 2 dates, 3 keywords, 4 user
             // name, 5 cabinet number, 6 reference number, 7 access level. The access level sits
             // at index 7 here, not 5 as in GetDocuments, and no value is turned into NULL; empty
             // strings are sent as they are.
             string refNo     =arr[0]    .ToString();
             DateTime fromDate  = Convert.ToDateTime(arr[1]);
             DateTime toDate    = Convert.ToDateTime(arr[2]);
             string keywords    = arr[3]    .ToString();
             string username    = arr[4]    .ToString();
             string cabNo       = arr[5]    .ToString();
             string refNumber   = arr[6]    .ToString();
             string accessLevel = arr[7]    .ToString();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_CABINET_DOCS";
            //'(P_DOC_TITLE IN NVARCHAR2 ,P_FROM_DATE IN DATE , P_TO_DATE IN DATE , P_KEYWORDS IN NVARCHAR2,
            //P_USER_NAME IN NVARCHAR2 , P_ACCESSLEVEL IN NUMBER , P_CABID IN NUMBER)                          
            OracleParameter oParam = new OracleParameter("P_DOC_TITLE", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value =  refNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FROM_DATE", OracleType.DateTime);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = fromDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_TO_DATE", OracleType.DateTime);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = toDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = keywords;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_USER_NAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = username;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = accessLevel;
            _cmdCommand.Parameters.Add(oParam);

            // The cabinet number comes from index 5 and is bound as a Number.
            oParam = new OracleParameter("P_CABID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_REFNO", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = refNumber;
            _cmdCommand.Parameters.Add(oParam);
       
            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        }

        public void GetDocumentsByFolder(DataTable dt, ArrayList arr)
        {
            // Same layout as GetDocumentsByCabinet plus a folder number at index 8, so arr needs
            // nine entries. The folder number is bound to P_FOLDER_ID, and the rows come from
            // DBP_GET_FOLDER_DOCS.
            string refNo = arr[0].ToString();
            DateTime fromDate = Convert.ToDateTime(arr[1]);
            DateTime toDate = Convert.ToDateTime(arr[2]);
            string keywords = arr[3].ToString();
            string username = arr[4].ToString();
            string cabNo = arr[5].ToString();
            string refNumber = arr[6].ToString();
            string accessLevel = arr[7].ToString();
            string folderNo= arr[8].ToString();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_FOLDER_DOCS";
            //'(P_DOC_TITLE IN NVARCHAR2 ,P_FROM_DATE IN DATE , P_TO_DATE IN DATE , P_KEYWORDS IN NVARCHAR2,
            //P_USER_NAME IN NVARCHAR2 , P_ACCESSLEVEL IN NUMBER , P_CABID IN NUMBER)                          
            OracleParameter oParam = new OracleParameter("P_DOC_TITLE", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = refNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FROM_DATE", OracleType.DateTime);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = fromDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_TO_DATE", OracleType.DateTime);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = toDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = keywords;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_USER_NAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = username;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = accessLevel;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_CABID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_REFNO", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = refNumber;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDER_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = folderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt); 
        }

        public void GetOrderedDocuments(DataTable dt,ArrayList arr,string OrderBy,string Order)
        {
            // arr here has its own layout: 0 folder number, 1 value for P_DOC_TITLE, 2 and 3 dates
            // kept as strings, 4 cabinet number, 5 title, 6 description, 7 keyword, 8 keywords, 9
            // user name. Ten entries are required.
            string folderNo     = arr[0].ToString();
            string refNo        = arr[1].ToString();
            string fromDate     = arr[2].ToString();
            string toDate       = arr[3].ToString();
            string cabNo        = arr[4].ToString();
            string title        = arr[5].ToString();
            string description  = arr[6].ToString();
            string keyword      = arr[7].ToString();
            string keywords     = arr[8].ToString();
            string username     = arr[9].ToString();

            // Every single quote in the four search terms is doubled, so it's becomes it''s inside
            // the quoted literals built below.
            title       = title.Replace("'", "''");
            description = description.Replace("'", "''");
            keyword     = keyword.Replace("'", "''");
            keywords    = keywords.Replace("'", "''");

            // values collects one bracketed condition for each non-empty term. Op starts as AND
            // and becomes OR once values holds anything, so the first condition is prefixed with
            // AND and every later one with OR.
            string values       = "";    
            string Op           = "AND"     ;
            // The counter only picks which of the four terms to test, always in the order title,
            // description, keyword, keywords. For example, title abc and keyword x with the others
            // blank give AND (upper(kw1) like '%ABC%' or ... or upper(kw4) like '%ABC%')OR
            // (upper(kw1) like '%X%' ...), with no space before OR.
            for (int i= 1;i< 5;i++)
            {
                // The check runs at the top of each pass, so Op changes on the pass after the
                // first condition has been appended.
                if(values.Trim() !="")
                    Op="OR";
                switch(i)
                {
                    case    1:
                        // A term is matched against kw1 to kw4 with both sides upper-cased and the
                        // term wrapped in % wildcards. A term made only of spaces is skipped
                        // because of Trim, but a non-blank term keeps its own leading and trailing
                        // spaces in the pattern.
                        if(title.Trim()!="")
                            values = values + Op+" (upper(kw1) like '%" + title.ToUpper() + "%' or upper(kw2) like '%" + title.ToUpper() + "%' or upper(kw3) like '%" + title.ToUpper() + "%' or upper(kw4) like '%" + title.ToUpper() + "%')";
                         break;
                     case    2:
                        if(description.Trim()!="")
                            values = values + Op + " (upper(kw1) like '%" + description.ToUpper() + "%' or upper(kw2) like '%" + description.ToUpper() + "%' or upper(kw3) like '%" + description.ToUpper() + "%' or upper(kw4) like '%" + description.ToUpper() + "%')";
                        break;
                    case    3:
                        if(keyword.Trim()!="")
                            values = values + Op + " (upper(kw1) like '%" + keyword.ToUpper() + "%' or upper(kw2) like '%" + keyword.ToUpper() + "%' or upper(kw3) like '%" + keyword.ToUpper() + "%' or upper(kw4) like '%" + keyword.ToUpper() + "%')";
                        break;
                    case    4:
                        if(keywords.Trim()!="")
                            values = values + Op + " (upper(kw1) like '%" + keywords.ToUpper() + "%' or upper(kw2) like '%" + keywords.ToUpper() + "%' or upper(kw3) like '%" + keywords.ToUpper() + "%' or upper(kw4) like '%" + keywords.ToUpper() + "%')";
                        break;
                }
            }
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.dbp_GetOrderedDocuments";

            OracleParameter oParam  = new OracleParameter("P_CAB_NO", OracleType.Number);
            oParam.Direction        = ParameterDirection.Input;
            // cabNo and folderNo are strings bound to Number parameters, while the two dates stay
            // VarChar text.
            oParam.Value            = cabNo;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam                  = new OracleParameter("P_FOLDERNO", OracleType.Number);
            oParam.Direction        = ParameterDirection.Input;
            oParam.Value            = folderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam                  = new OracleParameter("P_FROM_DATE", OracleType.VarChar);
            oParam.Direction        = ParameterDirection.Input;
            oParam.Value            = fromDate;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam                  = new OracleParameter("P_DOC_TITLE", OracleType.VarChar);
            oParam.Direction        = ParameterDirection.Input;
            oParam.Value            = refNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam                  = new OracleParameter("P_keywords", OracleType.VarChar);
            oParam.Direction        = ParameterDirection.Input;
            // The assembled fragment is passed as text in P_keywords. It is empty when all four
            // terms are blank.
            oParam.Value            = values;
            _cmdCommand.Parameters.Add(oParam);
        
            oParam                  = new OracleParameter("P_TO_DATE", OracleType.VarChar);
            oParam.Direction        = ParameterDirection.Input;
            oParam.Value            = toDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam                  = new OracleParameter("P_USER_NAME", OracleType.VarChar);
            oParam.Direction        = ParameterDirection.Input;
            oParam.Value            = username;
            _cmdCommand.Parameters.Add(oParam);


            // OrderBy and Order are passed through unchanged.
            oParam                  = new OracleParameter("P_OrderBy", OracleType.VarChar);
            oParam.Direction        = ParameterDirection.Input;
            oParam.Value            = OrderBy;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_Order", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = Order;
            _cmdCommand.Parameters.Add(oParam);

            oParam                  = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction        = ParameterDirection.Output;
            oParam.Value            = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        
        }

        public void GetMails(DataTable dt, MailObject.MailTypeEnum mailType, string outSub, string sender, 
            string recipent, string mailFromDate, string mailToDate, string archivedFromDate, string archivedToDate,
            string details,string segmentNo,string userName)
        {
            // Searches mail records through dbp_GetMails using separate arguments instead of an
            // ArrayList. All four date bounds are passed as strings in VarChar parameters, not as
            // DateTime values.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetMails";
            //      (P_mailType IN NUMBER, P_outSub IN NVARCHAR2, P_recipent IN NVARCHAR2,
            // P_sender IN NVARCHAR2, P_mailFromDate IN DATE, P_mailToDate IN DATE,
            // P_archivedFromDate IN DATE, P_archivedToDate IN DATE, P_details IN NVARCHAR2)
            OracleParameter oParam = new OracleParameter("P_segmentNo", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = segmentNo;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam = new OracleParameter("P_UserName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = userName;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam = new OracleParameter("P_mailType", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            // mailType is a MailObject.MailTypeEnum value bound to a Number parameter.
            oParam.Value = mailType;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_outSub", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = outSub;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_recipent", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = recipent;
            _cmdCommand.Parameters.Add(oParam);


            oParam = new OracleParameter("P_sender", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sender;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_mailFromDate", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = mailFromDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_mailToDate", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = mailToDate;
            _cmdCommand.Parameters.Add(oParam);

           
            oParam = new OracleParameter("P_archivedFromDate", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = archivedFromDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_archivedToDate", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = archivedToDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_details", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = details;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill runs inside a try so the finally below can release the objects. Any Fill error
            // is thrown again to the caller.
            try
            {
                _dataAdapter.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                // The Close and the three Dispose calls all sit inside this state check, so they
                // run only when the connection is not closed at this point. Once Fill has closed
                // the connection it opened, the block is skipped.
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();

                    _conConnection.Dispose();
                    _dataAdapter.Dispose();
                    _cmdCommand.Dispose();
                }
            }
        }

        public void GetMailsOrderBy(DataTable dt, ArrayList arr,int userID,string OrderBy,string Order)
        {
            // arr needs at least twelve entries: 0 segment number, 1 mail type, 2 outSub, 3
            // sender, 4 recipent, 5 to 8 the mail and archive date bounds as strings, 9
            // description, with 10 and 11 also read into locals. Index 1 must be integer text, or
            // int.Parse throws FormatException.
            string segmentNo        = arr[0]    .ToString();
            int mailType            = int.Parse(arr[1].ToString());
            string outSub           = arr[2]    .ToString();
            string sender           = arr[3]    .ToString();
            string recipent         = arr[4]    .ToString();
            string mailFromDate     = arr[5]    .ToString();
            string mailToDate       = arr[6]    .ToString();
            string archivedFromDate = arr[7]    .ToString();
            string archivedToDate   = arr[8]    .ToString();
            string description      = arr[9]    .ToString();
            string usrname          = arr[10]   .ToString();
            string segmentno = arr[11].ToString();
            _conConnection      = new OracleConnection();
            _cmdCommand         = new OracleCommand();
            _dataAdapter        = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetMailsOrderBy";
            //      (P_mailType IN NUMBER, P_outSub IN NVARCHAR2, P_recipent IN NVARCHAR2,
            // P_sender IN NVARCHAR2, P_mailFromDate IN DATE, P_mailToDate IN DATE,
            // P_archivedFromDate IN DATE, P_archivedToDate IN DATE, P_details IN NVARCHAR2)

            OracleParameter oParam = new OracleParameter("P_segmentNo", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = segmentNo;
            _cmdCommand.Parameters.Add(oParam);

            // This ordered variant identifies the user by the numeric userID argument, bound to
            // P_userID.
            oParam = new OracleParameter("P_userID", OracleType.Number);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = userID;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("P_mailType", OracleType.Number);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = mailType;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam              = new OracleParameter("P_outSub", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = outSub;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("P_recipent", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = recipent;
            _cmdCommand.Parameters.Add(oParam);

         
            oParam              = new OracleParameter("P_sender", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = sender;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("P_mailFromDate", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = mailFromDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("P_mailToDate", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = mailToDate;
            _cmdCommand.Parameters.Add(oParam);

         
            oParam              = new OracleParameter("P_archivedFromDate", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = archivedFromDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("P_archivedToDate", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = archivedToDate;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("P_details", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            // The description entry from index 9 fills P_details.
            oParam.Value        = description;
            _cmdCommand.Parameters.Add(oParam);

            // As in GetOrderedDocuments, OrderBy and Order go to the procedure unchanged as text.
            oParam              = new OracleParameter("P_OrderBy", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = OrderBy;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_Order", OracleType.VarChar);
            oParam.Direction    = ParameterDirection.Input;
            oParam.Value        = Order;
            _cmdCommand.Parameters.Add(oParam);

            oParam              = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction    = ParameterDirection.Output;
            oParam.Value        = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        }

        public string GetDocumentFolderPath(int documentID)
        {
            // Returns the FOLDER_PATH column of the first row from DBP_GetDocumentFolderPath, or
            // null when no row comes back. The path getters above return an empty string in that
            // case instead.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GetDocumentFolderPath";
            // The int document ID is bound to a VarChar parameter.
            OracleParameter oParam = new OracleParameter("P_DocID", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = documentID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (dt != null && dt.Rows.Count != 0)
            {
                // The column is read by name, so the cursor must expose FOLDER_PATH or DataRow
                // throws ArgumentException. A database null in it becomes an empty string.
                return dt.Rows[0]["FOLDER_PATH"].ToString();
            }

            return null;
        }


        #endregion

        #region User Accrss Level Handling

        /// <summary>
        /// Get the access level for the given username
        /// </summary>
        public string GetAccessLevel(string username)
        {
            // Returns the user's access level as the text of the P_ACCESLEVEL output. No parsing
            // happens here, so an unset output yields an empty string instead of an exception.
            _conConnection      = new OracleConnection();
            _cmdCommand         = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // WebsiteConfig.HRIntegrated chooses between two procedures that take the same
            // parameters: DBP_GETACCESSLEVEL when it is true, DBP_GETACCESSLEVEL_CORE otherwise.
            // The flag is read again on every call.
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_DMS.DBP_GETACCESSLEVEL";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_DMS.DBP_GETACCESSLEVEL_CORE";
            }
            
            //(P_USERNAME IN NVARCHAR2, P_ACCESLEVEL OUT NUMBER)
            OracleParameter oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = username;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam =                new OracleParameter("P_ACCESLEVEL", OracleType.Number);
            oParam.Direction =      ParameterDirection.Output;
            oParam.Value =          null;
            _cmdCommand.Parameters.Add(oParam);
            
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            string Value = oParam.Value.ToString();
            _conConnection.Close();

            return Value;
        }

        #endregion

        #region Fill Data According to User Access
        /// <summary>
        /// Get the cabinet Details for the given user
        /// </summary>
        public DataTable GetCabinets(String username)
        {
            // Returns the cabinet rows that DBP_GETCABINETS produces for username in a new table.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GETCABINETS";

            //(P_USERNAME IN NVARCHAR2, P_REF_CUR OUT Pkg_DMS.DataCursor_Type)
            OracleParameter oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = username;
            _cmdCommand.Parameters.Add(oParam);

            
            // This cursor parameter gets no Value. An output cursor is only read back, so it needs
            // no starting value.
            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        public DataTable FillDocumentsByFolder(int rootnodeID, int nodeID, int accesslevel, String username)
        {
            // Passes the root node, node, access level and user name to DBP_FILLDOCUMENTSBYFOLDER
            // and returns its cursor rows in a new table.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_FILLDOCUMENTSBYFOLDER";

            /*	(P_ROOTNODEID IN NUMBER,
	            P_NODEID IN NUMBER,	            
	            P_ACCESSLEVEL IN NUMBER,
	            P_USERNAME IN NVARCHAR2,
	            P_REF_CUR out Pkg_DMS.DataCursor_Type)
            */
            OracleParameter oParam = new OracleParameter("P_ROOTNODEID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = rootnodeID;
            _cmdCommand.Parameters.Add(oParam);


             oParam = new OracleParameter("P_NODEID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nodeID;
            _cmdCommand.Parameters.Add(oParam);


             oParam = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = accesslevel;
            _cmdCommand.Parameters.Add(oParam);

             oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = username;
            _cmdCommand.Parameters.Add(oParam);
          
            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        public DataTable FillDocumentsByCabinet(int CabID, int accesslevel, String username)
        {
            // Same as FillDocumentsByFolder without a node: the cabinet ID goes into P_ROOTNODEID.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_FillDocumentsByCabinet";

            /*	(P_ROOTNODEID IN NUMBER,      
	            P_ACCESSLEVEL IN NUMBER,
	            P_USERNAME IN NVARCHAR2,
	            P_REF_CUR out Pkg_DMS.DataCursor_Type)
            */
            OracleParameter oParam = new OracleParameter("P_ROOTNODEID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = CabID;
            _cmdCommand.Parameters.Add(oParam);


            oParam = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = accesslevel;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = username;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;

            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }


        /// <summary>
        /// Get the parent folder of the selected document for the given cabinetID
        /// </summary>
        public DataTable GetParentFolder(int cabID, string Foldername)
        {
            // Both GetParentFolder overloads call DBP_GETPARENTFOLDER. This one also sends
            // P_FOLDERNAME, while the one-argument overload sends only P_CABID.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GETPARENTFOLDER";

            //(P_CABID IN NUMBER, P_FOLDERNAME IN VARCHAR2, P_REF_CUR OUT Pkg_DMS.DataCursor_Type)
            OracleParameter oParam = new OracleParameter("P_CABID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_FOLDERNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = Foldername;
            _cmdCommand.Parameters.Add(oParam);
        

            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;

            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Get the parent folder of the for the given cabinetID
        /// </summary>
        public DataTable GetParentFolder(int cabID)
        {
            // Sends only P_CABID and the cursor, with no P_FOLDERNAME parameter at all.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GETPARENTFOLDER";

            OracleParameter oParam = new OracleParameter("P_CABID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = cabID;
            _cmdCommand.Parameters.Add(oParam);



            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;

            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Method to fill the delete documents stored for the given AccessLevel
        /// </summary>
        /// <param name="accesslevel">accesslever of the given user</param>
        public DataTable GetDeletedDocuments(int accesslevel, string username)
        {
            // Returns the rows of DBP_GETDELETEDDOCUMENTS for the given access level and user name
            // in a new table.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GETDELETEDDOCUMENTS";
            // (P_ACCESSLEVEL IN NUMBER, P_USERNAME IN NVARCHAR2, P_REF_CUR out Pkg_DMS.DataCursor_Type)
            OracleParameter oParam =    new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              accesslevel;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              username;
            _cmdCommand.Parameters.Add(oParam);
            
            oParam                      = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction            = ParameterDirection.Output;
            
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
            
        }

        /// <summary>
        /// Method to map a cabinet to the department group
        /// </summary>
        public void AddCabinetToMenu(int cabinetID, int GroupID)
        {
             // Links cabinetID with GroupID through dbp_AddCabinetGroups. The int group ID is
             // bound to a VarChar parameter.
             _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_AddCabinetGroups";
            //P_CabinetID IN NUMBER,P_GroupId in VARCHAR2
            OracleParameter oParam =    new OracleParameter("P_CabinetID", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              cabinetID;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_GroupId", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              GroupID;
            _cmdCommand.Parameters.Add(oParam);

            
         
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close(); 

        }

        /// <summary>
        /// Method to clear all the cabinets for the given department group
        /// </summary>
        /// <param name="GroupID">Group ID for that particular group</param>
        public void EmptyCabinetGroups(int GroupID)
        {
            // Runs dbp_EmptyCabinetGroups with GroupID bound to the parameter named P_CAB_ID, the
            // only input the procedure receives.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_EmptyCabinetGroups";
            // P_CAB_ID IN NUMBER
            OracleParameter oParam = new OracleParameter("P_CAB_ID", OracleType.Number);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value =          GroupID;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close(); 
            
        }

        /// <summary>
        /// Get the cabinet Details for the given user
        /// </summary>
        public DataTable GetCabinetGroups(String username, int cabID)
        {
            // Returns the rows of DBP_GET_CABINET_GROUPS for username and cabID in a new table.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_CABINET_GROUPS";

            //(P_USERNAME IN NVARCHAR2,P_CAB_ID IN NUMBER, P_REF_CUR OUT Pkg_DMS.DataCursor_Type)
            OracleParameter oParam =    new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              username;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_CAB_ID", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              cabID;
            _cmdCommand.Parameters.Add(oParam);


            oParam =                    new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =          ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Get the cabinet details for the given Down below cabinetID
        /// </summary>
        public DataTable GetNextLevelCabinet(int cabID)
        {
            // Returns the rows of DBP_GET_NXT_LVL_CABINET for cabID in a new table.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_NXT_LVL_CABINET";

            //(P_CAB_ID IN NUMBER,P_REF_CUR OUT Pkg_DMS.DataCursor_Type)
            OracleParameter oParam =    new OracleParameter("P_CAB_ID", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              cabID;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =          ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }


        /// <summary>
        /// Get the dowm below levels for the parent folder selected
        /// </summary>
        public DataTable GetNextLevelFolder(int parentFolder)
        {
            // Returns the rows of DBP_GET_NXT_LVL_FOLDER for parentFolder in a new table.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_NXT_LVL_FOLDER";

            //(P_PARENT_FOLDER IN NUMBER, P_REF_CUR OUT Pkg_DMS.DataCursor_Type)
            OracleParameter oParam =    new OracleParameter("P_PARENT_FOLDER", OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              parentFolder;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =          ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Get the dowm below levels for the parent folder selected
        /// </summary>
        public DataTable GetNextLevelFolderForIntegration(int parentFolder)
        {
            // Takes the same single input as GetNextLevelFolder but calls
            // DBP_GET_NXT_LVL_FOLDER_INTG.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_NXT_LVL_FOLDER_INTG";

            //(P_PARENT_FOLDER IN NUMBER, P_REF_CUR OUT Pkg_DMS.DataCursor_Type)
             OracleParameter oParam = new OracleParameter("P_PARENT_FOLDER" , OracleType.Number);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              parentFolder;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =          ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }



        /// <summary>
        /// Method to get the cabinets satisfying the searched text
        /// </summary>
        public DataTable SearchedCabinets(string searchText,string username)
        {
            // Sends the search text and user name unchanged, with no wildcards added on this side,
            // and returns the rows of DBP_Searched_Cabinets.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_Searched_Cabinets";
            //     (P_SEARCH_TEXT IN NVARCHAR2,p_ref_cur out Pkg_DMS.DataCursor_Type)
            OracleParameter oParam =    new OracleParameter("P_SEARCH_TEXT", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              searchText;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              username;
            _cmdCommand.Parameters.Add(oParam);

            oParam =                    new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =          ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;


        }

        /// <summary>
        /// Get the parent form
        /// </summary>
        public DataTable GetFormParent(string formID)
        {
            // Returns the rows of DBP_GETFORMPARENT for the form ID, which is sent as text.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GETFORMPARENT";
            OracleParameter oParam =    new OracleParameter("P_FormID", OracleType.VarChar);
            oParam.Direction =          ParameterDirection.Input;
            oParam.Value =              formID;
            _cmdCommand.Parameters.Add(oParam);
           
            oParam =                    new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =          ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }
        #endregion



        #region Document Gallary Functions

        public void GetFolderNo(string FolderName, int? CabinetNo, out int? FolderNo)
        {
            // Looks up a folder number by name, optionally within one cabinet, and reports it
            // through the nullable out parameter: a number when the procedure sets one, null when
            // it returns a database NULL.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.GET_FOLDER_NO";
            // (P_FOLDER_NAME IN NVARCHAR2,P_CABINET_NO IN NUMBER,P_FOLDER_NO out NUMBER)
            OracleParameter oParam =  new OracleParameter("P_FOLDER_NAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = FolderName;
            _cmdCommand.Parameters.Add(oParam);

            // Without a cabinet number, P_CABINET_NO is left out of the call entirely instead of
            // being sent as NULL.
            if(CabinetNo.HasValue)
            {
                oParam =                    new OracleParameter("P_CABINET_NO", OracleType.Number);
                oParam.Direction =          ParameterDirection.Input;
                oParam.Value =              CabinetNo;
                _cmdCommand.Parameters.Add(oParam); 
            }
            

            oParam = new OracleParameter("P_FOLDER_NO", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);
            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();


                // The DBNull check comes first because Convert.ToInt32 would throw on DBNull. For
                // example, an output of 42 gives FolderNo 42, while DBNull gives null.
                if (oParam.Value != DBNull.Value)
                {
                    FolderNo = Convert.ToInt32(oParam.Value);
                }
                else
                {
                    FolderNo = null;
                }

            }
            finally
            {
                // The finally closes the connection and clears the command's parameters, failure
                // or not. FolderNo has already been read by then, so clearing does not lose the
                // result.
                if (_conConnection != null)
                {
                    _conConnection.Close();

                }
                if (_cmdCommand != null)
                {
                    _cmdCommand.Parameters.Clear();
                }
            }
        }

        #region Static Attachement
        public int GetIsDMSLinked(int nDocId)
        {
            // Returns the P_Value output of DBP_GetIsDMSLinked for one document as an int.
            // SetIsDMSLinked sends a value for the same document ID through a parameter of the
            // same name.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GetIsDMSLinked";

            OracleParameter oParam = new OracleParameter("P_DocId", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nDocId;
            _cmdCommand.Parameters.Add(oParam);



            oParam = new OracleParameter("P_Value", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            // An unset output parses from an empty string and throws FormatException.
            int value = int.Parse(oParam.Value.ToString());
            _conConnection.Close();
            return value;
        }

        public void SetIsDMSLinked(int nDocId,int nValue)
        {
            // Writes nValue for nDocId through DBP_SetIsDMSLinked. Both values are plain Number
            // inputs.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_SetIsDMSLinked";

            OracleParameter oParam = new OracleParameter("P_DocId", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nDocId;
            _cmdCommand.Parameters.Add(oParam);


            oParam = new OracleParameter("P_Value", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nValue;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        #endregion
        #region FolderGroups

        public DataTable GetFolderGroups(int nFolderNo)
        {
            // Returns the rows of DBP_GET_FOLDER_GROUPS for one folder in a new table.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_FOLDER_GROUPS";
            //   (P_FOLDER_ID IN NUMBER,P_REF_CUR out Pkg_DMS.DataCursor_Type)
            OracleParameter oParam = new OracleParameter("P_FOLDER_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nFolderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        public void InsertFolderGroups(int nFolderNo, int[] nArrGroupsIDs)
        {
            // Sends all group IDs for one folder in a single call, packed into one pipe-separated
            // string in P_GROUPS_IDS.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_INSERT_FOLDER_GROUPS";
            //	P_FOLDER_ID NUMBER,P_GROUPS_IDS
            OracleParameter oParam = new OracleParameter("P_FOLDER_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nFolderNo;
            _cmdCommand.Parameters.Add(oParam);

            string sArrGroupsIDs ="";


            // The separator is added after every element except the last, so [3, 7, 12] becomes
            // 3|7|12 and [5] becomes 5. An empty array sends an empty string, and a null array
            // throws NullReferenceException at Length.
            for (int i = 0; i < nArrGroupsIDs.Length; i++)
            {
                if (i == nArrGroupsIDs.Length - 1)
                {
                    sArrGroupsIDs += nArrGroupsIDs[i].ToString();
                }
                else 
                {
                    sArrGroupsIDs += nArrGroupsIDs[i].ToString()+"|";
                }
            }
            oParam = new OracleParameter("P_GROUPS_IDS", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sArrGroupsIDs;
            _cmdCommand.Parameters.Add(oParam);
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        public void DeleteFolderGroup(int nFolderNo, int nGroupId )
        {
            // Removes one group from one folder through DBP_DELETE_FOLDER_GROUP, with both IDs
            // bound as Number.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_DELETE_FOLDER_GROUP";
            //	P_FOLDER_ID NUMBER,P_GROUP_ID NUMBER
            OracleParameter oParam = new OracleParameter("P_FOLDER_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nFolderNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_GROUP_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nGroupId;
            _cmdCommand.Parameters.Add(oParam);

         
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        public void ClearFolderGroups(int nFolderNo)
        {
            // Sends only the folder number to DBP_CLEAR_FOLDER_GROUPS, in contrast to
            // DeleteFolderGroup, which also names a group.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_CLEAR_FOLDER_GROUPS";
            //	P_FOLDER_ID NUMBER
            OracleParameter oParam = new OracleParameter("P_FOLDER_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nFolderNo;
            _cmdCommand.Parameters.Add(oParam);

         
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }


        #endregion
        #region Cabinet Ordering
        public int Get_Cab_Next_Seq()
        {
            // Returns the next cabinet sequence number from the P_NEXT_SEQ output. The procedure
            // takes no input.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GET_CAB_NEXT_SEQ";

            // P_NEXT_SEQ OUT  NUMBER
            OracleParameter oParam = new OracleParameter("P_NEXT_SEQ", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
            // Read after Close. A DBNull output makes Convert.ToInt32 throw InvalidCastException.
            return Convert.ToInt32(oParam.Value);
        }
        #endregion

        #region Document Gallery Folder Mapping

        public DataTable GetMappedFolderID(int mapID, int AppID)
        {
            // Returns the rows of DBP_GetMappedFolderID for mapID and AppID in a new table.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GetMappedFolderID";
            _dataAdapter = new OracleDataAdapter();


            OracleParameter oParam = new OracleParameter("P_MAP_ID", OracleType.Number);
            oParam.Direction =      ParameterDirection.Input;
            oParam.Value =          mapID;
            _cmdCommand.Parameters.Add(oParam);


            // The cursor parameter is added between the two inputs, and P_APP_ID comes last.
            oParam =                new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction =      ParameterDirection.Output;
            oParam.Value =          null;
            _cmdCommand.Parameters.Add(oParam);

             oParam =               new OracleParameter("P_APP_ID", OracleType.Number);
             oParam.Direction =     ParameterDirection.Input;
             oParam.Value =         AppID;
             _cmdCommand.Parameters.Add(oParam);
            
           
            // Because the connection is opened before Fill, Fill leaves it open afterwards, and
            // the explicit Close after Fill is what releases it.
            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            DataTable dt = new DataTable();
            _dataAdapter.Fill(dt);
            _conConnection.Close();
            return dt;
        }

        #endregion
        #region Document Gallery Archive Handling
        public int GetArchiveIdByDocumentID(int oldDocumentID)
        {
            // Returns the archive ID that DBP_GetArchiveIdByDocumentID writes into P_Archive_ID
            // for the given document.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GetArchiveIdByDocumentID";



            OracleParameter oParam = new OracleParameter("P_Document_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = oldDocumentID;
            _cmdCommand.Parameters.Add(oParam);


           

            oParam = new OracleParameter("P_Archive_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // Converted after Close. A DBNull output throws InvalidCastException.
            return Convert.ToInt32(oParam.Value);
        }

        public void DeleteArcive(int nArchID, string sUserName)
        {
            // Deletes archive nArchID through dbp_DeleteArchive and passes sUserName along with
            // it.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_DeleteArchive";
            //(P_ArchID IN NUMBER)
            OracleParameter oParam = new OracleParameter("P_ArchID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nArchID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_username", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }


        

        #region Folder Update Operations
        public DataTable GetFolderIdByName(string FolderName, int ParentFolder)
        {

            // Looks up folders named FolderName under ParentFolder through DBP_GetFolderIdByName
            // and returns the cursor rows in a new table.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_dms.DBP_GetFolderIdByName";
            _dataAdapter = new OracleDataAdapter();
            OracleParameter oParam = new OracleParameter("P_FORLDER_NAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = FolderName;
            _cmdCommand.Parameters.Add(oParam);


            oParam = new OracleParameter("P_PARENT_FOLDER", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = ParentFolder;
            _cmdCommand.Parameters.Add(oParam);
           
            oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam.Direction = ParameterDirection.Output;
            oParam.Value = null;
            _cmdCommand.Parameters.Add(oParam);
            // Opened before Fill, so Fill does not close it, and the Close below ends the
            // connection.
            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            DataTable dt = new DataTable();
            _dataAdapter.Fill(dt);
            _conConnection.Close();
            return dt;

        }
        #endregion

       

        #endregion

        #region Cabinet Update
        /// <summary>
        /// Update the cabinet name
        /// </summary>
        public void vUpdateCabinetName(int nCabNo, string sOldCabinetName, string sNewCabinetName)
        {
            // Renames a cabinet through dbp_UpdateCabinetName, sending the cabinet number together
            // with both the old and the new name.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateCabinetName";
            //(P_CAB_NO IN NUMBER, P_OLD_CABINET_NAME IN NVARCHAR2, P_NEW_CABINET_NAME IN NVARCHAR2)
            OracleParameter oParam = new OracleParameter("P_CAB_NO", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nCabNo;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_OLD_CABINET_NAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sOldCabinetName;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_NEW_CABINET_NAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sNewCabinetName;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        #endregion
        #endregion
    }
}
