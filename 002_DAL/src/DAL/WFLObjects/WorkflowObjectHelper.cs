/*
 * Runs caller-supplied SQL text against the workflow database and loads the result rows into a
 * DataTable that the caller creates and keeps.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;
namespace Mibera.WorkFlow.DAL.WFLObjects
{
   public static class WorkflowObjectHelper
   {
       public static void  GetQueryResults(DataTable table, string sqlScript)
       {

           OracleConnection dbCon = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString);

           OracleCommand cmd = new OracleCommand(sqlScript, dbCon);
           cmd.CommandType = CommandType.Text;

           
           OracleDataAdapter adapter = new OracleDataAdapter(cmd);


           try
           {
               // Fill opens the still-closed connection, closes it when done, and adds the rows to
               // any the table already holds.
               adapter.Fill(table);



           }
           catch (Exception ex)
           {

               throw ex;

           }
           finally
           {
               if (dbCon.State != ConnectionState.Closed)
               {

                   dbCon.Close();
               }

           }
       }
   }
}
