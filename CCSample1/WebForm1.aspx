<%@ Page Language="C#" AutoEventWireup="false" Inherits="CCSample1.WebForm1" ValidateRequest="false" %>
<%@ Register TagPrefix="cc1" Namespace="CalvaVo.PanelControl" Assembly="CalvaVo.PanelControl" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8"><title>WebForm1</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<cc1:XMSPanelControl id="MetaData" runat="server">
		DocID <cc1:XMSPanelTextBox id="DocID" runat="server" />
	</cc1:XMSPanelControl>
	<asp:Button id="QueryBtn" runat="server" Text="Query" />
	<asp:Button id="ClearBtn" runat="server" Text="Clear" />
	<asp:Button id="StoreBtn" runat="server" Text="Store" />
	<asp:Button id="UpdateBtn" runat="server" Text="Update" />
	<asp:Button id="DeleteBtn" runat="server" Text="Delete" />
	<cc1:XMSPanelControl id="memberlist" runat="server">
		<cc1:XMSPanelControl id="member" runat="server" MachineName="localhost" Port="2000" UserName="user" Password="password">
			<asp:Label id="Label1" runat="server" Text="name" /> <cc1:XMSPanelTextBox id="name" runat="server" /><br>
			<asp:Label id="Label2" runat="server" Text="tel" /> <cc1:XMSPanelTextBox id="tel" runat="server" /><br>
			<asp:Label id="Label3" runat="server" Text="company" /> <cc1:XMSPanelTextBox id="company" runat="server" /><br>
			<asp:Label id="Label4" runat="server" Text="部署" /> <cc1:XMSPanelTextBox id="部署" runat="server" /><br>
			<asp:Label id="Label5" runat="server" Text="email" /> <cc1:XMSPanelTextBox id="email" runat="server" /><br>
			<asp:Label id="Label6" runat="server" Text="fax" /> <cc1:XMSPanelTextBox id="fax" runat="server" />
		</cc1:XMSPanelControl>
	</cc1:XMSPanelControl>
	<asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="10" Columns="80" />
</form>
</body>
</html>
