// Stand-in for the commercial grid control of namespace Infragistics.WebUI.UltraWebGrid, which no registry
// serves: only the members that Default.aspx and its code-behind use. It renders an HTML table, keeps rows,
// value lists and layout in view state, reads posted cell values back and binds rows to a data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace Infragistics.WebUI.UltraWebGrid
{
    public enum ColumnType { NotSet, DropDownList }

    public enum AllowUpdate { NotSet, Yes, No }

    [Serializable]
    public class ValueList
    {
        [NonSerialized] private object _dataSource;
        public object DataSource { get { return _dataSource; } set { _dataSource = value; } }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        /// <summary>
        /// Items are plain pairs of value and display text, whereas the Infragistics value list
        /// holds item objects.
        /// </summary>
        public List<string[]> Items { get; } = new List<string[]>();

        public void DataBind()
        {
            Items.Clear();
            foreach (var item in (IEnumerable)(DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource))
                Items.Add(new[] { DataBinder.Eval(item, ValueMember).ToString(), DataBinder.Eval(item, DisplayMember).ToString() });
        }
    }

    [Serializable]
    public class UltraGridColumn
    {
        public string HeaderText { get; set; }
        public string BaseColumnName { get; set; }
        public ColumnType Type { get; set; }
        public ValueList ValueList { get; set; } = new ValueList();
    }

    [Serializable, ParseChildren(true)]
    public class UltraGridBand
    {
        public List<UltraGridColumn> Columns { get; } = new List<UltraGridColumn>();
    }

    [Serializable]
    public class UltraGridLayout
    {
        public AllowUpdate AllowUpdateDefault { get; set; }
        public List<UltraGridBand> Bands { get; } = new List<UltraGridBand>();
    }

    [Serializable]
    public class RowsCollection : List<string[]>
    {
        [NonSerialized] internal UltraWebGrid Grid;
        /// <summary>
        /// A row is a plain string array with one entry per column of the first band, whereas an
        /// Infragistics row is an UltraGridRow with a Cells collection.
        /// </summary>
        public string[] Add() { var row = new string[Grid.Columns.Count]; Add(row); return row; }
    }

    [ParseChildren(true)]
    public class UltraWebGrid : Control
    {
        public UltraWebGrid() { Rows = new RowsCollection { Grid = this }; }

        public UltraGridLayout DisplayLayout { get; private set; } = new UltraGridLayout();
        public List<UltraGridBand> Bands { get { return DisplayLayout.Bands; } }
        public RowsCollection Rows { get; private set; }
        public object DataSource { get; set; }
        internal List<UltraGridColumn> Columns { get { return Bands[0].Columns; } }

        public override void DataBind()
        {
            Rows.Clear();
            foreach (var item in (IEnumerable)DataSource)
                Rows.Add(Columns.ConvertAll(c => Convert.ToString(DataBinder.Eval(item, c.BaseColumnName))).ToArray());
        }

        protected override object SaveViewState() { return new Pair(DisplayLayout, Rows); }

        protected override void LoadViewState(object state)
        {
            DisplayLayout = (UltraGridLayout)((Pair)state).First;
            Rows = (RowsCollection)((Pair)state).Second;
            Rows.Grid = this;
        }

        private string CellName(int row, int column) { return UniqueID + "$r" + row + "c" + column; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page.IsPostBack)
                for (int r = 0; r < Rows.Count; r++)
                    for (int c = 0; c < Columns.Count; c++)
                        Rows[r][c] = Page.Request.Form[CellName(r, c)] ?? Rows[r][c];
        }

        /// <summary>
        /// Renders a bare table whose editable cells are ordinary form fields, with no client
        /// script, unlike the Infragistics grid, which edits cells through its own script.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table id=\"" + ClientID + "\"><tr>");
            foreach (var column in Columns)
                writer.Write("<th>" + HttpUtility.HtmlEncode(column.HeaderText) + "</th>");
            writer.Write("</tr>");
            for (int r = 0; r < Rows.Count; r++)
            {
                writer.Write("<tr>");
                for (int c = 0; c < Columns.Count; c++)
                    writer.Write("<td>" + RenderCell(Columns[c], CellName(r, c), Rows[r][c] ?? "") + "</td>");
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }

        private string RenderCell(UltraGridColumn column, string name, string value)
        {
            var items = column.ValueList.Items;
            var shown = items.Find(i => i[0] == value);
            if (DisplayLayout.AllowUpdateDefault != AllowUpdate.Yes)
                return HttpUtility.HtmlEncode(shown == null ? value : shown[1]);
            if (column.Type != ColumnType.DropDownList)
                return "<input name=\"" + name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\" />";
            var options = new List<string[]>(items);
            if (shown == null)
                options.Insert(0, new[] { value, value });
            var html = "<select name=\"" + name + "\">";
            foreach (var option in options)
                html += "<option value=\"" + HttpUtility.HtmlAttributeEncode(option[0]) + "\"" + (option[0] == value ? " selected" : "")
                    + ">" + HttpUtility.HtmlEncode(option[1]) + "</option>";
            return html + "</select>";
        }
    }
}
