/*
 * Shows and edits one membership user, the one named by the "user" query string. The first GET
 * fills the labels and check box from that user. Each later postback handler looks the user up
 * again by the same query-string name, applies one change through the membership API and reports
 * it in ErrorMessage. A request without a name is sent back to this page for the signed-in user.
 */
using System;   
using System.Linq;   
using System.Web;   
using System.Web.Security;   
using System.Web.UI;   
using System.Web.UI.WebControls;   
using System.Web.UI.WebControls.WebParts;   
using System.Web.UI.HtmlControls;

public partial class Users_UserInformation : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {//1ER LOAD
            // Joining a MembershipUser to a string uses its ToString, which gives the user name;
            // Redirect ends the request, so the code below runs only with a name.
            string username = Request.QueryString["user"];
            if (string.IsNullOrEmpty(username))//no hay ningun username
                //redireccionar a la Misma pagina, para que el 1er elemento sea el que tiene sesion iniciada 
                Response.Redirect("UserInformation.aspx?user=" + Membership.GetUser());
            //obtener el user actual
            MembershipUser user = Membership.GetUser(username);
            if (user == null)
                Response.Redirect("ViewUsers.aspx");
            UserName.Text = user.UserName;
            IsApproved.Checked = user.IsApproved;
            // Dates before 2000 are shown as blank, treated as no lockout on record.
            if (user.LastLockoutDate.Year < 2000)
                LastLockedOutDateLabel.Text = string.Empty;
            else
                LastLockedOutDateLabel.Text = user.LastLockoutDate.ToShortDateString();
            //Prevent User from approving their self
            if (user.UserName == Membership.GetUser().UserName)
                IsApproved.Enabled = false;
            AccountCreated.Text = user.CreationDate.ToShortDateString();
            LastPasswordChangedDate.Text = user.LastPasswordChangedDate.ToShortDateString();
            // The lock-out notice and the unlock button appear only for a locked-out account.
            LockedOutLabel.Visible = user.IsLockedOut;
            UnlockUserButton.Visible = user.IsLockedOut;
        }

    }
    protected void IsApproved_CheckedChanged(object sender, EventArgs e)
    {
        //obtener el user actual 
        string username = Request.QueryString["user"];
        MembershipUser user = Membership.GetUser(username);
        // The new value is written only when UpdateUser saves the user object.
        user.IsApproved = IsApproved.Checked;
        //actualizar el bd
        Membership.UpdateUser(user);
        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user's approved status has been updated.</div>";
        ErrorMessage.Visible = true;
    }
    protected void UnlockUserButton_Click(object sender, EventArgs e)
    {
        string username = Request.QueryString["user"];
        MembershipUser user = Membership.GetUser(username);
        user.UnlockUser();
        // Disabling the button stops a second unlock from the same page.
        UnlockUserButton.Enabled = false;
        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user account has been unlocked.</div>";
        ErrorMessage.Visible = true;
    }
    protected void CancelUpdate_Click(object sender, EventArgs e)
    {
        Response.Redirect("ViewUsers.aspx");
    }
    protected void UpdateUser_Click(object sender, EventArgs e) 
    {
        string username = Request.QueryString["user"];
        MembershipUser user = Membership.GetUser(username);
        // ResetPassword refuses a locked-out account, and ChangePassword a short password and, on this
        // provider, an account that is not approved; the reset can't be undone, so all are refused here.
        if (NewPassword.Text.Length < Membership.MinRequiredPasswordLength || !user.IsApproved || user.IsLockedOut)
        {
            ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The password was not updated. It must be six characters long, and the account approved and unlocked.</div>";
            ErrorMessage.Visible = true;
            return;
        }
        // ResetPassword returns a generated password, which then serves as the old password for
        // ChangePassword, so the new one is set without knowing the current one.
        string randomPassword = user.ResetPassword();
        user.ChangePassword(randomPassword, NewPassword.Text);
        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The password has been updated...</div>";
        ErrorMessage.Visible = true;
    }
    
}
