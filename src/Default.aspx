<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="TestUltraWebGridDropDowns.WebForm1" %>
<%@ Register Assembly="Infragistics.WebUI.UltraWebGrid" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Work in progress</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <igtbl:UltraWebGrid ID="UltraWebGrid1" runat="server">
            <Bands>
                <igtbl:UltraGridBand>
                    <Columns>
                        <igtbl:UltraGridColumn HeaderText="Customer" BaseColumnName="CustomerId" />
                        <igtbl:UltraGridColumn HeaderText="Type of Work" BaseColumnName="WorkTypeId" />
                        <igtbl:UltraGridColumn HeaderText="Sub Type of Work" BaseColumnName="SubWorkTypeId" Type="DropDownList" />
                    </Columns>
                </igtbl:UltraGridBand>
            </Bands>
        </igtbl:UltraWebGrid>
        <asp:Button ID="btnFetchData" runat="server" Text="Fetch Data" OnClick="BtnFetchDataClick" />
    </form>
    <script type="text/javascript">
        // Choosing a Type of Work fills the Sub Type of Work drop-down of the same row.
        document.getElementById('<%= UltraWebGrid1.ClientID %>').onchange = function (e) {
            var cell = e.target.parentNode;
            if (cell.cellIndex !== 1) return;
            PageMethods.GetSubWorkTypes(parseInt(e.target.value, 10), function (subTypes) {
                var select = cell.parentNode.cells[2].getElementsByTagName('select')[0];
                select.options.length = 0;
                for (var i = 0; i < subTypes.length; i++)
                    select.options.add(new Option(subTypes[i].SubWorkName, subTypes[i].SubWorkTypeId));
            });
        };
    </script>
</body>
</html>
