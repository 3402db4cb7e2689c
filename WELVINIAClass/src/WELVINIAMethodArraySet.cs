/*
 * Implements the script method "set". It replaces the element at an existing index of the
 * referenced array with a new value, in place. Unlike insert, set never grows the list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodArraySet : XMLSIMethod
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
		public string Name { get { return "set"; } }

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
			int index;
			if(!node.TryGetAttribute(shell, 0, out index)) { return WELVINIAReturn.Error; }
			object value;
			// Both arguments are read before the range check, so a bad value argument reports its
			// error even when the index is also out of range.
			if(!node.TryGetAttribute(shell, 1, out value)) { return WELVINIAReturn.Error; }

			// 処理
			ArrayList list = (ArrayList)refA;
			// For [a, b], index 1 gives [a, value]. Index 2 equals Count and raises a range error
			// on argument 0.
			if(index >= 0 && index < list.Count) { list[index] = value; }
			else { return shell.ThrowError(node, WELVINIAErrorType.Range, 0); }

			return WELVINIAReturn.Continue;
		}
	}
}
