/*
 * Holds the state of one script execution: its environment, named variables, last returned value
 * and an optional entry callback, with shells linked to a parent. Input strings are resolved by
 * prefix. "*" reads through the entry callback, while "@" and "$" parse a reference or method call
 * once, cache the node in the location's node table, run it through WELVINIAScript.Process and
 * yield the Return value. Run executes a function from Environ.Method as HTML or script. The
 * ThrowError variants build WELVINIAError objects and hand them to the environment, whose result
 * becomes the return code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Principal;
using System.Web.UI;

namespace WELVINIA
{
	public class WELVINIAShell
	{
		public WELVINIAEnviron Environ;
		public WELVINIAVar Return;

		private Dictionary<string, WELVINIAVar> _Var = new Dictionary<string, WELVINIAVar>(10);
		public Dictionary<string, WELVINIAVar> Var
		{
			get { return _Var; }
			set { _Var = value; }
		}

		private WELVINIAEntry Entry;
		private WELVINIAShell Parent;

		public WELVINIAShell(WELVINIAEnviron environ)
		{
			this.Environ = environ;
		}

		public WELVINIAShell(WELVINIAMode mode)
		{
			Environ = new WELVINIAEnviron(new WELVINIALocation(mode), null, null);
			// This constructor builds its own environment and derives FILE and SELF from the
			// current file path.
			Environ.FILE = WELVINIAHelper.GetFile();
			Environ.SELF = WELVINIAHelper.GetSelfPath(Environ.FILE);
		}

		public WELVINIAShell(WELVINIAEnviron environ, WELVINIAShell parent)
		{
			this.Environ = environ;
			this.Parent = parent;
		}

		/// <summary>
		/// The previous callback is returned so a caller can restore it after a nested use.
		/// </summary>
		public WELVINIAEntry SetEntry(WELVINIAEntry entry)
		{
			WELVINIAEntry old = this.Entry;
			this.Entry = entry;
			return old;
		}

		/// <summary>
		/// Follows Parent links to the root; a shell with no parent returns itself.
		/// </summary>
		public WELVINIAShell GetTop()
		{
			WELVINIAShell shell = this;

			while (true)
			{
				if (shell.Parent == null)
				{
					return shell;
				}
				shell = shell.Parent;
			}
		}


		public void SetVar(string key, WELVINIAVar objVar)
		{
			this._Var[key] = objVar;
		}

		/// <summary>
		/// A missing key yields the default struct, with Type and Value both null.
		/// </summary>
		public WELVINIAVar GetVar(string key)
		{
			WELVINIAVar rs;
			if (this._Var.TryGetValue(key, out rs))
			{
				return rs;
			}
			return rs;
		}

		public void SetVarObject(string key, XMLSIClass classType, Object obj)
		{
			WELVINIAVar value;
			value.Type = classType;
			value.Value = obj;
			this._Var[key] = value;
		}

		public void SetVarObject(string key, string className, Object obj)
		{
			WELVINIAVar value;
			// An unregistered class name stores a null Type, so method lookups on this variable
			// find nothing.
			value.Type = WELVINIAScript.GetClass(className);
			value.Value = obj;
			this._Var[key] = value;
		}

		public Object GetInputValue(String input)
		{
			if (input.StartsWith("*"))
			{
				return GetEntryValue(input.Substring(1));
			}
			else if (input.StartsWith("@"))
			{
				WELVINIANode refNode;
				
				// The cache key is the full input including its prefix, so "@x" and "$x" are
				// stored separately. A failed parse is not cached and is tried again on every
				// call.
				if (!this.Environ.Location.Nodes.TryGetValue(input, out refNode))
				{
					WELVINIAParse cpl = new WELVINIAParse(this.Environ.Location, input.Substring(1));

					refNode = new WELVINIANode();
					if (cpl.ParseRef(refNode))
					{
						this.Environ.Location.Nodes.Add(input, refNode);
					}
					else
					{
						return null;
					}
				}


				// The value is read from Return only on Continue; any other outcome yields null.
				if (WELVINIAReturn.Continue == WELVINIAScript.Process(this, refNode))
				{
					return this.Return.Value;
				}

				return null;
			}
			else if (input.StartsWith("$"))
			{

				WELVINIANode refNode;

				if (!this.Environ.Location.Nodes.TryGetValue(input, out refNode))
				{
					WELVINIAParse cpl = new WELVINIAParse(this.Environ.Location, input.Substring(1));

					refNode = new WELVINIANode();
					if (cpl.ParseMethod(refNode))
					{
						this.Environ.Location.Nodes.Add(input, refNode);
					}
					else
					{
						return null;
					}
				}

				if (WELVINIAReturn.Continue == WELVINIAScript.Process(this, refNode))
				{
					return this.Return.Value;
				}

				return null;
			}

			// Input without a recognised prefix is returned unchanged as a literal.
			return input;
		}

		public Object GetVarObject(String key)
		{
			WELVINIAVar value;
			if (this._Var.TryGetValue(key, out value))
			{
				return value.Value;
			}

			return null;
		}

		public void SetVarObject(string key, Object value)
		{
			// Untyped objects get the "var" class, which is null until that class is registered.
			this._Var[key] = new WELVINIAVar(WELVINIAScript.Var, value);
		}

		/// <summary>
		/// A missing key counts as null, just like a stored null value.
		/// </summary>
		public bool IsNull(string key)
		{
			WELVINIAVar value;

			if (this._Var.TryGetValue(key, out value))
			{
				if (value.Value == null)
				{
					return true;
				}
				return false;
			}

			return true;
		}


		public Object GetEntryValue(String key)
		{
			if (this.Entry != null)
			{
				return this.Entry(key);
			}
			return null;
		}


		public WELVINIAReturn Run(WELVINIANode node)
		{
			return WELVINIAScript.Run(this, node);
		}

		public WELVINIAReturn Run()
		{
			WELVINIAFunction function;
			// This matches Run("main") and reports a missing main function as an Exist error.
			if (this.Environ.Method.TryGetValue("main", out function))
			{
				if (function.Type == WELVINIAFunctionType.Html)
				{
					return WELVINIAHtml.Run(this, function.Node);
				}

				return WELVINIAScript.Run(this, function.Node);
			}
			else
			{
				return this.ThrowError(new WELVINIAError(WELVINIAErrorType.Exist, "main"));
			}
		}

		public WELVINIAReturn Run(string method)
		{
			WELVINIAFunction function;
			if (this.Environ.Method.TryGetValue(method, out function))
			{
				if (function.Type == WELVINIAFunctionType.Html)
				{
					return WELVINIAHtml.Run(this, function.Node);
				}

				return WELVINIAScript.Run(this, function.Node);
			}
			else
			{
				return this.ThrowError(new WELVINIAError(WELVINIAErrorType.Exist, method));
			}
		}

		public WELVINIAReturn ThrowError(WELVINIANode node, WELVINIAErrorType errorCode, int parameterCode)
		{
			WELVINIAError error = new WELVINIAError();
			error.Node = node;
			error.Type = errorCode;

			StringBuilder sb = new StringBuilder();

			if (node.Method != null)
			{
				// With parameters ["a","b","c"] and parameterCode 1, the text is
				// "a:<desc0>,~b:<desc1>" and stops at the marked parameter. A code outside the
				// range lists every parameter, each followed by a comma.
				string[] parameters = node.Method.Parameters;

				if (parameters != null)
				{
					for (int i = 0; i < parameters.Length; i++)
					{
						if (parameterCode != i)
						{
							sb.Append(parameters[i] + ":" + node.GetAttributeDescription(i));
							sb.Append(",");
						}
						else
						{
							sb.Append("~");
							sb.Append(parameters[i] + ":" + node.GetAttributeDescription(i));
							break;
						}
					}
				}
				else
				{
					// Without a parameter list, the text is the reference plus the index, as in
					// "x:[1]".
					sb.Append(node.Ref + ":" + "[" + parameterCode + "]");
				}
			}
			else
			{
				sb.Append(node.Ref + ":" + "[" + parameterCode + "]");
			}

			error.Description = sb.ToString();

			return Environ.ThrowError(error);
		}

		public WELVINIAReturn ThrowError(WELVINIANode node, WELVINIAErrorType errorCode, string error)
		{
			WELVINIAError err = new WELVINIAError();
			err.Node = node;
			err.Type = errorCode;
			err.Description = error;
			return Environ.ThrowError(err);
		}

		public WELVINIAReturn ThrowError(WELVINIAError err)
		{
			return Environ.ThrowError(err);
		}

		public WELVINIAReturn ThrowWarn(WELVINIANode node, WELVINIAErrorType errorCode, string error)
		{
			// This builds the same error as the string ThrowError but in Warn style; the
			// environment decides what that returns.
			WELVINIAError err = new WELVINIAError(WELVINIAErrorStyle.Warn);
			err.Node = node;
			err.Type = errorCode;
			err.Description = error;
			return Environ.ThrowError(err);
		}

		public WELVINIAReturn ThrowRef(WELVINIANode node, WELVINIAErrorType errorCode)
		{
			WELVINIAError error = new WELVINIAError();
			error.Node = node;
			error.Type = errorCode;
			// The description joins reference and value, as in "obj??name".
			error.Description = node.Ref + "??" + node.Value;
			return Environ.ThrowError(error);
		}
	}
}
