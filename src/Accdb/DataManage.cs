/*
 * Wraps OLE DB access to two databases whose connection strings are read once from the config
 * entries conA and conP and chosen through ConnType. Each public method opens its own connection
 * in a using block, runs one statement or a list of statements in one transaction, and disposes
 * the connection; the single statement can be a scalar, a non-query, or a fill into a DataSet or
 * DataTable. Positional '?' parameters are bound in array order by AddParameters. All methods
 * except the transaction one send errors to ExceptionHandle.ShowException. That call shows a
 * message box in an interactive process, after which the method returns its default result (null
 * or an empty set), and throws a plain Exception otherwise.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Collections;
namespace Talraria.Common
{
    /// <summary>
    /// 交换数据库访问类。
    /// </summary>
    public class DataManage
    {
        //定义连接字符串
        public static string connstrA = ConfigurationManager.ConnectionStrings["conA"].ConnectionString;
        public static string connstrP = ConfigurationManager.ConnectionStrings["conP"].ConnectionString;
        /// <summary>
        /// 打开数据库
        /// </summary>
        protected static void OpenConn(OleDbConnection tconn)
        {
            // Only a closed connection is opened, so calling this on an open connection does
            // nothing.
            if (tconn.State == ConnectionState.Closed)
            {
                tconn.Open();
            }
        }
        /// <summary>
        /// 关闭数据库
        /// </summary>
        protected static void CloseConn(OleDbConnection tconn)
        {
            if (tconn.State == ConnectionState.Open)
            {
                tconn.Close();
            }
        }
        /// <summary>
        /// 根据数据库类型返回连接字符串
        /// </summary>
        protected static string GetConnectionString(ConnType contype)
        {
            // Any ConnType other than these two yields an empty connection string, and the later
            // Open call then throws.
            if (contype == ConnType.AccDatabase) return connstrA;
            else if (contype == ConnType.PAccDatabase) return connstrP;
            else return "";
        }
        /// <summary>
        /// 按顺序为命令添加文本参数
        /// </summary>
        private static void AddParameters(OleDbCommand tcmd, string[] values)
        {
            // OLE DB binds parameters by position and ignores the "?" names, so values must follow
            // the order of the '?' marks. A null array adds nothing, and a null element is sent as
            // an empty string.
            if (values == null) return;
            foreach (string value in values)
            {
                tcmd.Parameters.AddWithValue("?", value ?? "");
            }
        }
        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sqlStr">SQL语句</param>
        public static void ExcuteNoQuerySql(string sqlStr, ConnType contype)
        {
            using (OleDbConnection tconn = new OleDbConnection(GetConnectionString(contype)))
            {
                OleDbCommand tcmd = tconn.CreateCommand();
                tcmd.CommandText = sqlStr;
                try
                {
                    // The open happens inside try, so a failed open is reported through
                    // ShowException like a failed command. The using block still disposes the
                    // connection when CloseConn is skipped.
                    OpenConn(tconn);
                    tcmd.ExecuteNonQuery();
                    CloseConn(tconn);
                }
                catch (Exception err)
                {
                    ExceptionHandle.ShowException(err.Message);
                }
            }
        }
        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）。
        /// </summary>
        /// <param name="sqlStr">计算查询结果语句</param>
        /// <returns>查询结果（object）</returns>
        public static object ExcuteScalarSql(string sqlStr, ConnType contype)
        {
            using (OleDbConnection tconn = new OleDbConnection(GetConnectionString(contype)))
            {
                OleDbCommand tcmd = tconn.CreateCommand();
                tcmd.CommandText = sqlStr;
                object rstobj = null;
                try
                {
                    OpenConn(tconn);
                    // ExecuteScalar returns the first column of the first row. It gives null when
                    // there are no rows and DBNull.Value when that cell is null, and DBNull turns
                    // into "" when a caller calls ToString.
                    rstobj = tcmd.ExecuteScalar();
                    CloseConn(tconn);
                }
                catch (Exception err)
                {
                    ExceptionHandle.ShowException(err.Message);
                }
                return rstobj;
            }
        }
        /// <summary>
        /// 执行一条带参数（?）的计算查询结果语句，返回查询结果（object）。
        /// </summary>
        /// <param name="sqlStr">计算查询结果语句</param>
        /// <param name="values">按顺序对应的参数值</param>
        /// <returns>查询结果（object）</returns>
        public static object ExcuteScalarSql(string sqlStr, ConnType contype, params string[] values)
        {
            using (OleDbConnection tconn = new OleDbConnection(GetConnectionString(contype)))
            {
                OleDbCommand tcmd = tconn.CreateCommand();
                tcmd.CommandText = sqlStr;
                AddParameters(tcmd, values);
                object rstobj = null;
                try
                {
                    OpenConn(tconn);
                    rstobj = tcmd.ExecuteScalar();
                    CloseConn(tconn);
                }
                catch (Exception err)
                {
                    ExceptionHandle.ShowException(err.Message);
                }
                return rstobj;
            }
        }
        /// <summary>
        /// 根据SQL语句获取数据记录集
        /// </summary>
        public static DataSet GetDSsql(string sqlStr, ConnType contype)
        {
            DataSet tds = new DataSet();
            try
            {
                using (OleDbConnection tconn = new OleDbConnection(GetConnectionString(contype)))
                {
                    // Fill opens the closed connection itself and closes it again, so no explicit
                    // open is needed here or in GetTablesql.
                    OleDbDataAdapter tda = new OleDbDataAdapter(sqlStr, tconn);
                    tda.Fill(tds);
                }
            }
            catch (Exception err)
            {
                ExceptionHandle.ShowException(err.Message);
            }
            return tds;
        }
        /// <summary>
        /// 根据SQL语句获取数据记录集相关方法
        /// </summary>
        public static DataTable GetTablesql(string sqlStr, ConnType contype)
        {
            OleDbDataAdapter tda = new OleDbDataAdapter();
            DataTable dt = new DataTable();
            try
            {
                using (OleDbConnection tconn = new OleDbConnection(GetConnectionString(contype)))
                {
                    OleDbCommand tcmd = tconn.CreateCommand();
                    tcmd.CommandText = sqlStr;
                    tda.SelectCommand = tcmd;
                    tda.Fill(dt);
                }
            }
            catch (Exception err)
            {
                ExceptionHandle.ShowException(err.Message);
            }
            return dt;
        }
        /// <summary>
        /// 根据带参数（?）的SQL语句获取数据记录集
        /// </summary>
        /// <param name="values">按顺序对应的参数值</param>
        public static DataTable GetTablesql(string sqlStr, ConnType contype, params string[] values)
        {
            OleDbDataAdapter tda = new OleDbDataAdapter();
            DataTable dt = new DataTable();
            try
            {
                using (OleDbConnection tconn = new OleDbConnection(GetConnectionString(contype)))
                {
                    OleDbCommand tcmd = tconn.CreateCommand();
                    tcmd.CommandText = sqlStr;
                    AddParameters(tcmd, values);
                    tda.SelectCommand = tcmd;
                    tda.Fill(dt);
                }
            }
            catch (Exception err)
            {
                ExceptionHandle.ShowException(err.Message);
            }
            return dt;
        }
        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static void ExecuteSqlTran(ArrayList SQLStringList, ConnType contype)
        {
            using (OleDbConnection conn = new OleDbConnection(GetConnectionString(contype)))
            {
                // This open is outside try, so a connection failure propagates directly, before
                // any transaction exists.
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.Connection = conn;
                OleDbTransaction tx = conn.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    for (int n = 0; n < SQLStringList.Count; n++)
                    {
                        string strsql = SQLStringList[n].ToString();
                        // Entries that are empty or only one character long after trimming are
                        // skipped rather than executed.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Every statement runs on the one command bound to tx, and commit happens only
                    // after all of them succeed.
                    tx.Commit();
                }
                catch (OleDbException E)
                {
                    // Only an OleDbException triggers the rollback, and the rethrown Exception
                    // carries just the original message text.
                    tx.Rollback();
                    throw new Exception(E.Message);
                }
            }
        }
    }

    /// <summary>
    /// In the shown code this class is used only through its static ShowException method.
    /// </summary>
    class ExceptionHandle : System.ApplicationException
    {
        public ExceptionHandle()
        {
        }
        public static void ShowException(string err)
        {
            //非交互进程（如 Web 服务）不能弹出对话框，抛出原错误
            if (!System.Windows.Forms.SystemInformation.UserInteractive)
            {
                throw new Exception(err);
            }
            // In an interactive process the message is shown and the method returns normally, so
            // the calling DataManage method goes on to return its default result.
            System.Windows.Forms.MessageBox.Show(err);
        }
    }
}
