/*
 * Defines typed script values and the registry-based dispatcher that runs parsed node trees.
 * WELVINIAVar pairs a value with its XMLSIClass, through which methods are found by name.
 * ClassFactory maps class names to classes registered through Add, and the static properties cache
 * the built-in classes on first use. Run walks a node's children in order and hands each to
 * Process. Process resolves the node's method once, caches it on the node and executes it.
 */
using System;
using System.Collections.Generic;

namespace WELVINIA
{
	public struct WELVINIAVar
	{
		public XMLSIClass Type;
		public Object Value;

		public WELVINIAVar(XMLSIClass type, Object value)
		{
			this.Type = type;
			this.Value = value;
		}

		public XMLSIMethod GetMethod(string methodName)
		{
			// A default WELVINIAVar has a null Type, so it yields no method.
			if(Type != null)
				return Type.GetMethod(methodName);

			return null;
		}
	}

	public class WELVINIAFunction
	{
		public string[] Parameters;
		public WELVINIANode Node;
		public WELVINIAFunctionType Type;
		public string FileName;
		public int Position;
	}

	public class WELVINIAScript
	{
		/// <summary>
		/// This table is shared by every shell and keyed by XMLSIClass.Name. Add throws if the name
		/// is already registered.
		/// </summary>
		public static Dictionary<string, XMLSIClass> ClassFactory = new Dictionary<string, XMLSIClass>();

		// Attribute index of the variable name that catch stores the error description in.
		public const int Variable = 0;

		private static XMLSIClass _Null;
		private static XMLSIClass _String;
		private static XMLSIClass _Number;
		private static XMLSIClass _Var;
		private static XMLSIClass _If;
		private static XMLSIClass _System;
		private static XMLSIClass _Calculate;
		private static XMLSIClass _Format;

		/// <summary>
		/// A lookup made before the class is registered returns null and caches nothing, so a later
		/// access looks it up again.
		/// </summary>
		public static XMLSIClass Null
		{
			get
			{
				if (_Null == null)
				{
					_Null = WELVINIAScript.GetClass("null");
				}
				return _Null;
			}
		}

		public static XMLSIClass String
		{
			get
			{
				if (_String == null)
				{
					_String = WELVINIAScript.GetClass("string");
				}
				return _String;
			}
		}

		public static XMLSIClass Number
		{
			get
			{
				if (_Number == null)
				{
					_Number = WELVINIAScript.GetClass("number");
				}
				return _Number;
			}
		}

		public static XMLSIClass Var
		{
			get
			{
				if (_Var == null)
				{
					_Var = WELVINIAScript.GetClass("var");
				}
				return _Var;
			}
		}

		public static XMLSIClass If
		{
			get
			{
				if (_If == null)
				{
					_If =  WELVINIAScript.GetClass("if");
				}
				return _If;
			}
		}

		public static XMLSIClass System
		{
			get
			{
				if (_System == null)
				{
					_System = WELVINIAScript.GetClass("system");
				}
				return _System;
			}
		}

		public static XMLSIClass Calculate
		{
			get
			{
				if (_Calculate == null)
				{
					_Calculate = WELVINIAScript.GetClass("calculate");
				}
				return _Calculate;
			}
		}

		public static XMLSIClass Format
		{
			get
			{
				if (_Format == null)
				{
					_Format = WELVINIAScript.GetClass("format");
				}
				return _Format;
			}
		}

		public static void Add(XMLSIClass cls)
		{
			ClassFactory.Add(cls.Name, cls);
		}

		public static XMLSIMethod GetMethod(string className, string methodName)
		{
			XMLSIClass cls;

			if (ClassFactory.TryGetValue(className, out cls))
			{
				return cls.GetMethod(methodName);
			}
			return null;
		}

		public static XMLSIClass GetClass(string className)
		{
			XMLSIClass cls;
			if (ClassFactory.TryGetValue(className, out cls))
			{
				return cls;
			}
			return null;
		}

		public static WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node)
		{
			WELVINIAReturn rs = WELVINIAReturn.Continue;

			if (node.Chlidren == null)
			{
				return WELVINIAReturn.Continue;
			}

			int i;
			WELVINIANode c;

			for (i = 0; i < node.Chlidren.Count; i++)
			{
				c = (WELVINIANode)node.Chlidren[i];

				// After a node returns Jump, the following Jump and CompareJump siblings are
				// skipped until a node of another type runs and resets rs. With children
				// [CompareJump returning Jump, Jump, call], the second is skipped and the call
				// runs.
				if (rs == WELVINIAReturn.Jump && (c.NodeType == WELVINIANodeType.Jump || c.NodeType == WELVINIANodeType.CompareJump))
				{
					continue;
				}
				else
				{
					rs = Process(shell, c);
					// Any result other than Jump or Continue stops the walk and is passed up.
					// Running off the end returns Continue, even when the last child returned
					// Jump.
					if (rs != WELVINIAReturn.Jump && rs != WELVINIAReturn.Continue)
					{
						return rs;
					}
				}
			}

			return WELVINIAReturn.Continue;
		}

		public static WELVINIAReturn Process(WELVINIAShell shell, WELVINIANode node)
		{
			if (node.Method != null)
			{
				return node.Method.Execute(shell, node);
			}

			// Reference nodes take the method named by node.Value from the class of the shell
			// variable named node.Ref. RefReturn nodes take it from the class of the shell's last
			// Return value.
			if (node.NodeType == WELVINIANodeType.RefMethod || node.NodeType == WELVINIANodeType.URef)
			{
				WELVINIAVar objvar;

				if (shell.Var.TryGetValue(node.Ref, out objvar))
				{
					// The resolved method stays on the node, so later runs reuse it even if the
					// variable has since taken a different class.
					node.Method = objvar.GetMethod(node.Value);
				}
			}
			else if (node.NodeType == WELVINIANodeType.RefReturn)
			{
				node.Method = shell.Return.GetMethod(node.Value);
			}

			if (node.Method == null)
			{
				// An unresolved method becomes a Define error that carries the method name.
				return shell.ThrowError(node, WELVINIAErrorType.Define, node.Value);
			}

			return node.Method.Execute(shell, node);
		}
	}
}
