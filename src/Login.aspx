<%@ Page Language="C#" %>
<html>
<head><title>Sign in</title></head>
<body>
  <form runat="server">
    <asp:Login ID="Login1" runat="server" />
  </form>
</body>
</html>
