<%@ Page Language="C#" Inherits="Inventory_Report_CrStockCountHistory" %>
<%@ Register Assembly="CrystalDecisions" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head><title>Stock Count History</title></head>
<body>
	<form id="form1" runat="server">
		<CR:CrystalReportViewer ID="CrReport" runat="server" />
	</form>
</body>
</html>
