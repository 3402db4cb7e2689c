/*
 * Drives the WELVINIAEditor window through the shared EditorUi fixture. Each test writes files
 * under its own folder with ui.Write, opens them as SyntaxEditor tabs, reads or edits controls
 * inside ui.UI, clicks toolbar and menu items by their field names with ui.Click, and answers
 * message boxes with ui.Answer. The assertions cover colouring, comment toggling, whitespace
 * trimming, undo, find and replace, jumps to definitions, CSS merging, project search, FTP upload
 * and save prompts. One window serves every test in the collection, so some tests put back what
 * they change, such as the search box, the find window and the status text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WELVINIAEditor;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// Tests in one xUnit collection run one after another and share its fixture, so they never
	/// drive the window at the same time.
	/// </summary>
	[Collection("WELVINIAEditor")]
	public class EditorTests
	{
		readonly EditorUi ui;

		/// <summary>
		/// xUnit passes in the collection's single EditorUi, so every test sees the same window.
		/// </summary>
		public EditorTests(EditorUi ui)
		{
			this.ui = ui;
		}

		[Fact]
		public void OpenedFileIsColouredUnmodifiedAndSavedBack()
		{
			string path = ui.Write("open/page.html", "<html>\r\n<body>old</body>\r\n</html>\r\n");
			SyntaxEditor editor = ui.Open(path);
			ui.UI(() =>
			{
				Assert.False(editor.Modify);
				// A tag name is drawn in its colour, opaque.
				editor.Select(1, 4);
				Assert.Equal(Color.FromArgb(255, 0xA3, 0x15, 0x15), editor.SelectionColor);
				editor.Select(editor.Text.IndexOf("old"), 3);
				// Replacing old with new sets Modify, and the Save click below writes the text and
				// clears the flag again.
				editor.SelectedText = "new";
				Assert.True(editor.Modify);
			});
			ui.Click("toolStripButtonSave");
			Assert.Equal("<html>\r\n<body>new</body>\r\n</html>\r\n", File.ReadAllText(path));
			Assert.False(ui.UI(() => editor.Modify));
		}

		[Fact]
		public void CommentAndUncommentPageAndScript()
		{
			SyntaxEditor page = ui.Open(ui.Write("remark/page.html", "<p>a</p>\n<p>b</p>"));
			// Select(0, 8) covers the first line, <p>a</p>, without its line break. The later 15
			// covers that line once wrapped as <!--<p>a</p>-->, which is 4 + 8 + 3 characters.
			ui.UI(() => page.Select(0, 8));
			ui.Click("toolStripButtonRemark");
			Assert.Equal("<!--<p>a</p>-->\n<p>b</p>", ui.UI(() => page.Text));
			ui.UI(() => page.Select(0, 15));
			ui.Click("toolStripButtonUnremark");
			Assert.Equal("<p>a</p>\n<p>b</p>", ui.UI(() => page.Text));

			SyntaxEditor script = ui.Open(ui.Write("remark/lib.welvinia", "a=1\n//b\nc=3"));
			ui.UI(() =>
			{
				// A "//" after a line break is greyed as a comment.
				script.Select(4, 3);
				// Select(4, 3) covers //b, since a=1 and its line break take the first 4
				// characters.
				Assert.Equal(Color.Gray.ToArgb(), script.SelectionColor.ToArgb());
				// Seven characters reach into the second line, so both lines get //, the second
				// becoming ////b. The 11 selected afterwards are 5 + 1 + 5 characters of that
				// result, and unremark takes one // off each line.
				script.Select(0, 7);
			});
			ui.Click("toolStripMenuEditorRemark");
			Assert.Equal("//a=1\n////b\nc=3", ui.UI(() => script.Text));
			ui.UI(() => script.Select(0, 11));
			ui.Click("toolStripMenuEditorUnremark");
			Assert.Equal("a=1\n//b\nc=3", ui.UI(() => script.Text));
		}

		[Fact]
		public void ScriptWhoseVariableLineIsFollowedByACallOpensColouredAndSaves()
		{
			string path = ui.Write("open/s.welvinia", "@total=0;\n$write(3);\n");
			SyntaxEditor editor = ui.Open(path);
			ui.UI(() =>
			{
				// @total=0; and its line break are 10 characters, so this selects $write. Index 7
				// below is the 0 after @total=.
				editor.Select(10, 6);
				Assert.Equal(Color.DarkBlue.ToArgb(), editor.SelectionColor.ToArgb());
				editor.Select(7, 1);
				editor.SelectedText = "5";
			});
			ui.Click("toolStripButtonSave");
			Assert.Equal("@total=5;\n$write(3);\n", File.ReadAllText(path));
		}

		[Fact]
		public void PageWhoseStyleRuleRunsOverSeveralLinesOpensColouredAndSaves()
		{
			string text = "<html>\n<style>\n  p {\n    color: red;\n    margin: 0;\n  }\n</style>\n</html>\n";
			string path = ui.Write("open/r.html", text);
			SyntaxEditor editor = ui.Open(path);
			ui.UI(() =>
			{
				editor.Select(text.IndexOf("color"), 5);
				Assert.Equal(Color.Red.ToArgb(), editor.SelectionColor.ToArgb());
				// An empty selection at the very end appends x, so the saved file must be the
				// original text plus x.
				editor.Select(text.Length, 0);
				editor.SelectedText = "x";
			});
			ui.Click("toolStripButtonSave");
			Assert.Equal(text + "x", File.ReadAllText(path));
		}

		[Fact]
		public void TwoPageLinesAreCommentedUncommentedAndTrimmed()
		{
			string path = ui.Write("lines/page.html", "<p>a</p>\n  <p>b</p>  \n");
			SyntaxEditor page = ui.Open(path);
			// All 21 characters are selected, including the last line break, and the comment
			// closes before that break. The 28 selected after it are 4 + 20 + 3 plus the break.
			// The Space item then strips the spaces around the second line before saving.
			ui.UI(() => page.Select(0, 21));
			ui.Click("toolStripButtonRemark");
			Assert.Equal("<!--<p>a</p>\n  <p>b</p>  -->\n", ui.UI(() => page.Text));
			ui.UI(() => page.Select(0, 28));
			ui.Click("toolStripButtonUnremark");
			ui.UI(() => page.Select(0, 21));
			ui.Click("toolStripMenuEditorSpace");
			ui.Click("toolStripButtonSave");
			Assert.Equal("<p>a</p>\n<p>b</p>\n", File.ReadAllText(path));

			// A .js line commented with its line break keeps it.
			SyntaxEditor script = ui.Open(ui.Write("lines/a.js", "var a;\nvar b;"));
			// var a; and its line break are 7 characters. A selection ending at the start of the
			// second line comments that line as well.
			ui.UI(() => script.Select(0, 7));
			ui.Click("toolStripMenuEditorRemark");
			Assert.Equal("//var a;\n//var b;", ui.UI(() => script.Text));
		}

		[Fact]
		public void UndoAndRedoRestoreTheText()
		{
			SyntaxEditor editor = ui.Open(ui.Write("undo/a.html", "<p>a</p>"));
			ui.UI(() =>
			{
				// A caret at the end appends b as a single edit after the opened text.
				editor.Select(editor.TextLength, 0);
				editor.SelectedText = "b";
			});
			// The snapshots are RTF, and Mono's RTF ends the text with a line break.
			ui.Click("toolStripMenuItemUnDo");
			Assert.Equal("<p>a</p>", ui.UI(() => editor.Text).TrimEnd('\n'));
			// After the one undo there is nothing earlier left to undo.
			Assert.False(ui.UI(() => editor.CanUndo()));
			ui.Click("toolStripMenuItemReDo");
			Assert.Equal("<p>a</p>b", ui.UI(() => editor.Text).TrimEnd('\n'));
			// Typing after an undo drops the undone snapshot: undo goes back to the text before.
			ui.Click("toolStripMenuItemUnDo");
			ui.UI(() =>
			{
				editor.Select(editor.TextLength, 0);
				editor.SelectedText = "c";
			});
			ui.Click("toolStripMenuItemUnDo");
			Assert.Equal("<p>a</p>", ui.UI(() => editor.Text).TrimEnd('\n'));
		}

		[Fact]
		public void FindWindowFindsReplacesAndHidesOnClose()
		{
			SyntaxEditor editor = ui.Open(ui.Write("find/a.html", "one two one two"));
			// Select(4, 3) is the first two, which the Find button copies into cboFind. With the
			// caret reset to 0, FindNext returns the start of each hit, 4 then 12.
			ui.UI(() => editor.Select(4, 3));
			ui.Click("toolStripButtonFind");
			FindForm find = ui.Main.FindWindow;
			ui.UI(() =>
			{
				Assert.True(find.Visible);
				Assert.Equal("two", find.cboFind.Text);
				editor.Select(0, 0);
				Assert.Equal(4, find.FindNext());
				Assert.Equal(12, find.FindNext());
				// After the last hit the search starts again at the top.
				Assert.Equal(4, find.FindNext());
				find.cboFind.Text = "one";
				find.cboReplace.Text = "1";
				// ReplaceAll gives 2, one for each one replaced.
				Assert.Equal(2, find.ReplaceAll());
				Assert.Equal("1 two 1 two", editor.Text);
				// Close only hides the window, so the same FindWindow shows again on the next Find
				// click. The final Hide leaves it hidden for later tests.
				find.Close();
				Assert.False(find.Visible);
			});
			ui.Click("toolStripButtonFind");
			Assert.True(ui.UI(() => find.Visible));
			ui.UI(() => find.Hide());
		}

		[Fact]
		public void GoToFunctionDefinitionOpensTheWelviniaFileThePageNames()
		{
			ui.Write("func/lib.welvinia", "x=1\nfunction show(a)\n");
			// The page names lib.welvinia in a ?welvinia= link. The caret sits two letters into
			// show, and the jump opens that file with " show(" from its function line selected.
			SyntaxEditor page = ui.Open(ui.Write("func/page.html", "<a href=\"?welvinia=lib.welvinia\">x</a>\n@show(1)\n"));
			ui.UI(() => page.Select(page.Text.IndexOf("show") + 2, 0));
			ui.Click("functionToolStripMenuItem");
			ui.UI(() =>
			{
				SyntaxEditor editor = ui.Editor;
				Assert.Equal(Path.Combine(ui.Site, "func/lib.welvinia"), editor.FileName);
				Assert.Equal(" show(", editor.SelectedText);
			});
		}

		[Fact]
		public void GoToCssDefinitionFindsTheClassInASiteRootStylesheet()
		{
			string css = ui.Write("css/site.css", "body { margin: 0 }\n.card { padding: 2px }\n");
			// The page lies under apps/demo/page while its link starts with /, yet the stylesheet
			// is found under the site folder. The first card in the text is the class value, since
			// the link holds none.
			SyntaxEditor page = ui.Open(ui.Write("apps/demo/page/card.html", "<link href=\"/css/site.css\" />\n<div class=\"card\"></div>"));
			ui.UI(() => page.Select(page.Text.IndexOf("card") + 1, 0));
			ui.Click("定位CSSToolStripMenuItem");
			ui.UI(() =>
			{
				Assert.Equal(Path.GetFullPath(css), ui.Editor.FileName);
				Assert.Equal(".card", ui.Editor.SelectedText);
			});
		}

		[Fact]
		public void MergeStylesKeepsTheUsedRulesWithTheLaterValues()
		{
			ui.Write("merge/css/a.css", "/* base */\n.box { color: red; margin: 0 }\n.unused { color: green }\n@media print { .box { color: black } }\n");
			ui.Write("merge/b.css", ".box{color:blue}\np, #main { padding: 1px }");
			string page = ui.Write("merge/page.html", "<link href=\"css/a.css\" rel=\"stylesheet\" />\n<link href='b.css' />\n<div id=\"main\" class=\"box\"></div>");
			ui.Open(page);
			// toolStripButton4 writes page.html.css and opens it. Traced from the expected text:
			// the comment and .unused are dropped, and the @media rule is kept on one line. .box
			// keeps margin from a.css and takes color blue from the later b.css, listed after
			// margin. p, #main, which matches the div with id main, is kept.
			ui.Click("toolStripButton4");
			Assert.Equal(page + ".css", ui.Editor.FileName);
			string css = File.ReadAllText(page + ".css");
			Assert.Equal("@media print{ .box { color: black } }\r\n.box\r\n{\r\n    margin: 0;\r\n    color: blue;\r\n}\r\np, #main\r\n{\r\n    padding: 1px;\r\n}\r\n", css);
		}

		[Fact]
		public void ProjectSearchListsTheFilesWithEveryWord()
		{
			// Only list.html should be found: other.html lacks thread, and skip.txt is not listed
			// although it holds both words.
			string hit = ui.Write("apps/demo/page/list.html", "<div>needle and thread</div>");
			ui.Write("apps/demo/page/other.html", "<div>needle</div>");
			ui.Write("apps/demo/page/skip.txt", "needle and thread");
			ui.Open(ui.Write("apps/demo/page/index.html", "<p></p>"));
			ui.Click("itemMenuItem");
			ui.UI(() => ui.Field<ToolStripComboBox>("searchBox").Text = "needle thread");
			ui.Click("goSearch");
			ui.UI(() =>
			{
				ListView list = ui.Field<ListView>("listView1");
				// Each item's Tag holds the full path that was written, while its Text is the path
				// under the site, possibly with a leading slash.
				Assert.Equal(new[] { hit }, list.Items.Cast<ListViewItem>().Select(i => (string)i.Tag).ToArray());
				Assert.Equal("apps/demo/page/list.html", list.Items[0].Text.TrimStart('/'));
				// The search box is cleared and docMenuItem is clicked so later tests do not start
				// with this search in place.
				ui.Field<ToolStripComboBox>("searchBox").Text = "";
			});
			ui.Click("docMenuItem");
		}

		[Fact]
		public void UploadSendsTheFileToItsFtpSite()
		{
			string path = ui.Write("Upload/Page.html", "<p>sent</p>");
			ui.Open(path);
			// The page is expected under the same relative path below FtpRoot, so the Upload
			// folder is made there first. The status then shows the path followed by the success
			// text.
			Directory.CreateDirectory(Path.Combine(ui.FtpRoot, "Upload"));
			ui.Click("uploadButton");
			Assert.Equal("<p>sent</p>", File.ReadAllText(Path.Combine(ui.FtpRoot, "Upload/Page.html")));
			Assert.Equal(path + "-同步成功!", ui.UI(() => ui.Field<StatusStrip>("statusStripMain").Items[0].Text));
		}

		[Fact]
		public void FailedUploadIsReportedAndNotShownAsDone()
		{
			// No Nowhere folder exists under FtpRoot, so the upload fails. Answer clicks OK on the
			// message that appears, and the status text, cleared first, stays empty.
			string path = ui.Write("Nowhere/page.html", "<p>kept</p>");
			ui.Open(path);
			ui.UI(() => ui.Main.SetStatusText(""));
			ui.Answer(() => ui.Field<ToolStripItem>("uploadButton").PerformClick(), "OK");
			Assert.Equal("", ui.UI(() => ui.Field<StatusStrip>("statusStripMain").Items[0].Text));
		}

		[Fact]
		public void SavePromptsOnClosingATabAndTheWindow()
		{
			string path = ui.Write("close/page.html", "<p>a</p>");
			SyntaxEditor editor = ui.Open(path);
			TabControl tabs = ui.UI(() => ui.Field<TabControl>("tabControlMain"));
			// The caret is at the start after opening, so b goes before <p>a</p>, as the saved
			// file later shows.
			ui.UI(() => editor.SelectedText = "b");
			int index = ui.UI(() => tabs.SelectedIndex);

			// Cancel on leaving keeps the window and the changes unsaved.
			ui.Answer(() => ui.Main.Close(), "Cancel");
			Assert.True(ui.UI(() => ui.Main.Visible));
			Assert.Equal("<p>a</p>", File.ReadAllText(path));

			// Cancel on the tab's close button keeps the tab; Yes saves and closes it.
			// The tab's close button calls the control's CloseClick.
			Delegate closeClick = (Delegate)tabs.GetType().GetField("CloseClick").GetValue(tabs);
			ui.Answer(() => closeClick.DynamicInvoke(index), "Cancel");
			Assert.Contains(editor, ui.UI(() => tabs.TabPages.Cast<TabPage>().Select(p => p.Tag).ToArray()));
			ui.Answer(() => closeClick.DynamicInvoke(index), "Yes");
			Assert.DoesNotContain(editor, ui.UI(() => tabs.TabPages.Cast<TabPage>().Select(p => p.Tag).ToArray()));
			Assert.StartsWith("b<p>a</p>", File.ReadAllText(path));

			// A new document whose save dialog is cancelled stays modified.
			ui.Click("toolStripButtonNew");
			// The new document is the last tab, and its Tag is the SyntaxEditor.
			SyntaxEditor created = ui.UI(() => (SyntaxEditor)tabs.TabPages[tabs.TabCount - 1].Tag);
			ui.UI(() => created.SelectedText = "c");
			ui.Answer(() => created.Save(), "Cancel");
			Assert.True(ui.UI(() => created.Modify));
		}

		[Fact]
		public void DollarListsTheScriptClassesAndClassDotItsMethods()
		{
			SyntaxEditor editor = ui.Open(ui.Write("complete/page.html", "<p>\n"));
			ui.UI(() =>
			{
				editor.Select(editor.TextLength, 0);
				editor.SelectedText = "$";
				// The completion list is a child control named mylb. It is read again after
				// string. is typed, when it lists that class's methods.
				ListBox list = (ListBox)editor.Controls["mylb"];
				string[] items = list.Items.Cast<string>().ToArray();
				Assert.Contains("string", items);
				Assert.Contains("db", items);
				Assert.Contains("application", items);
				editor.SelectedText = "string.";
				list = (ListBox)editor.Controls["mylb"];
				Assert.Contains("subBetweenOf", list.Items.Cast<string>());
				// Return takes the chosen item and is not typed after it.
				list.SelectedIndex = list.Items.IndexOf("subBetweenOf");
				// send calls the protected Control.WndProc through reflection with a message built
				// on the editor's handle, so the key reaches the editor as if it were pressed.
				Action<int, Keys> send = (msg, key) => typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(editor, new object[] { Message.Create(editor.Handle, msg, (IntPtr)key, IntPtr.Zero) });
				// 0x100 is WM_KEYDOWN, and Return inserts the chosen item. 0x102 is WM_CHAR, and
				// that Return character must leave the text unchanged.
				send(0x100, Keys.Return);
				string text = editor.Text;
				Assert.Contains("$string.subBetweenOf", text);
				send(0x102, Keys.Return);
				Assert.Equal(text, editor.Text);
				// A dot after a variable whose assignment starts with "(" lists nothing of a type.
				editor.SelectedText = "\n@x=(1)\n@x.";
			});
		}
	}
}
