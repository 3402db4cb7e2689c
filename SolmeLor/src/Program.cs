/*
 * Runs the application as a single instance and passes a path given on the command line to
 * whichever window ends up open. Main looks for another process with the same name and a window
 * title. If it finds one, it sends the first argument to that window as a WM_COPYDATA message with
 * command 1045 and brings it to the front. Otherwise it creates MainForm, sends the argument to
 * the new form's own handle, and starts the message loop. PropertyField describes one data field,
 * and its Check and GetCheckText methods share the same rules for each field type.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Welneza;

namespace SolmeLor
{
	static class Program
	{
		/// <summary>
		/// Set only in the branch that starts a new instance; it stays null when the argument goes
		/// to an existing instance.
		/// </summary>
		public static MainForm MainWindow;

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			System.Diagnostics.Process process = RunningInstance();
			if (process != null)
			{
				//Set the real instance to foreground window
				OpenEditor(process.MainWindowHandle);
				Win32.SetForegroundWindow(process.MainWindowHandle);
			}
			else
			{
				MainWindow=new MainForm();
				// Reading Handle creates the window, so SendMessage can call the form's window
				// procedure directly on this thread before Application.Run starts.
				OpenEditor(MainWindow.Handle);
				Application.Run(MainWindow);
			}
			
		}

		static void OpenEditor(IntPtr handle)
		{
			string[] args = System.Environment.GetCommandLineArgs();

			if (args.Length >1)
			{//去的打开的文件夹
				// dwData is zero here, so the receiver gets no sender handle from this call.
				SendText(1045, IntPtr.Zero, handle, args[1]);
			}
		}

		public static void SendText(int cmd,IntPtr sendHandle, IntPtr receiveHandle,string text)
		{
			CopyDataStruct cds;
			cds = new CopyDataStruct();
			// The text goes as Encoding.Default bytes with no terminator, so TryGetText must
			// decode with the same encoding and take cbData as the length.
			byte[] sarr = Encoding.Default.GetBytes(text);
			int len = sarr.Length;
			cds.lpData = System.Runtime.InteropServices.Marshal.AllocHGlobal(len);
			cds.cbData = len;
			cds.dwData = sendHandle;
			System.Runtime.InteropServices.Marshal.Copy(sarr, 0, cds.lpData, len);
			Win32.SendMessage(receiveHandle, Win32.WM_COPYDATA, cmd, ref cds);
			// Freeing the buffer right away is valid because SendMessage blocks until the receiver
			// returns, and TryGetText copies the bytes out during that handling.
			System.Runtime.InteropServices.Marshal.FreeHGlobal(cds.lpData);		
		}



		public static bool TryGetText(IntPtr param, out string str, out IntPtr send)
		{
			// param must be the lParam of a WM_COPYDATA message. This method always returns true
			// and does no checks.
			CopyDataStruct cds = (CopyDataStruct)System.Runtime.InteropServices.Marshal.PtrToStructure(param, typeof(CopyDataStruct));
			send = cds.dwData;
			byte[] sarr = new byte[cds.cbData];
			System.Runtime.InteropServices.Marshal.Copy(cds.lpData, sarr, 0, sarr.Length);
			str = Encoding.Default.GetString(sarr);
			return true;
		}


		public static System.Diagnostics.Process RunningInstance()
		{
			System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
			System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(current.ProcessName);

			//Loop through the running processes in with the same name
			foreach (System.Diagnostics.Process process in processes)
			{
				//Ignore the current process
				if (process.Id != current.Id)
				{
					//Make sure that the process is running from the exe file.
					if (System.Reflection.Assembly.GetExecutingAssembly().
						 Location.Replace("/", "\\") == current.MainModule.FileName)
					{
						// Returns the first other process with a non-empty window title, so an
						// instance that has no main window yet is passed over.
						if ((null != process) && (string.Empty != process.MainWindowTitle))
							return process;
					}
				}
			}
			//No other instance was found, return null.
			return null;
		}
	}

	

	/// <summary>
	/// 字段描述
	/// </summary>
	public class PropertyField
	{
		/// <summary>
		/// 字段类型
		/// </summary>
		public FieldType DataType=FieldType.Text;

		/// <summary>
		/// 旧字段名称
		/// </summary>
		public string OldName;

		/// <summary>
		/// 字段值
		/// </summary>
		public string Value;
		/// <summary>
		/// 字段名称
		/// </summary>
		public string Name;
		/// <summary>
		/// 字段描述
		/// </summary>
		public string Text;
		/// <summary>
		/// 允许为空
		/// </summary>
		public bool allowEmpty = true;
		/// <summary>
		/// 扩展范围
		/// </summary>
		public string Extend;
		/// <summary>
		/// 字段数据库样式
		/// </summary>
		public int Size = 0;
		/// <summary>
		/// 设置类型
		/// </summary>
		public void SetType(string type)
		{
			// Type names must be lowercase and match exactly. Any unknown name, such as "bit",
			// falls back to Text.
			switch (type)
			{
				case "number":
				case "integer":
				case "decimal":
				case "identity":
					DataType = FieldType.Number;
					break;
				case "string":
				case "varchar":
				case "nvarchar":
				case "text":
				case "ntext":
				case "char":
				case "nchar":
					DataType = FieldType.Text;
					break;
				case "cas":
					DataType = FieldType.Cas;
					break;
				case "datetime":
					DataType = FieldType.Datetime;
					break;
				case "file":
					DataType = FieldType.File;
					break;
				case "float":
					DataType = FieldType.Float;
					break;
				default:
					DataType = FieldType.Text;
					break;
			}
		}
		/// <summary>
		/// 检查字段值
		/// </summary>
		public bool Check(string val,PropertyControl ctrl)
		{
			if (!allowEmpty)
			{
				if (string.IsNullOrEmpty(val))
				{
					return false;
				}
			}
			switch (DataType)
			{
				case FieldType.Text:
					// A Size of 0 means no length limit. With Size 10, a 12-character value fails.
					if (Size != 0 && val.Length > Size)
					{
						return false;
					}
					break;
				case FieldType.Number:
					double d;
					if (!double.TryParse(val, out d))
					{
						return false;
					}
					break;
				case FieldType.Datetime:
					DateTime dtme;
					if (!DateTime.TryParse(val, out dtme))
					{
						return false;
					}
					break;
				case FieldType.Cas:
					if (!System.Text.RegularExpressions.Regex.IsMatch(val, @"^(\d+)-(\d+)-(\d+)$"))
					{
						return false;
					}
					break;
				case FieldType.File:
					if (string.IsNullOrEmpty(val))
					{
						return true;
					}
					// Value serves as a folder between the root and the file name. For example,
					// ROOT "C:\data\", Value "img\" and val "a.png" give "C:\data\img\a.png".
					string path = ctrl.ROOT + Value + val;
					if (!System.IO.File.Exists(path))
					{
						return false;
					}
					break;
			}


			return true;
		}

		/// <summary>
		/// Gives the message for the first rule that fails, in the same order as Check. It returns
		/// null when no message applies.
		/// </summary>
		public string GetCheckText(string val,PropertyControl ctrl)
		{
			if (!allowEmpty)
			{
				if (string.IsNullOrEmpty(val))
				{
					return "当前值不能为空！";
				}
			}
			switch (DataType)
			{
				case FieldType.Text:
					if (Size != 0 && val.Length > Size)
					{
						return "当前值长度为" + val.Length + "不能超过+" + Size + "个字！";
					}
					break;
				case FieldType.Number:
					double d;
					if (!double.TryParse(val, out d))
					{
						return "当前值必须是一个数字类型！";
					}
					break;
				case FieldType.Datetime:
					DateTime dtme;
					if (!DateTime.TryParse(val, out dtme))
					{
						return "当前值必须是一个日期类型！";
					}
					break;
				case FieldType.File:
					if (string.IsNullOrEmpty(val))
					{
						return null;
					}
					string path = ctrl.ROOT + Value + val;
					if (!System.IO.File.Exists(path))
					{
						return path+" 文件不存在！";
					}
					break;
			}


			return null;
		}
		//附件
		public string GetFile(string val,PropertyControl ctrl)
		{
			if (string.IsNullOrEmpty(val))
			{
				return null;
			}

			if (FieldType.File == DataType)
			{
				string path = ctrl.ROOT + Value + val;
				return path;
			}
			return null;
		}

		public string GetDataType()
		{
			return DataType.ToString().ToLower();
		}

		public string GetExtend()
		{
			return Extend;
		}

		/// <summary>
		/// Any text that cannot be parsed, such as "abc", sets Size to 0, which removes the length
		/// limit.
		/// </summary>
		public void SetSize(string v)
		{
			try
			{
				Size = Convert.ToInt32(v);
			}
			catch
			{
				Size = 0;
			}
		}
		public string GetSize()
		{
			return Size.ToString();
		}
		public void SetExtend(string v)
		{
			// Only the exact string "required" makes the field mandatory, and any other value
			// makes it optional again.
			if ("required" == v)
			{
				allowEmpty = false;
			}
			else
			{
				allowEmpty = true;
			}
			Extend = v;
		}

		public bool HasExtend(string v)
		{
			if (Extend == null)
			{
				return false;
			}
			// This is a substring test, so HasExtend("req") is true when Extend is "required".
			if (Extend.IndexOf(v) >= 0)
			{
				return true;
			}
			return false;
		}
	}
}
