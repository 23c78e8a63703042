/*
 * Drives a page's project form from the rows of t_field, where each row names a control kind and a
 * field and the control is mostly found by the ID pattern kind_field. intiControl clears, limits,
 * hides or disables those controls and fills drop-down lists from T_Parameter. SetCtlValues then
 * reads one t_project row and writes its field values into the same controls. It expects
 * intiControl to have bound the drop-down lists first, because selecting a stored value needs the
 * list items. The field table is queried again on each call.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Talraria.Common
{
    public static class ProjectItemControl
    {

        /// <summary>
        /// 初始化页面所有控件
        /// </summary>
        /// <param name="page"></param>
        /// <param name="operatetype"></param>
        public static void intiControl(Page page, string operatetype)
        {
            // Each t_field row, taken in order_id order, describes one form field through its
            // CtlType, FName, visible, FType and L_Max columns.
            DataTable dtCtlName = GetDtField();

            for (int i = 0; i < dtCtlName.Rows.Count; i++)
            {
                DataRow row = dtCtlName.Rows[i];
                string ctltype = row["CtlType"].ToString();
                string fname = row["FName"].ToString();
                string fvisible = row["visible"].ToString();
                string ftype = row["FType"].ToString();
                string L_Max = row["L_Max"].ToString();
                // Kinds are matched exactly, including case; dateTimePicker needs no setup, and
                // unknown kinds are ignored.
                switch (ctltype)
                {
                    case "textBox":
                        //textbox初始化
                        InitTextBox(page, ctltype, fname, ftype, fvisible, L_Max);
                        break;
                    case "text_Select":
                        InitTextSelect( page, ctltype, fname, operatetype, fvisible);
                        break;
                    case "dateTimePicker":
                        InitDateTimePicker();
                        break;
                    case "comboBox":
                        InitComboBox(page, ctltype, fname, operatetype, fvisible);
                        break;
                    case "radioButtonPanle":
                        InitRadioButton(page, ctltype, fname, operatetype);
                        break;
                    default:
                        break;
                }
            }

        }

        private static DataTable GetDtField()
        {
            string cmdSql = "select * from t_field order by order_id";
            return DataManage.GetTablesql(cmdSql, ConnType.PAccDatabase);
        }

        private static void InitTextBox(Page page, string ctltype, string fname, string ftype, string fvisible, string L_Max)
        {
            Control ctl_txt = page.FindControl(ctltype + "_" + fname);
            if (ctl_txt != null)
            {
                // The id and batch_id boxes are neither cleared nor length-limited; every other
                // text box is emptied.
                if (fname.ToLower() != "id" && fname.ToLower() != "batch_id")
                {
                    ((TextBox)ctl_txt).Text = "";
                    // MaxLength is set only for non-Int32 fields with a nonzero L_Max, so an L_Max
                    // of "50" caps the box at 50 characters. L_Max must be numeric here, because
                    // int.Parse throws otherwise.
                    if (ftype != "Int32")
                    {
                        if (L_Max != "0")
                        {
                            ((TextBox)ctl_txt).MaxLength = int.Parse(L_Max);
                        }
                    }
                }
                // A control is hidden only when visible is exactly "0"; any other value leaves its
                // visibility unchanged.
                if (fvisible == "0")
                    ctl_txt.Visible = false;
            }

        }

        private static void InitTextSelect(Page page, string ctltype, string fname, string operatetype,string fvisible)
        {
            // The select button is looked up here, not a text box, and its paired textBox_field is
            // cleared only when that button exists.
            Control ctl_Button = page.FindControl("button_" + fname);

            if (ctl_Button != null)
            {
                if (fvisible == "0")
                    ctl_Button.Visible = false;

                // In "view" mode the button is disabled, but it stays visible unless the field row
                // hides it.
                if (operatetype == "view")
                {
                    ((Button)ctl_Button).Enabled = false;
                }
                Control ctl_Textname = page.FindControl("textBox_" + fname);
                if (ctl_Textname != null)
                {
                    ((TextBox)ctl_Textname).Text = "";
                }
            }
        }

        private static void InitDateTimePicker()
        {

        }

        private static void InitComboBox(Page page, string ctltype, string fname, string operatetype, string fvisible)
        {
            Control ctl_Combobox = page.FindControl(ctltype + "_" + fname);
            if (ctl_Combobox != null)
            {
                // Options are the T_Parameter rows whose sort_no equals the field name. A blank
                // row with empty text and value is inserted at the top, so the list can show no
                // selection.
                DataTable dt = getParameterbySortNo(fname);
                DataRow row = dt.NewRow();
                row["name"] = "";
                row["note"] = "";
                dt.Rows.InsertAt(row, 0);
                ((DropDownList)ctl_Combobox).DataSource = dt;
                ((DropDownList)ctl_Combobox).DataTextField = "name";
                ((DropDownList)ctl_Combobox).DataValueField = "note";
                ((DropDownList)ctl_Combobox).DataBind();

                if (fvisible == "0")
                    ctl_Combobox.Visible = false;

                // View mode disables the list only after binding, so the list still holds its
                // items for display.
                if (operatetype == "view")
                    ((DropDownList)ctl_Combobox).Enabled = false;
            }
        }

        /// <summary>
        /// Radio panels are only disabled in view mode; their buttons are neither cleared nor
        /// hidden here.
        /// </summary>
        private static void InitRadioButton(Page page, string ctltype, string fname, string operatetype)
        {
            Control ctl_Panel = page.FindControl(ctltype + "_" + fname);
            if (ctl_Panel != null)
            {
                if (operatetype == "view")
                {
                    ((WebControl)ctl_Panel).Enabled = false;
                }
            }
        }

        private static DataTable getParameterbySortNo(string sort_no)
        {
            // Quotes in sort_no are doubled before it is placed in the literal, and the rows
            // follow order_id, which sets the order of the drop-down items.
            string safeSortNo = sort_no == null ? "" : sort_no.Replace("'", "''");
            string cmdSql = "select name,note from T_Parameter where [sort_no]='" + safeSortNo + "' order by order_id";
            DataTable dt = DataManage.GetTablesql(cmdSql, ConnType.PAccDatabase);
            return dt;
        }

        /// <summary>
        /// Loads the project row once, then walks the same field list as intiControl and writes
        /// each stored value into its control. An id that is not a number yields an empty table, so
        /// every lookup through getFieldValues returns an empty string.
        /// </summary>
        public static void SetCtlValues(Page page, string projectId)
        {
            DataTable dtpro = getDtProjectbyID(projectId);
            DataTable dtfield = GetDtField();
            for (int i = 0; i < dtfield.Rows.Count; i++)
            {
                DataRow row = dtfield.Rows[i];
                string ctltype = row["CtlType"].ToString();
                string fname = row["FName"].ToString();
                switch (ctltype)
                {
                    case "textBox":
                        SetTextBoxValue(page, ctltype, fname, dtpro);
                        break;
                    case "text_Select":
                        SetTextSelectValue(page, ctltype, fname, dtpro);
                        break;
                    case "comboBox":
                        SetComboboxValue(page, ctltype, fname, dtpro);
                        break;
                    case "radioButtonPanle":
                        SetRadioButtonValue(page, ctltype, fname, dtpro);
                        break;
                    default:
                        break;
                }
            }
        }

        private static void SetRadioButtonValue(Page page, string ctltype, string fname, DataTable dtpro)
        {
            // Up to ten buttons, named radioButton_field_0 through radioButton_field_9, are
            // probed. A button is checked only when its Text equals the stored value, so with
            // "Yes" stored, only the button captioned Yes ends up checked.
            for (int i = 0; i < 10; i++)
            {
                Control ctl_RadioButton = page.FindControl("radioButton_" + fname + "_" + i.ToString());
                if (ctl_RadioButton != null)
                {
                    if (((RadioButton)ctl_RadioButton).Text == getFieldValues(dtpro, fname))
                    {
                        ((RadioButton)ctl_RadioButton).Checked = true;
                    }
                    else
                    {
                        ((RadioButton)ctl_RadioButton).Checked = false;
                    }
                }
            }
        }

        private static void SetComboboxValue(Page page, string ctltype, string fname,DataTable dtpro)
        {
            Control ctl_Combobox = page.FindControl(ctltype + "_" + fname);
            // A non-empty ImportFileExtension switches the field to read-only text: the drop-down
            // is hidden and the raw stored value goes into a disabled textBox_field.
            if (getFieldValues(dtpro, "ImportFileExtension").Length == 0)
            {
                // The stored value must be among the note values that InitComboBox bound into the
                // list.
                if (ctl_Combobox != null)
                {
                    ((DropDownList)ctl_Combobox).SelectedValue = getFieldValues(dtpro, fname);
                }
                if (ctl_Combobox != null && ((DropDownList)ctl_Combobox).SelectedValue == null)
                {
                    ((DropDownList)ctl_Combobox).Text = getFieldValues(dtpro, fname);
                }
            }
            else
            {
                if (ctl_Combobox != null)
                {
                    ctl_Combobox.Visible = false;
                }
                Control ctl_txt = page.FindControl("textBox_"+fname);
                if (ctl_txt != null)
                {
                    ((TextBox)ctl_txt).Text = getFieldValues(dtpro, fname);
                    ((TextBox)ctl_txt).Enabled = false;
                }
            }
        }

        private static void SetTextBoxValue(Page page, string ctltype, string fname,DataTable dtpro)
        {
            Control ctl_txt = page.FindControl(ctltype + "_" + fname);

            // Doubled quotes in the stored text are collapsed, so it''s is shown as it's.
            if (ctl_txt != null)
            {
                ((TextBox)ctl_txt).Text = getFieldValues(dtpro,fname).Replace("''", "'");
            }
        }

        private static void SetTextSelectValue(Page page, string ctltype, string fname, DataTable dtpro)
        {
            // Fill_Unit and Place follow one pattern: the stored key goes into textBox_field_Key,
            // a lookup turns it into a display name, and the key itself is shown when the lookup
            // gives nothing. Both text boxes must exist, because they are used without null
            // checks.
            if (fname == "Fill_Unit")
            {

                var key = (TextBox)page.FindControl("textBox_" + fname + "_Key");
                var name = (TextBox)page.FindControl("textBox_" + fname);
                key.Text = getFieldValues(dtpro, fname);
                if (key.Text.Trim() != "")
                {
                    name.Text = CUser.getunitname(key.Text);
                }
                if (name.Text.Length == 0)
                {
                    name.Text = key.Text;
                }
            }
            //项目来源地区
            if (fname == "Place")
            {
                var key = (TextBox)page.FindControl("textBox_" + fname + "_Key");
                var name = (TextBox)page.FindControl("textBox_" + fname);
                key.Text = getFieldValues(dtpro, fname);
                if (key.Text.Trim() != "")
                {
                    // A key such as "1-34" is shown as the province and city names that CNodeKey
                    // builds from it.
                    name.Text = CNodeKey.getPlaceNameByKey(key.Text);
                }
                if (name.Text.Length == 0)
                {
                    name.Text = key.Text;
                }
            }
            //项目类别
            if (fname == "Project_Sort")
            {
                // This key box is found with a lowercase "_key" suffix, unlike the Fill_Unit and
                // Place boxes.
                var key = (TextBox)page.FindControl("textBox_" + fname + "_key");
                var name = (TextBox)page.FindControl("textBox_" + fname);

                key.Text = getFieldValues(dtpro, fname);
                string orsql="";
                // A key holding quotes is treated as a comma list. Stored as ''a'',''b'', it
                // collapses to 'a','b' and then becomes the IN list 'a','b'. A key without quotes
                // is wrapped as a single quoted value.
                if (key.Text.Contains("'"))
                {
                    orsql = ToSqlInList(key.Text.Replace("''", "'"));
                }
                else
                {
                    orsql = string.Format("'{0}'",key.Text);
                }
                string sqlString = "select note,name from T_Parameter where sort_no ='Project_Sort' and [note] in (" + orsql + ")";
                DataTable tab = DataManage.GetTablesql(sqlString, ConnType.PAccDatabase);
                // Matched names are appended in query order, each followed by a slash, so two
                // matches give "X/Y/" after any text already in the box. When nothing matches, the
                // raw key is shown.
                if (tab.Rows.Count > 0)
                {
                    foreach (DataRow item in tab.Rows)
                    {
                        name.Text = name.Text + item["name"].ToString() + "/";
                    }
                }
                else
                {
                    name.Text = key.Text;
                }
            
            }
        }

        private static string ToSqlInList(string text)
        {
            // Splits on commas, trims spaces and surrounding quotes from each item, then quotes it
            // again with inner quotes doubled, so " 'a' , b" becomes 'a','b'.
            var items = text.Split(',')
                .Select(s => s.Trim().Trim('\''))
                .Select(s => "'" + s.Replace("'", "''") + "'")
                .ToArray();
            return string.Join(",", items);
        }

        private static string getFieldValues(DataTable dt,string fieldname)
        {
            // Values are read only from a table with exactly one project row; zero or several rows
            // give an empty string. Each FName used here must be a column of t_project, or the
            // DataRow indexer throws.
            if (dt.Rows.Count == 1)
                return dt.Rows[0][fieldname].ToString();
            else
                return "";
        }

        private static DataTable getDtProjectbyID(string id)
        {
            long projectKey;
            // A non-numeric id becomes NULL, which matches no row, so the caller receives an empty
            // table.
            string cmdSql = "select * from t_project where ID = " + (long.TryParse(id, out projectKey) ? projectKey.ToString() : "NULL");
            return DataManage.GetTablesql(cmdSql, ConnType.AccDatabase);
        }
    }
}
