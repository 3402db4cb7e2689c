/*
 * Drives the SolmeLor main window through whole user tasks on CSV files: opening, quoted values,
 * editing, save and save-as, splitting, field settings in a .xde file beside the table,
 * required-field colouring, tab closing, menu jobs during a cell edit and the save prompt on
 * close. Each test writes its input with Csv, opens it in a tab of the form Run supplies, and
 * compares headers and pipe-joined rows. Dialogs that a call raises are answered through Answer,
 * so the call returns and the assertions after it see the chosen outcome.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SolmeLor;
using Xunit;
using static WELVINIA.Tests.SolmeLorUi;

namespace WELVINIA.Tests
{
	/// <summary>
	/// xUnit runs tests that share a collection name one at a time, so these window tests never run
	/// in parallel with each other.
	/// </summary>
	[Collection("SolmeLor")]
	public class MainFormTests
	{
		[Fact]
		public void CommandLineFileOpensInATabWithItsCells()
		{
			// An escaped quote ending a value, a blank line and a last line without a line break.
			string file = Csv("name,price,note\r\n\"Apple\",1.5,\"say \"\"hi\"\"\"\r\nPear,2,\"a, b\"\r\n\r\nFig,3,last");
			Run(form =>
			{
				CsvDataView view = Open(form, file);

				Assert.Equal("t.csv", form.tabControl.SelectedTab.Text);
				Assert.Equal(new[] { "name", "price", "note" }, Headers(view));
				// Three rows, not four: the blank line adds no row, the doubled quotes inside a
				// quoted value collapse to one, and the quoted comma stays part of the value.
				Assert.Equal(new[] { "Apple|1.5|say \"hi\"", "Pear|2|a, b", "Fig|3|last" }, Cells(view));
			});
		}

		[Fact]
		public void ReopeningAViewTakesTheNewFilesHeader()
		{
			string first = Csv("a,b\r\n1,2\r\n");
			string second = Csv("x,y\r\n3,4\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, first);
				view.Open(second);

				Assert.Equal(new[] { "x", "y" }, Headers(view));
				Assert.Equal(new[] { "3|4" }, Cells(view));
			});
		}

		[Fact]
		public void EditedCellMarksTheTitleAndSaveWritesIt()
		{
			string file = Csv("name,price\r\nApple,1.5\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view[1, 0].Value = "2.5";

				// A changed cell marks the tab with a leading asterisk; saving clears it again.
				Assert.Equal("*t.csv", form.tabControl.SelectedTab.Text);

				view.Save();

				Assert.Equal("t.csv", form.tabControl.SelectedTab.Text);
				// Saving quotes every field and ends each line with CRLF, although the input was
				// unquoted.
				Assert.Equal("\"name\",\"price\"\r\n\"Apple\",\"2.5\"\r\n", File.ReadAllText(file, Encoding.Default));
			});
		}

		[Fact]
		public void SaveAsWritesTheTableAndItsFieldSettingsUnderTheNewName()
		{
			string file = Csv("name,price\r\nApple,1.5\r\n");
			string other = Path.Combine(NewDir(), "copy.csv");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.SetModify(true);
				// Cancelling the save-as dialog leaves the table still marked as modified.
				Answer(() => view.SaveAs(), Button(DialogResult.Cancel));
				Assert.True(view.Modify);

				Answer(() => view.SaveAs(), FileName(other));

				Assert.Equal(other, view.FileName);
				Assert.False(view.Modify);
				Assert.Equal("\"name\",\"price\"\r\n\"Apple\",\"1.5\"\r\n", File.ReadAllText(other, Encoding.Default));
				Assert.True(File.Exists(Path.ChangeExtension(other, ".xde")));
			});
		}

		[Fact]
		public void SplitSaveWritesFilesOfNRowsBesideTheTable()
		{
			string file = Csv("n\r\n1\r\n2\r\n3\r\n4\r\n5\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);

				// With 2 rows per file, the 5 data rows become t1 (1,2), t2 (3,4) and t3 (5), each
				// starting with the header line.
				view.SaveAs(2);

				string dir = Path.GetDirectoryName(file);
				Assert.Equal("\"n\"\r\n\"1\"\r\n\"2\"\r\n", File.ReadAllText(Path.Combine(dir, "t1.csv"), Encoding.Default));
				Assert.Equal("\"n\"\r\n\"3\"\r\n\"4\"\r\n", File.ReadAllText(Path.Combine(dir, "t2.csv"), Encoding.Default));
				Assert.Equal("\"n\"\r\n\"5\"\r\n", File.ReadAllText(Path.Combine(dir, "t3.csv"), Encoding.Default));
			});
		}

		[Fact]
		public void FieldSettingsAreSavedToTheXdeAndReadBack()
		{
			string file = Csv("name,price,cas\r\nApple,1.5,64-17-5\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);

				Answer(() => view.Property(), f =>
				{
					FormProperty dialog = (FormProperty)f;
					dialog.Fields[0].Name = "title";
					dialog.Fields[0].Text = "Title";
					dialog.Fields[0].SetExtend("required");
					dialog.Fields[1].SetType("float");
					dialog.Fields[1].SetSize("8");
					dialog.Fields[2].SetType("cas");
					f.DialogResult = DialogResult.OK;
				});

				// The field's Name renames the column, while its Text becomes the displayed
				// HeaderText.
				Assert.Equal(new[] { "title", "price", "cas" }, Headers(view));
				Assert.Equal(new[] { "Apple|1.5|64-17-5" }, Cells(view));
				Assert.Equal("Title", view.Columns[0].HeaderText);

				Assert.True(view.Modify);
				view.Save();
				// A fresh view opening the saved file must read the settings back from the .xde,
				// so this checks they were written.
				CsvDataView again = new CsvDataView();
				again.Open(file);
				Assert.Equal("Title", again.SM.GetFieldText("title"));
				Assert.False(again.SM.Fields[0].allowEmpty);
				Assert.Equal(FieldType.Float, again.SM.GetFieldType("price"));
				Assert.Equal(8, again.SM.Fields[1].Size);
				Assert.Equal(FieldType.Cas, again.SM.GetFieldType("cas"));
			});
		}

		[Fact]
		public void RequiredFieldLeftEmptyIsPaintedAsFailing()
		{
			string file = Csv("name,note\r\nApple,x\r\n,y\r\n");
			File.WriteAllText(Path.ChangeExtension(file, ".xde"), "<fields><field name=\"name\" text=\"Name\" type=\"text\" extend=\"required\" /></fields>");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				Cells(view);

				Assert.Equal(Color.White, view.Rows[0].Cells[0].Style.BackColor);
				// Only the empty cell in the required column turns yellow; the filled one and the
				// cell of the other column stay white.
				Assert.Equal(Color.Yellow, view.Rows[1].Cells[0].Style.BackColor);
				Assert.Equal(Color.White, view.Rows[1].Cells[1].Style.BackColor);
			});
		}

		[Fact]
		public void ClosingTheLastTabLeavesAnEmptyWindowThatOpensAnother()
		{
			Run(form =>
			{
				Open(form, Csv("a\r\n1\r\n")).Focus();

				Menu(form, "关闭");
				// DoEvents processes pending window messages so the close has taken effect before
				// the tab count is read.
				Application.DoEvents();

				Assert.Equal(0, form.tabControl.TabCount);
				Assert.Equal(new[] { "2" }, Cells(Open(form, Csv("b\r\n2\r\n"))));
			});
		}

		[Fact]
		public void AMenuJobDuringACellEditKeepsTheTypedValueAndRuns()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv("a,b\r\n1,2\r\n"));
				view.Focus();
				view.CurrentCell = view[0, 0];
				view.BeginEdit(true);
				view.EditingControl.Text = "9";

				Answer(() => Menu(form, "复制列"), OK);

				Assert.Equal(new[] { "a", "b", "a-复制" }, Headers(view));
				// The uncommitted 9 appears in both the original cell and its copy, so the edit is
				// committed before the menu job runs.
				Assert.Equal(new[] { "9|2|9" }, Cells(view));
			});
		}

		[Fact]
		public void ClosingWithAModifiedTableAsksToSave()
		{
			string file = Csv("name\r\nApple\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.SetModify(true);

				// Cancel at the save prompt stops the close and leaves the form undisposed; Yes
				// then saves and clears the modified flag.
				Answer(() => form.Close(), Button(DialogResult.Cancel));
				Assert.False(form.IsDisposed);

				Answer(() => form.Close(), Button(DialogResult.Yes));
				Assert.False(view.Modify);
			});
		}
	}
}
