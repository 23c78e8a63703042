/*
 * Turns a place key into a readable province, city or district name by querying the lookup tables
 * on the PAccDatabase connection. Names whose province and city parts match are then shortened.
 */
using System;
using System.Data.OleDb;

namespace Talraria.Common
{
    public static class CNodeKey
    {

        /// <summary>
        /// 根据nodekey值返回城市的名称
        /// </summary>
        /// <returns></returns>
        public static string getPlaceNameByKey(string key)
        {
            string pname = "";
            // Keys with a dash after the first character carry a level prefix, so "0-12" looks up
            // province 12 and "1-34" looks up city 34, and any other prefix leaves the name empty.
            // Keys without such a dash are read as district ids.
            if (key.IndexOf('-') > 0)
            {
                string[] arrkeys = key.Split('-');

                if (arrkeys[0] == "0")
                {
                    //省级
                    var o = DataManage.ExcuteScalarSql("SELECT T_Province.ProvinceName FROM T_Province WHERE (((T_Province.ProvinceID)=" + ToSqlNumber(arrkeys[1]) + "))", ConnType.PAccDatabase);
                    pname = Convert.ToString(o);
                }

                if (arrkeys[0] == "1")
                {
                    //市级
                    var o1 = DataManage.ExcuteScalarSql("SELECT [T_Province].[ProvinceName] & '-' & [T_City].[CityName] FROM T_City INNER JOIN T_Province ON T_City.ProvinceID = T_Province.ProvinceID WHERE (((T_City.CityID)=" + ToSqlNumber(arrkeys[1]) + "))", ConnType.PAccDatabase);

                    pname = Convert.ToString(o1);
                }
            }
            else
            {
                //县区
                var o1 = DataManage.ExcuteScalarSql("SELECT T_Province.ProvinceName&'-' & T_City.CityName &'-'&T_District.DistrictName FROM T_District INNER JOIN (T_City INNER JOIN T_Province ON T_City.ProvinceID = T_Province.ProvinceID) ON T_District.CityID = T_City.CityID WHERE (((T_District.DistrictID)=" + ToSqlNumber(key) + "))", ConnType.PAccDatabase);

                pname = Convert.ToString(o1);
            }
            // In a three-part name, a city equal to its province is dropped, so "A-A-B" becomes
            // "A-B"; two-part names are kept as they are.
            if (pname.IndexOf("-") > 0)
            {
                string[] arrpname = pname.Split('-');
                if (arrpname.Length == 3)
                {
                    if (arrpname[0] == arrpname[1])
                    {
                        pname = arrpname[0] + "-" + arrpname[2];
                    }
                }
            }
            return pname;
        }

        /// <summary>
        /// Non-numeric input becomes NULL, and an equality test against NULL matches no row.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
