/*
 * Renders small .html pages that call the controls through $control.execute or $control.run and
 * compares the page output. Page puts the page first in the app's name/text list, so
 * ScriptHost.App writes it as page.html beside any extra files, and runs it with an optional query
 * collection.
 */
using System.Collections.Specialized;
using WELVINIA;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// The four controls that Program.RegisterControl registers, each run from an .html page.
	/// </summary>
	public class ControlTests
	{
		static string Page(string page, NameValueCollection get, params string[] files)
		{
			string[] all = new string[files.Length + 2];
			all[0] = "page.html";
			all[1] = page;
			files.CopyTo(all, 2);
			WELVINIAEnviron environ;
			return ScriptHost.Run(ScriptHost.App(all), "page.html", get, out environ);
		}

		[Fact]
		public void InputWritesAnInputElement()
		{
			// The value "a&b" must come back HTML-encoded as a&amp;b inside the value attribute.
			string output = Page("<form>{$control.execute(input,text,nm,[\"a&b\"])}</form>", null);
			Assert.StartsWith("<form><input ", output);
			Assert.Contains(" name=\"nm\" ", output);
			Assert.Contains(" type=\"text\" ", output);
			Assert.Contains(" value=\"a&amp;b\" ", output);
		}

		[Fact]
		public void TextWritesItsValue()
		{
			Assert.Equal("<p>hello</p>", Page("<p>{$control.execute(text,hello)}</p>", null));
		}

		[Fact]
		public void CallRunsTheExecuteFunctionOfAnAppScript()
		{
			// run receives a map naming the control, app, script and argument, while execute
			// passes them positionally. Both reach the execute function in
			// apps/demo/call/greet.welvinia.
			Assert.Equal("<p>Hi Ann</p><p>Hi Bob</p>", Page(
				"{%@m = $map();\r\n@m.set(call,call);\r\n@m.set(app,demo);\r\n@m.set(name,greet);\r\n@m.set(who,Ann);\r\n%}" +
				"<p>{$control.run(@m)}</p><p>{$control.execute(call,demo,greet,Bob)}</p>", null,
				"apps/demo/call/greet.welvinia", "$function execute(who)\r\n{\r\n\t$return([\"Hi {@who}\"]);\r\n}\r\n"));
		}

		[Fact]
		public void PagerLinksThePagesAroundTheCurrentOneKeepingTheQuery()
		{
			NameValueCollection get = new NameValueCollection();
			get["a"] = "1";
			get["page"] = "2";
			string output = Page("{%@p = $format(['{?option}[{*text}]{?selected}<{*text}>{?pager}{*list}|{*prev}|{*next}|{*total}']);\r\n%}" +
				"{$control.execute(pager,@p,10,45,2,page,1)}", get);
			// Page 2 is current, so it uses the selected format. The prev and next links keep a=1
			// and set page to 1 and 3, and the total of 5 matches 45 items at 10 a page, rounded
			// up.
			Assert.Equal("[1]<2>[3]|?welvinia=page.html&amp;a=1&amp;page=1|?welvinia=page.html&amp;a=1&amp;page=3|5", output);
		}
	}
}
