/*
 * Holds process-wide lookup dictionaries that are loaded lazily from database tables and shared by
 * the display code. Each public property takes one shared lock, runs its loader on the first read,
 * sets its flag, and returns the live dictionary, so later reads do not query again. Loaders read
 * through DataManage.GetTablesql, convert every cell with ToString, and keep the first row for a
 * duplicate key. The two project dictionaries come from one query and are flagged together, while
 * the others each have their own table and flag.
 */
using System.Data;
using System.Collections.Generic;

namespace Talraria.Common
{
    public static class GlobalDbData
    {
        /// <summary>
        /// 各缓存初始化时共用的锁，避免多个请求同时填充同一个字典
        /// </summary>
        private static readonly object initLock = new object();

        private static bool isInitTParameter = false;
        private static Dictionary<string, Dictionary<string, string>> t_Parameter = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// 获取与各个控件对应的参数名称和参数值的键值对，如ddlIs_Finish（是否完成）在参数表中对应的Parameter是Finish_State
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> T_Parameter
        {
            get
            {
                lock (initLock)
                {
                    // The flag is set only after the loader returns. If the loader throws, the
                    // flag stays false and the next read runs it again over rows already added,
                    // which the ContainsKey checks tolerate. If GetTablesql instead shows the
                    // error and returns an empty table, the flag is set and the dictionary stays
                    // empty.
                    if (!isInitTParameter)
                    {
                        InitializeTParameter();
                        isInitTParameter = true;
                    }
                }
                // The dictionary is returned outside the lock and is the same mutable instance for
                // every caller; only its loading is serialised.
                return t_Parameter;
            }
        }

        /// <summary>
        /// 初始化 与ddl对应的参数表内的键值对
        /// </summary>
        private static void InitializeTParameter()
        {
            string strSql = "select sort_no,note,name from T_Parameter";
            DataTable dt = DataManage.GetTablesql(strSql, ConnType.PAccDatabase);
            foreach (DataRow drt in dt.Rows)
            {
                // A DBNull cell becomes "" through ToString, so null sort_no or note values are
                // stored under the key "".
                string key1 = drt["sort_no"].ToString();
                string key2 = drt["note"].ToString();
                string val = drt["name"].ToString();
                // Rows are grouped by sort_no into an inner note-to-name map. For rows (A,1,x),
                // (A,1,y), (A,2,z) the result is A→{1:x, 2:z}; the second (A,1) row is dropped
                // because its inner key already exists.
                if (t_Parameter.ContainsKey(key1))
                {
                    if (!t_Parameter[key1].ContainsKey(key2))
                    {
                        t_Parameter[key1].Add(key2, val);
                    }
                }
                else
                {
                    Dictionary<string, string> new_dic = new Dictionary<string, string>();
                    new_dic.Add(key2, val);
                    t_Parameter.Add(key1, new_dic);
                }
            }
        }

        private static bool isInitCityIdName = false;
        private static Dictionary<string, string> t_sort2_CityIdName = new Dictionary<string, string>();
        /// <summary>
        /// 获取存储城市信息的键值对，key为城市Key,value为城市名称
        /// </summary>
        public static Dictionary<string, string> T_sort2_CityIdName
        {
            get
            {
                lock (initLock)
                {
                    if (!isInitCityIdName)
                    {
                        InitializeTCityIdName();
                        isInitCityIdName = true;
                    }
                }
                return t_sort2_CityIdName;
            }
            
        }

        /// <summary>
        /// 初始化 城市Key,城市名称键值对
        /// </summary>
        private static void InitializeTCityIdName()
        {
            string strSql = "select CityID, CityName from T_sort2";
            DataTable dt = DataManage.GetTablesql(strSql, ConnType.PAccDatabase);
            foreach (DataRow drt in dt.Rows)
            {
                // A duplicate CityID keeps the first CityName read, keyed by the CityID text.
                if(!t_sort2_CityIdName.ContainsKey(drt["CityID"].ToString()))
                {
                    t_sort2_CityIdName.Add(drt["CityID"].ToString(), drt["CityName"].ToString());
                }
            }
        }


        private static bool isInitSubmitUnitIdName = false;
        private static Dictionary<string, string> t_sort4_SubmitUnitIdName = new Dictionary<string, string>();

        /// <summary>
        /// Maps T_sort4 id to sname. CUser.getunitname uses it to name the fourth segment of
        /// four-part unit keys.
        /// </summary>
        public static Dictionary<string, string> T_sort4_submitUnitIdName
        {
            get 
            {
                lock (initLock)
                {
                    if (!isInitSubmitUnitIdName)
                    {
                        InitializeTSubmitUnitIdName();
                        isInitSubmitUnitIdName = true;
                    }
                }
                return t_sort4_SubmitUnitIdName;
            }
            
        }

        /// <summary>
        /// 初始化 单位ID-单位名称 键值对
        /// </summary>
        private static void InitializeTSubmitUnitIdName()
        {
            string strSql = "select id,sname from T_sort4";
            DataTable dt = DataManage.GetTablesql(strSql, ConnType.PAccDatabase);
            foreach (DataRow drt in dt.Rows)
            {
                if(!t_sort4_SubmitUnitIdName.ContainsKey(drt["id"].ToString()))
                {
                    t_sort4_SubmitUnitIdName.Add(drt["id"].ToString(), drt["sname"].ToString());
                }
            }
        }

        private static bool isInitDistrictIDHigher = false;
        private static Dictionary<string, string> t_sort3_DistrictIDHigher = new Dictionary<string, string>();

        /// <summary>
        /// Maps T_sort3 DistrictID to its Higher value. CUser.getHigherKey uses it to replace the
        /// third segment of a unit key.
        /// </summary>
        public static Dictionary<string, string> T_sort3_DistrictIDHigher
        {
            get
            {
                lock (initLock)
                {
                    if (!isInitDistrictIDHigher)
                    {
                        InitializeTsort3DistrictIDHigher();
                        isInitDistrictIDHigher = true;
                    }
                }
                return t_sort3_DistrictIDHigher;
            }
        }
        /// <summary>
        /// 初始化 地区ID-地区上级ID 键值对
        /// </summary>
        private static void InitializeTsort3DistrictIDHigher()
        {
            string strSql = "select DistrictID,Higher from T_sort3";
            DataTable dt = DataManage.GetTablesql(strSql, ConnType.PAccDatabase);
            foreach(DataRow drt in dt.Rows)
            {
                if(!t_sort3_DistrictIDHigher.ContainsKey(drt["DistrictID"].ToString()))
                {
                    t_sort3_DistrictIDHigher.Add(drt["DistrictID"].ToString(), drt["Higher"].ToString());
                }
            }
        }

        private static bool isInitIDHigher = false;
        private static Dictionary<string, string> t_sort4_IDHigher = new Dictionary<string, string>();

        /// <summary>
        /// Maps T_sort4 ID to its Higher value, used for the fourth segment in CUser.getHigherKey.
        /// It reads the same table as T_sort4_submitUnitIdName but through its own query and flag.
        /// </summary>
        public static Dictionary<string, string> T_sort4_IDHigher
        {
            get
            {
                lock (initLock)
                {
                    if (!isInitIDHigher)
                    {
                        InitializeTsort4IdHigher();
                        isInitIDHigher = true;
                    }
                }
                return t_sort4_IDHigher;
            }
        }
        /// <summary>
        /// 初始化 单位ID-单位上级ID 键值对
        /// </summary>
        private static void InitializeTsort4IdHigher()
        {
            string strSql = "select ID,Higher from T_sort4";
            DataTable dt = DataManage.GetTablesql(strSql, ConnType.PAccDatabase);
            foreach(DataRow drt in dt.Rows)
            {
                if(!t_sort4_IDHigher.ContainsKey(drt["ID"].ToString()))
                {
                    t_sort4_IDHigher.Add(drt["ID"].ToString(), drt["Higher"].ToString());
                }
            }
        }

        private static bool isInitProjectGuidCode = false;
        private static Dictionary<string, string> t_project_GuidCode = new Dictionary<string, string>();

        public static Dictionary<string, string> T_project_GuidCode
        {
            get
            {
                lock (initLock)
                {
                    if (!isInitProjectGuidCode)
                    {
                        // One loader fills both project dictionaries, so both flags are set here,
                        // and reading either property first also loads the other.
                        InitializeProjectGuidCache();
                        isInitProjectGuidCode = true;
                        isInitProjectGuidPcNumber = true;
                    }
                }
                return t_project_GuidCode;
            }
        }

        private static bool isInitProjectGuidPcNumber = false;
        private static Dictionary<string, string> t_project_GuidPcNumber = new Dictionary<string, string>();

        public static Dictionary<string, string> T_project_GuidPcNumber
        {
            get
            {
                lock (initLock)
                {
                    if (!isInitProjectGuidPcNumber)
                    {
                        // This mirrors the T_project_GuidCode getter: whichever property is read
                        // first loads both.
                        InitializeProjectGuidCache();
                        isInitProjectGuidCode = true;
                        isInitProjectGuidPcNumber = true;
                    }
                }
                return t_project_GuidPcNumber;
            }
        }

        private static void InitializeProjectGuidCache()
        {
            string strSql = "select Project_Guid,Project_Code,PC_Serial_Number from t_project";
            // Unlike the other caches, this one reads through the AccDatabase connection.
            DataTable dt = DataManage.GetTablesql(strSql, ConnType.AccDatabase);
            foreach (DataRow drt in dt.Rows)
            {
                // Both dictionaries are added to under the same check, so they hold the same
                // Project_Guid keys and the first row wins on a duplicate.
                if (!t_project_GuidCode.ContainsKey(drt["Project_Guid"].ToString()))
                {
                    t_project_GuidCode.Add(drt["Project_Guid"].ToString(), drt["Project_Code"].ToString());
                    t_project_GuidPcNumber.Add(drt["Project_Guid"].ToString(), drt["PC_Serial_Number"].ToString());
                }
            }
        }
    }
}
