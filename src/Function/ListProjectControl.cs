/*
 * Loads the current user's projects into a GridView whose columns come from the t_field
 * configuration table. intiProjectGrid builds the column list and a parameterised query on
 * V_Project_New_User, adding an optional sort stored in the grid's Attributes.
 * InitializeProjectField then rewrites coded cell values as display text before binding.
 * SortControl.SortGridView calls this method after it updates those attributes.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Talraria.Common
{
    public class ListProjectControl
    {
        /// <summary>
        /// 根据顺序数据表初始化项目表头
        /// </summary>
        /// <param name="gridView">gridView控件</param>
        /// <param name="user_id">用户ID</param>
        /// <param name="batchid">批次ID</param>
        public static void intiProjectGrid(System.Web.UI.WebControls.GridView gridView, string user_id,string batchid)
        {
            DataTable dtField = DataManage.GetTablesql(" select * from t_field where col_width >=0 order by order_id ", ConnType.PAccDatabase);
            string strField = "";
            // The configured field names plus batch_code and user_id form the set of columns that
            // a stored SortExpression may name, compared case-insensitively. Any other value is
            // not added to the query.
            HashSet<string> sortableFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < dtField.Rows.Count; i++)
            {
                strField += dtField.Rows[i]["fname"].ToString() + ",";
                sortableFields.Add(dtField.Rows[i]["fname"].ToString());
            }
            strField += "batch_code,user_id";
            sortableFields.Add("batch_code");
            sortableFields.Add("user_id");
            List<string> sqlValues = new List<string>();
            string strSql = "select " + strField + "  from V_Project_New_User where user_id=?";
            sqlValues.Add(user_id);
            // An empty batchid lists the user's projects across all batches. sqlValues grows in
            // step with the '?' marks, so positional binding stays aligned.
            if (batchid !="")
            {
                strSql = strSql + " AND  Batch_Id = ?";
                sqlValues.Add(batchid);
            }
            // The stored sort is appended after Is_Finish_Key and order_ID, so it only orders rows
            // that tie on those two columns.
            strSql += "  ORDER BY Is_Finish_Key, order_ID ";
            if (gridView.Attributes["SortExpression"] != null && gridView.Attributes["SortDirection"] != null 
                && gridView.Attributes["SortExpression"].Length > 0 && gridView.Attributes["SortDirection"].Length > 0
                && sortableFields.Contains(gridView.Attributes["SortExpression"])
                && (string.Equals(gridView.Attributes["SortDirection"], "ASC", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(gridView.Attributes["SortDirection"], "DESC", StringComparison.OrdinalIgnoreCase)))
            {
                // For example, SortExpression Project_Code with SortDirection DESC gives "ORDER BY
                // Is_Finish_Key, order_ID ,Project_Code DESC".
                strSql += string.Format(",{0} {1}", gridView.Attributes["SortExpression"], gridView.Attributes["SortDirection"]);
            }
            DataTable dtitem = DataManage.GetTablesql(strSql, ConnType.AccDatabase, sqlValues.ToArray());
            // Display text is written into dtitem before DataBind, so the grid shows names instead
            // of codes.
            InitializeProjectField(dtField, dtitem);
            gridView.DataSource = dtitem;
            gridView.DataBind();
        }

        private static void InitializeProjectField(DataTable dtField, DataTable dtitem)
        {
            for (int i = 0; i < dtField.Rows.Count; i++)
            {
                string fieldName = dtField.Rows[i]["fname"].ToString();
                string Ctltype = dtField.Rows[i]["CtlType"].ToString();
                // For comboBox fields, the T_Parameter group is looked up by the field name
                // itself. A cell is replaced only when both the group and the cell's value exist
                // in it; otherwise it keeps its code.
                if (Ctltype == "comboBox")
                {
                    foreach (DataRow drItem in dtitem.Rows)
                    {
                        if (GlobalDbData.T_Parameter.ContainsKey(fieldName) && GlobalDbData.T_Parameter[fieldName].ContainsKey(drItem[fieldName].ToString()))
                            drItem[fieldName] = GlobalDbData.T_Parameter[fieldName][drItem[fieldName].ToString()];
                    }
                }
                else if (Ctltype == "text_Select")
                {
                    foreach (DataRow drItem in dtitem.Rows)
                    {
                        // strName is written back for every row, so an empty Place cell, or a
                        // text_Select field with no case below, ends up as "".
                        string strName = "";
                        switch (fieldName)
                        {                      
                            case "Fill_Unit":
                                // Doubled quotes are collapsed to single quotes before the key is
                                // turned into names.
                                strName = CUser.getunitname(drItem[fieldName].ToString().Replace("''", "'"));
                                break;                        
                            case "Place":
                                if (drItem[fieldName].ToString().Length > 0)
                                    strName = CNodeKey.getPlaceNameByKey(drItem[fieldName].ToString().Replace("''", "'"));                           
                                break;
                            case "Project_Sort":
                                string strSortKey = drItem[fieldName].ToString();
                                //过滤掉父节点下勾选的老的小类代码
                                if (strSortKey.Contains("'"))
                                {
                                    strSortKey = strSortKey.Replace("'", "");
                                }
                                // The comma-separated keys are mapped through the Project_Sort
                                // group, unknown keys are kept as they are, and each piece is
                                // followed by '/'. So "3,'7'" with only 3 mapped to N gives
                                // "N/7/". Without a Project_Sort group the cell becomes "".
                                if (GlobalDbData.T_Parameter.ContainsKey("Project_Sort"))
                                {
                                    Dictionary<string, string> project_sort_dict = GlobalDbData.T_Parameter["Project_Sort"];
                                    string[] arrKeys = strSortKey.Split(',');
                                    foreach (string key in arrKeys)
                                    {
                                        if (project_sort_dict.ContainsKey(key))
                                            strName += project_sort_dict[key] + "/";
                                        else strName += key + "/";
                                    }
                                }                              
                              
                                break;
                          
                            default:
                                break;
                        }
                        drItem[fieldName] = strName;
                    }
                }
               
            }
        }
       
    }
}
