// Stand-in for System.Data.OracleClient: Oracle's server and its native client can't be had here, so this
// replacement hands every call on to PostgreSQL through Npgsql (see ../shared/DESIGN.md, "How a call maps").
// Only the types and members that the product's code calls are here.
//  - StoredProcedure "PKG.PROC" runs SELECT * FROM PKG.PROC(p_a => @p0, ...): the package is a schema, the procedure a function.
//  - Inputs are bound by name; an input whose Value is C# null is left out (the function's default applies);
//    DBNull and "" go as NULL; a string given to a Number parameter is converted to a number.
//  - A Cursor output is not passed: the function's rows are its rows. Scalar Output/InputOutput parameters
//    take their Value from the returned row's column of the same name.
//  - CommandType.Text goes to PostgreSQL as written.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.OracleClient
{
    public enum OracleType
    {
        BFile = 1, Blob = 2, Char = 3, Clob = 4, Cursor = 5, DateTime = 6, IntervalDayToSecond = 7, IntervalYearToMonth = 8,
        LongRaw = 9, LongVarChar = 10, NChar = 11, NClob = 12, Number = 13, NVarChar = 14, Raw = 15, RowId = 16,
        Timestamp = 18, TimestampLocal = 19, TimestampWithTZ = 20, VarChar = 22, Byte = 23, UInt16 = 24, UInt32 = 25,
        SByte = 26, Int16 = 27, Int32 = 28, Float = 29, Double = 30
    }

    public sealed class OracleConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();

        public OracleConnection() { }
        public OracleConnection(string connectionString) { Inner.ConnectionString = connectionString; }

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public new OracleTransaction BeginTransaction() { return new OracleTransaction(this, Inner.BeginTransaction()); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return new OracleTransaction(this, Inner.BeginTransaction(isolationLevel)); }
        public new OracleCommand CreateCommand() { return new OracleCommand { Connection = this }; }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class OracleTransaction : DbTransaction
    {
        private readonly OracleConnection _connection;
        internal readonly NpgsqlTransaction Inner;

        internal OracleTransaction(OracleConnection connection, NpgsqlTransaction inner) { _connection = connection; Inner = inner; }

        public new OracleConnection Connection { get { return _connection; } }
        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class OracleParameter : DbParameter
    {
        private OracleType _oracleType = OracleType.VarChar;

        public OracleParameter() { }
        public OracleParameter(string name, OracleType oracleType) { ParameterName = name; _oracleType = oracleType; }
        public OracleParameter(string name, OracleType oracleType, int size) : this(name, oracleType) { Size = size; }
        /// <summary>
        /// OracleType stays VarChar in this stub whatever the value's type, so ToNpgsql sends the
        /// value as text. OracleClient infers OracleType from the value's .NET type in this
        /// constructor.
        /// </summary>
        public OracleParameter(string name, object value) { ParameterName = name; Value = value; }

        public OracleType OracleType { get { return _oracleType; } set { _oracleType = value; } }
        /// <summary>
        /// DbType is a plain value in this stub, kept apart from OracleType, and ToNpgsql reads
        /// only OracleType. In OracleClient the two are linked, so setting DbType also changes
        /// OracleType.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        /// <summary>
        /// Does nothing in this stub. OracleClient's ResetDbType resets the parameter's type to its
        /// default.
        /// </summary>
        public override void ResetDbType() { }

        internal bool IsCursor { get { return _oracleType == OracleType.Cursor; } }
        internal bool IsSent { get { return !IsCursor && (Direction == ParameterDirection.Input || Direction == ParameterDirection.InputOutput) && Value != null; } }
        internal bool IsReturned { get { return !IsCursor && (Direction == ParameterDirection.Output || Direction == ParameterDirection.InputOutput); } }

        // The value as PostgreSQL takes it: "" is NULL as in Oracle, and Oracle's implicit conversions.
        internal NpgsqlParameter ToNpgsql(string placeholder)
        {
            object value = Value;
            if (value is string && ((string)value).Length == 0)
                value = DBNull.Value;
            NpgsqlDbType type;
            switch (_oracleType)
            {
                case OracleType.Number: case OracleType.Int16: case OracleType.Int32: case OracleType.Float: case OracleType.Double:
                case OracleType.Byte: case OracleType.SByte: case OracleType.UInt16: case OracleType.UInt32:
                    type = NpgsqlDbType.Numeric;
                    if (value != DBNull.Value) value = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    break;
                case OracleType.DateTime: case OracleType.Timestamp: case OracleType.TimestampLocal: case OracleType.TimestampWithTZ:
                    type = NpgsqlDbType.Timestamp;
                    if (value != DBNull.Value) value = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    break;
                case OracleType.Clob: case OracleType.NClob: case OracleType.LongVarChar:
                    type = NpgsqlDbType.Text;
                    if (value != DBNull.Value) value = Convert.ToString(value, CultureInfo.InvariantCulture);
                    break;
                default:
                    type = NpgsqlDbType.Varchar;
                    if (value != DBNull.Value) value = Convert.ToString(value, CultureInfo.InvariantCulture);
                    break;
            }
            return new NpgsqlParameter(placeholder, type) { Value = value };
        }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> _items = new List<OracleParameter>();

        public OracleParameter Add(OracleParameter value) { _items.Add(value); return value; }
        public OracleParameter Add(string name, OracleType oracleType) { return Add(new OracleParameter(name, oracleType)); }
        public OracleParameter Add(string name, OracleType oracleType, int size) { return Add(new OracleParameter(name, oracleType, size)); }
        public new OracleParameter this[int index] { get { return _items[index]; } set { _items[index] = value; } }
        public new OracleParameter this[string name] { get { return _items[IndexOf(name)]; } set { _items[IndexOf(name)] = value; } }

        public override int Add(object value) { _items.Add((OracleParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return _items.Contains((OracleParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public override int Count { get { return _items.Count; } }
        public override IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }
        public override int IndexOf(object value) { return _items.IndexOf((OracleParameter)value); }
        public override int IndexOf(string parameterName) { return _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { _items.Insert(index, (OracleParameter)value); }
        public override void Remove(object value) { _items.Remove((OracleParameter)value); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { _items.RemoveAt(IndexOf(parameterName)); }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = (OracleParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { _items[IndexOf(parameterName)] = (OracleParameter)value; }
        public override object SyncRoot { get { return ((ICollection)_items).SyncRoot; } }
        internal IEnumerable<OracleParameter> Items { get { return _items; } }
    }

    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection _parameters = new OracleParameterCollection();

        public OracleCommand() { CommandType = CommandType.Text; }
        public OracleCommand(string commandText) : this() { CommandText = commandText; }
        public OracleCommand(string commandText, OracleConnection connection) : this(commandText) { Connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; }
        public new OracleConnection Connection { get; set; }
        public new OracleParameterCollection Parameters { get { return _parameters; } }
        public new OracleTransaction Transaction { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OracleConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OracleTransaction)value; } }
        /// <summary>
        /// Cancel does nothing in this stub, unlike OracleClient, which tries to cancel the command
        /// being run.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OracleParameter(); }

        // The PostgreSQL command that this call maps onto.
        private NpgsqlCommand Build()
        {
            NpgsqlCommand command = new NpgsqlCommand { Connection = Connection.Inner, CommandTimeout = CommandTimeout };
            if (Transaction != null) command.Transaction = Transaction.Inner;
            if (CommandType != CommandType.StoredProcedure)
            {
                command.CommandText = CommandText;
                return command;
            }
            StringBuilder sql = new StringBuilder("SELECT * FROM ").Append(CommandText.Trim()).Append('(');
            int n = 0;
            foreach (OracleParameter p in _parameters.Items.Where(p => p.IsSent))
            {
                string placeholder = "p" + n;
                sql.Append(n++ == 0 ? "" : ", ").Append(p.ParameterName.TrimStart(':')).Append(" => @").Append(placeholder);
                command.Parameters.Add(p.ToNpgsql(placeholder));
            }
            command.CommandText = sql.Append(')').ToString();
            return command;
        }

        // Scalar Output/InputOutput parameters take their values from the function's returned row.
        private void SetOutputs(NpgsqlDataReader reader)
        {
            List<OracleParameter> outputs = _parameters.Items.Where(p => p.IsReturned).ToList();
            if (outputs.Count == 0) return;
            bool hasRow = reader.Read();
            foreach (OracleParameter p in outputs)
            {
                string name = p.ParameterName.TrimStart(':');
                int ordinal = -1;
                for (int i = 0; i < reader.FieldCount; i++)
                    if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase)) ordinal = i;
                if (ordinal < 0 && outputs.Count == 1 && reader.FieldCount == 1) ordinal = 0;
                p.Value = hasRow && ordinal >= 0 ? reader.GetValue(ordinal) : DBNull.Value;
            }
        }

        public override int ExecuteNonQuery()
        {
            using (NpgsqlCommand command = Build())
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                SetOutputs(reader);
                while (reader.NextResult()) { }
                return reader.RecordsAffected;
            }
        }

        public override object ExecuteScalar()
        {
            using (NpgsqlCommand command = Build())
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                if (_parameters.Items.Any(p => p.IsReturned))
                {
                    SetOutputs(reader);
                    return null;
                }
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
            }
        }

        public new OracleDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            NpgsqlDataReader reader = Build().ExecuteReader(behavior);
            if (!_parameters.Items.Any(p => p.IsCursor)) SetOutputs(reader); // no cursor: the one row holds the outputs
            return new OracleDataReader(reader, Connection.Inner);
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
    }

    public sealed class OracleDataReader : DbDataReader
    {
        private readonly NpgsqlDataReader _inner;
        private readonly NpgsqlConnection _connection;

        // Npgsql hands the same reader object to the connection's next command: once this reader is closed, or its
        // connection, it is over, and closing it again must not touch the next command's.
        internal OracleDataReader(NpgsqlDataReader inner, NpgsqlConnection connection) { _inner = inner; _connection = connection; }
        private bool _closed;
        private bool Over { get { return _closed || _connection.State == ConnectionState.Closed; } }

        public override object this[int ordinal] { get { return _inner[ordinal]; } }
        public override object this[string name] { get { return _inner[name]; } }
        public override int Depth { get { return _inner.Depth; } }
        public override int FieldCount { get { return _inner.FieldCount; } }
        public override bool HasRows { get { return _inner.HasRows; } }
        public override bool IsClosed { get { return Over || _inner.IsClosed; } }
        public override int RecordsAffected { get { return _inner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return _inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return _inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return _inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return _inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(_inner.GetValue(ordinal)); }
        public override IEnumerator GetEnumerator() { return _inner.GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return _inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(_inner.GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return _inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(_inner.GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(_inner.GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(_inner.GetValue(ordinal)); }
        public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return _inner.GetSchemaTable(); }
        public override string GetString(int ordinal) { return Convert.ToString(_inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override object GetValue(int ordinal) { return _inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return _inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }
        public override bool NextResult() { return _inner.NextResult(); }
        public override bool Read() { return _inner.Read(); }
        public override void Close() { if (!Over) _inner.Close(); _closed = true; }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }
        public OracleDataAdapter(OracleCommand selectCommand) { SelectCommand = selectCommand; }

        public new OracleCommand SelectCommand { get { return (OracleCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
    }
}
