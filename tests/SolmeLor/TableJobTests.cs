/*
 * Checks the table jobs of a CsvDataView against small CSV files: deleting, de-duplicating,
 * copying and formatting columns, deleting rows, and copying rows or cell blocks to paste, replace
 * or merge them. Most tests choose the column a job works on by setting the current cell, then
 * assert the resulting rows, the field settings or the modified flag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SolmeLor;
using Xunit;
using static WELVINIA.Tests.SolmeLorUi;

namespace WELVINIA.Tests
{
	// The column and row jobs of the field and edit menus, each confirmed in its message box.
	[Collection("SolmeLor")]
	public class TableJobTests
	{
		[Fact]
		public void DeleteFieldRemovesTheCurrentColumnAndItsSettings()
		{
			string file = Csv("a,b,c\r\n1,2,3\r\n");
			File.WriteAllText(Path.ChangeExtension(file, ".xde"), "<fields><field name=\"c\" text=\"C\" type=\"number\" /></fields>");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				// Column index 1 is b, the column the delete works on.
				view.CurrentCell = view[1, 0];

				Answer(() => view.DeleteField(), OK);

				Assert.Equal(new[] { "a", "c" }, Headers(view));
				Assert.Equal(new[] { "1|3" }, Cells(view));
				// The settings of c move with it to index 1, so settings follow their column
				// rather than its position.
				Assert.Equal(FieldType.Number, view.SM.Fields[1].DataType);
			});
		}

		[Fact]
		public void DeleteRepeatFieldKeepsTheFirstRowOfEachKey()
		{
			string file = Csv("k,v\r\na,1\r\nb,2\r\na,3\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.CurrentCell = view[0, 0];

				Answer(() => view.DeleteRepeatField(), OK);

				// Key a appears in rows 1 and 3; the later one, a|3, is dropped.
				Assert.Equal(new[] { "a|1", "b|2" }, Cells(view));
				Assert.True(view.Modify);
			});
		}

		[Fact]
		public void CopyFieldAppendsACopyOfTheColumn()
		{
			string file = Csv("k,v\r\na,1\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.CurrentCell = view[1, 0];

				Answer(() => view.CopyField(), OK);

				// The copy is added after the last column, with -复制 appended to its name.
				Assert.Equal(new[] { "k", "v", "v-复制" }, Headers(view));
				Assert.Equal(new[] { "a|1|1" }, Cells(view));
				Assert.Equal(3, view.SM.Fields.Count);
			});
		}

		[Fact]
		public void FormatFieldNormalisesCasFloatAndDatetimeColumns()
		{
			string file = Csv("cas,price,when\r\n64/7/5,abc,soon\r\n64-17-5,1.5,2023-01-02\r\n");
			File.WriteAllText(Path.ChangeExtension(file, ".xde"), "<fields><field name=\"cas\" type=\"cas\" /><field name=\"price\" type=\"float\" /><field name=\"when\" type=\"datetime\" /></fields>");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				// Each column is formatted by its own job, chosen by moving the current cell
				// before each call.
				for (int col = 0; col < 3; col++)
				{
					view.CurrentCell = view[col, 0];
					Answer(() => view.FormatField(), OK);
				}

				// Invalid values are replaced: 64/7/5 becomes 64-07-5, abc becomes 0 and soon
				// becomes the current time; the valid second row stays as it was.
				Assert.Equal("64-07-5", view.Csv.RowAll[0][0]);
				Assert.Equal("0", view.Csv.RowAll[0][1]);
				Assert.True(DateTime.Now - DateTime.Parse(view.Csv.RowAll[0][2]) < TimeSpan.FromMinutes(1));
				Assert.Equal(new[] { "64-17-5", "1.5", "2023-01-02" }, view.Csv.RowAll[1]);
			});
		}

		[Fact]
		public void DeleteRemovesTheSelectedRowsTheFirstOneToo()
		{
			string file = Csv("n\r\n1\r\n2\r\n3\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.Rows[0].Selected = true;
				view.Rows[2].Selected = true;

				view.Delete();

				// Rows 0 and 2 are both removed, leaving only the middle row.
				Assert.Equal(new[] { "2" }, Cells(view));
			});
		}

		[Fact]
		public void CopiedRowsArePastedInTheirOrderAtTheCurrentRow()
		{
			string file = Csv("n\r\n1\r\n2\r\n3\r\n");
			Run(form =>
			{
				CsvDataView view = Open(form, file);
				view.Rows[2].Selected = true;
				view.Rows[1].Selected = true;
				form.RowClipboard = view.CopyRow();
				view.ClearSelection();
				view.CurrentCell = view[0, 0];

				Assert.True(view.PasteRow(form.RowClipboard));

				// Rows selected as 2 then 1 are copied in table order, 2 then 3, and inserted at
				// row 0 ahead of the existing rows.
				Assert.Equal(new[] { "2", "3", "1", "2", "3" }, Cells(view));
			});
		}

		[Fact]
		public void ACopiedBlockOfCellsIsPastedInItsRowOrder()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv("a,b,c\r\n1,2,3\r\n4,5,6\r\n7,8,9\r\n"));
				view.ClearSelection();
				foreach (int[] cell in new[] { new[] { 1, 0 }, new[] { 2, 0 }, new[] { 1, 1 }, new[] { 2, 1 } })
					view[cell[0], cell[1]].Selected = true;
				form.RowClipboard = view.CopyRow();
				view.ClearSelection();
				foreach (int[] cell in new[] { new[] { 0, 1 }, new[] { 1, 1 }, new[] { 0, 2 }, new[] { 1, 2 } })
					view[cell[0], cell[1]].Selected = true;

				Assert.True(view.PasteRow(form.RowClipboard));

				// The copied block is columns b and c of rows 0 and 1 (2,3 and 5,6); pasting it
				// into a and b of rows 1 and 2 turns 4|5|6 into 2|3|6 and 7|8|9 into 5|6|9.
				Assert.Equal(new[] { "1|2|3", "2|3|6", "5|6|9" }, Cells(view));
				// A cell of the blank entry row is left out of the copy.
				view.ClearSelection();
				view[0, 2].Selected = true;
				view[0, 3].Selected = true;
				// With three data rows, index 3 is that entry row, leaving one copied row.
				Assert.Single(view.CopyRow().RowAll);
			});
		}

		[Fact]
		public void PasteReplaceReplacesTheRowsWithTheSameKey()
		{
			string target = Csv("k,v\r\n1,a\r\n2,b\r\n");
			string source = Csv("k,v\r\n2,B\r\n3,C\r\n");
			Run(form =>
			{
				CsvDataView from = Open(form, source);
				from.Rows[0].Selected = true;
				from.Rows[1].Selected = true;
				form.RowClipboard = from.CopyRow();
				CsvDataView view = Open(form, target);
				view.CurrentCell = view[0, 0];

				int count = 0;
				Answer(() => count = view.PasteReplace(form.RowClipboard), OK);

				// Only key 2 matches a target row, so one row is replaced and the unmatched 3|C is
				// not added.
				Assert.Equal(1, count);
				Assert.Equal(new[] { "1|a", "2|B" }, Cells(view));
			});
		}

		[Fact]
		public void PasteMergeFillsTheEmptyCellsOfRowsWithTheSameKey()
		{
			string target = Csv("k,v,w\r\n1,,x\r\n2,b,\r\n");
			string source = Csv("k,v,w\r\n1,A,X\r\n");
			Run(form =>
			{
				CsvDataView from = Open(form, source);
				from.Rows[0].Selected = true;
				form.RowClipboard = from.CopyRow();
				CsvDataView view = Open(form, target);
				view.CurrentCell = view[0, 0];

				int count = 0;
				Answer(() => count = view.PasteMerge(form.RowClipboard), OK);

				Assert.Equal(1, count);
				// Only the empty v of key 1 is filled; its non-empty w keeps x, and row 2 is
				// untouched.
				Assert.Equal(new[] { "1|A|x", "2|b|" }, Cells(view));
			});
		}
	}
}
