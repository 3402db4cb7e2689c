/*
 * Registers seventeen script methods under the class name "web". Each is keyed in a dictionary by
 * its own Name and gets this class as its Parent. Lookup by name returns the registered method, or
 * null when the name is unknown.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAClassWeb : XMLSIClass
	{
		#region XMLSIClass メンバ

		public string Name
		{
			get
			{
				 return "web";
			}
		}

		public WELVINIA.WELVINIAClassType Type
		{
			get
			{
				 return WELVINIAClassType.Method;
			}
		}

		/// <summary>
		/// The capacity of 15 is only an initial size; the dictionary grows as the constructor adds
		/// seventeen methods.
		/// </summary>
		private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(15);
		public Dictionary<string, XMLSIMethod> Methods
		{
			get
			{
				return _Methods;
			}
		}

		#endregion

		public WELVINIAClassWeb()
		{
			Add(new WELVINIAMethodWebHtmlDecode());
			Add(new WELVINIAMethodWebHtmlEncode());
			Add(new WELVINIAMethodWebMd5());
			Add(new WELVINIAMethodWebPath());
			Add(new WELVINIAMethodWebRand());
			Add(new WELVINIAMethodWebTextEncode());
			Add(new WELVINIAMethodWebUnescape());
			Add(new WELVINIAMethodWebUrlDecode());
			Add(new WELVINIAMethodWebUrlEncode());
			Add(new WELVINIAMethodWebHtmlEval());
			Add(new WELVINIAMethodWebRelative());
			Add(new WELVINIAMethodWebMail());
			Add(new WELVINIAMethodWebUserControl());
			Add(new WELVINIAMethodWebWaterImage());
			Add(new WELVINIAMethodWebThumbnail());
			Add(new WELVINIAMethodWebCombine());
			Add(new WELVINIAMethodWebConvertImage());
		}

		private void Add(XMLSIMethod method)
		{
			// Parent is set before insertion, so a method in the dictionary always points back to
			// this class.
			method.Parent = this;
			// Dictionary.Add throws on a duplicate key, so two methods that report the same Name
			// would make the constructor fail.
			_Methods.Add(method.Name, method);
		}

		public XMLSIMethod GetMethod(string method)
		{
			XMLSIMethod value;
			if (_Methods.TryGetValue(method, out value))
			{
				return value;
			}
			// An unknown name gives null rather than an exception; a null name makes TryGetValue
			// throw.
			return null;
		}
	}
}
