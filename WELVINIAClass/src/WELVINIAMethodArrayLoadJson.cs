using System.Collections;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "loadJson": builds a new list from JSON text. It does not read a target list.
	/// </summary>
	public class WELVINIAMethodArrayLoadJson : XMLSIMethod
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
		public XMLSIClass Return { get { return _Parent; } }

		/// <summary>
		/// メソッド名を取得する
		/// </summary>
		/// <value>メソッド名</value>
		public string Name { get { return "loadJson"; } }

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
			// 引数の取得
			string valueA;
			if(!node.TryGetAttribute(shell, 0, out valueA)) { return WELVINIAReturn.Error; }

			// 処理
			JavaScriptSerializer deserializer = new JavaScriptSerializer();
			ArrayList array;
			// A parse or conversion failure in this block gives null as the result instead of an
			// Error return, so scripts must test for null.
			try {
				// The JSON text must have an array at the top level to deserialize as a list.
				array = deserializer.Deserialize<ArrayList>(valueA);
				WELVINIAHelper.JsonToArray(array);
			}
			catch {
				// パースエラー
				array = null;
			}

			// 代入
			node.SetReturnValue(shell, array);

			return WELVINIAReturn.Continue;
		}
	}
}
