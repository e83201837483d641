<%@ Page Language="C#" CodeFile="AddNewUser.aspx.cs" Inherits="Users_AddNewUser" %>
<html>
<head><title>Add a user</title></head>
<body>
  <form runat="server">
    <asp:Literal ID="ErrorMessage" runat="server" Visible="false" EnableViewState="false" />
    <asp:CreateUserWizard ID="CreateUserWizard1" runat="server"
        OnCreatingUser="CreateUserWizard1_CreatingUser" OnCreatedUser="CreateUserWizard1_CreatedUser" />
  </form>
</body>
</html>
