/*
 * Runs the site under test and drives it the way a browser would. Site copies src/ into a fresh
 * temp directory, starts it through start.sh, and polls Login.aspx until it answers.
 * SiteCollection shares that one Site with every test class in the "site" collection, so accounts
 * made by one test stay for the others. Browser keeps the cookies plus the URL and HTML of the
 * last page; Get and Submit replace all three, and Submit builds its post from the current HTML,
 * so it must follow a Get or another Submit. Sql opens the copied SQLite store directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using Xunit;

// Starts a copy of src/ with ./start.sh on a free port, makes the first account (admin) through the
// add-user page, and stops the site at the end.
public class Site : IDisposable
{
    /// <summary>
    /// Four levels above the test output directory is the folder that holds src/ and start.sh.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    /// <summary>
    /// Each Site gets its own directory, so separate runs never share files or a database.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
    readonly Process server;
    public readonly Uri Url;

    public Site()
    {
        string src = Path.Combine(Root, "src");
        foreach (var file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(dir, Path.GetRelativePath(src, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Deleting the copied store means no accounts carry over from src/.
        File.Delete(Path.Combine(dir, "App_Data", "aspnetdb.sqlite"));
        // Binding to port 0 lets the OS pick a free port. The listener is stopped before the site
        // starts so that the site can bind the same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = new Uri($"http://127.0.0.1:{port}/");
        server = Process.Start(new ProcessStartInfo(Path.Combine(Root, "start.sh"))
        {
            Environment = { ["PORT"] = port.ToString(), ["SITE"] = dir }
        });
        // The loop polls once a second for at most 120 tries, about two minutes. If the assert
        // fails, the fixture fails and every test in the collection fails with it.
        for (int i = 0; !Answers(); i++)
        {
            Assert.True(i < 120, "the site did not answer");
            Thread.Sleep(1000);
        }
        new Browser(this).AddUser("admin", "secret1", "admin@example.org");
    }

    bool Answers()
    {
        // Using .Result wraps a connection failure in an AggregateException, which counts as not
        // answering. A response with an error status also counts as not answering.
        try { return new HttpClient().GetAsync(new Uri(Url, "Login.aspx")).Result.IsSuccessStatusCode; }
        catch (AggregateException) { return false; }
    }

    // Runs SQL on the site's account store, with the values as @p0, @p1...
    public object Sql(string sql, params string[] values)
    {
        // ExecuteScalar returns the first column of the first row. SQLite gives COUNT(*) back as a
        // long, which is why callers compare with 0L.
        using var db = new SqliteConnection("Data Source=" + Path.Combine(dir, "App_Data", "aspnetdb.sqlite"));
        db.Open();
        var command = db.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("@p" + i, values[i]);
        return command.ExecuteScalar();
    }

    public void Dispose()
    {
        // The TERM signal goes to start.sh's process. The second wait keeps the temp directory in
        // place until that process has exited.
        Process.Start("kill", "-TERM " + server.Id).WaitForExit();
        server.WaitForExit();
        Directory.Delete(dir, true);
    }
}

/// <summary>
/// Test classes marked [Collection("site")] get this one Site passed to their constructor.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// Does what a browser does on a Web Forms page: keeps the cookies and posts every input of the form
// back, with __VIEWSTATE and __EVENTVALIDATION.
public class Browser(Site site)
{
    /// <summary>
    /// The cookie container keeps the sign-in cookie between requests. The handler follows
    /// redirects, so each response is the final page.
    /// </summary>
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() });
    public Uri Url;
    public string Html;
    public string Path => Url.AbsolutePath;

    public Browser Get(string path) => Load(http.GetAsync(new Uri(site.Url, path)).Result);

    // Changes the posted inputs by name; a null value leaves one out, as for a cleared check box.
    public Browser Submit(params (string name, string value)[] changes)
    {
        var fields = new Dictionary<string, string>();
        // Only attributes written as name="value" with double quotes are picked up, and their
        // values are HTML-decoded.
        foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
        {
            var a = Regex.Matches(input.Value, "(\\w+)=\"([^\"]*)\"")
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            string type = a.GetValueOrDefault("type", "text");
            // Unnamed inputs, submit buttons, disabled inputs and unchecked check boxes are left
            // out; callers add the button they press. A checked box with no value attribute posts
            // "on".
            if (a.ContainsKey("name") && type != "submit" && !a.ContainsKey("disabled") && (type != "checkbox" || a.ContainsKey("checked")))
                fields[a["name"]] = a.GetValueOrDefault("value", type == "checkbox" ? "on" : "");
        }
        foreach (var (name, value) in changes)
            if (value == null) fields.Remove(name); else fields[name] = value;
        // The first action attribute on the page is the form's. It is decoded and then resolved
        // against the current page URL.
        var action = new Uri(Url, WebUtility.HtmlDecode(Regex.Match(Html, "action=\"([^\"]*)\"").Groups[1].Value));
        return Load(http.PostAsync(action, new FormUrlEncodedContent(fields)).Result);
    }

    // A link button or an auto-postback check box.
    public Browser Click(string target) => Submit(("__EVENTTARGET", target));

    Browser Load(HttpResponseMessage response)
    {
        // After a redirect, RequestUri is the last address requested, so Path shows where the
        // browser landed.
        Url = response.RequestMessage.RequestUri;
        Html = response.Content.ReadAsStringAsync().Result;
        return this;
    }

    /// <summary>
    /// The field names are ASP.NET's generated names, with $ between each container and its
    /// control.
    /// </summary>
    public Browser SignIn(string user, string password) =>
        Get("Login.aspx").Submit(("Login1$UserName", user), ("Login1$Password", password), ("Login1$LoginButton", "Log In"));

    public Browser AddUser(string user, string password, string email, string confirm = null)
    {
        Get("Users/AddNewUser.aspx");
        // The wizard puts step containers between CreateUserWizard1 and each control. Field finds
        // the full posted name that ends in the given id, for example
        // CreateUserWizard1$…$UserName.
        string Field(string id) => Regex.Match(Html, "name=\"(CreateUserWizard1\\$[^\"]*\\$" + id + ")\"").Groups[1].Value;
        return Submit((Field("UserName"), user), (Field("Password"), password), (Field("ConfirmPassword"), confirm ?? password),
            (Field("Email"), email), (Field("StepNextButtonButton"), "Create User"));
    }

    // The postback target of the link with this text.
    public string Target(string text) => Regex.Match(Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">" + text + "</a>").Groups[1].Value;

    /// <summary>
    /// Finds the link to this user's details page, then takes the first postback target after it.
    /// With Singleline, .*? can reach across line breaks. The quote after the name stops a match on
    /// a longer name that starts the same way.
    /// </summary>
    public string DeleteTarget(string user) =>
        Regex.Match(Html, "user=" + user + "'>.*?__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline).Groups[1].Value;

    // The names listed, each inside the link to its own details page.
    public List<string> Names => Regex.Matches(Html, "UserInformation.aspx\\?user=([^']+)'><span[^>]*>\\1</span>").Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// The pager's link texts, in page order; the list is empty when no pager is shown.
    /// </summary>
    public List<string> Links => Regex.Matches(Html, ">(First|Previous|Next|Last)</a>").Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// The text right inside the element with this id, up to its first tag. It is empty when the
    /// element has no text or does not exist.
    /// </summary>
    public string Text(string id) => Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;

    /// <summary>
    /// The whole input tag, so a test can check for checked or disabled.
    /// </summary>
    public string Input(string name) => Regex.Match(Html, "<input[^>]*name=\"" + name + "\"[^>]*>").Value;
}
