/*
 * Derives user codes and display text from unit keys stored as '-'-separated strings, several of
 * which can be joined with '/'. In a four-part key, the second, third and fourth segments are used
 * as a city id, a district id and a unit id. In a two-part key, they are a type and a city id.
 * Lookups go to the database through DataManage and to the cached GlobalDbData maps, which turn
 * ids into names or parent ids.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

namespace Talraria.Common
{
    public static class CUser
    {
        /// <summary>
        /// 判断用户单位是否为省单位
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <returns>省为true;城市为false</returns>
        public static bool getuserPorC(string userid)
        {
            string strSql = "select unitid from t_user where [id] = ?";
            string strUnitId = DataManage.ExcuteScalarSql(strSql, ConnType.AccDatabase, userid).ToString();
            // With four parts, the unit's Isreport value in t_sort4 decides: "0" gives false, and
            // anything else, including a null Isreport, gives true. Two parts give true, and any
            // other count gives false.
            string[] arrUnitid = strUnitId.Split('-');
            if (arrUnitid.Length == 4)
            {
                string strsql = "select Isreport from t_sort4 where [id] =" + arrUnitid[3];
                string strIsreport = DataManage.ExcuteScalarSql(strsql, ConnType.PAccDatabase).ToString();
                if (strIsreport == "0")
                    return false;
                else
                    return true;
            }
            else if (arrUnitid.Length == 2)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取用户单位对应的项目编码前缀
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <returns>项目编码前缀</returns>
        public static string getProjectCode(string userid)
        {
            string strSql = "select unitid from t_user where [id] = ?";
            string strUnitId = DataManage.ExcuteScalarSql(strSql, ConnType.AccDatabase, userid).ToString();
            string[] arrUnitid = strUnitId.Split('-');
            if (arrUnitid.Length == 4)
            {
                string strsql = "select Isreport from t_sort4 where [id] =" + arrUnitid[3];
                string strIsreport = DataManage.ExcuteScalarSql(strsql, ConnType.PAccDatabase).ToString();
                if (strIsreport == "0")
                    return "";
                else
                {
                    // getcodebycityid returns the cached CityName for the city id. So with
                    // CityName "7" this yields "D07", and an unknown city yields "D00".
                    string strcitycode = getcodebycityid(arrUnitid[1]);
                    return "D" + strcitycode.PadLeft(2, '0');
                }
            }
            else if (arrUnitid.Length == 2)
            {
                // Type "1" gives Z plus the value padded to two digits ("7" → "Z07"), and type "2"
                // gives the value padded to three digits ("7" → "007"). Any other type falls
                // through to "".
                if (arrUnitid[0] == "1")
                {
                    string strcitycode = getcodebycityid(arrUnitid[1]);
                    return "Z" + strcitycode.PadLeft(2, '0');
                }
                if (arrUnitid[0] == "2")
                {
                    string strcitycode = getcodebycityid(arrUnitid[1]);
                    return strcitycode.PadLeft(3, '0');
                }
            }
            return "";
        }
        /// <summary>
        /// 通过城市代码获取城市编码
        /// </summary>
        /// <param name="CityID">城市代码</param>
        /// <returns>城市编码</returns>
        private static string getcodebycityid(string CityID)
        {
            // The value returned comes from the CityName column of T_sort2, or is "" for an
            // unknown id.
            if (GlobalDbData.T_sort2_CityIdName.ContainsKey(CityID))
            {
                return GlobalDbData.T_sort2_CityIdName[CityID];
            }
            else return "";
        }

        /// <summary>
        /// 获取批次对应的年份
        /// </summary>
        /// <param name="batchid">批次ID</param>
        /// <returns>年份</returns>
        public static string getyearbybatchid(string batchid)
        {
            string strSql = "select Batch_Year from t_batch where [ID] = ?";
            string stryear = DataManage.ExcuteScalarSql(strSql, ConnType.AccDatabase, batchid).ToString();
            // Keeps characters 2–3 of the stored year, so "2019" → "19"; the value must be at
            // least four characters long.
            return stryear.Substring(2, 2);
        }
        /// <summary>
        /// 获取批次编码
        /// </summary>
        /// <param name="batchid">批次ID</param>
        /// <returns>批次编码</returns>
        public static string getBatchcode(string batchid)
        {
            string strSql = "select Batch_code from t_batch where [ID] = ?";
            string strcode = DataManage.ExcuteScalarSql(strSql, ConnType.AccDatabase, batchid).ToString();
            return strcode;
        }
        /// <summary>
        /// 获取当前项目所在批次的最大编码数
        /// </summary>
        /// <param name="batchid">批次ID</param>
        /// <returns>最大编码数</returns>
        public static string getSerial_Numbere(string batchid)
        {
            string strSql = "select max(PC_Serial_Number) from t_project where [batch_ID] = ?";
            string strmax = DataManage.ExcuteScalarSql(strSql, ConnType.AccDatabase, batchid).ToString();
            // With no projects in the batch, MAX yields DBNull, which ToString turns into "", so
            // numbering starts at "0001". Otherwise "0012" parses to 12 and gives "0013"; PadLeft
            // never truncates, so 9999 becomes "10000".
            if (strmax == "")
            {
                return "0001";
            }
            else
            {
                return System.Convert.ToString(int.Parse(strmax) + 1).PadLeft(4, '0');
            }
        }
        /// <summary>
        /// 获取单位名称
        /// EG1001,1001/EG1001,1001-1/1-43,1001
        /// </summary>
        public static string getunitname(string key)
        {
            // Each '/' part is named by its unit (four segments) or its city (two segments), and
            // unresolved parts are skipped. The names are joined with commas, and if nothing
            // resolves the original key is returned unchanged.
            string[] arrunit = key.Split(new char[] { '/' });
            string strname = "";
            for (int i = 0; i < arrunit.Length; i++)
            {
                string[] arrID = arrunit[i].Split(new char[] { '-' });
                if (arrID.Length == 4)
                {
                    if (GlobalDbData.T_sort4_submitUnitIdName.ContainsKey(arrID[3]))
                    {
                        strname += GlobalDbData.T_sort4_submitUnitIdName[arrID[3]] + ",";                          
                    }
                }
                else if (arrID.Length == 2)
                {
                    if (GlobalDbData.T_sort2_CityIdName.ContainsKey(arrID[1]))
                    {
                        strname += GlobalDbData.T_sort2_CityIdName[arrID[1]] + ",";
                    }
                }
            }
            if (strname.TrimEnd(new char[] { ',' }).Length == 0) return key;
            else return strname.TrimEnd(new char[] { ',' });
        }
        /// <summary>
        /// 返回对应的key的更上级的key
        /// </summary>
        private static string getHigherKey(string key)
        {
            string str = "";
            string[] arr = key.Split(new char[] { '-' });
            string strdis = "";
            string strid = "";
            // Only four-part keys are lifted: the district and unit segments are replaced by their
            // Higher values, so a-b-c-d with c→x and d→y gives a-b-x-y. If a lookup misses or
            // gives an empty Higher, or the key has another shape, the key comes back unchanged.
            if (arr.Length == 4)
            {
                if (GlobalDbData.T_sort3_DistrictIDHigher.ContainsKey(arr[2]))
                    strdis = GlobalDbData.T_sort3_DistrictIDHigher[arr[2]];
                if (GlobalDbData.T_sort4_IDHigher.ContainsKey(arr[3]))
                    strid = GlobalDbData.T_sort4_IDHigher[arr[3]];
                str = arr[0] + "-" + arr[1] + "-" + strdis + "-" + strid;
            }
            if (strdis == "" || strid == "")
            {
                return key;
            }
            else
            {
                return str;
            }
        }
        /// <summary>
        /// 递归获取更上级的Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getHigherkeyList(string key)
        {
            // Each non-empty '/' part is lifted one level by getHigherKey and followed by '/'. So
            // "k1//k2" becomes "h1/h2/", with the empty part dropped and a trailing slash kept.
            string[] KeyList = key.Split(new char[] { '/' });
            string strHigherKey = "";
            for (int i = 0; i < KeyList.Length; i++)
            {
                if (KeyList[i] != "")
                {
                    strHigherKey += getHigherKey(KeyList[i]) + "/";
                }
            }
            return strHigherKey;
        }
    }
}
