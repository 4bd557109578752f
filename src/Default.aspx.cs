/*
 * Code-behind for a page whose grid lets the user enter work rows by picking a customer and a type
 * of work from drop-down columns. On the first request it fills those drop-downs from the database
 * and adds blank rows. A button click rebinds the grid to all stored work in progress. A static
 * page method returns the sub-types for a chosen work type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Services;
using System.Web.UI;
using Infragistics.WebUI.UltraWebGrid;
using TestUltraWebGridDropDowns.BLL;

namespace TestUltraWebGridDropDowns
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks return here, so the drop-downs and blank rows are built only on the first
            // request.
            if (IsPostBack)
                return;

            PopulateCustomerDropDown();
            PopulateTypeOfWorkDropDown();

            // Add 6 rows
            UltraWebGrid1.Rows.Add();
            UltraWebGrid1.Rows.Add();
            UltraWebGrid1.Rows.Add();
            UltraWebGrid1.Rows.Add();
            UltraWebGrid1.Rows.Add();
            UltraWebGrid1.Rows.Add();
            // Turns on editing so the blank rows can be filled in.
            UltraWebGrid1.DisplayLayout.AllowUpdateDefault = AllowUpdate.Yes;
        }

        /// <summary>
        /// Load Customers into dropdown box
        /// </summary>
        private void PopulateCustomerDropDown()
        {
            // Go to DB and fetch all customers
            var list = BLL.Customer.GetAllCustomers();

            // Create Value List Data Source
            var dataTable = new DataTable();
            // Columns.Add with only a name creates string columns, so an Id of 7 is stored as the
            // text "7".
            dataTable.Columns.Add("Id");
            dataTable.Columns.Add("Name");

            // Load List with data
            foreach (BLL.Customer customer in list)
            {
                var row = dataTable.NewRow();
                row["Id"] = customer.Id;
                row["Name"] = customer.Name;
                dataTable.Rows.Add(row);
            }

            // Create and populate value list
            var valueList = UltraWebGrid1.DisplayLayout.Bands[0].Columns[0].ValueList;
            // Column 0 of the first band becomes the customer drop-down: each cell keeps the Id
            // value and shows the matching Name.
            valueList.DataSource = dataTable;
            valueList.ValueMember = "Id";
            valueList.DisplayMember = "Name";
            valueList.DataBind();
            UltraWebGrid1.DisplayLayout.Bands[0].Columns[0].Type = ColumnType.DropDownList;
            UltraWebGrid1.DisplayLayout.Bands[0].Columns[0].ValueList = valueList;
        }

        /// <summary>
        /// Load Type of Work into dropdown box
        /// </summary>
        private void PopulateTypeOfWorkDropDown()
        {
            // Go to DB and fetch all work types
            var list = BLL.WorkType.GetAllWorkTypes();

            // Create Value List Data Source
            var dataTable = new DataTable();
            dataTable.Columns.Add("Work_Id");
            dataTable.Columns.Add("Work_Description");

            // Load List with data
            foreach (WorkType wt in list)
            {
                var row = dataTable.NewRow();
                row["Work_Id"] = wt.WorkId;
                row["Work_Description"] = wt.WorkDescription;
                dataTable.Rows.Add(row);
            }

            // Create and populate value list
            var valueList = UltraWebGrid1.DisplayLayout.Bands[0].Columns[1].ValueList;
            // Column 1 becomes the work-type drop-down, keyed by Work_Id and showing
            // Work_Description.
            valueList.DataSource = dataTable;
            valueList.ValueMember = "Work_Id";
            valueList.DisplayMember = "Work_Description";
            valueList.DataBind();
            UltraWebGrid1.DisplayLayout.Bands[0].Columns[1].Type = ColumnType.DropDownList;
            UltraWebGrid1.DisplayLayout.Bands[0].Columns[1].ValueList = valueList;

        }

        /// <summary>
        /// A static page method that client script can call with a work type id; it returns that
        /// type's sub-types, or an empty list when there are none.
        /// </summary>
        [WebMethod]
        public static List<WorkSubType> GetSubWorkTypes(int workType)
        {
            return BLL.WorkSubType.GetWorkSubTypes(workType);
        }

        protected void BtnFetchDataClick(object sender, EventArgs e)
        {
            // Re fetch grid data
            UltraWebGrid1.DataSource = LoadGridData();
            // The bound rows' string properties hold customer, work type and sub-type names from
            // the joined query, not ids.
            UltraWebGrid1.DataBind();
        }

        private static List<BLL.WorkInProgress> LoadGridData()
        {
            return BLL.WorkInProgress.GetAllWorkInProgress();
        }
    }

    public class Team
    {
        private string _name;
        public Team(string name) { Name = name; }
        public string Name { get { return _name; } set { _name = value; } }
    }
}
