/*
 * Implements the script method "toString". It joins the referenced array's elements into one
 * string, putting the split argument between neighbours but not after the last element. Elements
 * go through StringBuilder.Append(object), which uses each element's ToString and appends nothing
 * for null.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodArrayToString : XMLSIMethod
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
		public XMLSIClass Return { get { return WELVINIAScript.String; } }

		/// <summary>
		/// メソッド名を取得する
		/// </summary>
		/// <value>メソッド名</value>
		public string Name { get { return "toString"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return new string[] { "split" }; } }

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
			string valueB;
			if(!node.TryGetAttribute(shell, 0, out valueB)) { return WELVINIAReturn.Error; }

			// 処理
			ArrayList list = (ArrayList)refA;
			StringBuilder idb = new StringBuilder();
			for(int i = 0; i < list.Count; i++)
			{
				// The last element gets no separator: [1, 2, 3] with "," gives "1,2,3". An empty
				// list gives an empty string, and a single element is written alone.
				if(i < list.Count - 1) {
					idb.Append(list[i]);
					idb.Append(valueB);
				}
				else {
					idb.Append(list[i]);
				}
			}

			// 代入
			node.SetReturnValue(shell, idb.ToString());

			return WELVINIAReturn.Continue;
		}
	}
}
