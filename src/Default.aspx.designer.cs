namespace TestUltraWebGridDropDowns
{
    public partial class WebForm1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;

        protected global::System.Web.UI.WebControls.Button btnFetchData;
    }
}
