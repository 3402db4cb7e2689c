/*
 * Runs the CSV view's find, replace, find-all, replace-all, insert-all and add-all jobs on one
 * small table, then drives the find dialog that calls them, checking the returned row index or
 * count and the cells afterwards. Each test works inside Run on a form and opens Table through
 * Open and Csv from SolmeLorUi. The Collection attribute keeps these tests from running in
 * parallel with others in the same xUnit collection.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SolmeLor;
using Xunit;
using static WELVINIA.Tests.SolmeLorUi;

namespace WELVINIA.Tests
{
	// The jobs of the find and replace dialog, with the arguments it takes from its fields.
	[Collection("SolmeLor")]
	public class FindReplaceTests
	{
		/// <summary>
		/// The first row names the columns, so column 0 holds Apple, apple pie and Pear, and column
		/// 1 holds fruit, cake and fruit.
		/// </summary>
		const string Table = "name,kind\r\nApple,fruit\r\napple pie,cake\r\nPear,fruit\r\n";

		[Fact]
		public void FindMovesToTheNextMatchInTheColumn()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));

				Assert.Equal(0, view.Find("apple", 0, 0, true, false));
				Assert.Equal(1, view.Find("apple", 1, 0, false, false));
				// Besides returning the row, Find moves the current cell to it.
				Assert.Equal(1, view.CurrentCell.RowIndex);
				Assert.Equal(-1, view.Find("apple", 0, 0, false, true));
				Assert.Equal(0, view.Find("APPLE", 0, 0, true, true));
			});
		}

		[Fact]
		public void ReplaceChangesTheNextMatchOnly()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));

				// Starting at row 0 in column 1, only row 0's fruit changes and its row index
				// comes back; Pear's fruit in row 2 stays.
				Assert.Equal(0, view.Replace("fruit", "veg", 0, 1, false, false));

				Assert.Equal(new[] { "Apple|veg", "apple pie|cake", "Pear|fruit" }, Cells(view));
			});
		}

		[Fact]
		public void FindAllSelectsEveryMatchingRow()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));

				view.FindAll("fruit", 1, false, true);

				// Selected rows come back in no set order, so they are sorted before comparing.
				Assert.Equal(new[] { 0, 2 }, view.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i));
			});
		}

		[Fact]
		public void ReplaceAllChangesEveryMatch()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));

				// The count is 2, one for row 0 and one for row 2.
				Assert.Equal(2, view.ReplaceAll("fruit", "veg", 1, false, false));

				Assert.Equal(new[] { "Apple|veg", "apple pie|cake", "Pear|veg" }, Cells(view));
			});
		}

		[Fact]
		public void InsertAllPutsTheTextBeforeEveryMatch()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));

				Assert.Equal(2, view.InsertAll("apple", "red ", 0, true, false));

				Assert.Equal(new[] { "red Apple|fruit", "red apple pie|cake", "Pear|fruit" }, Cells(view));
			});
		}

		[Fact]
		public void AddAllPutsTheTextAfterEveryMatch()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));

				Assert.Equal(1, view.AddAll("Pear", "s", 0, false, true));

				Assert.Equal(new[] { "Apple|fruit", "apple pie|cake", "Pears|fruit" }, Cells(view));
			});
		}

		[Fact]
		public void TheDialogRunsTheJobOnTheCurrentTableAndGoesOnFromTheLastMatch()
		{
			Run(form =>
			{
				CsvDataView view = Open(form, Csv(Table));
				FormFind find = new FormFind(form);
				find.Show(form);
				find.FillFields();
				find.txtFind.Text = "fruit";
				find.cmbField.SelectedIndex = 1;
				// The buttons are found by their captions.
				Button next = All<Button>(find).First(b => b.Text == "查找下一个");

				next.PerformClick();
				Assert.Equal(0, view.CurrentCell.RowIndex);
				// The second click goes on from row 0 to row 2, the next fruit.
				next.PerformClick();
				Assert.Equal(2, view.CurrentCell.RowIndex);

				find.txtReplace.Text = "veg";
				All<Button>(find).First(b => b.Text == "全部替换").PerformClick();
				Assert.Equal(new[] { "Apple|veg", "apple pie|cake", "Pear|veg" }, Cells(view));
				Assert.True(view.Modify);
				find.Dispose();
			});
		}
	}
}
