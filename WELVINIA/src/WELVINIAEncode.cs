/*
 * Escapes and unescapes text with backslashes, and splits or joins the escaped forms.
 * EncodeParameter puts a backslash before '\\', ';' and ','. ParseParameter then splits a list on
 * bare commas and ParseNameValue splits on bare semicolons, and both unescape segments with
 * DecodeChar. EncodeUrl turns a query string into an underscore-separated path ending in
 * WELVINIAGlobal.VirtualWelvinia or VirtualHtml, and DecodeUrl rebuilds a query from such a path.
 * The remaining methods escape or unescape '{', '}' and '\\' at three scopes: all three
 * characters, only '}', or only '}' right after '%'.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WELVINIA
{
	/// <summary>
	/// Summary description for WELVINIAEncode.
	/// </summary>
	public class WELVINIAEncode
	{
		/// <summary>
		/// Removes each backslash that has a character after it and keeps that character, so the
		/// result is one shorter per escape. A lone backslash at the very end is kept. The span
		/// runs from pValue up to but not including pEnd; for example the four characters a\,b
		/// become the three characters a,b.
		/// </summary>
		public static unsafe string DecodeChar(char* pValue, char* pEnd)
		{
			int size = Convert.ToInt32(pEnd - pValue);
			Char[] value = new Char[size];
			fixed (char* pDesc = value)
			{
				char* src = pValue;
				char* dest = pDesc;

				while (src < pEnd)
				{
					if (*src == '\\' && (src + 1) < pEnd)
					{
						src++;
						*dest = *src;
						// size starts as the span length and drops once per escape, so at the end
						// it equals the number of characters written to value.
						size--;
					}
					else
					{
						*dest = *src;
					}
					dest++;
					src++;
				}
			}
			return new String(value, 0, size);
		}
		#region Methods for Parameter
		/// <summary>
		/// Puts a backslash before '\\', ';' and ',' so the text can sit inside a list split by
		/// ParseParameter or ParseNameValue; for example a;b becomes a\;b. Null and empty both give
		/// an empty string.
		/// </summary>
		public static unsafe string EncodeParameter(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			// Each input character yields at most two output characters, so twice the length
			// always fits.
			Char[] chars = new Char[size * 2];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '\\' || *src == ';' || *src == ',')
						{
							*dest = '\\';
							dest++;
							*dest = *src;
						}
						else
						{
							*dest = *src;
						}
						dest++;
						src++;
					}
					// The length used is dest minus the buffer start, not the input length,
					// because escapes make the text longer.
					return new String(chars, 0, Convert.ToInt32(dest - pDesc));
				}
			}
		}

		/// <summary>
		/// Splits argc on commas that are not right after a backslash. A segment that held an
		/// escaped comma is unescaped with DecodeChar, and any other segment is copied as it
		/// stands. Empty segments between commas give empty strings, a trailing comma adds nothing,
		/// and null or empty input gives an empty list. For example a,,b\,c gives a, an empty
		/// string, and b,c.
		/// </summary>
		public static unsafe List<string> ParseParameter(string argc)
		{
			List<string> list = new List<string>();

			if (String.IsNullOrEmpty(argc))
				return list;

			// bParse records whether the current segment holds an escaped comma and so needs
			// unescaping.
			bool bParse = false;
			int nLength;

			fixed (char* pValue = argc)
			{
				char* pEnd = pValue + argc.Length;
				char* src = pValue;
				char* dest = pValue;

				while (src < pEnd)
				{
					if (*src == ',')
					{
						// A comma at the very start has no previous character to inspect, so src
						// == pValue is tested first; otherwise only the single character before
						// the comma decides whether it is escaped.
						if (src == pValue || *(UInt16*)(src - 1) != '\\')
						{
							if (bParse == true)
								list.Add(DecodeChar(dest, src));
							else
							{
								nLength = Convert.ToInt32(src - dest);
								if (nLength > 0)
									list.Add(new String(dest, 0, Convert.ToInt32(src - dest)));
								else
									list.Add("");
							}

							// dest moves past the comma to mark the start of the next segment.
							src++;
							dest = src;
							bParse = false;
							continue;
						}
						else
							bParse = true;
					}
					src++;
				}

				// If dest is still at the start, no separator was found, so the whole input
				// becomes one item and is not unescaped; a\,b comes back as a\,b.
				if (dest == pValue)
					list.Add(argc);
				else if (bParse == true)
					list.Add(DecodeChar(dest, pEnd));
				else if (Convert.ToInt32(pEnd - dest) > 0)
					list.Add(new String(dest, 0, Convert.ToInt32(pEnd - dest)));
			}

			return list;
		}
		#endregion

		#region Methods for NameValueCollection
		/// <summary>
		/// Splits argc on semicolons that are not right after a backslash, unescaping segments that
		/// held an escaped semicolon. A segment is added only if it has an '=' after at least one
		/// character, and it is split at its first '=' into name and value. argc must not be null,
		/// since its Length is read. For example a=1;b=x=y gives a with 1 and b with x=y;
		/// NameValueCollection joins repeated names into one comma-separated value.
		/// </summary>
		public static unsafe NameValueCollection ParseNameValue(string argc)
		{
			NameValueCollection list = new NameValueCollection();

			string var;
			string name, value;
			bool bParse = false;
			var = "";
			int argLen;

			fixed (char* pValue = argc)
			{
				char* pEnd = pValue + argc.Length;
				char* src = pValue;
				char* dest = pValue;

				while (src < pEnd)
				{
					if (*src == ';')
					{
						if (src == pValue || *(UInt16*)(src - 1) != '\\')
						{
							if (bParse == true)
								var = DecodeChar(dest, src);
							else
							{
								argLen = Convert.ToInt32(src - dest);
								if (argLen > 0)
									var = new String(dest, 0, Convert.ToInt32(src - dest));
							}
							// An index of 0 means the segment starts with '=' and has no name, and
							// -1 means it has no '='; both are skipped.
							argLen = var.IndexOf("=");
							if (argLen > 0)
							{
								name = var.Substring(0, argLen);
								value = var.Substring(argLen + 1);
								list.Add(name, value);
							}
							src++;
							dest = src;
							bParse = false;
							continue;
						}
						else
							bParse = true;
					}
					src++;
				}

				// As in ParseParameter, with no separator at all the whole input becomes the
				// segment and is not unescaped.
				if (dest == pValue)
					var = argc;
				else if (bParse == true)
					var = DecodeChar(dest, pEnd);
				else if (Convert.ToInt32(pEnd - dest) > 0)
					var = new String(dest, 0, Convert.ToInt32(src - dest));
				else
					var = "";

				argLen = var.IndexOf("=");
				if (argLen > 0)
				{
					name = var.Substring(0, argLen);
					value = var.Substring(argLen + 1);
					list.Add(name, value);
				}
			}
			return list;
		}
		#endregion

		#region Methods for WELVINIAUrl
		/// <summary>
		/// Builds a friendly path from a query string. The "?..." argument gives the page name with
		/// its extension (".html" or ".welvinia") cut off, and every other name=value pair is appended as
		/// "name_value_". For example, root "/", "?welvinia=news.welvinia&amp;id=5" gives "/news_id_5" plus
		/// WELVINIAGlobal.VirtualWelvinia.
		/// </summary>
		public static unsafe string EncodeUrl(string root, string argc)
		{
			StringBuilder extension = new StringBuilder();

			string data, argName, argValue;
			bool bWelvinia = false;
			int nLimit;
			extension.Append(root);

			fixed (char* pc = argc)
			{
				char* pEnd = pc + argc.Length;
				char* pSrc = pc;
				char* pDest = pc;

				while (pSrc < pEnd)
				{
					// Each '&' closes the segment that began at pDest; the segment is used only
					// when it is non-empty and has an '=' after its first character.
					if (*pSrc == '&')
					{
						if (Convert.ToInt32(pSrc - pDest) > 0)
						{
							data = new String(pDest, 0, Convert.ToInt32(pSrc - pDest));
							nLimit = data.IndexOf("=");
							if (nLimit > 0)
							{
								argName = data.Substring(0, nLimit);
								argValue = data.Substring(nLimit + 1);

								// A name starting with '?' marks the page argument. Its value
								// loses a nine-character .welvinia suffix, or otherwise its last
								// five characters, and is then followed by an underscore that
								// separates it from the pairs after it.
								if (argName.StartsWith("?"))
								{
									if (argValue.EndsWith(".welvinia"))
									{
										extension.Append(argValue.Substring(0, argValue.Length - 9));
										// bWelvinia picks the suffix appended at the end, so the page
										// type survives the round trip through DecodeUrl.
										bWelvinia = true;
									}
									else
									{
										extension.Append(argValue.Substring(0, argValue.Length - 5));
										bWelvinia = false;
									}
									extension.Append("_");
								}
								else
								{
									// Pairs before the last '&' are written as name_value_, so
									// each keeps a trailing separator for the next one.
									extension.Append(argName);
									extension.Append("_");
									extension.Append(argValue);
									extension.Append("_");
								}
							}
						}
						pSrc++;
						pDest = pSrc;
					}
					else
						pSrc++;
				}

				// With no '&' at all, only a '?' page argument is written, with no trailing
				// underscore; a single ordinary pair adds nothing.
				if (pDest == pc)
				{
					nLimit = argc.IndexOf("=");
					if (nLimit > 0)
					{
						argName = argc.Substring(0, nLimit);
						argValue = argc.Substring(nLimit + 1);

						if (argName.StartsWith("?"))
						{
							if (argValue.EndsWith(".welvinia"))
							{
								extension.Append(argValue.Substring(0, argValue.Length - 9));
								bWelvinia = true;
							}
							else
							{
								extension.Append(argValue.Substring(0, argValue.Length - 5));
								bWelvinia = false;
							}
						}
					}
				}
				else if (Convert.ToInt32(pEnd - pDest) > 0)
				{
					// The segment after the last '&' is written as name_value with no trailing
					// underscore, and a '?' name here is treated as an ordinary pair. pSrc equals
					// pEnd once the loop has ended.
					data = new String(pDest, 0, Convert.ToInt32(pSrc - pDest));
					nLimit = data.IndexOf("=");
					if (nLimit > 0)
					{
						argName = data.Substring(0, nLimit);
						argValue = data.Substring(nLimit + 1);
						extension.Append(argName);
						extension.Append("_");
						extension.Append(argValue);
					}
				}

				// The last page argument processed decides the suffix; if there was none,
				// bWelvinia stays false and VirtualHtml is used.
				if (bWelvinia == true)
					extension.Append(WELVINIAGlobal.VirtualWelvinia);
				else
					extension.Append(WELVINIAGlobal.VirtualHtml);

				return extension.ToString();
			}
		}

		/// <summary>
		/// Reverses EncodeUrl. The path part up to the first '_' becomes the page name, and the
		/// rest is split on '_' into alternating names and values. Depending on WELVINIAGlobal.Site,
		/// WELVINIAGlobal.Home is inserted after the first or second '/'.
		/// </summary>
		public static unsafe string DecodeUrl(string path, string query)
		{
			// path must contain a '.', since everything from its last '.' is taken as the
			// extension, which also means VirtualWelvinia can only match if it begins with '.'.
			string extension = path.Substring(path.LastIndexOf("."));
			StringBuilder url = new StringBuilder(100);

			int level = 0;
			fixed (char* pc = path)
			{
				// pEnd stops before the extension, so neither loop sees it.
				char* pEnd = pc + path.Length - extension.Length;
				char* pSrc = pc;
				char* pDest = pc;
				bool bOk = false;

				while (pSrc < pEnd)
				{
					// level counts slashes, and only the first two can insert WELVINIAGlobal.Home.
					// pDest moves to that slash, so the page name starts after it.
					if (*pSrc == '/')
					{
						if (level == 0)
						{
							if (WELVINIAGlobal.Site == WELVINIASite.Port)
							{
								url.Append("/");
								url.Append(WELVINIAGlobal.Home);
								pDest = pSrc;
							}
						}
						else if (level == 1)
						{
							// In Subsites mode the text from the start through the second slash is
							// copied before Home, so /shop/news_id_5.html writes /shop/ and then
							// Home.
							if (WELVINIAGlobal.Site == WELVINIASite.Subsites)
							{
								url.Append(new String(pDest, 0, Convert.ToInt32(pSrc - pDest) + 1));
								url.Append(WELVINIAGlobal.Home);
								pDest = pSrc;
							}
						}
						level++;
					}
					else if (*pSrc == '_')
					{
						// The first '_' ends the page name. The offset of 1 and the length minus 1
						// skip the character at pDest, which is the slash. The scan stops here,
						// leaving pDest on the '_' and pSrc just after it for the pair loop.
						url.Append("?welvinia=");
						url.Append(new String(pDest, 1, Convert.ToInt32(pSrc - pDest) - 1));
						pDest = pSrc;

						bOk = true;

						pSrc++;
						break;
					}
					pSrc++;
				}

				// With no '_', the rest of the path is the page name and there are no pairs.
				if (bOk == false)
				{
					url.Append("?welvinia=");
					url.Append(new String(pDest, 1, Convert.ToInt32(pSrc - pDest) - 1));
					pDest = pSrc;
				}

				// The suffix chosen here must match the one EncodeUrl wrote from
				// WELVINIAGlobal.VirtualWelvinia or VirtualHtml.
				if (extension == WELVINIAGlobal.VirtualWelvinia)
					url.Append(".welvinia");
				else
					url.Append(".html");

				// The rest alternates names and values separated by '_': at even counts it opens
				// &name=, and at odd counts it writes the value. With Site set to Subsites,
				// /shop/news_id_5.html gives /shop/, then Home, then ?welvinia=news.html&id=5.
				level = 0;
				while (pSrc < pEnd)
				{
					if (*pSrc == '_')
					{
						if ((level % 2) == 0)
						{
							url.Append("&");
							url.Append(new String(pDest, 1, Convert.ToInt32(pSrc - pDest) - 1));
							url.Append("=");
						}
						else
							url.Append(new String(pDest, 1, Convert.ToInt32(pSrc - pDest) - 1));
						level++;
						pDest = pSrc;
					}
					pSrc++;
				}
				// The final value has no '_' after it, so it runs from just after pDest to pEnd.
				if ((pEnd - pDest) > 0)
				{
					url.Append(new String(pDest, 1, Convert.ToInt32(pSrc - pDest) - 1));
				}
			}

			// The first character of query is dropped, so a query of ?a=1 adds &a=1 after the
			// rebuilt pairs.
			if (query != "")
			{
				url.Append("&");
				url.Append(query.Substring(1));
			}
			return url.ToString();
		}
		#endregion

		#region Methods for MetaChar
		/// <summary>
		/// Does the same unescaping as the pointer overload of DecodeChar, but over a whole string,
		/// so it reverses EncodeChar; for example \{x\} becomes {x}. Null and empty both give an
		/// empty string.
		/// </summary>
		public static unsafe string DecodeChar(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '\\' && (src + 1) < pEnd)
						{
							src++;
							*dest = *src;
							size--;
						}
						else
						{
							*dest = *src;
						}
						dest++;
						src++;
					}
				}
			}
			return new String(chars, 0, size);
		}
		
		/// <summary>
		/// Removes a backslash only when a '}' follows it and keeps every other backslash, which
		/// reverses EncodeTagChar. For example a\}b becomes a}b, while a\{b is left as it is.
		/// </summary>
		public static unsafe string DecodeTagChar(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '\\' && (src + 1) < pEnd)
						{
							if (*(UInt16*)(src + 1) == '}')
							{
								src++;
								*dest = *src;
								size--;
							}
							else
							{
								*dest = *src;
							}
						}
						else
							*dest = *src;
						dest++;
						src++;
					}
				}
			}
			return new String(chars, 0, size);
		}

		/// <summary>
		/// Pointer-span form of DecodeTagChar(string), covering pValue up to but not including
		/// pEnd.
		/// </summary>
		public static unsafe string DecodeTagChar(char* pValue, char* pEnd)
		{
			int size = Convert.ToInt32(pEnd - pValue);
			Char[] value = new Char[size];

			fixed (char* pDesc = value)
			{
				char* src = pValue;
				char* dest = pDesc;

				while (src < pEnd)
				{
					if (*src == '\\' && (src + 1) < pEnd)
					{
						if (*(UInt16*)(src + 1) == '}')
						{
							src++;
							*dest = *src;
							size--;
						}
						else
						{
							*dest = *src;
						}
					}
					else
						*dest = *src;
					dest++;
					src++;
				}
			}
			return new String(value, 0, size);
		}

		/// <summary>
		/// Removes a backslash only in the three-character run %\}, giving %}, and matches
		/// DecodeWideTag(string) in result. A backslash at the start has no '%' before it, so it is
		/// kept.
		/// </summary>
		public static unsafe string DecodeBigChar(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '\\' && src > pValue && (src + 1) < pEnd && *(UInt16*)(src - 1) == '%')
						{
							if (*(UInt16*)(src + 1) == '}')
							{
								src++;
								*dest = *src;
								size--;
							}
							else
							{
								*dest = *src;
							}
						}
						else
							*dest = *src;
						dest++;
						src++;
					}
				}
			}
			return new String(chars, 0, size);
		}

		/// <summary>
		/// Puts a backslash before '\\', '{' and '}', so {a} becomes \{a\}, and DecodeChar reverses
		/// it. The buffer is twice the input length to cover the case where every character is
		/// escaped.
		/// </summary>
		public static unsafe string EncodeChar(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size * 2];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '\\' || *src == '}' || *src == '{')
						{
							*dest = '\\';
							dest++;
							*dest = *src;
						}
						else
						{
							*dest = *src;
						}
						dest++;
						src++;
					}
					return new String(chars, 0, Convert.ToInt32(dest - pDesc));
				}
			}
		}
		
		/// <summary>
		/// Escapes only '}' and leaves backslashes and '{' as they are, so a} becomes a\}.
		/// DecodeTagChar reverses it, because it drops only a backslash that comes right before
		/// '}'.
		/// </summary>
		public static unsafe string EncodeTagChar(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size * 2];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '}')
						{
							*dest = '\\';
							dest++;
							*dest = *src;
						}
						else
						{
							*dest = *src;
						}
						dest++;
						src++;
					}
					return new String(chars, 0, Convert.ToInt32(dest - pDesc));
				}
			}
		}
		
		/// <summary>
		/// Escapes '}' only when the character before it is '%', so 50%} becomes 50%\}; a '}' at
		/// the start is never escaped. DecodeWideTag and DecodeBigChar remove these escapes.
		/// </summary>
		public static unsafe string EncodeWideTag(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size * 2];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '}'&& src > pValue && *(UInt16*)(src - 1) == '%')
						{
							*dest = '\\';
							dest++;
							*dest = *src;
						}
						else
						{
							*dest = *src;
						}
						dest++;
						src++;
					}
					return new String(chars, 0, Convert.ToInt32(dest - pDesc));
				}
			}
		}

		/// <summary>
		/// Pointer-span form of DecodeWideTag(string). It drops the backslash in %\} and checks the
		/// character before each backslash that has a '}' after it.
		/// </summary>
		public static unsafe string DecodeWideTag(char* pValue, char* pEnd)
		{
			int size = Convert.ToInt32(pEnd - pValue);
			Char[] value = new Char[size];

			fixed (char* pDesc = value)
			{
				char* src = pValue;
				char* dest = pDesc;

				while (src < pEnd)
				{
					if (*src == '\\' && (src + 1) < pEnd)
					{
						if (*(UInt16*)(src + 1) == '}' && *(UInt16*)(src - 1) == '%')
						{
							src++;
							*dest = *src;
							size--;
						}
						else
						{
							*dest = *src;
						}
					}
					else
						*dest = *src;
					dest++;
					src++;
				}
			}
			return new String(value, 0, size);
		}

		/// <summary>
		/// Removes a backslash only when it sits between '%' and '}', so 50%\} becomes 50%}; other
		/// backslashes stay.
		/// </summary>
		public static unsafe string DecodeWideTag(string value)
		{
			if (value == null)
				return String.Empty;

			int size = value.Length;
			if (size == 0)
				return String.Empty;

			Char[] chars = new Char[size];

			fixed (char* pValue = value)
			{
				fixed (char* pDesc = chars)
				{
					char* src = pValue;
					char* dest = pDesc;
					char* pEnd = src + size;

					while (src < pEnd)
					{
						if (*src == '\\' && (src + 1) < pEnd)
						{
							if (*(UInt16*)(src + 1) == '}' && src > pValue && *(UInt16*)(src - 1) == '%')
							{
								src++;
								*dest = *src;
								size--;
							}
							else
							{
								*dest = *src;
							}
						}
						else
							*dest = *src;
						dest++;
						src++;
					}
				}
			}
			return new String(chars, 0, size);
		}
		#endregion
	}
}
