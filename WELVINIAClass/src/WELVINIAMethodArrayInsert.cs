using System.Collections;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "insert": places a value at an index and shifts later elements one place up.
	/// </summary>
	public class WELVINIAMethodArrayInsert : XMLSIMethod
	{
		/// <summary>
		/// メソッドが所属しているクラスを設定する
		/// </summary>
		/// <value>所属しているクラス</value>
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } } private XMLSIClass _Parent;

		/// <summary>
		/// メソッドの戻り型を取得する
		/// </summary>
		/// <value>メソッドの戻り型</value>
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }

		/// <summary>
		/// メソッド名を取得する
		/// </summary>
		/// <value>メソッド名</value>
		public string Name { get { return "insert"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return new string[] { "index", "value" }; } }

		/// <summary>
		/// メソッドの実行
		/// </summary>
		/// <param name="shell">処理系</param>
		/// <param name="node">構文ノード</param>
		/// <returns>処理結果</returns>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// 値取得
			object refA;
			if(!node.TryGetRef(shell, out refA)) { return WELVINIAReturn.Error; }

			// メソッドの実行
			if(!(refA is ArrayList)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }

			// 引数の取得
			int valueB;
			// Arguments are read in order: first the index as an int, then the value.
			if(!node.TryGetAttribute(shell, 0, out valueB)) { return WELVINIAReturn.Error; }
			object valueC;
			if(!node.TryGetAttribute(shell, 1, out valueC)) { return WELVINIAReturn.Error; }

			// 処理
			ArrayList list = (ArrayList)refA;
			// The index may equal Count to append. For example, inserting at 1 into [a, b] gives
			// [a, value, b]. An index below 0 or above Count raises an argument error on argument 0.
			if(valueB >= 0 && valueB <= list.Count) { list.Insert(valueB, valueC); }
			else { return shell.ThrowError(node, WELVINIAErrorType.Range, 0); }

			return WELVINIAReturn.Continue;
		}
	}
}
