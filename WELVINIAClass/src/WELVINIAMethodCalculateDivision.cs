using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "/": divides "value" by "number" as doubles, so 7 / 2 gives 3.5, not 3.
	/// </summary>
	public class WELVINIAMethodCalculateDivision : XMLSIMethod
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
		public string Name { get { return "/"; } }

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
			if(!node.TryGetAttribute(shell, 0, out valueA)) { return WELVINIAReturn.Error; }
			double valueB;
			// A zero divisor raises no error: 1 / 0 gives infinity and 0 / 0 gives NaN.
			if(!node.TryGetAttribute(shell, 1, out valueB)) { return WELVINIAReturn.Error; }

			// 代入
			node.SetReturnValue(shell, valueA / valueB);

			return WELVINIAReturn.Continue;
		}
	}
}
