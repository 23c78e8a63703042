// 替身（stand-in）：Access OLE DB 提供程序。
// Mono 没有 OleDb（"OleDb is not implemented"），这里也没有 Access 引擎，
// 故非 Windows 上的构建把本文件编入 Talraria.Common，代替 System.Data.OleDb 中 DataManage 调用的成员，
// 把工作交给 SQLite（Debian 的 Mono.Data.Sqlite）：打开连接字符串中 Data Source 指向的文件，
// 按顺序绑定 ? 参数，并把 Access SQL 的 & 字符串连接和 format(日期,'yyyy-mm-dd') 转成 SQLite 能执行的形式。
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// 数据库连接（替身），内部持有一个 SQLite 连接。
    /// </summary>
    public class OleDbConnection : IDisposable
    {
        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(AccessFormatFunction));
        }

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder access = new DbConnectionStringBuilder();
            access.ConnectionString = connectionString;
            DbConnectionStringBuilder sqlite = new DbConnectionStringBuilder();
            // Only Data Source is carried over, so keys such as Provider or a database password
            // are dropped. Real OleDbConnection hands the whole string to the named provider.
            sqlite["Data Source"] = access["Data Source"];
            SqliteConnection = new SqliteConnection(sqlite.ConnectionString);
        }

        internal SqliteConnection SqliteConnection { get; private set; }

        public ConnectionState State
        {
            get { return SqliteConnection.State; }
        }

        public void Open()
        {
            SqliteConnection.Open();
        }

        public void Close()
        {
            SqliteConnection.Close();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand { Connection = this };
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(SqliteConnection.BeginTransaction());
        }

        public void Dispose()
        {
            SqliteConnection.Dispose();
        }
    }

    /// <summary>
    /// 数据库事务（替身）。
    /// </summary>
    public class OleDbTransaction
    {
        internal OleDbTransaction(SqliteTransaction transaction)
        {
            SqliteTransaction = transaction;
        }

        internal SqliteTransaction SqliteTransaction { get; private set; }

        public void Commit()
        {
            SqliteTransaction.Commit();
        }

        public void Rollback()
        {
            SqliteTransaction.Rollback();
        }
    }

    /// <summary>
    /// 按顺序对应 ? 的参数值（替身）。
    /// </summary>
    public class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        public void AddWithValue(string parameterName, object value)
        {
            Values.Add(value);
        }
    }

    /// <summary>
    /// SQL 命令（替身），执行时转成 SQLite 命令。
    /// </summary>
    public class OleDbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public string CommandText { get; set; }

        public OleDbConnection Connection { get; set; }

        public OleDbTransaction Transaction { get; set; }

        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            return Run(ToSqliteCommand(), command => command.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            return Run(ToSqliteCommand(), command => command.ExecuteScalar());
        }

        /// <summary>
        /// 执行 SQLite 命令，出错时抛出 OleDbException
        /// </summary>
        internal static T Run<T>(SqliteCommand command, Func<SqliteCommand, T> run)
        {
            using (command)
            {
                try
                {
                    return run(command);
                }
                catch (SqliteException err)
                {
                    throw new OleDbException(err.Message, err);
                }
            }
        }

        internal SqliteCommand ToSqliteCommand()
        {
            SqliteCommand command = Connection.SqliteConnection.CreateCommand();
            command.CommandText = ToSqliteSql(CommandText);
            // This stub never checks for a missing Transaction. Real OleDbCommand throws
            // InvalidOperationException when its connection has a pending transaction and
            // Transaction is unset.
            if (Transaction != null)
            {
                command.Transaction = Transaction.SqliteTransaction;
            }
            foreach (object value in parameters.Values)
            {
                command.Parameters.Add(new SqliteParameter { Value = value });
            }
            return command;
        }

        /// <summary>
        /// 把字符串常量之外的 Access 连接符 &amp; 换成 SQLite 的 ||
        /// </summary>
        private static string ToSqliteSql(string sql)
        {
            StringBuilder result = new StringBuilder();
            bool inString = false;
            foreach (char c in sql)
            {
                if (c == '\'')
                {
                    inString = !inString;
                }
                // Every quote flips inString, so a doubled quote flips it twice. For example, a &
                // 'x&y' becomes a || 'x&y'. Real OleDb sends SQL to Access unchanged.
                result.Append(c == '&' && !inString ? "||" : c.ToString());
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// 数据适配器（替身）：连接关闭时自行打开并在填充后关闭。
    /// </summary>
    public class OleDbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand { CommandText = selectCommandText, Connection = selectConnection };
        }

        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            return OleDbCommand.Run(SelectCommand.ToSqliteCommand(), command => new SqliteDataAdapter(command).Fill(dataSet));
        }

        public int Fill(DataTable dataTable)
        {
            return OleDbCommand.Run(SelectCommand.ToSqliteCommand(), command => new SqliteDataAdapter(command).Fill(dataTable));
        }
    }

    /// <summary>
    /// 数据库错误（替身）。
    /// </summary>
    public class OleDbException : DbException
    {
        public OleDbException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Access 的 format(日期, 掩码)：掩码中 m 为月、n 为分。
    /// </summary>
    [SqliteFunction(Name = "format", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class AccessFormatFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime date;
            string text = Convert.ToString(args[0], CultureInfo.InvariantCulture);
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return args[0];
            }
            // m is replaced before n; reversing the order would turn the minute letter into M. So
            // yyyy-mm-dd becomes yyyy-MM-dd.
            string mask = Convert.ToString(args[1], CultureInfo.InvariantCulture).Replace("m", "M").Replace("n", "m");
            return date.ToString(mask, CultureInfo.InvariantCulture);
        }
    }
}
