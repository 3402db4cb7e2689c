/*
 * Implements the script method "foreach". It runs the node's body once for each element of the
 * referenced array. A WELVINIAMethodArray is installed as the shell's special entry, so the body
 * can read the current value and index. After that entry is installed, the previous entry returned
 * by SetEntry is put back before every exit. Break ends the loop, Next skips to the next element,
 * and any other result that is not Continue is passed up.
 */
using System;
using System.Collections;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodArrayForeach : XMLSIMethod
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
		public string Name { get { return "foreach"; } }

		/// <summary>
		/// メソッドの引数名のリストを取得する
		/// </summary>
		/// <value>メソッドの引数名のリスト</value>
		public string[] Parameters { get { return null; } }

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
			ArrayList array = (ArrayList)refA;
			// Wraps the same list, so the entry sees any changes the body makes to the elements.
			WELVINIAMethodArray methodArray = new WELVINIAMethodArray(array);

			// 特殊エントリー設定
			WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(methodArray.GetEntry));

			// 処理
			for(int i = 0; i < array.Count; i++)
			{
				// 値の設定
				methodArray.Index = i;

				// 処理系をローカルで実行
				WELVINIAReturn ret = WELVINIAScript.Run(shell, node);

				// 戻り値の判断
				if(ret == WELVINIAReturn.Break) { break; }
				else if(ret == WELVINIAReturn.Next) { continue; }
				else if(ret != WELVINIAReturn.Continue) { shell.SetEntry(entry); return ret; }
			}

			// 状態復元
			shell.SetEntry(entry);

			// Returns Continue even after Break, so a break only leaves this loop.
			return WELVINIAReturn.Continue;
		}
	}
}
