/*
 * Renders a template's node tree into output and checks link attributes in the text. A
 * WELVINIAHtml holds the location, the map of named functions and the main name. Load reads the
 * file found from Location.ROOT plus the file name and passes its text to Parse. IsHtmlAttribute
 * and GetConvertType look at text at a pointer to find href, src or background values and sort
 * them by form. The static Run walks a node's children in order, appends each child's output to
 * the location's Buffer, and stops early when a child's run returns a code it passes up.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace WELVINIA
{
	public partial class WELVINIAHtml
	{
		WELVINIALocation Location;
		/// <summary>
		/// Functions by name; GetUniqueName picks a key that is not already in it.
		/// </summary>
		public Dictionary<string, WELVINIAFunction> Method;
		/// <summary>
		/// Stays main unless the three-argument constructor gives another name.
		/// </summary>
		public string Main = "main";

		public WELVINIAHtml(WELVINIALocation xl, Dictionary<string, WELVINIAFunction> method, string main)
		{
			Location = xl;
			Method = method;
			Main = main;
		}

		public WELVINIAHtml(WELVINIALocation xl, Dictionary<string, WELVINIAFunction> method)
		{
			Location = xl;
			Method = method;
		}

		/// <summary>
		/// Returns an IO error with the exception message if the file cannot be opened or read.
		/// Otherwise the result comes from Parse, given the original fileName rather than the
		/// mapped path.
		/// </summary>
		public WELVINIAError Load(string fileName)
		{
			string path = Location.ROOT + fileName;
			string text = "";

			try
			{
				System.IO.StreamReader sr = System.IO.File.OpenText(WELVINIAHelper.GetMapPath(path));
				text = sr.ReadToEnd();
				sr.Close();
			}
			catch (Exception e)
			{
				return new WELVINIAError(WELVINIAErrorType.IO, e.Message);
			}
			return Parse(fileName, text);
		}

		/// <summary>
		/// Counts up from 0 and returns, as text, the first number that is not yet a key in Method;
		/// with keys 0 and 1 taken it returns 2.
		/// </summary>
		string GetUniqueName()
		{
			int nIndex = 0;

			while (true)
			{
				if (Method.ContainsKey(nIndex.ToString()) == false)
					break;
				nIndex++;
			}

			return nIndex.ToString();
		}

		/// <summary>
		/// Checks whether the text at pStart is a space followed by href=", src=" or background=".
		/// It returns the length of that match, 7, 6 or 13, so the caller can skip to the value,
		/// and returns 0 when nothing matches or the value opens with '{'.
		/// </summary>
		public unsafe int IsHtmlAttribute(char* pStart, char* pEnd)
		{
			if (*pStart != ' ') return 0;
			pStart++;

			if (*pStart == 'h')
			{
				if ((pStart + 5) > pEnd) return 0;

				pStart++;

				if (*pStart == 'r')
				{
					pStart++;

					if (*pStart == 'e')
					{
						pStart++;
						if (*pStart == 'f')
						{
							pStart++;
							if (*pStart == '=')
							{
								pStart++;
								if (*pStart == '"')
								{
									pStart++;
									if (*pStart == '{')
										return 0;
									else
										return 7;
								}
							}
						}
					}
				}
			}
			else if (*pStart == 's')
			{
				if ((pStart + 4) > pEnd) return 0;

				pStart++;
				if (*pStart == 'r')
				{
					pStart++;
					if (*pStart == 'c')
					{
						pStart++;
						if (*pStart == '=')
						{
							pStart++;
							if (*pStart == '"')
							{
								pStart++;
								if (*pStart == '{')
									return 0;
								else
									return 6;
							}
						}
					}
				}
			}
			else if (*pStart == 'b')
			{
				if ((pStart + 11) > pEnd) return 0;

				pStart++;
				if (*pStart == 'a')
				{
					pStart++;
					if (*pStart == 'c')
					{
						pStart++;
						if (*pStart == 'k')
						{
							pStart++;
							if (*pStart == 'g')
							{
								pStart++;
								if (*pStart == 'r')
								{
									pStart++;
									if (*pStart == 'o')
									{
										pStart++;
										if (*pStart == 'u')
										{
											pStart++;
											if (*pStart == 'n')
											{
												pStart++;
												if (*pStart == 'd')
												{
													pStart++;
													if (*pStart == '=')
													{
														pStart++;
														if (*pStart == '"')
														{
															pStart++;
															if (*pStart == '{')
																return 0;
															else
																return 13;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Sorts a link value that starts at pStart. It returns 0 when the value starts with '/' or
		/// '#' or has a ':' before .html and the closing quote. It returns 1 for a leading
		/// backslash, 3 for a leading '?', 2 when .html is found, and 4 otherwise. For 2, pos is
		/// the offset just past .html, so a.html gives 6. nCx counts ../ groups, so ../../x gives
		/// 2.
		/// </summary>
		public unsafe int GetConvertType(char* pStart, char* pEnd, out int pos, out int nCx)
		{
			char* pValue = pStart;
			pos = 0;
			nCx = 0;

			if (*pStart == '/')
				return 0;
			if (*pStart == '?')
				return 3;
			if (*pStart == '#')
				return 0;
			if (*pStart == '\\')
				return 1;

			while (pStart < pEnd && *pStart != '"')
			{
				if (*pStart == ':')
					return 0;

				if (*pStart == '.')
				{
					pStart++;
					if (pStart < pEnd)
					{
						if (*pStart == '.')
						{
							pStart++;
							if (pStart < pEnd)
							{
								if (*pStart == '/')
								{
									nCx++;
									// The bound pStart + 3 < pEnd keeps the three-character
									// look-ahead inside the span.
									while (pStart + 3 < pEnd)
									{
										if (*(UInt16*)(pStart + 1) == '.'
											&& *(UInt16*)(pStart + 2) == '.'
											&& *(UInt16*)(pStart + 3) == '/'
											)
											nCx++;
										else
											break;
										pStart += 3;
									}
								}
							}
						}
						else if (*pStart == 'h' && pStart + 4 < pEnd)
						{
							pStart++;
							if (*pStart == 't')
							{
								pStart++;
								if (*pStart == 'm')
								{
									pStart++;
									if (*pStart == 'l')
									{
										pos = Convert.ToInt32(pStart - pValue) + 1;
										return 2;
									}
								}
							}
						}
					}
				}
				pStart++;
			}
			return 4;
		}

		public static WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node)
		{
			// result is that same buffer, so the Append on Location.Buffer further down has the
			// same effect as appending to result.
			StringBuilder result = shell.Environ.Location.Buffer;
			List<WELVINIANode> items = node.Chlidren;

			for (int index = 0; index < items.Count; index++)
			{
				WELVINIANode item = items[index];
				switch (item.NodeType)
				{
					// These node kinds write nothing here.
					case WELVINIANodeType.View:
					case WELVINIANodeType.Symbol:
					case WELVINIANodeType.Set:
						continue;
					case WELVINIANodeType.Value:
						result.Append(item.Value);
						continue;
					case WELVINIANodeType.Path:
						{
							WELVINIAPath path = item.Tag as WELVINIAPath;
							path.Run(shell, result);
							continue;
						}
					case WELVINIANodeType.Command:
						{
							WELVINIACommand command = item.Tag as WELVINIACommand;
							switch (command.Code)
							{
								// Code 0 reports an Exist error naming the command.
								case 0:
									return shell.ThrowError(item, WELVINIAErrorType.Exist, command.Name);
								// Code 10000 runs item.Ref and drops its value; 10001 also appends
								// shell.Return.Value when the run returns.
								case 10000:
									if (shell.Run(item.Ref) == WELVINIAReturn.Error)
										return WELVINIAReturn.Error;
									continue;
								case 10001:
									{
										WELVINIAReturn code = shell.Run(item.Ref);
										if (code == WELVINIAReturn.Error)
											return WELVINIAReturn.Error;
										if (code == WELVINIAReturn.Return)
											result.Append(shell.Return.Value);
										continue;
									}
								default:
									shell.Environ.Location.Buffer.Append(WELVINIACommandMethod.Run(shell, command));
									continue;
							}
						}
					case WELVINIANodeType.Variable:
					case WELVINIANodeType.Method:
						{
							// Any code but Continue ends the walk and is passed up; otherwise the
							// value left in shell.Return is written out.
							WELVINIAReturn code = WELVINIAScript.Run(shell, item);
							if (code != WELVINIAReturn.Continue)
								return code;
							result.Append(shell.Return.Value);
							continue;
						}
					case WELVINIANodeType.Script:
						{
							// A script node without a reference writes nothing. An unknown name
							// reports an Exist error against the parent node, not the child.
							if (item.Ref == null)
								continue;

							WELVINIAFunction function;
							if (shell.Environ.Method.TryGetValue(item.Ref, out function) == false)
								return shell.ThrowError(node, WELVINIAErrorType.Exist, item.Ref);

							WELVINIAShell target;
							// Type 0 runs in the caller's shell and shares its state; any other
							// type gets a new shell over the same Environ.
							if (function.Type == 0)
								target = shell;
							else
								target = new WELVINIAShell(shell.Environ);

							WELVINIAReturn code = WELVINIAScript.Run(target, function.Node);
							// A Return writes the value from the shell that ran the function,
							// Continue writes nothing, and any other code ends the walk.
							if (code == WELVINIAReturn.Return)
							{
								result.Append(target.Return.Value);
								continue;
							}
							if (code == WELVINIAReturn.Continue)
								continue;
							return code;
						}
					case WELVINIANodeType.Control:
						{
							WELVINIAControl control = item.Tag as WELVINIAControl;
							Hashtable parameters = control.GetParameters();
							// mode is set from Location.Mode on every run, replacing any value
							// already in the control's parameters.
							parameters["mode"] = shell.Environ.Location.Mode.ToString();
							result.Append(WELVINIAControl.Run(shell, parameters));
							continue;
						}
					default:
						continue;
				}
			}
			return WELVINIAReturn.Continue;
		}
	}


	public class WELVINIAModuleData
	{
		public string Text;
		public string Cell;
	}
}
