/*
 * Lists membership users ten per page, filtered by the first letter of the user name, with
 * First/Prev/Next/Last links and a per-row delete. The current letter and page number live in view
 * state, so they survive postbacks. Each handler changes them and then calls BindUserAccounts,
 * which queries the provider, binds the grid and shows or hides the paging links. The letter
 * buttons are bound on every request, while the grid is bound on the first GET and after each
 * change.
 */
using System; 
using System.Data;   
using System.Web;   
using System.Web.Security;   
using System.Web.UI;   
using System.Web.UI.WebControls;   
using System.Web.UI.WebControls.WebParts;   
using System.Web.UI.HtmlControls;

public partial class Users_ViewUsers : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            BindUserAccounts();
        }
        BindFilteringUI();
    }
    private void BindUserAccounts()
    {
        int pageRecords = 0;
        // The trailing % makes the filter a prefix pattern, and an empty filter leaves only % to
        // match every name; pageRecords receives the count across all pages, not this page alone.
        UserAccounts.DataSource = Membership.FindUsersByName(UsernameToMatch + "%", PageIndex, PageSize, out pageRecords);
        UserAccounts.DataBind();
        //activar/desactivar buttons back and forward
        bool IsFirstPage = PageIndex == 0;
        lnkFirst.Visible = !IsFirstPage;
        lnkPrev.Visible = !IsFirstPage;
        // Integer division gives the last zero-based page: 25 users make (25-1)/10 = 2, so pages 0
        // to 2; with none, -1/10 truncates to 0.
        int lastPageIndex = (pageRecords - 1) / PageSize;
        // Uses >= so an index past the end still hides Next and Last.
        bool IsLastPage = PageIndex >= lastPageIndex;
        lnkNext.Visible = !IsLastPage;
        lnkLast.Visible = !IsLastPage;
        if (UserAccounts.Rows.Count > 0)
        {
            // Puts the header and footer rows in the thead and tfoot sections of the rendered
            // table.
            UserAccounts.UseAccessibleHeader = true;
            UserAccounts.HeaderRow.TableSection = TableRowSection.TableHeader;
            UserAccounts.FooterRow.TableSection = TableRowSection.TableFooter;
        }
        if (UserAccounts.Rows.Count == 0) //no hay registros en la consulta
        {
            lnkFirst.Visible = false;
            lnkPrev.Visible = false;
            lnkNext.Visible = false;
            lnkLast.Visible = false;
            NoticeMessage.Text = "<div class='response-msg notice ui-corner-all'><span>Notice message</span>There's no user started with <b>" + UsernameToMatch + "</b></div>";
            NoticeMessage.Visible = true;
        }
    }
    #region FilteringUI
    private void BindFilteringUI()
    {
        string[] data = { "All", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q",
    "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        FilteringUI.DataSource = data;
        FilteringUI.DataBind();
    }
    private string UsernameToMatch
    {
        get
        {
            // A missing view-state entry means no filter has been chosen, read as an empty prefix.
            object o = ViewState["UsernameToMatch"];
            if (o == null)
                return string.Empty;
            else
                return (string)o;
        }
        set
        {
            ViewState["UsernameToMatch"] = value;
        }
    }
    protected void FilteringUI_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
    {
        // Any command other than "All" is used as the name prefix as it stands.
        if (e.CommandName == "All")
            UsernameToMatch = string.Empty;
        else
            UsernameToMatch = e.CommandName;
        // A new letter starts on its first page.
        PageIndex = 0;
        BindUserAccounts();
    }
    #endregion
    #region Paginacion
    private int PageIndex
    {
        get
        {
            //aqui se lee el viewstate 
            object o = ViewState["PageIndex"];
            if (o == null)
                return 0;
            else
                return (int)o;
        }
        set
        {
            //aqui se escribe el viewstate
            ViewState["PageIndex"] = value;
        }
    }
    private int PageSize
    {
        get
        {
            return 10;
        }
    }
    protected void lnkFirst_Click(object sender, EventArgs e)
    {
        PageIndex = 0;
        BindUserAccounts();
    }
    protected void lnkPrev_Click(object sender, EventArgs e)
    {
        // The link is hidden on page 0 by BindUserAccounts.
        PageIndex--;
        BindUserAccounts();
    }
    protected void lnkNext_Click(object sender, EventArgs e)
    {
        PageIndex++;
        BindUserAccounts();
    }
    protected void lnkLast_Click(object sender, EventArgs e)
    {
        int totalRecords;
        // This query only fetches the total count: 25 matches give (25-1)/10 = 2 as the last page
        // index.
        Membership.FindUsersByName(UsernameToMatch + "%", PageIndex, PageSize, out totalRecords);
        PageIndex = (totalRecords - 1) / PageSize;
        BindUserAccounts();
    }
    protected void UserAccounts_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The user name is read from the row's UserNameLabel; the signed-in user's own row is
        // refused.
        Label UserLabel = UserAccounts.Rows[e.RowIndex].FindControl("UserNameLabel") as Label;
        if (UserLabel.Text == Membership.GetUser().UserName)
        {
            e.Cancel = true;
            ErrorMessage.Text = "<div class='response-msg notice ui-corner-all'><span>Notice message</span>You cannot delete yourself.</div>";
            ErrorMessage.Visible = true;
        }
        else
        {
            // Passing true also deletes the user's related data, such as roles and profile.
            Membership.DeleteUser(UserLabel.Text, true);
            // The last row of a later page takes the list back a page.
            if (UserAccounts.Rows.Count == 1 && PageIndex > 0)
                PageIndex--;
            ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user was successfully deleted!</div>";
            ErrorMessage.Visible = true;
        }
        //rebind data
        BindUserAccounts();
    }
    protected void UserAccounts_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            LinkButton DeleteButton = (LinkButton)e.Row.FindControl("DeleteButton");
            // The confirm dialog runs before the postback; returning false on Cancel stops the
            // delete from being sent.
            DeleteButton.Attributes.Add("onClick", "javascript:return confirm('Are you sure you want to delete this user ?')");
        }
    }
    #endregion
}
