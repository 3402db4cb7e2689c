/*
 * Serves one fixed HTML page from an HttpListener on a free loopback port and checks what the
 * script classes request, html and collector make of it when run through ScriptHost.Main. The
 * constructor picks the port, starts the listener and hands requests to Serve on a background
 * thread. Dispose stops the listener, which makes the pending GetContext throw so Serve returns.
 * xUnit makes a new instance for each test, so each test has its own server and root URL.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// request, html and collector against an HTTP server the test starts on 127.0.0.1.
	/// </summary>
	public class WebClassTests : IDisposable
	{
		/// <summary>
		/// Plain ASCII, so its UTF-8 byte count equals Page.Length, which is why the tests compare
		/// written lengths against Page.Length. Its two links, one rooted and one relative, and its
		/// two p elements are what the collector test extracts.
		/// </summary>
		const string Page = "<html><body><div class=\"a\"><a href=\"/x.html\">X</a><a href=\"Y.html\">Y</a></div><p id=\"p1\">Para</p><p id=\"p2\">Price: 42</p></body></html>";

		readonly HttpListener listener = new HttpListener();
		readonly string root;

		public WebClassTests()
		{
			// Binding to port 0 lets the system choose a free port, which is read back from
			// LocalEndpoint. The TcpListener is then stopped so the HttpListener can take that
			// port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			root = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(root);
			listener.Start();
			// IsBackground keeps the serving thread from holding the test process open once the
			// tests end.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// GET gives the page, deflated for a path holding "deflate", POST gives back its body; each with its Content-Length.
		/// </summary>
		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					// GetContext blocks until a request arrives. Once Dispose stops the listener
					// it throws, and the catch ends the thread.
					context = listener.GetContext();
				}
				catch
				{
					return;
				}
				string text = Page;
				if (context.Request.HttpMethod == "POST")
				{
					using (StreamReader reader = new StreamReader(context.Request.InputStream))
						text = reader.ReadToEnd();
				}
				byte[] data = Encoding.UTF8.GetBytes(text);
				// Only the URL path is tested, so /deflate.html is compressed while a.html is not.
				if (context.Request.Url.AbsolutePath.Contains("deflate"))
				{
					MemoryStream deflated = new MemoryStream();
					// The DeflateStream must be disposed before ToArray so its last block reaches
					// the MemoryStream. MemoryStream.ToArray still works after that stream is
					// closed.
					using (System.IO.Compression.DeflateStream z = new System.IO.Compression.DeflateStream(deflated, System.IO.Compression.CompressionMode.Compress))
						z.Write(data, 0, data.Length);
					data = deflated.ToArray();
					context.Response.AddHeader("Content-Encoding", "deflate");
				}
				context.Response.ContentType = "text/html; charset=utf-8";
				// Set after compression, so for a deflated path Content-Length is the compressed
				// size, not Page.Length.
				context.Response.ContentLength64 = data.Length;
				context.Response.OutputStream.Write(data, 0, data.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Stop();
		}

		[Fact]
		public void RequestGetsPostsAndDownloads()
		{
			// three GETs: a response left open holds one of the host's two connections
			string output = ScriptHost.Main("@q = $request();", "@t = @q.getData(['" + root + "a.html']);", "@t = @q.getData(['" + root + "b.html']);",
				"@t = @q.getData(['" + root + "deflate.html']);", "$write(@t.length());",
				"@m = $map();", "@m.set(a,1);", "@r = @q.postData(['" + root + "post'],@m);", "$write([\"|{@r}|\"]);",
				"@f = $file.getMapPath(d.html);", "@q.download(['" + root + "d.html'],@f);", "$write($file.readText(@f).length());");
			// The first Page.Length comes from the deflated fetch, so the script got the page back
			// inflated. |a=1| is the posted map echoed back, and the last number is the length of
			// the downloaded file, again the page.
			Assert.Equal(Page.Length + "|a=1|" + Page.Length, output);
		}

		[Fact]
		public void HtmlLoadsAUrlAndSelectsAndEditsNodes()
		{
			// The outer HTML <div><b id="y">bold</b></div> is 5+10+4+4+6 = 29 characters, which
			// gives the trailing 29. The x is the id read before setAttribute changed it to y.
			Assert.Equal("Para\r\n x<div><b id=\"y\">bold</b></div>29", ScriptHost.Main(
				"@d = $html.loadUrl(['" + root + "index.html']);", "@p = @d.selectSingle(['//p']);", "$write(@p.innerText());", "$write([' ']);",
				"@h = $html(['<div><b id=\"x\">bold</b></div>']);", "@b = @h.selectSingle(['//b']);", "$write(@b.getAttribute(id));",
				"@b.setAttribute(id,y);", "@o = @h.outerHtml();", "$write(@o);", "$write(@o.length());"));
		}

		[Fact]
		public void CollectorPicksFieldsAndLinksFromAPage()
		{
			// four getData calls on one host: a response left open holds one of its two connections
			Assert.Equal("42 42 42 Para42 /x.html " + root + "x.html," + root + "Y.html", ScriptHost.Main(
				"@c = $collector(['[{\"name\":\"para\",\"path\":\"p.id=p1\",\"begin\":\"\",\"end\":\"\",\"method\":\"text\"}," +
				"{\"name\":\"price\",\"path\":\"p.id=p2\",\"begin\":\"Price: \",\"end\":\"\",\"method\":\"text\"}," +
				"{\"name\":\"links\",\"path\":\"div.class=a\",\"begin\":\"\",\"end\":\"\",\"method\":\"\"}," +
				"{\"name\":\"href\",\"path\":\"div\",\"begin\":\"\",\"end\":\"\",\"method\":\"attribute:href\"}]'],utf-8);",
				"@m = @c.getData(['" + root + "a.html']);", "$write(@m.get(price));", "$write([' ']);", "@m = @c.getData(['" + root + "b.html']);", "$write(@m.get(price));", "$write([' ']);",
				"@m = @c.getData(['" + root + "c.html']);", "$write(@m.get(price));", "$write([' ']);",
				"@m = @c.getData(['" + root + "index.html']);", "$write(@m.get(para));", "$write(@m.get(price));", "$write([' ']);", "$write(@m.get(href));", "$write([' ']);",
				"@l = @c.getLinks(['" + root + "index.html'],links);", "$write(@l.toString([',']));"));
		}
	}
}
