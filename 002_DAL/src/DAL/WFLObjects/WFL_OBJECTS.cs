/*
 * Wraps the Oracle package dbpkg_wfl_objects for workflow object records. Each public method
 * creates its own connection and stored-procedure command, binds its arguments as named
 * parameters, runs the command and closes the connection before it returns. Reads come back in one
 * of two ways. Load copies a ref-cursor result into ref arguments, and the LoadAll, LoadbyName and
 * GetAllDatabaseUsers methods return it as a DataTable. Insert returns the new key from an output
 * parameter. A year of 1900 stands for a database null in both directions, so a modification date
 * read by Load can be passed straight back to Update. RunQueryBuilder is the exception to this
 * pattern: it sends caller-supplied SQL text unchanged instead of calling a procedure.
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
    public class WFL_OBJECTS
    {
        // 'Declarations
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// These ADO.NET objects live in instance fields, but every method replaces them with new
        /// ones before use. Nothing carries over between calls except the connection string, which
        /// the field initializer reads from DatabaseConfig once, when the instance is created. Two
        /// calls running at once on one instance would overwrite each other's objects.
        /// </summary>
        OracleConnection _conConnection;
        OracleCommand _cmdCommand;
        OracleDataAdapter _dataAdapter;
        OracleDataReader _dtrDataReader;
        /// <summary>
        /// Bound as an output cursor by the read methods. The provider exposes the rows the
        /// procedure opens on it as the result set that the data reader or data adapter consumes.
        /// </summary>
        OracleParameter _RefCursor;
        OracleParameter _ERR_MSG;
        OracleParameter _MODIFICATION_DATE;
        OracleParameter _MODIFIED_BY;
        OracleParameter _CREATION_DATE;
        OracleParameter _CREATED_BY;
        OracleParameter _OBJECT_NAME;
        OracleParameter _ID;
        OracleParameter _IS_VALID;
        OracleParameter _SCHEMA_USER;
        OracleParameter _SQL_QUERY;

        //Class Contructors
        public WFL_OBJECTS()
        {

        }

        //Class methods
        public string DeleteAllEntries(int ID)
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
            // Only P_ID is bound and no output is read back. A database error therefore surfaces
            // only as an exception from ExecuteNonQuery, and success always returns an empty
            // string.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_DELETE_ALL_ENTRIES";


            //Add actual parameters to command object
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
          

            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            //close the connection
            _conConnection.Close();

            // Always an empty string. This differs from WFL_OBJECT_TABLES.Delete, which returns
            // the procedure's P_ERR_MSG text.
            return "";
        }

        /// <summary>
        /// Same flow as DeleteAllEntries but calls WFL_OBJECTS_DELETE. The key goes in as P_ID, and
        /// the empty-string return carries no status.
        /// </summary>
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
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_DELETE";
            
            
            //Add actual parameters to command object
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
          

            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            //close the connection
            _conConnection.Close();

            return "";
        }

        /// <summary>
        /// Adds an object row and returns the key the procedure writes to the P_ID output
        /// parameter. Only the modification date and the modifier get null mapping; the other
        /// values are sent exactly as given.
        /// </summary>
        public int Insert(DateTime MODIFICATION_DATE, string MODIFIED_BY, DateTime CREATION_DATE, string CREATED_BY, string OBJECT_NAME, int ISVALID, string SCHEMA_USER, int ID)
        {
            // Overwritten on every path that returns. If execution or the conversion of P_ID
            // fails, the exception leaves the method instead of returning this default.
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
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_INSERT";
            
            
            //Add actual parameters to command object
            _MODIFICATION_DATE = _cmdCommand.Parameters.Add("P_MODIFICATION_DATE", OracleType.DateTime);
            _MODIFICATION_DATE.Direction = ParameterDirection.Input;
            // A year of 1900 is the marker for "no modification date". Load fills in 1900-01-01
            // when the column is null, and any date in that year (for example 1900-01-01 or
            // 1900-07-15) is sent here as DBNull rather than as a real date.
            _MODIFICATION_DATE.Value = MODIFICATION_DATE.Year == 1900 ? (object)DBNull.Value : MODIFICATION_DATE;
            

            _MODIFIED_BY = _cmdCommand.Parameters.Add("P_MODIFIED_BY", OracleType.VarChar);
            _MODIFIED_BY.Direction = ParameterDirection.Input;
            // A C# null is not the same as DBNull.Value for an ADO.NET parameter, so a missing
            // modifier name is converted to DBNull to be sent as SQL NULL.
            _MODIFIED_BY.Value = MODIFIED_BY == null ? (object)DBNull.Value : MODIFIED_BY;
            

            _CREATION_DATE = _cmdCommand.Parameters.Add("P_CREATION_DATE", OracleType.DateTime);
            _CREATION_DATE.Direction = ParameterDirection.Input;
            // The creation date, creator, object name, validity flag and schema user get neither
            // the 1900 rule nor the DBNull mapping.
            _CREATION_DATE.Value = CREATION_DATE;
            

            _CREATED_BY = _cmdCommand.Parameters.Add("P_CREATED_BY", OracleType.VarChar);
            _CREATED_BY.Direction = ParameterDirection.Input;
            _CREATED_BY.Value = CREATED_BY;
            

            _OBJECT_NAME = _cmdCommand.Parameters.Add("P_OBJECT_NAME", OracleType.VarChar);
            _OBJECT_NAME.Direction = ParameterDirection.Input;
            _OBJECT_NAME.Value = OBJECT_NAME;

            _IS_VALID = _cmdCommand.Parameters.Add("P_IS_VALID", OracleType.Number);
            _IS_VALID.Direction = ParameterDirection.Input;
            _IS_VALID.Value = ISVALID;


            _SCHEMA_USER = _cmdCommand.Parameters.Add("P_SCHEMA_USER", OracleType.VarChar);
            _SCHEMA_USER.Direction = ParameterDirection.Input;
            _SCHEMA_USER.Value = SCHEMA_USER;

            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            // Declared as output only, so the value assigned from the ID argument below is not
            // what the procedure receives. The generated key is read back after execution.
            _ID.Direction = ParameterDirection.Output;
            _ID.Value = ID;
            

            // The finally block closes the connection whether the call succeeds or throws. The
            // State check skips Close when Open itself failed and left the connection closed.
            try
            {
                //Open the connection
                _conConnection.Open();
                //execute the storedprocedure
                _cmdCommand.ExecuteNonQuery();

                // Read by name once ExecuteNonQuery has filled the output. Convert.ToInt32 turns
                // the Oracle number into an int and throws if the procedure left P_ID null.
                _retValue = Convert.ToInt32(_cmdCommand.Parameters["P_ID"].Value);
            }
            finally
            {
                //close the connection
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }
            return _retValue;
        }

        /// <summary>
        /// Fetches one object by ID and writes its columns back into the ref arguments. If the
        /// cursor has no rows, every argument keeps the value the caller passed in, so callers can
        /// preset defaults.
        /// </summary>
        public void Load(ref DateTime MODIFICATION_DATE, ref string MODIFIED_BY, ref DateTime CREATION_DATE, ref string CREATED_BY, ref string OBJECT_NAME, ref int ID)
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
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_LOAD";
            
            
            //Add actual parameters to command object
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            // The caller's ID is the lookup key. When a row is found, it is also overwritten from
            // the row's ID column.
            _ID.Value = ID;
            

            ////Output parameters

            _RefCursor = _cmdCommand.Parameters.Add
            ("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            // No value is sent for the cursor. The procedure opens it, and ExecuteReader reads it
            // as the result set.
            _RefCursor.Value = null;

            try
            {
                //Open the connection
                _conConnection.Open();
                //execute the storedprocedure
                _dtrDataReader = _cmdCommand.ExecuteReader();
                // Only the first row is read; any further rows the cursor returns are ignored.
                if (_dtrDataReader.HasRows)
                {
                    _dtrDataReader.Read();
                     // A null MODIFICATION_DATE becomes 1900-01-01, the same marker that Insert,
                     // Update and UpdateValid turn back into DBNull. A null MODIFIED_BY becomes an
                     // empty string.
                     MODIFICATION_DATE = _dtrDataReader["MODIFICATION_DATE"] != DBNull.Value ? Convert.ToDateTime(_dtrDataReader["MODIFICATION_DATE"]) : new DateTime(1900, 1, 1);
MODIFIED_BY = _dtrDataReader["MODIFIED_BY"] != DBNull.Value ? (string)_dtrDataReader["MODIFIED_BY"] : "";
// CREATION_DATE has no null check, so Convert.ToDateTime throws if that column is null.
// Convert.ToString returns an empty string for a DBNull creator or name.
CREATION_DATE = Convert.ToDateTime(_dtrDataReader["CREATION_DATE"]);
CREATED_BY =  Convert.ToString(_dtrDataReader["CREATED_BY"]);
OBJECT_NAME =  Convert.ToString(_dtrDataReader["OBJECT_NAME"]);
ID = Convert.ToInt32(_dtrDataReader["ID"]);
 



                }

                // On the success path the reader is closed before the finally block closes the
                // connection.
                _dtrDataReader.Close();
            }
            finally
            {
                //close the connection
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }

        }

        /// <summary>
        /// Returns every row from the WFL_OBJECTS_LOAD_All cursor in a new DataTable, with no
        /// filter arguments.
        /// </summary>
        public DataTable LoadAll()
        {
            DataTable _dttTable = new DataTable();
			
            _conConnection = new OracleConnection();

            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_LOAD_All";


            

            //Output parameters
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;


            // Because the connection is already open, Fill uses it as is and does not close it.
            // The explicit Close below is what closes it.
            _conConnection.Open();

            // The adapter runs the command through SelectCommand and adds the cursor's rows to the
            // new, empty table.
            _dataAdapter.SelectCommand = _cmdCommand;
            //execute the storedprocedure
            _dataAdapter.Fill(_dttTable);
            _conConnection.Close();

            return _dttTable;
        }

        /// <summary>
        /// Same flow as LoadAll, but filtered by the P_OBJECT_NAME input, which is sent exactly as
        /// given with no null mapping.
        /// </summary>
        public DataTable LoadbyName(string OBJECT_NAME)
        {
            DataTable _dttTable = new DataTable();

            _conConnection = new OracleConnection();

            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_LOAD_BY_NAME";

            //Add actual parameters to command object
            _OBJECT_NAME = _cmdCommand.Parameters.Add("P_OBJECT_NAME", OracleType.VarChar);
            _OBJECT_NAME.Direction = ParameterDirection.Input;
            _OBJECT_NAME.Value = OBJECT_NAME;

            //Output parameters
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;


            _conConnection.Open();

            _dataAdapter.SelectCommand = _cmdCommand;
            //execute the storedprocedure
            _dataAdapter.Fill(_dttTable);
            _conConnection.Close();

            return _dttTable;
        }

        /// <summary>
        /// Rewrites the editable columns of the object with the given ID. Creation date and creator
        /// are not passed, so this method cannot change them.
        /// </summary>
        public void Update(DateTime MODIFICATION_DATE, string MODIFIED_BY, string OBJECT_NAME, int IS_VALID, string SCHEMA_USER, int ID)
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
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_UPDATE";
            

            //Add actual parameters to command object            
            _MODIFICATION_DATE = _cmdCommand.Parameters.Add("P_MODIFICATION_DATE", OracleType.DateTime);
            _MODIFICATION_DATE.Direction = ParameterDirection.Input;
            // Same 1900 rule as Insert: a date that Load returned as 1900-01-01 goes back as NULL
            // instead of being stored as a real 1900 date.
            _MODIFICATION_DATE.Value = MODIFICATION_DATE.Year == 1900 ? (object)DBNull.Value : MODIFICATION_DATE;

           

            _MODIFIED_BY = _cmdCommand.Parameters.Add("P_MODIFIED_BY", OracleType.VarChar);
            _MODIFIED_BY.Direction = ParameterDirection.Input;
            _MODIFIED_BY.Value = MODIFIED_BY == null ? (object)DBNull.Value : MODIFIED_BY;



            _OBJECT_NAME = _cmdCommand.Parameters.Add("P_OBJECT_NAME", OracleType.VarChar);
            _OBJECT_NAME.Direction = ParameterDirection.Input;
            _OBJECT_NAME.Value = OBJECT_NAME;


            _IS_VALID = _cmdCommand.Parameters.Add("P_IS_VALID", OracleType.Number);
            _IS_VALID.Direction = ParameterDirection.Input;
            _IS_VALID.Value = IS_VALID;

            _SCHEMA_USER = _cmdCommand.Parameters.Add("P_SCHEMA_USER", OracleType.VarChar);
            _SCHEMA_USER.Direction = ParameterDirection.Input;
            _SCHEMA_USER.Value = SCHEMA_USER;


            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            // Here P_ID is an input that selects the row, unlike Insert, where it is an output.
            _ID.Value = ID;
            

            //Open the connection
            _conConnection.Open();
            //execute the storedprocedure
            _cmdCommand.ExecuteNonQuery();
            //close the connection
            _conConnection.Close();
        }
         

        /// <summary>
        /// Passes the modification details, the validity flag and a SQL text to
        /// WFL_OBJECTS_UPDATE_VALIDITY for the object with this ID.
        /// </summary>
        public void UpdateValid(DateTime MODIFICATION_DATE, String MODIFIED_BY, int IS_VALID, string SQL_QUERY, int ID)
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
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECTS_UPDATE_VALIDITY";
             
            //Add actual parameters to command object            
            _MODIFICATION_DATE = _cmdCommand.Parameters.Add("P_MODIFICATION_DATE", OracleType.DateTime);
            _MODIFICATION_DATE.Direction = ParameterDirection.Input;
            // Uses the same 1900-to-NULL and null-to-DBNull mappings as Insert and Update for the
            // modification fields.
            _MODIFICATION_DATE.Value = MODIFICATION_DATE.Year == 1900 ? (object)DBNull.Value : MODIFICATION_DATE;

            _MODIFIED_BY = _cmdCommand.Parameters.Add("P_MODIFIED_BY", OracleType.VarChar);
            _MODIFIED_BY.Direction = ParameterDirection.Input;
            _MODIFIED_BY.Value = MODIFIED_BY == null ? (object)DBNull.Value : MODIFIED_BY;

            _IS_VALID = _cmdCommand.Parameters.Add("P_IS_VALID", OracleType.Number);
            _IS_VALID.Direction = ParameterDirection.Input;
            _IS_VALID.Value = IS_VALID;

            _SQL_QUERY = _cmdCommand.Parameters.Add("P_SQL_QUERY", OracleType.VarChar);
            _SQL_QUERY.Direction = ParameterDirection.Input;
            // The SQL text is only a VarChar value for the procedure; nothing in this method runs
            // it.
            _SQL_QUERY.Value = SQL_QUERY;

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
        /// Fills a new table from the GET_ALL_DB_USERS cursor of the same package. There are no
        /// input parameters.
        /// </summary>
        public DataTable GetAllDatabaseUsers()
        {
            
            DataTable _dttTable = new DataTable();

            _conConnection = new OracleConnection();

            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPKG_WFL_OBJECTS.GET_ALL_DB_USERS";

            //Output parameters
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;


            
            // The connection is never opened here, so Fill opens it, runs the command and closes
            // it again. The finally check then normally finds it already closed.
            _dataAdapter.SelectCommand = _cmdCommand;
            //execute the storedprocedure
            try
            {
                _dataAdapter.Fill(_dttTable);
                
            }
            catch (Exception ex)
            {
                // Rethrows the same exception object to the caller; nothing is handled or logged
                // here.
                throw ex;
            }
            finally
            {
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }

            return _dttTable;
            
        }

        /// <summary>
        /// Runs the caller's sqlScript with ExecuteNonQuery and returns nothing, so any rows a
        /// query would produce are discarded.
        /// </summary>
        public void RunQueryBuilder(string sqlScript)
        {
            DataTable _dttTable= new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            // Text rather than StoredProcedure, so CommandText is the SQL itself instead of a
            // procedure name.
            _cmdCommand.CommandType = CommandType.Text;
            // The script goes to the database exactly as the caller supplied it. The affected-row
            // count that ExecuteNonQuery returns is not kept.
            _cmdCommand.CommandText = sqlScript;


            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after both success and the rethrow, so the connection opened above is
                // closed in either case.
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }

        }

     }
}
