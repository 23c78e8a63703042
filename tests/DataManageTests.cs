/*
 * Checks the shared data-access helpers against both fixture databases. A written row must come
 * back through every reader, and SQL errors must surface as exceptions that carry the message. A
 * multi-statement transaction must either commit every statement or leave no trace.
 */
using System;
using System.Collections;
using Xunit;

namespace Talraria.Common.Tests
{
    /// <summary>
    /// 数据访问：两个库上的执行、读取与事务。
    /// </summary>
    [Collection("Database")]
    public class DataManageTests
    {
        /// <summary>
        /// Each case reads the same value five ways, with the key both inlined as a literal and
        /// bound to a ? placeholder.
        /// </summary>
        [Theory]
        [InlineData(ConnType.AccDatabase, "insert into t_user values ('u-written', '2-9')", "select unitid from t_user where id", "u-written", "2-9")]
        [InlineData(ConnType.PAccDatabase, "insert into T_Province values (99, '测试省')", "select ProvinceName from T_Province where ProvinceID", "99", "测试省")]
        public void WrittenRowIsReadBackByEveryReader(ConnType contype, string insert, string select, string key, string expected)
        {
            DataManage.ExcuteNoQuerySql(insert, contype);

            Assert.Equal(expected, DataManage.ExcuteScalarSql(select + " = '" + key + "'", contype));
            Assert.Equal(expected, DataManage.ExcuteScalarSql(select + " = ?", contype, key));
            Assert.Equal(expected, DataManage.GetTablesql(select + " = '" + key + "'", contype).Rows[0][0]);
            Assert.Equal(expected, DataManage.GetTablesql(select + " = ?", contype, key).Rows[0][0]);
            Assert.Equal(expected, DataManage.GetDSsql(select + " = '" + key + "'", contype).Tables[0].Rows[0][0]);
        }

        [Fact]
        public void SqlErrorOutsideADesktopIsThrownWithItsMessage()
        {
            // Assert.Throws demands exactly Exception, not a subclass of it.
            Exception error = Assert.Throws<Exception>(() => DataManage.GetTablesql("select * from no_such_table", ConnType.AccDatabase));

            Assert.Contains("no_such_table", error.Message);
        }

        [Fact]
        public void TransactionCommitsAllStatements()
        {
            DataManage.ExecuteSqlTran(new ArrayList { "insert into t_user values ('tx-1', '2-1')", "insert into t_user values ('tx-2', '2-2')" }, ConnType.AccDatabase);

            // The count comes back boxed as a long, so the expected value must be 2L; a boxed int
            // 2 would not compare equal.
            Assert.Equal(2L, DataManage.ExcuteScalarSql("select count(*) from t_user where id in ('tx-1', 'tx-2')", ConnType.AccDatabase));
        }

        [Fact]
        public void TransactionThrowsAndLeavesNothingWhenAStatementFails()
        {
            ArrayList statements = new ArrayList { "insert into t_user values ('tx-3', '2-3')", "insert into no_such_table values (1)" };

            Assert.Throws<Exception>(() => DataManage.ExecuteSqlTran(statements, ConnType.AccDatabase));
            // Zero rows for the first insert shows it was rolled back together with the failing
            // second statement.
            Assert.Equal(0L, DataManage.ExcuteScalarSql("select count(*) from t_user where id = 'tx-3'", ConnType.AccDatabase));
        }
    }
}
