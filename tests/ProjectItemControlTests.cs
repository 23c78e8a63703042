/*
 * Drives the project form helpers against a page built by hand. intiControl prepares the controls
 * from the field definitions: it empties text, sets lengths and fills dropdowns from T_Parameter,
 * and in view mode it disables inputs and hides fields. SetCtlValues then loads one project's
 * stored values into the same controls. Controls are found by ID, a control-kind prefix plus the
 * field name, so this page must use exactly those IDs.
 */
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace Talraria.Common.Tests
{
    /// <summary>
    /// 项目表单的初始化与赋值。
    /// </summary>
    [Collection("Database")]
    public class ProjectItemControlTests
    {
        /// <summary>
        /// 页面上的表单控件，ID 与 ProjectItemControl 查找的一致
        /// </summary>
        private static Page FormPage()
        {
            Page page = new Page();
            // The starting text "old" shows whether intiControl really empties a box.
            page.Controls.Add(new TextBox { ID = "textBox_Project_Name", Text = "old" });
            page.Controls.Add(new TextBox { ID = "textBox_Project_Code" });
            page.Controls.Add(new DropDownList { ID = "comboBox_Is_Finish" });
            page.Controls.Add(new TextBox { ID = "textBox_Is_Finish" });
            // The radio texts are the Build_Nature values, and the button whose text matches the
            // stored value gets checked.
            Panel radios = new Panel { ID = "radioButtonPanle_Build_Nature" };
            radios.Controls.Add(new RadioButton { ID = "radioButton_Build_Nature_0", Text = "新建" });
            radios.Controls.Add(new RadioButton { ID = "radioButton_Build_Nature_1", Text = "续建" });
            page.Controls.Add(radios);
            // Each selector field has a button, a text box for names and a _Key box for the raw
            // stored value.
            foreach (string fname in new[] { "Fill_Unit", "Place", "Project_Sort" })
            {
                page.Controls.Add(new Button { ID = "button_" + fname });
                page.Controls.Add(new TextBox { ID = "textBox_" + fname, Text = "old" });
                page.Controls.Add(new TextBox { ID = "textBox_" + fname + "_Key" });
            }
            return page;
        }

        private static T Find<T>(Page page, string id) where T : Control
        {
            // A missing ID yields null rather than an exception; the cast fails only on a wrong
            // control type.
            return (T)page.FindControl(id);
        }

        [Fact]
        public void IntiControlEmptiesTextBoxesAndFillsDropDowns()
        {
            Page page = FormPage();

            ProjectItemControl.intiControl(page, "edit");

            TextBox name = Find<TextBox>(page, "textBox_Project_Name");
            Assert.Equal("", name.Text);
            // 50 is the length given in Project_Name's field row.
            Assert.Equal(50, name.MaxLength);
            Assert.Equal("", Find<TextBox>(page, "textBox_Place").Text);
            DropDownList finish = Find<DropDownList>(page, "comboBox_Is_Finish");
            // A blank item comes first, then the values in their T_Parameter order, so 0 precedes
            // 1.
            Assert.Equal(new[] { ":", "0:未完成", "1:已完成" }, finish.Items.Cast<ListItem>().Select(i => i.Value + ":" + i.Text));
            Assert.True(finish.Enabled);
            Assert.True(Find<Button>(page, "button_Place").Enabled);
        }

        [Fact]
        public void IntiControlInViewModeDisablesAndHidesInvisibleFields()
        {
            Page page = FormPage();

            ProjectItemControl.intiControl(page, "view");

            Assert.False(Find<Button>(page, "button_Fill_Unit").Enabled);
            Assert.False(Find<DropDownList>(page, "comboBox_Is_Finish").Enabled);
            Assert.False(Find<Panel>(page, "radioButtonPanle_Build_Nature").Enabled);
            // Project_Code is the only field whose seventh value is 0.
            Assert.False(Find<TextBox>(page, "textBox_Project_Code").Visible);
            Assert.True(Find<TextBox>(page, "textBox_Project_Name").Visible);
        }

        [Fact]
        public void SetCtlValuesFillsTheFormWithTheProject()
        {
            Page page = FormPage();
            ProjectItemControl.intiControl(page, "edit");

            ProjectItemControl.SetCtlValues(page, "1");

            Assert.Equal("Alpha", Find<TextBox>(page, "textBox_Project_Name").Text);
            Assert.Equal("0", Find<DropDownList>(page, "comboBox_Is_Finish").SelectedValue);
            Assert.False(Find<RadioButton>(page, "radioButton_Build_Nature_0").Checked);
            Assert.True(Find<RadioButton>(page, "radioButton_Build_Nature_1").Checked);
            Assert.Equal("1-6-101-11", Find<TextBox>(page, "textBox_Fill_Unit_Key").Text);
            Assert.Equal("中原区农业局", Find<TextBox>(page, "textBox_Fill_Unit").Text);
            Assert.Equal("410102", Find<TextBox>(page, "textBox_Place_Key").Text);
            Assert.Equal("河南省-郑州市-中原区", Find<TextBox>(page, "textBox_Place").Text);
            // The key box keeps the quoted list as stored, while the name box shows each code's
            // name followed by '/'.
            Assert.Equal("'01','02'", Find<TextBox>(page, "textBox_Project_Sort_Key").Text);
            Assert.Equal("种植业/水利/", Find<TextBox>(page, "textBox_Project_Sort").Text);
        }

        [Fact]
        public void SetCtlValuesSkipsADropDownThatThePageLacks()
        {
            Page page = FormPage();
            page.Controls.Remove(page.FindControl("comboBox_Is_Finish"));
            page.Controls.Remove(page.FindControl("textBox_Is_Finish"));

            // There is no intiControl call and no Is_Finish control, yet the other values still
            // load.
            ProjectItemControl.SetCtlValues(page, "1");
            Assert.Equal("Alpha", Find<TextBox>(page, "textBox_Project_Name").Text);

            // Project 2's non-empty sixth value takes a different dropdown path, and that path
            // must also cope with the missing controls.
            ProjectItemControl.SetCtlValues(page, "2");
            Assert.Equal("Beta", Find<TextBox>(page, "textBox_Project_Name").Text);
        }

        [Fact]
        public void SetCtlValuesShowsAnImportedProjectsDropDownValueInItsTextBox()
        {
            Page page = FormPage();
            ProjectItemControl.intiControl(page, "edit");

            // Project 2 is the only fixture project with 'xls' in its sixth value. For it the
            // dropdown is hidden and the raw code shows in a disabled text box.
            ProjectItemControl.SetCtlValues(page, "2");

            Assert.False(Find<DropDownList>(page, "comboBox_Is_Finish").Visible);
            TextBox finish = Find<TextBox>(page, "textBox_Is_Finish");
            Assert.Equal("0", finish.Text);
            Assert.False(finish.Enabled);
        }
    }
}
