using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "*": multiplies "value" by "number" and returns the product as a double.
	/// </summary>
	public class WELVINIAMethodCalculateMultiplication : XMLSIMethod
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
		public string Name { get { return "*"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return new string[] { "value", "number" }; } }

		/// <summary>
		/// メソッドの実行
		/// </summary>
		/// <param name="shell">処理系</param>
		/// <param name="node">構文ノード</param>
		/// <returns>処理結果</returns>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// 引数の取得
			double valueA;
			// Both arguments are read as doubles. Integer products above 2^53 may lose precision,
			// and overflow gives infinity rather than an error.
			if(!node.TryGetAttribute(shell, 0, out valueA)) { return WELVINIAReturn.Error; }
			double valueB;
			if(!node.TryGetAttribute(shell, 1, out valueB)) { return WELVINIAReturn.Error; }

			// 代入
			node.SetReturnValue(shell, valueA * valueB);

			return WELVINIAReturn.Continue;
		}
	}
}
