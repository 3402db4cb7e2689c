using System;
using System.Collections;
using System.Text;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "format": runs the body per element, appends text from the format argument,
	/// and returns the joined string.
	/// </summary>
	public class WELVINIAMethodArrayFormat : XMLSIMethod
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
		public string Name { get { return "format"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return new string[] { "format" }; } }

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
			object valueC;
			if(!node.TryGetAttribute(shell, 0, out valueC)) { return WELVINIAReturn.Error; }

			// 書式指定の取得
			if(!(valueC is WELVINIATextFormat)) { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }
			WELVINIATextFormat text = (WELVINIATextFormat)valueC;

			// 特殊エントリー設定
			ArrayList list = (ArrayList)refA;
			WELVINIAMethodArray array = new WELVINIAMethodArray(list);
			// Until the saved entry is restored, "value" and "index" resolve to the current
			// element and its position.
			WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(array.GetEntry));

			// 繰り返し
			WELVINIAReturn ret;
			StringBuilder builder = new StringBuilder();
			// Next (continue) skips the text for that element. Break stops early but keeps the text built
			// so far. An empty list gives an empty string.
			for(int i = 0; i < list.Count; i++)
			{
				// 値の設定
				array.Index = i;

				// 処理系をローカルで実行
				ret = WELVINIAScript.Run(shell, node);
				
				// 戻り値の判断
				if(ret == WELVINIAReturn.Break) { break; }
				else if(ret == WELVINIAReturn.Next) { continue; }
				else if(ret == WELVINIAReturn.Continue)
				{
					// 書式に従って文字列化
					ret = text.Run(shell, node, builder);
					if(ret != WELVINIAReturn.Continue) { shell.SetEntry(entry); return ret; }
				}
				else { shell.SetEntry(entry); return ret; }
			}

			// 状態復元
			shell.SetEntry(entry);
			node.SetReturnValue(shell, builder.ToString());

			return WELVINIAReturn.Continue;
		}
	}
}
