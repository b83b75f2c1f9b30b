using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace WFLHTMLCONVERTOR
{
    /// <summary>
    /// The notification queue in the product's database (package PKG_NOTIFICATIONS), as NotificationQueue uses it.
    /// </summary>
    public static class NotificationQueueDB
    {
        /// <summary>
        /// Fills Tables[0] with the notifications still to send (IS_SEND = 0).
        /// </summary>
        public static void Load(this DataSet dsNotification)
        {
            OracleCommand command = Command("PKG_NOTIFICATIONS.DBP_GET_PENDING");
            command.Parameters.Add("P_REF_CUR", OracleType.Cursor).Direction = ParameterDirection.Output;
            // Fill opens the closed connection and closes it again. The using only disposes it,
            // since Command makes a new connection for every call.
            using (command.Connection)
                new OracleDataAdapter(command).Fill(dsNotification);
        }

        /// <summary>
        /// Writes the rows' state back: rows that Enqueue added (not stored yet: their ID is Enqueue's Guid, where the
        /// database's are numbers) are inserted, rows now IS_SEND = 1 are marked sent. Other rows are left as the database
        /// has them (WriteError may have marked them).
        /// </summary>
        public static void WriteDB(this DataSet dsNotification)
        {
            DataTable table = dsNotification.Tables[0];
            foreach (DataRow row in table.Rows)
            {
                // The database's IDs are numbers, and a number never parses as a Guid. Only rows
                // that Enqueue added take this branch.
                if (Guid.TryParse(Convert.ToString(row["ID"]), out _))
                {
                    OracleCommand command = Command("PKG_NOTIFICATIONS.DBP_ADD");
                    // Each parameter is "P_" plus the column name, so every column must match an
                    // argument of DBP_ADD. A DBNull cell goes in as NULL.
                    foreach (string column in new[] { "From", "To", "Subject", "Body", "ImagePath", "WorkflowID", "ActivityName", "UserName" })
                        command.Parameters.Add("P_" + column, OracleType.VarChar).Value = row[column];
                    // IS_SEND is stored with the row, so a row added and sent in the same run is
                    // inserted already marked sent.
                    foreach (string column in new[] { "DocumentID", "BodyTemplate", "IS_SEND" })
                        command.Parameters.Add("P_" + column, OracleType.Number).Value = row[column];
                    Execute(command);
                }
                else if (Convert.ToInt32(row["IS_SEND"]) == 1)
                {
                    // Marking as sent reuses DBP_SET_STATUS with status 1. Rows still at 0, or at
                    // 2 (which WriteError already stored), make no call.
                    Convert.ToString(row["ID"]).WriteError(1);
                }
            }
        }

        /// <summary>
        /// Sets this notification's IS_SEND to the given status at once (2: failed, so that it is not sent again).
        /// </summary>
        public static void WriteError(this string sID, int nStatus)
        {
            OracleCommand command = Command("PKG_NOTIFICATIONS.DBP_SET_STATUS");
            // The ID goes in as a Number, so sID must hold the numeric database ID, never an
            // Enqueue Guid.
            command.Parameters.Add("P_ID", OracleType.Number).Value = sID;
            command.Parameters.Add("P_IS_SEND", OracleType.Number).Value = nStatus;
            Execute(command);
        }

        /// <summary>
        /// The caller owns the new connection and must dispose it, as Load and Execute do.
        /// </summary>
        private static OracleCommand Command(string procedure)
        {
            return new OracleCommand(procedure, new OracleConnection(DatabaseConfig.WorkflowDBConnectionString)) { CommandType = CommandType.StoredProcedure };
        }

        /// <summary>
        /// There is one connection per call and no transaction. If a row fails in WriteDB, the rows
        /// before it stay written.
        /// </summary>
        private static void Execute(OracleCommand command)
        {
            using (command.Connection)
            {
                command.Connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
