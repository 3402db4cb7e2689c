/*
 * Drives the main window through the shared WelnezaUi fixture, running every control access inside
 * ui.UI, against a local PageServer that serves the three pages in Pages. Go types an address,
 * clicks Go, then waits with WelnezaUi.Until until the active window shows that URL and has
 * finished loading. The tests build on this to check tab titles, links, back and forward history,
 * script-driven browser objects, posted forms and closing tabs. Each test instance owns its own
 * server and stops it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Welneza;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// Browser tabs, script app pages and the browser class, on the IE stand-in.
	/// </summary>
	[Collection("Welneza")]
	public class BrowserTests : IDisposable
	{
		/// <summary>
		/// Supplied by the xUnit collection; every read or write of a form or control in these
		/// tests goes through its UI method.
		/// </summary>
		WelnezaUi ui;

		/// <summary>
		/// Keyed by request path. a.html links relatively to b.html and from the root to s.html
		/// with a query. s.html defines twice, which the script test calls, and its raw length is
		/// compared with getDocument's result.
		/// </summary>
		static Dictionary<string, string> Pages = new Dictionary<string, string>
		{
			{ "/a.html", "<html><head><title>Page A</title></head><body><p>Alpha</p><a href=\"b.html\">to B</a> <a href=\"/s.html?x=1\">to S</a></body></html>" },
			{ "/b.html", "<html><head><title>Page B</title></head><body><p>Beta</p></body></html>" },
			{ "/s.html", "<html><head><title>Script page</title><script>function twice(x) { return x * 2; }</script></head><body><p>Some text</p><a href=\"a.html\">A</a></body></html>" },
		};

		/// <summary>
		/// A new server for each test instance; its Url is joined directly to page names, as in
		/// server.Url + "a.html".
		/// </summary>
		PageServer server = new PageServer(Pages);

		static string Page(string path)
		{
			// An unknown path throws KeyNotFoundException from the dictionary indexer.
			return Pages[path];
		}

		public BrowserTests(WelnezaUi ui)
		{
			this.ui = ui;
		}

		public void Dispose()
		{
			// xUnit disposes each test class instance, so each test's server is stopped after that
			// test.
			server.Dispose();
		}

		/// <summary>
		/// Returns the tab that is active right after the click. When navigation reuses the current
		/// tab, this is the same window as before, which the first test checks with Assert.Same.
		/// </summary>
		ApplicationWindow Go(string address)
		{
			ui.UI(() =>
			{
				WelnezaUi.Field<ToolStripComboBox>(ui.Main, "toolStripComboBoxAddress").Text = address;
				WelnezaUi.Field<ToolStripButton>(ui.Main, "toolStripGo").PerformClick();
			});
			ApplicationWindow window = ui.UI(() => ui.Main.ActiveWindow);
			// Both conditions are needed: the URL alone can match before loading ends, and
			// Complete alone can still refer to the previous page.
			WelnezaUi.Until(() => window.Url == address && window.Complete);
			return window;
		}

		[Fact]
		public void AddressBoxOpensAPageAndBackAndForwardMoveThroughItsHistory()
		{
			// Opens a fresh tab so this test does not depend on tabs left open by other tests.
			ui.UI(() => WelnezaUi.Field<ToolStripButton>(ui.Main, "toolStripNew").PerformClick());
			// The new tab's about:blank is navigated from a HostServer thread; typing before it lands
			// would have that late navigation replace the typed address.
			WelnezaUi.Until(() => ui.UI(() => ui.Main.ActiveWindow) is ApplicationWindow w && w.Url == "about:blank" && w.Complete);
			ApplicationWindow window = Go(server.Url + "a.html");
			// The tab caption follows the document title only after the load, so it is polled
			// rather than read once.
			WelnezaUi.Until(() => ui.UI(() => ((TabPage)window.Parent).Text) == "Page A");
			// The form caption is the page title plus a fixed suffix.
			Assert.Equal("Page A-端云", ui.UI(() => ui.Main.Text));
			// Links come back in document order, with relative and root-relative hrefs resolved
			// against the page address; for example, b.html becomes server.Url + "b.html".
			DataTable links = ui.UI(() => (DataTable)ui.Main.GetLinks(window));
			Assert.Equal(new[] { "to B=" + server.Url + "b.html", "to S=" + server.Url + "s.html?x=1" }, links.Rows.Cast<DataRow>().Select(r => r["text"] + "=" + r["link"]).ToArray());

			// Navigating from the address box replaces the page in the active tab instead of
			// opening a new tab.
			Assert.Same(window, Go(server.Url + "b.html"));
			WelnezaUi.Until(() => ui.UI(() => ((TabPage)window.Parent).Text) == "Page B");

			ui.UI(() => WelnezaUi.Field<ToolStripButton>(ui.Main, "toolStripBack").PerformClick());
			WelnezaUi.Until(() => window.Url == server.Url + "a.html");
			// Back restores the earlier page's content, not just its address.
			Assert.Contains("<p>Alpha</p>", ui.Source(window));
			ui.UI(() => WelnezaUi.Field<ToolStripButton>(ui.Main, "toolStripForward").PerformClick());
			WelnezaUi.Until(() => window.Url == server.Url + "b.html");
			// Forward also writes the restored URL back into the address box.
			Assert.Equal(server.Url + "b.html", ui.UI(() => WelnezaUi.Field<ToolStripComboBox>(ui.Main, "toolStripComboBoxAddress").Text));

			// Back's top is now the page shown, so Back only drops it; the page left next still goes onto Back.
			ui.UI(() => WelnezaUi.Field<ToolStripButton>(ui.Main, "toolStripBack").PerformClick());
			Go(server.Url + "a.html");
			// The page's private Back list is read by name; its last element is the newest entry.
			Assert.Equal(server.Url + "b.html", WelnezaUi.Field<List<string>>(WelnezaUi.Field<WebBrowserPage>(window, "Page"), "Back").Last());
		}

		[Fact]
		public void EveryBrowserMethodWorksFromAScript()
		{
			// A unique temp path keeps repeated runs apart. saveImage writes to it, and the test
			// reads the image size back.
			string image = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
			// The script calls each browser method once and gathers the results into one $write
			// line. b is a tab named page1, $browser() with getActive finds it again by that name,
			// and c is a second browser that is closed after one call.
			string app = WelnezaUi.App("b.welvinia",
				"$sub main()\r\n{\r\n" +
				"\t@b = $browser(2,['" + server.Url + "s.html'],page1);\r\n" +
				"\t@b.wait(0,20);\r\n" +
				"\t@b.set(k,v1);\r\n" +
				"\t@b.script(['function added() { return 7; }']);\r\n" +
				"\t@u = @b.getUrl();\r\n" +
				"\t@n = @b.getName();\r\n" +
				"\t@g = @b.get(k);\r\n" +
				"\t@t = @b.invoke(twice,21);\r\n" +
				"\t@ad = @b.invoke(added);\r\n" +
				"\t@d = @b.getDocument();\r\n" +
				"\t@dl = @d.length();\r\n" +
				"\t@links = @b.getLinks();\r\n" +
				"\t@l = @links.format(['{*text}>{*link};']);\r\n" +
				"\t@s = @b.saveImage(300,200,['" + image + "']);\r\n" +
				"\t@b.scrollBottom(10);\r\n" +
				"\t@b.scrollBottom(0);\r\n" +
				"\t@a = $browser();\r\n" +
				"\t@found = @a.getActive(page1);\r\n" +
				"\t@fu = @a.getUrl();\r\n" +
				"\t@c = $browser(4,['" + server.Url + "s.html']);\r\n" +
				"\t@c.wait(0,20);\r\n" +
				"\t@t4 = @c.invoke(twice,5);\r\n" +
				"\t@c.close();\r\n" +
				"\t@b.open(['" + server.Url + "b.html']);\r\n" +
				"\t@b.close();\r\n" +
				"\t$write([\"u={@u};n={@n};g={@g};t={@t};ad={@ad};l={@l}s={@s};found={@found};fu={@fu};t4={@t4};dl={@dl};\"]);\r\n" +
				"}\r\n");
			// The script's output becomes the document of the tab that runs the app.
			ui.UI(() => ui.Main.OpenWindow("about:" + app + "?welvinia=b.welvinia"));
			// The script opens other tabs itself, so the active tab may not be the app; the last
			// tab whose URL starts with the app's address is taken instead.
			ApplicationWindow window = ui.UI(() => ui.Tabs.TabPages.Cast<TabPage>().Select(p => p.Tag).OfType<ApplicationWindow>().Last(w => w.Url.StartsWith("about:" + app)));
			string output = ui.Source(window);
			// The expected values trace the script: twice(21)=42, the injected added() returns 7,
			// twice(5)=10, l lists the single link on s.html, and dl equals the served length of
			// s.html, so getDocument returned the text unchanged.
			Assert.Contains("u=" + server.Url + "s.html;n=page1;g=v1;t=42;ad=7;l=A>" + server.Url + "a.html;s=1;found=1;fu=" + server.Url + "s.html;t4=10;dl=" + Page("/s.html").Length + ";", output);
			// The saved image has exactly the 300 by 200 size passed to saveImage.
			using (Bitmap bitmap = new Bitmap(image))
				Assert.Equal(new Size(300, 200), bitmap.Size);
			// Afterwards a tab titled Page B exists and none is still titled Script page, so
			// b.open replaced s.html and c.close removed c's tab.
			WelnezaUi.Until(() => ui.UI(() => ui.Tabs.TabPages.Cast<TabPage>().Any(p => p.Text == "Page B")));
			Assert.DoesNotContain("Script page", ui.UI(() => ui.Tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()));
		}

		[Fact]
		public void AFormPostAndAScriptRequestRunTheAppWithPost()
		{
			// With no posted data, the demo app greets its default name.
			ui.UI(() => ui.Main.OpenWindow("about:demo?welvinia=index.welvinia"));
			ApplicationWindow window = ui.UI(() => ui.Main.ActiveWindow);
			Assert.Contains("Hello demo", ui.Source(window));

			// The page's form posts name=Ann to its action.
			WebBrowserPage page = WelnezaUi.Field<WebBrowserPage>(window, "Page");
			// Navigate with a body posts name=Ann the way the page's form would.
			ui.UI(() => page.webBrowser1.Navigate("about:demo?welvinia=index.welvinia", "", Encoding.ASCII.GetBytes("name=Ann"), ""));
			// The posted reload finishes asynchronously, so the document is polled until the new
			// greeting appears.
			WelnezaUi.Until(() => ui.UI(() => (string)ui.Main.GetDocument(window)).Contains("Hello Ann"));

			// A script of the page asks the host (1043) and gets the script's output back.
			ui.UI(() => window.InsertScript("function ask(name) { return window.external.Request('about:demo?welvinia=index.welvinia', 'name=' + name); }"));
			// ask receives Bob, its Request call runs the app with that body, and the app's HTML
			// comes back to C# as the script's return value.
			string answer = ui.UI(() => (string)ui.Main.InvokeScript(window, new ScriptData { Method = "ask", Args = new object[] { "Bob" } }));
			Assert.Contains("<p>Hello Bob</p>", answer);
		}

		[Fact]
		public void ATabClosedFromItsMenuLeavesNoActiveWindowBehind()
		{
			ui.UI(() => ui.Main.OpenWindow(server.Url + "a.html"));
			ApplicationWindow window = ui.UI(() => ui.Main.ActiveWindow);
			WelnezaUi.Until(() => window.Complete);
			int tabs = ui.UI(() => ui.Tabs.TabCount);
			// Closes the active tab through the tab menu's item.
			ui.UI(() => WelnezaUi.Field<ToolStripMenuItem>(ui.Main, "ToolStripMenuCloseThis").PerformClick());
			Assert.Equal(tabs - 1, ui.UI(() => ui.Tabs.TabCount));
			// The closed window must also be gone from ApplicationManage, looked up by its
			// BrowserWinow.
			Assert.Null(ApplicationManage.GetWindow(window.BrowserWinow));

			// Closes every remaining tab. After the last one, the main form must report no active
			// window instead of a closed one.
			while (ui.UI(() => ui.Tabs.TabCount) > 0)
				ui.UI(() => WelnezaUi.Field<ToolStripMenuItem>(ui.Main, "ToolStripMenuCloseThis").PerformClick());
			Assert.Null(ui.UI(() => ui.Main.ActiveWindow));
		}
	}
}
