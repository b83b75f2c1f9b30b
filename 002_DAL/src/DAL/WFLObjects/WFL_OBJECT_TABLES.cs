/*
 * Wraps the dbpkg_wfl_objects procedures for rows that tie a workflow object, by WFL_OBJ_ID, to a
 * table name and alias with fill-object and lookup flags. Each method builds its own connection
 * and stored-procedure command, binds named parameters, executes, and closes the connection.
 * Depending on the call, the result comes back as a new key from an output parameter, an
 * error-message string, ref arguments, or a DataTable. ResetFillObject and LoadAll work by
 * workflow object ID, while Delete, Load and Update work by the row's own ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;
namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECT_TABLES
    {
        // 'Declarations
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// As in WFL_OBJECTS, every call replaces these objects, so the fields only hold what the
        /// most recent call left in them.
        /// </summary>
        OracleConnection _conConnection;
        OracleCommand _cmdCommand;
        OracleDataAdapter _dataAdapter;
        OracleDataReader _dtrDataReader;
        OracleParameter _RefCursor;
        OracleParameter _ERR_MSG;
        OracleParameter _WFL_OBJ_ID;
        OracleParameter _TABLE_ALIAS;
        OracleParameter _TABLE_NAME;
        OracleParameter _FILL_OBJECT;
        OracleParameter _IS_LOOK_UP;
        OracleParameter _ID;

        
        //Class Contructors
        public WFL_OBJECT_TABLES()
        {

        }

        //Class methods
        public string Delete(int ID)
        {
            //New connection object to database
             _conConnection= new OracleConnection();
           
            //New command object
            _cmdCommand = new OracleCommand();
      

            //Connection string    
            _conConnection.ConnectionString = _ConnectionString;
            //Link the command and connection objects
            _cmdCommand.Connection = _conConnection;
            //Use stored procedure as the object
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // Besides P_ID, this binds a P_ERR_MSG output, and its text is the method's return
            // value.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_TABLES_DELETE";
            
            
            //Add actual parameters to command object
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            

            //Output parameters
            _ERR_MSG = _cmdCommand.Parameters.Add("P_ERR_MSG", OracleType.VarChar);
            _ERR_MSG.Direction = ParameterDirection.Output;
            _ERR_MSG.Value = null;
            // An output VarChar needs a buffer size. 200 characters is the longest message this
            // call can receive.
            _ERR_MSG.Size = 200;
            
            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            // Read after execution and before Close. A null message becomes an empty string,
            // because DBNull converts to empty text, so an empty return means the procedure set no
            // message.
            string _retStr = _cmdCommand.Parameters["P_ERR_MSG"].Value.ToString();
            //close the connection
            _conConnection.Close();
            return _retStr;
        }

        /// <summary>
        /// Adds a table row for the workflow object and returns the key the procedure assigns.
        /// </summary>
        public int Insert(int WFL_OBJ_ID, string TABLE_ALIAS, string TABLE_NAME, int FILL_OBJECT, int IS_LOOK_UP ,int ID)
        {
            int _retValue = 0;
            //New connection object to database
            _conConnection = new OracleConnection();

            //New command object
            _cmdCommand = new OracleCommand();
                
            //Connection string    
            _conConnection.ConnectionString = _ConnectionString;
            //Link the command and connection objects
            _cmdCommand.Connection = _conConnection;
            //Use stored procedure as the object
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_TABLES_INSERT";
            
            
            //Add actual parameters to command object
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            

            _TABLE_ALIAS = _cmdCommand.Parameters.Add("P_TABLE_ALIAS", OracleType.VarChar);
            _TABLE_ALIAS.Direction = ParameterDirection.Input;
            _TABLE_ALIAS.Value = TABLE_ALIAS;
            

            _TABLE_NAME = _cmdCommand.Parameters.Add("P_TABLE_NAME", OracleType.VarChar);
            _TABLE_NAME.Direction = ParameterDirection.Input;
            _TABLE_NAME.Value = TABLE_NAME;
            

            _FILL_OBJECT = _cmdCommand.Parameters.Add("P_FILL_OBJECT", OracleType.Number);
            _FILL_OBJECT.Direction = ParameterDirection.Input;
            _FILL_OBJECT.Value = FILL_OBJECT;

            _IS_LOOK_UP = _cmdCommand.Parameters.Add("P_IS_LOOK_UP", OracleType.Number);
            _IS_LOOK_UP.Direction = ParameterDirection.Input;
            _IS_LOOK_UP.Value = IS_LOOK_UP;

            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Output;
            // Output only, so this DBNull is not sent. After ExecuteNonQuery, the procedure's key
            // is read back from P_ID with Convert.ToInt32, which throws if it comes back null.
            _ID.Value = DBNull.Value;
            

            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            //close the connection

            _retValue = Convert.ToInt32(_cmdCommand.Parameters["P_ID"].Value);

            _conConnection.Close();
            return _retValue;
        }

        /// <summary>
        /// Copies the first row for this ID into the ref arguments. FILL_OBJECT and IS_LOOK_UP are
        /// not read. If no row matches, the arguments keep the caller's values.
        /// </summary>
        public void Load(ref int WFL_OBJ_ID, ref string TABLE_ALIAS, ref string TABLE_NAME, ref int ID)
        {
            //New connection object to database
            _conConnection = new OracleConnection();

            //New command object
            _cmdCommand = new OracleCommand();
                
            //Connection string    
            _conConnection.ConnectionString = _ConnectionString;
            //Link the command and connection objects
            _cmdCommand.Connection = _conConnection;
            //Use stored procedure as the object
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_TABLES_LOAD";
            
            
            //Add actual parameters to command object
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            

            ////Output parameters

            _RefCursor = _cmdCommand.Parameters.Add
            ("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;

            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _dtrDataReader = _cmdCommand.ExecuteReader();
            if (_dtrDataReader.HasRows)
            {
                _dtrDataReader.Read();
                 // Convert.ToInt32 throws on a null WFL_OBJ_ID or ID column, while
                 // Convert.ToString turns a null alias or name into an empty string.
                 WFL_OBJ_ID = Convert.ToInt32(_dtrDataReader["WFL_OBJ_ID"]);
TABLE_ALIAS =  Convert.ToString(_dtrDataReader["TABLE_ALIAS"]);
TABLE_NAME =  Convert.ToString(_dtrDataReader["TABLE_NAME"]);
ID = Convert.ToInt32(_dtrDataReader["ID"]);

 



            }

            // The reader is closed before the connection, in the order the two were opened.
            _dtrDataReader.Close();
            //close the connection
            _conConnection.Close();

        }

        /// <summary>
        /// Returns the rows the cursor yields for one workflow object. Passing null sends DBNull as
        /// P_WFL_OBJ_ID, and what that selects is decided by the procedure.
        /// </summary>
        public DataTable LoadAll(int? WFL_OBJ_ID)
        {
            DataTable _dttTable = new DataTable();
			
            _conConnection = new OracleConnection();

            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_TABLES_LOAD_All";

            //Add actual parameters to command object
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            // The cast to object gives both branches of the conditional one type. A non-null int?
            // is boxed as its plain int value, for example 7.
            _WFL_OBJ_ID.Value = WFL_OBJ_ID == null ? (object)DBNull.Value : WFL_OBJ_ID;
            

            //Output parameters
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;


            // Opened before Fill, so Fill leaves the connection open and the Close below closes
            // it.
            _conConnection.Open();

            _dataAdapter.SelectCommand = _cmdCommand;
            //execute the storedprocedure
            _dataAdapter.Fill(_dttTable);
            _conConnection.Close();

            return _dttTable;
        }

        /// <summary>
        /// P_ID selects the row, and the other five values are written as given, with none of the
        /// DBNull mapping used in WFL_OBJECTS.
        /// </summary>
        public void Update(int WFL_OBJ_ID, string TABLE_ALIAS, string TABLE_NAME, int FILL_OBJECT, int IS_LOOK_UP, int ID)
        {
            //New connection object to database
            _conConnection = new OracleConnection();

            //New command object
            _cmdCommand = new OracleCommand();
                
            //Connection string    
            _conConnection.ConnectionString = _ConnectionString;
            //Link the command and connection objects
            _cmdCommand.Connection = _conConnection;
            //Use stored procedure as the object
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_TABLES_UPDATE";
            

            //Add actual parameters to command object            
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            

            _TABLE_ALIAS = _cmdCommand.Parameters.Add("P_TABLE_ALIAS", OracleType.VarChar);
            _TABLE_ALIAS.Direction = ParameterDirection.Input;
            _TABLE_ALIAS.Value = TABLE_ALIAS;

           

            _TABLE_NAME = _cmdCommand.Parameters.Add("P_TABLE_NAME", OracleType.VarChar);
            _TABLE_NAME.Direction = ParameterDirection.Input;
            _TABLE_NAME.Value = TABLE_NAME;
            

            _FILL_OBJECT = _cmdCommand.Parameters.Add("P_FILL_OBJECT", OracleType.Number);
            _FILL_OBJECT.Direction = ParameterDirection.Input;
            _FILL_OBJECT.Value = FILL_OBJECT;

            _IS_LOOK_UP = _cmdCommand.Parameters.Add("P_IS_LOOK_UP", OracleType.Number);
            _IS_LOOK_UP.Direction = ParameterDirection.Input;
            _IS_LOOK_UP.Value = IS_LOOK_UP;


            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            

            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            //close the connection
            _conConnection.Close();
        }

        /// <summary>
        /// Unlike Update, which targets one row by P_ID, this passes only P_WFL_OBJ_ID to
        /// WFL_OBJECT_TBL_RESET_FILLOBJ, so the procedure receives the object key rather than a
        /// table-row key.
        /// </summary>
        public void ResetFillObject(int WFL_OBJ_ID)
        {
            //New connection object to database
            _conConnection = new OracleConnection();

            //New command object
            _cmdCommand = new OracleCommand();

            //Connection string    
            _conConnection.ConnectionString = _ConnectionString;
            //Link the command and connection objects
            _cmdCommand.Connection = _conConnection;
            //Use stored procedure as the object
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_TBL_RESET_FILLOBJ";


            //Add actual parameters to command object            
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;


            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            //close the connection
            _conConnection.Close();
        }

     }
}
