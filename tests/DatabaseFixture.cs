/*
 * Rebuilds both databases from scratch before the first test of the Database collection runs. Each
 * .db file is deleted, its schema script is replayed, and then the fixture rows are written.
 * AccDatabase gets users, batches and projects; PAccDatabase gets field definitions, code tables,
 * places and units. Nothing is reset between tests, so every test class in the collection sees
 * these rows plus whatever earlier tests inserted.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

namespace Talraria.Common.Tests
{
    /// <summary>
    /// 由 db/*.sql 建两个库并写入测试数据；GlobalDbData 只读一次，所以数据须在任何测试之前写入。
    /// </summary>
    public class DatabaseFixture
    {
        /// <summary>
        /// Owner of batches 1 to 3, with unit 1-4; the grid and tree tests reuse this constant.
        /// </summary>
        public const string UserId = "ea955659-538e-4d89-8fc9-281e3c3bbcbb";

        public DatabaseFixture()
        {
            // Batch 4 and project 3 belong to u-city, so they never appear in UserId's lists. In
            // project 1's last value the doubled quotes store the text '01','02', a quoted code
            // list.
            Create("AccDatabase", ConnType.AccDatabase,
                "insert into t_user values ('" + UserId + "', '1-4')",
                "insert into t_user values ('u-province', '1-6')",
                "insert into t_user values ('u-city', '2-6')",
                "insert into t_user values ('u-report', '1-6-101-11')",
                "insert into t_user values ('u-county', '1-6-101-12')",
                "insert into T_Batch values (1, 'B2024-1', '2024-03-01 09:00:00', 'spring', '" + UserId + "', 2024)",
                "insert into T_Batch values (2, 'B2024-2', '2024-09-15 09:00:00', 'autumn', '" + UserId + "', 2024)",
                "insert into T_Batch values (3, 'B2025-1', '2025-02-10 09:00:00', 'winter', '" + UserId + "', 2025)",
                "insert into T_Batch values (4, 'C2024-1', '2024-05-01 09:00:00', '', 'u-city', 2024)",
                "insert into t_project values (1, 1, '0001', 'g-1', 'Z07240001', '', 'Alpha', '0', '续建', '1-6-101-11', '410102', '''01'',''02''')",
                "insert into t_project values (2, 2, '0001', 'g-2', 'Z07240002', 'xls', 'Beta', '0', '新建', '1-4', '1-4101', '02')",
                "insert into t_project values (3, 4, '0001', 'g-3', '0070001', '', 'Gamma', '1', '新建', '2-6', '0-41', '01')");
            // Project_Code is the only field with 0 as its seventh value, and it is the one the
            // view-mode form test expects hidden. Project_Code and Build_Nature have -1 as their
            // eighth value and are the fields missing from the project grid header. T_Parameter's
            // last value orders dropdown items, so Is_Finish 0 comes before 1.
            Create("PAccDatabase", ConnType.PAccDatabase,
                "insert into t_field values ('Project_Name', '项目名称', '', 'String', 'textBox', 50, 1, 200, 1)",
                "insert into t_field values ('Project_Code', '项目编码', '', 'String', 'textBox', 20, 0, -1, 2)",
                "insert into t_field values ('Is_Finish', '是否完成', '', 'String', 'comboBox', 0, 1, 80, 3)",
                "insert into t_field values ('Build_Nature', '建设性质', '', 'String', 'radioButtonPanle', 0, 1, -1, 4)",
                "insert into t_field values ('Fill_Unit', '填报单位', '', 'String', 'text_Select', 0, 1, 120, 5)",
                "insert into t_field values ('Place', '项目地点', '', 'String', 'text_Select', 0, 1, 120, 6)",
                "insert into t_field values ('Project_Sort', '项目类别', '', 'String', 'text_Select', 0, 1, 120, 7)",
                "insert into T_Parameter values ('Is_Finish', '1', '已完成', 2)",
                "insert into T_Parameter values ('Is_Finish', '0', '未完成', 1)",
                "insert into T_Parameter values ('Project_Sort', '01', '种植业', 1)",
                "insert into T_Parameter values ('Project_Sort', '02', '水利', 2)",
                "insert into T_Province values (41, '河南省')",
                "insert into T_Province values (11, '北京市')",
                "insert into T_City values (4101, '郑州市', 41)",
                "insert into T_City values (1101, '北京市', 11)",
                "insert into T_District values (410102, '中原区', 4101)",
                "insert into T_District values (110101, '东城区', 1101)",
                "insert into T_sort2 values (4, '郑州市')",
                "insert into T_sort2 values (6, '7')",
                "insert into T_sort3 values (101, 102)",
                "insert into T_sort4 values (11, '中原区农业局', 21, 1)",
                "insert into T_sort4 values (12, '中原区林业站', 22, 0)");
        }

        private static void Create(string name, ConnType contype, params string[] rows)
        {
            // File.Delete does not throw when the file is absent, so a first run works too.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".db"));
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", name + ".sql"));
            // The schema runs first, in its own transaction, so the inserts that follow find their
            // tables.
            DataManage.ExecuteSqlTran(new ArrayList(script.Split(';')), contype);
            DataManage.ExecuteSqlTran(new ArrayList(rows), contype);
        }
    }

    /// <summary>
    /// Tests in one collection share a single fixture instance and do not run in parallel, so
    /// inserts made by some tests cannot race the reads of others.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
