/*
 * Exposes file-path helpers and text-format operations as named script methods, each class
 * implementing XMLSIMethod with a script-facing name, parameter names and a return class. Execute
 * reads the node's attributes by position (index 0 is the first name in Parameters), calls into
 * System.IO or the format object, stores the result through SetReturnValue and returns Continue. A
 * failed attribute read returns Error at once without setting a result, while caught I/O
 * exceptions go through shell.ThrowError as IO errors. The format methods first fetch the object
 * they are called on with TryGetRef and reject anything that is not a WELVINIATextFormat.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using WELVINIA;




namespace WELVINIAClass
{
	public class WELVINIAMethodFileGetFileName:XMLSIMethod
	{
		private XMLSIClass _Parent;
		/// <summary>
		/// Only stored here for whoever registers the method; in the file-path classes nothing
		/// reads it back.
		/// </summary>
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "getFileName";}}
		public string[]	Parameters {get{string[]ws={"path"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			// Reads attribute 0, which the Parameters array names "path"; on failure Execute stops
			// with Error and leaves the node's return value untouched.
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			
			// Pure string work with no disk access, so it needs no try block, e.g.
			// "docs/a/report.txt" gives "report.txt".
			node.SetReturnValue(shell,Path.GetFileName(p));
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetFileTitle:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "getFileTitle";}}
		public string[]	Parameters {get{string[]ws={"path"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			
			// Drops the directory and the last extension only, e.g. "docs/a/report.tar.gz" gives
			// "report.tar".
			node.SetReturnValue(shell,Path.GetFileNameWithoutExtension(p));
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetFileInfo:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		private XMLSIClass _Return;
		/// <summary>
		/// Looks up the "map" class on first read and caches it in _Return, so later reads skip
		/// GetClass.
		/// </summary>
		public XMLSIClass Return {get{if(_Return==null)_Return=WELVINIAScript.GetClass("map");return _Return;}}

		public string	Name {get{return "getFileInfo";}}
		public string[]	Parameters {get{string[]ws={"path"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			try
			{
				// Creating the FileInfo does not itself touch the disk; reading Length on a
				// missing file throws, which lands in the catch below as an IO error.
				FileInfo f=new FileInfo(p);
				// The script receives a map with exactly three keys: Length in bytes and the two
				// timestamps as DateTime values.
				Hashtable h=new Hashtable();
				h["Length"]=f.Length;
				h["LastWriteTime"]=f.LastWriteTime;
				h["CreationTime"]=f.CreationTime;
				node.SetReturnValue(shell,h);
			}
			catch(Exception e)
			{
				return shell.ThrowError(node,WELVINIAErrorType.IO,e.Message);
			}
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetDirectoryName:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "getDirectoryName";}}
		public string[]	Parameters {get{string[]ws={"path"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			
			// e.g. "docs/a/report.txt" gives "docs/a"; for a root path such as "C:\"
			// Path.GetDirectoryName yields null, which is stored as is.
			node.SetReturnValue(shell,Path.GetDirectoryName(p));
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetFiles:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		private XMLSIClass _Return;
		public XMLSIClass Return {get{if(_Return==null)_Return=WELVINIAScript.GetClass("array");return _Return;}}

		public string	Name {get{return "getFiles";}}
		public string[]	Parameters {get{string[]ws={"path","search"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			
			FileInfo[]fi;
			ArrayList w=new ArrayList();
			
			// A missing directory is not an error: the script gets an empty array instead.
			if(Directory.Exists(p))
			{
				DirectoryInfo d=new DirectoryInfo(p);
				// The search pattern is optional, so presence is checked before reading; without
				// it every file in the directory is listed, e.g. "*.txt" limits the list to text
				// files.
				if(node.ContainsAttribute(1))
				{
					string s;
					if(!node.TryGetAttribute(shell,1,out s))
						return WELVINIAReturn.Error;
					fi=d.GetFiles(s);
				}
				else
					fi=d.GetFiles();
				
				foreach(FileInfo f1 in fi)
				{
					// Only bare names are collected, not full paths, so callers must join them
					// with the path themselves.
					w.Add(f1.Name);
				}
			}
			node.SetReturnValue(shell,w);
			
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetDirectories:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		private XMLSIClass _Return;
		public XMLSIClass Return {get{if(_Return==null)_Return=WELVINIAScript.GetClass("array");return _Return;}}

		/// <summary>
		/// Scripts must call the method by exactly this string.
		/// </summary>
		public string	Name {get{return "getDirectoryes";}}
		public string[]	Parameters {get{string[]ws={"path","search"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			
			ArrayList w=new ArrayList();
			
			if(Directory.Exists(p))
			{
				// Any exception from listing, such as denied access, is dropped; GetDirectories
				// throws before anything is added, so the script then gets an empty array and
				// execution continues.
				try
				{
					DirectoryInfo d=new DirectoryInfo(p);
					DirectoryInfo[]ds=d.GetDirectories();
					for(int i=0;i<ds.Length;i++)
						w.Add(ds[i].Name);
				}
				catch
				{
				}
			}
			node.SetReturnValue(shell,w);
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetMapPath:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "getMapPath";}}
		public string[]	Parameters {get{string[]ws={"path"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			// ROOT and the script path are joined by plain concatenation, so the separator between
			// them must come from one of the two strings.
			p=WELVINIAHelper.GetMapPath(shell.Environ.Location.ROOT+p);
			node.SetReturnValue(shell,p);
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileReadText:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "readText";}}
		public string[]	Parameters {get{string[]ws={"path"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			try
			{
				// Reads the whole file into one string; the reader closes only when ReadToEnd
				// succeeds.
				StreamReader sr=File.OpenText(p);
				string s=sr.ReadToEnd();
				sr.Close();
				node.SetReturnValue(shell,s);
			}
			catch(Exception e)
			{
				return shell.ThrowError(node,WELVINIAErrorType.IO,e.Message);
			}
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileSaveText:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		/// <summary>
		/// Declared as returning Null, and Execute sets no return value on success.
		/// </summary>
		public XMLSIClass Return {get{return WELVINIAScript.Null;}}

		public string	Name {get{return "saveText";}}
		public string[]	Parameters {get{string[]ws={"path","text"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string p;
			if(!node.TryGetAttribute(shell,0,out p))
				return WELVINIAReturn.Error;
			
			string s;
			if(!node.TryGetAttribute(shell,1,out s))
				return WELVINIAReturn.Error;
			try
			{
				// The false argument overwrites any existing file instead of appending; with
				// Encoding.UTF8 the writer emits a byte-order mark first.
				StreamWriter sr=new StreamWriter(p,false,System.Text.Encoding.UTF8);
				sr.Write(s);
				sr.Close();
			}
			catch(Exception e)
			{
				return shell.ThrowError(node,WELVINIAErrorType.IO,e.Message);
			}
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFileGetSafeName:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "getSafeName";}}
		public string[]	Parameters {get{string[]ws={"path","name"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			string w;
			if(!node.TryGetAttribute(shell,0,out w))
				return WELVINIAReturn.Error;

			string p;
			if(!node.TryGetAttribute(shell,1,out p))
				return WELVINIAReturn.Error;

			// Folder and name are joined by plain concatenation, so the folder string needs its
			// own trailing separator.
			string s=w+p;
			if(!File.Exists(s))
			{
				node.SetReturnValue(shell,s);
			}
			else
			{
				// Numbering starts at 1 and is inserted before the extension, e.g. with w "up/"
				// and "a.txt" taken, it tries "up/a1.txt", then "up/a2.txt", and so on until one
				// is free.
				int n=1;
				string p1=Path.GetFileNameWithoutExtension(s);
				string e=Path.GetExtension(s);
				while(true)
				{
					// The candidate is rebuilt from w plus the bare title, so any folder part
					// inside the name argument is not kept.
					s=w+p1+n.ToString()+e;
					if(!File.Exists(s))
					{
						node.SetReturnValue(shell,s);
						break;
					}
					n++;
				}
			}
			return WELVINIAReturn.Continue;
		}
	}
}


namespace WELVINIAClass
{
	public class WELVINIAMethodFormatGet:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		/// <summary>
		/// The declared return class is whatever class this method is attached to.
		/// </summary>
		public XMLSIClass	Return {get{return _Parent;}}

		public string	Name {get{return "get";}}
		public string[]	Parameters {get{string[]ws={"name"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			object o;
			// Fetches the object the method is invoked on, not an argument; failure ends the call
			// with Error.
			if(!node.TryGetRef(shell,out o))
				return WELVINIAReturn.Error;
			
			// Any other object type raises a Type error through ThrowRef.
			if(!(o is WELVINIATextFormat))
				return shell.ThrowRef(node,WELVINIAErrorType.Type);

			string s;
			if(!node.TryGetAttribute(shell,0,out s))
				return WELVINIAReturn.Error;
			// Stores whatever GetFormat returns for the given name as the call's result.
			node.SetReturnValue(shell,((WELVINIATextFormat)o).GetFormat(s));
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFormatSelect:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass	Return {get{return _Parent;}}

		public string	Name {get{return "select";}}
		public string[]	Parameters {get{string[]ws={"name"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			object o;
			if(!node.TryGetRef(shell,out o))
				return WELVINIAReturn.Error;
			
			if(!(o is WELVINIATextFormat))
				return shell.ThrowRef(node,WELVINIAErrorType.Type);

			string s;
			if(!node.TryGetAttribute(shell,0,out s))
				return WELVINIAReturn.Error;
			
			// A false from SetIndex means the name could not be selected; it becomes an Exist
			// error carrying the requested name, and success sets no return value.
			if(!((WELVINIATextFormat)o).SetIndex(s))
				return shell.ThrowError(node,WELVINIAErrorType.Exist,s);
			return WELVINIAReturn.Continue;
		}
	}
	public class WELVINIAMethodFormatToString:XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent{get{return _Parent;}set{_Parent=value;}}

		public XMLSIClass	Return {get{return WELVINIAScript.String;}}

		public string	Name {get{return "toString";}}
		public string[]	Parameters {get{string[]ws={"name"};return ws;}}
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
			object o;
			if(!node.TryGetRef(shell,out o))
				return WELVINIAReturn.Error;
			
			if(!(o is WELVINIATextFormat))
				return shell.ThrowRef(node,WELVINIAErrorType.Type);

			StringBuilder o1=new StringBuilder();
			WELVINIATextFormat t=(WELVINIATextFormat)o;
			// Run writes its output into o1; any result other than Continue is passed straight up,
			// so no partial text is stored as the return value.
			WELVINIAReturn b=t.Run(shell,node,o1);
			if(b!=WELVINIAReturn.Continue)
				return b;
			node.SetReturnValue(shell,o1.ToString());
			return WELVINIAReturn.Continue;
		}
	}

}
