using System;
using System.Web;
using System.Collections;
using System.Collections.Specialized;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script command "get": returns the query value for the key in the first attribute, or the
	/// optional second attribute when that value is null or empty.
	/// </summary>
	public class WELVINIAMethodHttpGet : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return WELVINIAScript.String; }
		}
		public String Name
		{
			get { return ("get"); }
		}
		public String[] Parameters
		{
			get { return (new String[] { "key" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Method Parameters
			String key;
			if (!node.TryGetAttribute(shell, 0, out key)) return (WELVINIAReturn.Error);
			// Get Query
			String value;
			// Query values are read from the location's "$get" data entry. When that entry is
			// missing or is not a NameValueCollection, the value is treated as absent.
			NameValueCollection get = shell.Environ.Location.Data["$get"] as NameValueCollection;
			// Repeated keys come back comma-joined, so "?a=1&a=2" gives "1,2". An empty string is
			// replaced by the default just like a missing key.
			if (get != null) value = get.Get(key);
			else value = null;
			// If Query Not Found and Has Default Value
			if (node.ContainsAttribute(1) && String.IsNullOrEmpty(value) && !node.TryGetAttribute(shell, 1, out value))
				return (WELVINIAReturn.Error);
			// Set Return Value
			node.SetReturnValue(shell, value);
			// Return
			return (WELVINIAReturn.Continue);
		}
	}

	/// <summary>
	/// Same rules as "get", but reads the "$post" data entry.
	/// </summary>
	public class WELVINIAMethodHttpPost : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return WELVINIAScript.String; }
		}
		public String Name
		{
			get { return ("post"); }
		}
		public String[] Parameters
		{
			get { return (new String[] { "key" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Method Parameters
			String key;
			if (!node.TryGetAttribute(shell, 0, out key)) return (WELVINIAReturn.Error);
			// Get Post
			String value;
			NameValueCollection post = shell.Environ.Location.Data["$post"] as NameValueCollection;
			if (post != null) value = post.Get(key);
			else value = null;
			// If Post Not Found and Has Default Value
			if (node.ContainsAttribute(1) && String.IsNullOrEmpty(value) && !node.TryGetAttribute(shell, 1, out value))
				return (WELVINIAReturn.Error);
			// Set Return Value
			node.SetReturnValue(shell, value);
			// Return
			return (WELVINIAReturn.Continue);
		}
	}

	/// <summary>
	/// Script command "postMap": returns a Hashtable of posted values, or null when "$post" is
	/// missing.
	/// </summary>
	public class WELVINIAMethodHttpPostMap : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return (WELVINIAScript.GetClass("map")); }
		}
		public String Name
		{
			get { return ("postMap"); }
		}
		public String[] Parameters
		{
			get { return (new String[] { "*" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Post
			NameValueCollection post = shell.Environ.Location.Data["$post"] as NameValueCollection;
			if (post == null)
			{
				node.SetReturnValue(shell, null);
				return (WELVINIAReturn.Continue);
			}
			// Create Map
			String key;
			// With attributes, each attribute names one key. Without any, every key of "$post" is
			// used. Keys absent from "$post" map to null, and a duplicate key
			// keeps a single entry.
			Hashtable map = new Hashtable();
			// If has Attributes
			if (node.ContainsAttribute(0))
			{
				// Get All Paremter Keys
				for (int i = 0; i < node.Attribute.Count; i++)
				{
					if (!node.TryGetAttribute(shell, i, out key)) return (WELVINIAReturn.Error);
					// Get Map Value
					map[key] = post.Get(key);
				}
			}
			// Get Post Map
			else
			{
				// Get All Post Keys
				for (int i = 0; i < post.Count; i++)
				{
					key = post.GetKey(i);
					// Get Map Value
					map[key] = post.Get(key);
				}
			}
			// Set Return Map
			node.SetReturnValue(shell, map);
			// Return
			return (WELVINIAReturn.Continue);
		}
	}

	/// <summary>
	/// Script command "getMap": the query counterpart of "postMap", reading "$get" and the current
	/// request query string.
	/// </summary>
	public class WELVINIAMethodHttpGetMap : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return (WELVINIAScript.GetClass("map")); }
		}
		public String Name
		{
			get { return ("getMap"); }
		}
		public String[] Parameters
		{
			get { return (new String[] { "key" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Query
			NameValueCollection get = shell.Environ.Location.Data["$get"] as NameValueCollection;
			if (get == null)
			{
				node.SetReturnValue(shell, null);
				return (WELVINIAReturn.Continue);
			}
			// Create Map
			String key;
			Hashtable map = new Hashtable();
			// If has Attributes
			if (node.ContainsAttribute(0))
			{
				// Get All Paremter Keys
				for (int i = 0; i < node.Attribute.Count; i++)
				{
					if (!node.TryGetAttribute(shell, i, out key)) return (WELVINIAReturn.Error);
					// Get Map Value
					map[key] = get[key];
				}
			}
			// Get Query Map
			else
			{
				// Get All Query Keys
				for (int i = 0; i < get.Count; i++)
				{
					key = get.GetKey(i);
					// Get Map Value
					map[key] = get[key];
				}
			}
			// Set Return Map
			node.SetReturnValue(shell, map);
			// Return
			return (WELVINIAReturn.Continue);
		}
	}
}
