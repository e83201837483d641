/*
 * Tests the site's pages end to end against the one shared Site, which already holds the admin
 * account. Accounts persist from test to test, so each test uses names of its own and reads
 * expected lists from the store through Sql rather than assuming a total. Each new Browser is a
 * separate signed-out visitor, and a browser that has signed in carries its cookie through its
 * later calls.
 */
using System.Linq;
using Xunit;

[Collection("site")]
public class SiteTests(Site site)
{
    [Fact]
    public void SignedOutPagesLandOnSignInAndAWrongPasswordIsRefused()
    {
        var browser = new Browser(site);
        // Path is read after redirects, so a signed-out request to a protected page ends on
        // Login.aspx.
        Assert.Equal("/Login.aspx", browser.Get("Users/ViewUsers.aspx").Path);
        Assert.Equal("/Login.aspx", browser.Get("Users/UserInformation.aspx?user=admin").Path);
        Assert.Equal("/Login.aspx", browser.SignIn("admin", "wrong1").Path);
        Assert.Contains("Your login attempt was not successful", browser.Html);
    }
}

[Collection("site")]
public class AddNewUserTests(Site site)
{
    [Fact]
    public void AnAddedAccountSignsIn()
    {
        var html = new Browser(site).AddUser("gus", "secret1", "gus@example.org").Html;
        Assert.Contains("The user account was successfully created!", html);
        Assert.DoesNotContain("Please enter a different", html);
        // A successful sign-in lands on the user list.
        Assert.Equal("/Users/ViewUsers.aspx", new Browser(site).SignIn("gus", "secret1").Path);
    }

    [Fact]
    public void RefusedEntriesShowTheirMessageAndMakeNoAccount()
    {
        // Each case is one refused entry, the message it should show, and the user and email to
        // look up afterwards.
        foreach (var (user, password, email, confirm, message) in new[]
        {
            (" bob", "secret1", "bob@example.org", "secret1", "The username cannot contain leading or trailing spaces."),
            ("carol", "xCaRoLx1", "carol@example.org", "xCaRoLx1", "The username may not appear anywhere in the password."),
            ("admin", "secret2", "other@example.org", "secret2", "There already exists a user with this username."),
            ("dave", "secret1", "admin@example.org", "secret1", "There already exists a user with this email address."),
            ("erin", "abc", "erin@example.org", "abc", "It must be six characters long."),
            ("fay", "secret1", "fay@example.org", "secret2", "The Password and Confirmation Password must match."),
        })
        {
            Assert.Contains(message, new Browser(site).AddUser(user, password, email, confirm).Html);
            // The count must match both fields. The admin case counts 0 because the existing admin
            // row has a different email, and " bob" is looked up with its leading space.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM Users WHERE Username = @p0 AND Email = @p1", user, email));
        }
    }
}

[Collection("site")]
public class ViewUsersTests(Site site)
{
    [Fact]
    public void ListsTenAccountsAPageAndPagesThrough()
    {
        // Twelve accounts plus admin guarantee at least two pages.
        foreach (var name in new[] { "kate", "ken", "kim", "kurt", "lena", "liam", "lou", "mia", "max", "nina", "ned", "omar" })
            new Browser(site).AddUser(name, "secret1", name + "@example.org");
        // Other tests add accounts too, so the expected order is taken from the store, sorted by
        // username and joined with spaces. This works because no name contains a space.
        var all = ((string)site.Sql("SELECT group_concat(Username, ' ') FROM (SELECT Username FROM Users ORDER BY Username)")).Split(' ');
        // This is the zero-based index of the last page of ten. With 13 accounts, (13 - 1) / 10 =
        // 1.
        int last = (all.Length - 1) / 10;
        var browser = new Browser(site).SignIn("admin", "secret1");
        void Shows(int page)
        {
            Assert.Equal(all.Skip(page * 10).Take(10), browser.Names);
            // First and Previous appear only after page 0, and Next and Last only before the last
            // page.
            Assert.Equal((page > 0 ? new[] { "First", "Previous" } : []).Concat(page < last ? ["Next", "Last"] : []), browser.Links);
            // Each listed account has exactly one delete confirmation.
            Assert.Equal(browser.Names.Count, browser.Html.Split("onClick=\"javascript:return confirm(").Length - 1);
        }
        Shows(0);
        browser.Click("lnkLast");
        Shows(last);
        browser.Click("lnkPrev");
        Shows(last - 1);
        browser.Click("lnkNext");
        Shows(last);
        browser.Click("lnkFirst");
        Shows(0);
        browser.Click("lnkLast");
        // Picking a letter from the last page still shows the K accounts from the start of the
        // list, and all four fit on one page.
        browser.Click(browser.Target("K"));
        Assert.Equal(["kate", "ken", "kim", "kurt"], browser.Names);
    }

    [Fact]
    public void ALetterListsItsAccountsAndOneWithNoMatchShowsTheNotice()
    {
        new Browser(site).AddUser("quinn", "secret1", "quinn@example.org");
        new Browser(site).AddUser("quade", "secret1", "quade@example.org");
        var browser = new Browser(site).SignIn("admin", "secret1");
        browser.Click(browser.Target("Q"));
        Assert.Equal(["quade", "quinn"], browser.Names);
        // Two accounts fit on one page, so no pager links are shown.
        Assert.Empty(browser.Links);
        browser.Click(browser.Target("X"));
        Assert.Contains("There's no user started with <b>X</b>", browser.Html);
        Assert.Empty(browser.Names);
        Assert.Empty(browser.Links);
        // All clears the letter filter and brings back a full first page.
        browser.Click(browser.Target("All"));
        Assert.DoesNotContain("There's no user", browser.Html);
        Assert.Equal(10, browser.Names.Count);
    }

    [Fact]
    public void DeletesAnotherAccountButNotYourOwn()
    {
        // Ten V names plus vyx make eleven, so V spans two pages and vyx sorts alone onto the
        // second.
        var names = new[] { "val", "vera", "vic", "vida", "vince", "viola", "vito", "vlad", "vova", "vron" };
        foreach (var name in names.Append("vyx"))
            new Browser(site).AddUser(name, "secret1", name + "@example.org");
        var browser = new Browser(site).SignIn("admin", "secret1");
        browser.Click(browser.Target("V"));
        browser.Click("lnkLast");
        browser.Click(browser.DeleteTarget("vyx"));
        Assert.Contains("The user was successfully deleted!", browser.Html);
        Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM Users WHERE Username = @p0", "vyx"));
        // Once vyx is gone, the remaining ten V accounts fit on one page, in order.
        Assert.Equal(names, browser.Names);
        // The A filter lists admin, so its delete link can be found.
        browser.Click(browser.Target("A"));
        browser.Click(browser.DeleteTarget("admin"));
        Assert.Contains("You cannot delete yourself.", browser.Html);
        Assert.Contains("admin", browser.Names);
    }
}

[Collection("site")]
public class UserInformationTests(Site site)
{
    [Fact]
    public void ShowsAnAccountAndSetsANewPasswordThatSignsIn()
    {
        new Browser(site).AddUser("bert", "secret1", "bert@example.org");
        var browser = new Browser(site).SignIn("admin", "secret1").Get("Users/UserInformation.aspx?user=bert");
        Assert.Equal("bert", browser.Text("UserName"));
        Assert.Contains("checked", browser.Input("IsApproved"));
        Assert.NotEmpty(browser.Text("AccountCreated"));
        Assert.NotEmpty(browser.Text("LastPasswordChangedDate"));
        // This account was never locked out, so the label is empty.
        Assert.Empty(browser.Text("LastLockedOutDateLabel"));
        Assert.Contains("The password was not updated.", browser.Submit(("NewPassword", "abc"), ("UpdateUser", "Update")).Html);
        Assert.Equal("/Users/ViewUsers.aspx", new Browser(site).SignIn("bert", "secret1").Path);
        browser.Submit(("NewPassword", "newpass1"), ("UpdateUser", "Update"));
        Assert.Contains("The password has been updated...", browser.Html);
        Assert.Equal("/Login.aspx", new Browser(site).SignIn("bert", "secret1").Path);
        Assert.Equal("/Users/ViewUsers.aspx", new Browser(site).SignIn("bert", "newpass1").Path);
    }

    [Fact]
    public void ApprovalIsSavedAndCannotBeChangedOnYourOwnPage()
    {
        new Browser(site).AddUser("ruth", "secret1", "ruth@example.org");
        var browser = new Browser(site).SignIn("admin", "secret1").Get("Users/UserInformation.aspx?user=ruth");
        // Leaving IsApproved out of the post clears the box, and targeting it performs the box's
        // auto postback.
        browser.Submit(("IsApproved", null), ("__EVENTTARGET", "IsApproved"));
        Assert.Contains("The user's approved status has been updated.", browser.Html);
        Assert.Equal("/Login.aspx", new Browser(site).SignIn("ruth", "secret1").Path);
        // While the account is unapproved, setting a password is refused.
        Assert.Contains("The password was not updated.", browser.Submit(("NewPassword", "newpass1"), ("UpdateUser", "Update")).Html);
        browser.Submit(("IsApproved", "on"), ("__EVENTTARGET", "IsApproved"));
        Assert.Equal("/Users/ViewUsers.aspx", new Browser(site).SignIn("ruth", "secret1").Path);
        // On your own page the approval box is disabled.
        Assert.Contains("disabled", browser.Get("Users/UserInformation.aspx?user=admin").Input("IsApproved"));
    }

    [Fact]
    public void UnlocksALockedOutAccount()
    {
        new Browser(site).AddUser("luke", "secret1", "luke@example.org");
        // The lock is set directly in the store, since the pages have no way to lock an account.
        site.Sql("UPDATE Users SET IsLockedOut = 1 WHERE Username = @p0", "luke");
        Assert.Equal("/Login.aspx", new Browser(site).SignIn("luke", "secret1").Path);
        var browser = new Browser(site).SignIn("admin", "secret1").Get("Users/UserInformation.aspx?user=luke");
        Assert.Contains("id=\"LockedOutLabel\"", browser.Html);
        // While the account is locked, setting a password is refused.
        Assert.Contains("The password was not updated.", browser.Submit(("NewPassword", "newpass1"), ("UpdateUser", "Update")).Html);
        browser.Submit(("UnlockUserButton", "Unlock"));
        Assert.Contains("The user account has been unlocked.", browser.Html);
        Assert.Equal("/Users/ViewUsers.aspx", new Browser(site).SignIn("luke", "secret1").Path);
    }

    [Fact]
    public void RedirectsToYourOwnPageOrTheList()
    {
        var browser = new Browser(site).SignIn("admin", "secret1");
        // With no user given, the page redirects to your own details.
        Assert.Equal("?user=admin", browser.Get("Users/UserInformation.aspx").Url.Query);
        // An unknown user sends you back to the list.
        Assert.Equal("/Users/ViewUsers.aspx", browser.Get("Users/UserInformation.aspx?user=nobody").Path);
        Assert.Equal("/Users/ViewUsers.aspx", browser.Get("Users/UserInformation.aspx?user=admin").Submit(("CancelUpdate", "Cancel")).Path);
    }
}
