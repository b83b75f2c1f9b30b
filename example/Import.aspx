<%@ Page Language="C#" %>
<script runat="server">
    // Saves the upload to sFileName first (the Excel branch opens it without saving), then imports it.
    void Import_Click(object sender, EventArgs e)
    {
        string sFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + System.IO.Path.GetExtension(Upload.FileName));
        Upload.SaveAs(sFileName);
        string sErrorMsg;
        Rows.DataSource = new Mibera.WorkFlow.BLL.OrganizationalCharts.OrganizationalChart().ImportVoucherDetails(sFileName, out sErrorMsg, Upload);
        Rows.DataBind();
        Message.Text = sErrorMsg;
    }
</script>
<html>
<body>
    <form runat="server">
        <asp:FileUpload ID="Upload" runat="server" />
        <asp:Button ID="Import" runat="server" Text="Import" OnClick="Import_Click" />
        <p><asp:Label ID="Message" runat="server" /></p>
        <asp:GridView ID="Rows" runat="server" />
    </form>
</body>
</html>
