<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Security" %>
<script runat="server">
    // Mono's SQLite provider checks no password rule itself; it only raises ValidatingPassword.
    void Application_Start(object sender, EventArgs e)
    {
        Membership.ValidatingPassword += delegate(object s, ValidatePasswordEventArgs args)
        {
            if (args.Password.Length < Membership.MinRequiredPasswordLength)
                args.Cancel = true;
        };
    }
</script>
