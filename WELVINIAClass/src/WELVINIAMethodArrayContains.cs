/*
 * Implements the script method "contains". It checks whether the referenced array holds the
 * argument value and returns 1 or 0 as a number. The target must be an ArrayList; otherwise a type
 * error is raised on the reference.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodArrayContains : XMLSIMethod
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
		public XMLSIClass Return { get { return WELVINIAScript.Number; } }

		/// <summary>
		/// メソッド名を取得する
		/// </summary>
		/// <value>メソッド名</value>
		public string Name { get { return "contains"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return new string[] { "value" }; } }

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
			object valueB;
			if(!node.TryGetAttribute(shell, 0, out valueB)) { return WELVINIAReturn.Error; }

			// 処理
			ArrayList list = (ArrayList)refA;
			// Convert.ToInt32 turns the bool into 1 or 0 to fit the Number return type.
			// ArrayList.Contains compares with Equals, so a boxed int 2 does not match a boxed
			// double 2.0.
			node.SetReturnValue(shell, Convert.ToInt32(list.Contains(valueB)));

			return WELVINIAReturn.Continue;
		}
	}
}
