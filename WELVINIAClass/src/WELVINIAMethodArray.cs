/*
 * Answers "value" and "index" lookups for a loop that sets Index before each pass.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodArray
	{
		ArrayList _Array;
		public int Index;

		public WELVINIAMethodArray(ArrayList array)
		{
			_Array = array;
		}

		public Object GetEntry(string key)
		{
			switch(key)
			{
				case "value":
					// Index at or past Count yields null.
					if(Index < _Array.Count) { return _Array[Index]; }
					break;

				case "index":
					return Index;
			}

			return null;
		}
	}
}
