using System;
using System.Collections;
using System.Linq;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "removeAt": deletes the element at a zero-based index and shifts later
	/// elements down.
	/// </summary>
	public class WELVINIAMethodArrayRemoveAt : XMLSIMethod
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
		public string Name { get { return "removeAt"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return new string[] { "index" }; } }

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
			int index;
			if(!node.TryGetAttribute(shell, 0, out index)) { return WELVINIAReturn.Error; }

			// 処理
			ArrayList list = (ArrayList)refA;
			// An index at or past Count is ignored without error, unlike get and set. For example,
			// removing 5 from a list of 3 leaves the list as it is.
			if(index >= 0 && index < list.Count) { list.RemoveAt(index); }

			return WELVINIAReturn.Continue;
		}
	}
}
