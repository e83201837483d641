/*
 * Adds a membership account from a CreateUserWizard, doing the account creation itself inside the
 * CreatingUser handler instead of leaving it to the wizard. The handler runs three local checks on
 * the entered name and passwords, then calls Membership.CreateUser and turns the returned status
 * into a styled success or error message in the ErrorMessage label. Because creation happens here,
 * the wizard stays on its step and the result is shown on the same page. CreatedUser sends the
 * browser back to this page with a fresh request.
 */
using System;   
using System.Web;   
using System.Web.Security;   
using System.Web.UI;   
using System.Web.UI.WebControls;   
using System.Web.UI.WebControls.WebParts;   
using System.Web.UI.HtmlControls;

public partial class Users_AddNewUser : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
    /// <summary>
    /// Checks run in a fixed order and stop at the first failure. Each outcome sets e.Cancel so the
    /// wizard does not create the account itself.
    /// </summary>
    protected void CreateUserWizard1_CreatingUser(object sender, LoginCancelEventArgs e)
    {
        // Trimming and comparing lengths detects leading or trailing whitespace: " bob" has length
        // 4 and trims to "bob" of length 3, so it is rejected.
        string userName = CreateUserWizard1.UserName.Trim();
        //validar UserName
        if (CreateUserWizard1.UserName.Length != userName.Length)
        {
            ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The username cannot contain leading or trailing spaces.</div>";
            ErrorMessage.Visible = true;
            e.Cancel = true;
            return;
        }
        // The match ignores case, so user "Ann" with password "xANNx1" is rejected; an empty user
        // name is found at index 0 in any password and is rejected here too.
        if (CreateUserWizard1.Password.IndexOf(CreateUserWizard1.UserName,StringComparison.OrdinalIgnoreCase) >= 0)
        {
            ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The username may not appear anywhere in the password.</div>";
            ErrorMessage.Visible = true;
            e.Cancel = true;
            return;
        }
        // This is an ordinal, case-sensitive comparison, reached only once both earlier checks
        // pass.
        if (CreateUserWizard1.Password != CreateUserWizard1.ConfirmPassword)
        {
            ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The password and the confirm password did not match.</div>";
            ErrorMessage.Visible = true;
            e.Cancel = true;
            return;
        }
        //create user
        MembershipCreateStatus status;
        // The true argument approves the account at once; failures come back in status rather than
        // as exceptions, and the switch below maps them to messages.
        Membership.CreateUser(CreateUserWizard1.UserName, CreateUserWizard1.Password, CreateUserWizard1.Email, CreateUserWizard1.Question, CreateUserWizard1.Answer, true, out status);
        //status Message
        switch (status)
        {
            case MembershipCreateStatus.Success:
                ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user account was successfully created!</div>";
                ErrorMessage.Visible = true;
                //cleaning
                CreateUserWizard1.UserName = "";              
                e.Cancel = true;
                break;
            case MembershipCreateStatus.DuplicateUserName:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>There already exists a user with this username.</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
            case MembershipCreateStatus.InvalidUserName:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The username you provided is invalid</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
            case MembershipCreateStatus.DuplicateEmail:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>There already exists a user with this email address.</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
            case MembershipCreateStatus.InvalidEmail:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The email address you provided in invalid.</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
            case MembershipCreateStatus.InvalidAnswer:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The security answer was invalid.</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
            case MembershipCreateStatus.InvalidPassword:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The password you provided is invalid. It must be six characters long.</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
            // Covers every other status, such as InvalidQuestion or ProviderError, with one
            // generic message.
            default:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>There was an unknown error; the user account was NOT created.</div>";
                ErrorMessage.Visible = true;
                e.Cancel = true;
                break;
        }
    }
    /// <summary>
    /// Redirecting to the same URL starts a new request, so the form reloads without the posted
    /// values.
    /// </summary>
    protected void CreateUserWizard1_CreatedUser(object sender, EventArgs e)
    {
        //redireccionar
        Response.Redirect("~/Users/AddNewUser.aspx", true);
    }
}
