using System.Collections;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Default method of the list class. Its return type is the owning class, not a fixed type.
	/// </summary>
	public class WELVINIAMethodArrayDefault : XMLSIMethod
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
		public string Name { get { return ""; } }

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
			// With no argument, a new empty list is the result.
			if(node.ContainsAttribute(0))
			{
				// 引数の取得
				object arrayA;
				if(!node.TryGetAttribute(shell, 0, out arrayA)) { return WELVINIAReturn.Error; }
				// An argument that is not already a list is rejected as a class error on argument
				// 0. No conversion is attempted.
				if(!(arrayA is ArrayList)) { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }

				// 代入
				node.SetReturnValue(shell, arrayA);
			}
			else
			{
				node.SetReturnValue(shell, new ArrayList());
			}
			return WELVINIAReturn.Continue;
		}
	}
}
