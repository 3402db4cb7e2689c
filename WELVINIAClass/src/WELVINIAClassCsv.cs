/*
 * Registers a fixed set of csv method objects under the class name "csv" and lets callers look
 * them up by name. The constructor fills the table once and sets each method's Parent to this
 * instance, so every method can reach its owning class. GetMethod returns null for names it does
 * not know.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace WELVINIAClass
{
	public class WELVINIAClassCsv : WELVINIA.XMLSIClass
	{
		public string Name
		{
			get
			{
				return "csv";
			}
		}
		public WELVINIA.WELVINIAClassType Type
		{
			get
			{
				return WELVINIA.WELVINIAClassType.Method;
			}
		}
		/// <summary>
		/// Keyed by each method's Name, with an initial capacity of 20, the number of methods the
		/// constructor adds.
		/// </summary>
		private Dictionary<string, WELVINIA.XMLSIMethod> _Methods = new Dictionary<string, WELVINIA.XMLSIMethod>(20);
		public Dictionary<string, WELVINIA.XMLSIMethod> Methods
		{
			get
			{
				return _Methods;
			}
		}

		public WELVINIAClassCsv()
		{
			Add(new WELVINIAMethodCsvAddArray());
			Add(new WELVINIAMethodCsvAddMap());
			Add(new WELVINIAMethodCsvCreate());
			Add(new WELVINIAMethodCsvDefault());
			Add(new WELVINIAMethodCsvGetArray());
			Add(new WELVINIAMethodCsvGetMap());
			Add(new WELVINIAMethodCsvGetValue());
			Add(new WELVINIAMethodCsvLoad());
			Add(new WELVINIAMethodCsvSave());
			Add(new WELVINIAMethodCsvSetArray());
			Add(new WELVINIAMethodCsvSetFields());
			Add(new WELVINIAMethodCsvSetFieldsMap());
			Add(new WELVINIAMethodCsvSetFieldsArray());
			Add(new WELVINIAMethodCsvSetFieldsView());
			Add(new WELVINIAMethodCsvSetMap());
			Add(new WELVINIAMethodCsvSetValue());
			Add(new WELVINIAMethodCsvToString());
			Add(new WELVINIAMethodCsvCount());
			Add(new WELVINIAMethodCsvForeach());
			Add(new WELVINIAMethodCsvToExcel()); 
		}

		private void Add(WELVINIA.XMLSIMethod method)
		{
			method.Parent = this;
			// Dictionary.Add throws ArgumentException if two methods report the same Name, so a
			// duplicate fails during construction.
			this._Methods.Add(method.Name, method);
		}

		public WELVINIA.XMLSIMethod GetMethod(string method)
		{
			WELVINIA.XMLSIMethod result;
			// Uses the default case-sensitive string comparer, and a null name throws
			// ArgumentNullException instead of returning null.
			if (this._Methods.TryGetValue(method, out result))
			{
				return result;
			}
			return null;
		}
	}
}
