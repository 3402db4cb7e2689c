/*
 * Tests that drive the SolmeLor main form through its menus and cell editors, then check the grid,
 * the tab titles, the status text and the files written to disk. Each test builds its input files
 * first, then does its work inside a Run callback. Any step that opens a dialog is wrapped in
 * Answer together with handlers that fill in and close that dialog. Grid rows are compared as
 * strings whose cells are joined by '|'. Because of the xUnit collection attribute, these tests do
 * not run in parallel with other tests in the "SolmeLor" collection.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolmeLor;
using Xunit;
using static WELVINIA.Tests.SolmeLorUi;

namespace WELVINIA.Tests
{
	// The jobs that read other files (Excel, added CSVs, compared tables), the new table, the
	// file batch jobs of a column and the cell editors.
	[Collection("SolmeLor")]
	public class FileJobTests
	{
		/// <summary>
		/// Builds a dialog handler that expects a FormText, puts the given text into it and closes
		/// it with OK. Any other form type makes the cast throw.
		/// </summary>
		static Action<Form> Text(string text)
		{
			return f =>
			{
				((FormText)f).SetText(text);
				f.DialogResult = DialogResult.OK;
			};
		}

		/// <summary>
		/// Writes a minimal one-sheet workbook named "Items" by hand as zip parts, using inline
		/// strings. B2 holds the number 2, and row 3 has no B cell, so Pear's price reads back as
		/// empty.
		/// </summary>
		static string Xlsx(string dir)
		{
			string fileName = Path.Combine(dir, "book.xlsx");
			string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
			string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
			string pkg = "http://schemas.openxmlformats.org/package/2006/relationships";
			using (ZipArchive zip = ZipFile.Open(fileName, ZipArchiveMode.Create))
			{
				// Each part's writer is disposed before the next entry is created, because a zip
				// in Create mode allows only one open entry at a time.
				Action<string, string> part = (name, xml) =>
				{
					using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
						w.Write(xml);
				};
				part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
					+ "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
					+ "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
					+ "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
					+ "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
				part("_rels/.rels", "<Relationships xmlns=\"" + pkg + "\"><Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
				part("xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Items\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
				part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + pkg + "\"><Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
				part("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + main + "\"><sheetData>"
					+ "<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>name</t></is></c><c r=\"B1\" t=\"inlineStr\"><is><t>price</t></is></c></row>"
					+ "<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Apple</t></is></c><c r=\"B2\"><v>2</v></c></row>"
					+ "<row r=\"3\"><c r=\"A3\" t=\"inlineStr\"><is><t>Pear</t></is></c></row>"
					+ "</sheetData></worksheet>");
			}
			return fileName;
		}

		[Fact]
		public void ExcelWorkbookOpensAsAModifiedCsvBesideIt()
		{
			string book = Xlsx(NewDir());
			Run(form =>
			{
				// The opened workbook is expected to become a CSV path beside the book. The
				// leading "*" in the tab title marks it as unsaved.
				Answer(() => Menu(form, "打开Excel"), FileName(book));
				CsvDataView view = form.GetView();

				Assert.Equal(new[] { "name", "price" }, Headers(view));
				Assert.Equal(new[] { "Apple|2", "Pear|" }, Cells(view));
				Assert.Equal(Path.ChangeExtension(book, ".csv"), view.FileName);
				Assert.Equal("*book.csv", form.tabControl.SelectedTab.Text);
			});
		}

		[Fact]
		public void AddAppendsTheRowsOfAnotherCsvByFieldName()
		{
			string file = Csv("name,price\r\nApple,1\r\n");
			// The added file has its columns in a different order plus an extra column. The
			// expected rows show that values are matched by field name and that "extra" is
			// dropped.
			string other = Csv("price,name,extra\r\n2,Pear,x\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);

				Answer(() => Menu(form, "添加CSV"), FileName(other));

				Assert.Equal(new[] { "Apple|1", "Pear|2" }, Cells(view));
				Assert.True(view.Modify);
			});
		}

		[Fact]
		public void NewTableTakesTheFieldsOfTheDialogAndGrowsAsRowsAreTyped()
		{
			Run(form =>
			{
				// Clicking 添加 twice gives two default fields, 字段1 and 字段2.
				Answer(() => Menu(form, "新建"), f =>
				{
					All<Button>(f).First(b => b.Text == "添加").PerformClick();
					All<Button>(f).First(b => b.Text == "添加").PerformClick();
					All<Button>(f).First(b => b.Text == "确定").PerformClick();
				});
				CsvDataView view = form.GetView();
				// The indexer takes the column first, so this writes the second field of row 0.
				// That gives the row "|x".
				view[1, 0].Value = "x";

				Assert.Equal(new[] { "字段1", "字段2" }, Headers(view));
				Assert.Equal(new[] { "|x" }, Cells(view));
				Assert.Equal("新建文档*", form.tabControl.SelectedTab.Text);
				// A cancelled save dialog leaves the table modified.
				Answer(() => view.Save(), Button(DialogResult.Cancel));
				Assert.Equal("新建文档*", form.tabControl.SelectedTab.Text);
			});
		}

		[Fact]
		public void CheckAllShowsTheRowsThatFailTheirFieldsInANewTab()
		{
			string file = Csv("name,price\r\nApple,1\r\n,2\r\nPear,cheap\r\n");
			// The .xde file beside the CSV sets the field rules. The row ",2" fails because name
			// is required, and "Pear,cheap" fails because price must be a number. Only "Apple,1"
			// passes.
			File.WriteAllText(Path.ChangeExtension(file, ".xde"), "<fields><field name=\"name\" extend=\"required\" /><field name=\"price\" type=\"number\" /></fields>");
			Run(form =>
			{
				Open(form, file);

				Menu(form, "检查全部");

				// The failing rows open in a second tab. GetView then returns that tab's view.
				Assert.Equal(2, form.tabControl.TabCount);
				Assert.Equal(new[] { "|2", "Pear|cheap" }, Cells(form.GetView()));
			});
		}

		[Fact]
		public void CompareShowsTheRowsThatDifferFromAnotherTable()
		{
			string file = Csv("k,v\r\n1,a\r\n2,b\r\n3,c\r\n");
			string other = Csv("k,v\r\n1,a\r\n2,B\r\n4,d\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);

				// The tables are matched on column 0. Key 1 is equal and is left out. Key 2
				// differs in case (b against B), key 3 exists only here and key 4 exists only in
				// the other table.
				CsvDataView result = form.CompareFile(view, other, 0);

				Assert.Equal(new[] { "2|b", "3|c", "4|d" }, Cells(result));
				// A table without the compared column gives null, after a message box that is
				// answered with OK.
				Answer(() => Assert.Null(form.CompareFile(view, Csv("k\r\n1\r\n"), 0)), OK);
			});
		}

		[Fact]
		public void RenameMovesEachFileToTheNameInTheTargetColumn()
		{
			// A GUID-named folder under ROOT keeps each run's files apart.
			string folder = "r" + Guid.NewGuid().ToString("N") + "/";
			string root = new PropertyControl().ROOT;
			Directory.CreateDirectory(root + folder + "out");
			File.WriteAllText(root + folder + "a.txt", "A");
			string file = Csv("src,dst\r\na.txt,b.txt\r\nmissing.txt,c.txt\r\n");
			// The file-type fields give base folders, so src names resolve under the folder and
			// dst names resolve under its "out/" subfolder.
			File.WriteAllText(Path.ChangeExtension(file, ".xde"), "<fields><field name=\"src\" type=\"file\" value=\"" + folder
				+ "\" /><field name=\"dst\" type=\"file\" value=\"" + folder + "out/\" /></fields>");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.CurrentCell = view[0, 0];

				// The current cell picks the source column, and the typed name picks the target
				// column. missing.txt does not exist, so the count is 1.
				Answer(() => Menu(form, "文件改名"), Text("dst"));

				Assert.Equal("A", File.ReadAllText(root + folder + "out/b.txt"));
				Assert.False(File.Exists(root + folder + "a.txt"));
				Assert.Equal("完成 1 个文件", form.statusLabel.Text);
			});
		}

		[Fact]
		public void DownloadFetchesTheAddressesOfAColumnIntoTheTargetFiles()
		{
			string source = Csv("hello", "page.txt");
			string folder = "d" + Guid.NewGuid().ToString("N") + "/";
			string root = new PropertyControl().ROOT;
			Directory.CreateDirectory(root + folder);
			// The address is the file URI of a local file holding "hello", so no network is
			// needed.
			string file = Csv("url,local\r\n" + new Uri(source).AbsoluteUri + ",page.txt\r\n");
			File.WriteAllText(Path.ChangeExtension(file, ".xde"), "<fields><field name=\"local\" type=\"file\" value=\"" + folder + "\" /></fields>");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.CurrentCell = view[0, 0];

				Answer(() => Menu(form, "下载文件"), Text("local"));

				Assert.Equal("hello", File.ReadAllText(root + folder + "page.txt", Encoding.Default));
				Assert.Equal("完成 1 个文件", form.statusLabel.Text);
			});
		}

		[Fact]
		public void TextAndDateEditorsWriteTheCurrentCell()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv("a,b\r\n1,2\r\n"));
				view.CurrentCell = view[0, 0];

				Answer(() => view.EditText(), Text("line 1\r\nline 2"));
				view.CurrentCell = view[1, 0];
				// EditDateTime is given no dialog handler. The check allows up to one minute
				// between its timestamp and now, in either direction.
				view.EditDateTime();

				Assert.Equal("line 1\r\nline 2", view.Csv.RowAll[0][0]);
				Assert.True((DateTime.Now - DateTime.Parse(view.Csv.RowAll[0][1])).Duration() < TimeSpan.FromMinutes(1));
				Assert.True(view.Modify);
			});
		}

		[Fact]
		public void HtmlEditorShowsSitePathsAsSiteFilesAndGivesThemBack()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv("html\r\nx\r\n"));
				view[0, 0].Value = "<p><img src=\"/img/a.png\"><a href=\"/doc/b.html\">b</a></p>";
				view.CurrentCell = view[0, 0];
				string shown = null;
				string root = new SiteManger().ROOT;

				Answer(() => view.EditHtml(), f =>
				{
					shown = ((FormText)f).GetText();
					f.DialogResult = DialogResult.OK;
				});

				// In the editor, root-relative paths are shown as files under the site ROOT,
				// joined with the platform's separator.
				Assert.Contains("src=\"" + root + "img" + Path.DirectorySeparatorChar + "a.png\"", shown);
				Assert.Contains("href=\"" + root + "doc" + Path.DirectorySeparatorChar + "b.html\"", shown);
				// After OK, the stored cell still holds the original root-relative paths.
				Assert.Equal("<p><img src=\"/img/a.png\"><a href=\"/doc/b.html\">b</a></p>", view.Csv.RowAll[0][0]);
			});
		}

		[Fact]
		public void TheBuildShipsTheSiteFolderBesideSolmeLor()
		{
			// The first GetDirectoryName gives the test assembly's folder, and the second gives
			// that folder's parent, where a SolmeLor/wwwroot folder is expected.
			string bin = Path.GetDirectoryName(Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath));
			Assert.True(Directory.Exists(Path.Combine(bin, "SolmeLor", "wwwroot")));
		}

		[Fact]
		public void AttachmentAndSiteFileEditorsTakeAFileName()
		{
			// The picture name is unique and has an upper-case extension.
			string picture = Csv("png", "Photo" + Guid.NewGuid().ToString("N") + ".PNG");
			string root = new PropertyControl().ROOT;
			Directory.CreateDirectory(root);
			Run(form =>
			{
				CsvDataView view = Open(form, Csv("file,site\r\n,\r\n"));
				view.CurrentCell = view[0, 0];
				Answer(() => view.Attachment(), FileName(picture));
				view.CurrentCell = view[1, 0];
				// EditFile is confirmed with Yes. It stores "/" plus the file name and copies the
				// file into ROOT, while Attachment stores only the bare name.
				Answer(() => view.EditFile(), FileName(picture), Button(DialogResult.Yes));
				// The blank entry row's cell is empty: browsing it opens nothing.
				view.CurrentCell = view[1, 1];
				view.BrowseFile();

				Assert.Equal(Path.GetFileName(picture), view.Csv.RowAll[0][0]);
				Assert.Equal("/" + Path.GetFileName(picture), view.Csv.RowAll[0][1]);
				Assert.True(File.Exists(root + Path.GetFileName(picture)));
			});
		}
	}
}
