/*
 * Parses a template string into groups of typed segments and renders them as plain text, as SQL,
 * or by running script for each segment. CreateFormat walks the text once. Literal runs become
 * Value segments, and a backslash keeps the next character literal. Tags opened by {*, {@, {#, {$
 * or {~ and closed by the first unescaped } become Symbol, Variable, Command, System or Path
 * segments, and {?name} starts a new group. ValueList points at the current group's list;
 * SetIndex, NextNoneIndex and GetFormat move it, and ToFormat, Contains, the two text Run
 * overloads and GetSymbolKeys read only that group. ToSql and the SQL Run walk every group and,
 * when there is more than one, drop any group whose parameters are missing, writing each kept
 * group as its name followed by its text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using WELVINIADatabase;

namespace WELVINIA
{
    public class WELVINIATextFormat
    {
        /// <summary>
        /// Entries of the current group. The SQL Run reassigns it group by group and leaves it on
        /// the last group it visited.
        /// </summary>
        private List<WELVINIAFormatValue> ValueList;
        /// <summary>
        /// All groups in text order; group 0 of a parse is the unnamed text before the first {?...}
        /// tag. CreateFormat only appends to this list, so parsing into the same instance twice
        /// keeps the earlier groups in front.
        /// </summary>
        private List<WELVINIAFormatGroup> FormatGroup = new List<WELVINIAFormatGroup>();
        /// <summary>
        /// Group count recorded at the end of CreateFormat.
        /// </summary>
        private int LastIndex;
        /// <summary>
        /// Index of the group ValueList refers to; set by SetIndex, NextNoneIndex and GetFormat but
        /// not by CreateFormat.
        /// </summary>
        private int CurrentIndex;

        /// <summary>
        /// Parses with only set to false, so a repeated {?name} starts a second group with the same
        /// name instead of reusing the first.
        /// </summary>
        public WELVINIATextFormat(string text)
        {
            CreateFormat(text,false);
        }

        /// <summary>
        /// Leaves ValueList null until CreateFormat or GetFormat fills it, so rendering before then
        /// throws on the null list.
        /// </summary>
        public WELVINIATextFormat()
        {
        }

        /// <summary>
        /// Appends the groups parsed from text to FormatGroup and leaves ValueList on group 0. When
        /// only is true, a {?name} whose name already exists reuses that group's list after
        /// clearing it, so the later definition replaces the earlier one rather than adding a
        /// duplicate group. Example: a{*x}b{?AND c}{*y} yields group 0 [Value "a", Symbol from x,
        /// Value "b"] and group "AND c" [Value "", Symbol from y].
        /// </summary>
        public unsafe void CreateFormat(string text, bool only)
        {
            // A null text adds no group and leaves ValueList as it was.
            if (text == null)
            {
                return;
            }

            // The first group of each parse is always unnamed; text before the first {?...} tag
            // goes into it.
            ValueList = new List<WELVINIAFormatValue>();
            WELVINIAFormatGroup formatGroup = new WELVINIAFormatGroup();
            formatGroup.Value = ValueList;
            FormatGroup.Add(formatGroup);

            fixed (char* chat = text)
            {
                char* startPtr = chat;
                char* endPtr = startPtr + text.Length;
                char* ptr2;
                // startPtr scans the characters. startIndex is the offset where the pending
                // literal run begins, and each emitted segment moves it past what was consumed.
                int startIndex = 0;

                WELVINIAFormatValue formatValue;

                // Inside a do-while, continue jumps straight to the while test and skips the
                // increment at the bottom, so each branch that continues has already moved
                // startPtr itself.
                do
                {
                    // A backslash makes the following character literal: the pending run plus that
                    // character becomes one Value segment, and both characters are skipped.
                    // Example: a\{b gives Value "a{" and then the trailing Value "b", with no tag.
                    if (*startPtr == '\\')
                    {
                        formatValue = new WELVINIAFormatValue();
                        formatValue.Value = text.Substring(startIndex, Convert.ToInt32((startPtr - chat)) - startIndex) + ((char)startPtr[1]);
                        formatValue.Type = WELVINIAFormatType.Value;
                        ValueList.Add(formatValue);
                        startIndex = Convert.ToInt32((startPtr - chat)) + 2;
                        startPtr+=2;
                        continue;
                    }

                    // Any character other than { stays in the current literal run, which Substring
                    // later picks up from startIndex.
                    if (*startPtr != '{')
                    {
                        startPtr++;
                        continue;
                    }

                    // {?name} closes the current group and opens the next one, named by the text
                    // up to the closing brace.
                    if (startPtr[1] == '?')
                    {
                        // Only a {? at the very start of the text emits no literal; anywhere else
                        // the pending run is emitted, even when it is empty.
                        if (startPtr - chat != 0)
                        {
                            formatValue = new WELVINIAFormatValue();
                            formatValue.Value = text.Substring(startIndex, Convert.ToInt32(startPtr - chat) - startIndex);
                            formatValue.Type = WELVINIAFormatType.Value;
                            ValueList.Add(formatValue);
                        }
                        startPtr += 2;

                        ptr2 = startPtr;
                        // The closing brace is the first } not directly preceded by a backslash.
                        for (; ptr2 < endPtr; ptr2++)
                        {
                            if ((*ptr2 == '}') && (ptr2[-1] != '\\'))
                            {
                                string groupName = null;
                                // {?} with nothing between the markers gives a null name, which is
                                // what NextNoneIndex looks for.
                                if (ptr2 - startPtr > 0)
                                {
                                    groupName = text.Substring(Convert.ToInt32((startPtr - chat)), Convert.ToInt32((ptr2 - startPtr)));
                                }
                                if (startPtr - ptr2 != 2)
                                {
                                    // Without only, or for an unnamed group, a fresh group is
                                    // created. With only, an existing list of the same name is
                                    // emptied and refilled, and any GetFormat view sees that
                                    // change.
                                    if ((groupName != null) && (only != false))
                                    {
                                        ValueList = GetFormatList(groupName);
                                        if (ValueList != null)
                                        {
                                            ValueList.Clear();
                                        }
                                    }
                                    else
                                    {
                                        ValueList = null;
                                    }

                                    // Reached when no group could be reused; the new group is
                                    // appended, so group order follows text order.
                                    if (ValueList == null)
                                    {
                                        ValueList = new List<WELVINIAFormatValue>();
                                        formatGroup = new WELVINIAFormatGroup();
                                        formatGroup.Name = groupName;
                                        formatGroup.Value = ValueList;
                                        FormatGroup.Add(formatGroup);
                                    }
                                }
                                else
                                {
                                    FormatGroup[LastIndex].Name = groupName;
                                }
                                // Literal text resumes after the closing brace.
                                startIndex = Convert.ToInt32((ptr2 - chat)) + 1;
                                break;
                            }
                        }
                        // startPtr is left on the }, which the next pass steps over as an ordinary
                        // character.
                        startPtr = ptr2;
                        continue;
                    }

                    // The five tag kinds differ only in the type they assign: * Symbol, @
                    // Variable, # Command, $ System, ~ Path. Each first flushes the pending
                    // literal run, then stores the decoded text found between the marker and the
                    // closing brace.
                    if (startPtr[1] == '*')
                    {
                        formatValue = new WELVINIAFormatValue();
                        formatValue.Value = text.Substring(startIndex, Convert.ToInt32(startPtr - chat) - startIndex);
                        formatValue.Type = WELVINIAFormatType.Value;
                        ValueList.Add(formatValue);
                        startPtr += 2;

                        ptr2 = startPtr;
                        for(; ptr2 < endPtr; ptr2++)
                        {
                            if ((*ptr2 == '}') && (ptr2[-1] != '\\'))
                            {
                                formatValue = new WELVINIAFormatValue();
                                // DecodeTagChar gets the span from just after the two-character
                                // marker up to the closing brace.
                                formatValue.Value = WELVINIAEncode.DecodeTagChar(startPtr, ptr2);
                                formatValue.Type = WELVINIAFormatType.Symbol;
                                ValueList.Add(formatValue);
                                startIndex = Convert.ToInt32((ptr2 - chat)) + 1;
                                // Position is the offset just after the closing brace; the Run
                                // methods use it when they parse Variable and System segments.
                                // Example: in a{*x}b the Symbol gets Position 5.
                                formatValue.Position = startIndex;
                                break;
                            }
                        }
                        // startPtr is left on the }, and the shared increment below steps past it.
                        startPtr = ptr2;
                    }
                    else if (startPtr[1] == '@')
                    {
                        formatValue = new WELVINIAFormatValue();
                        formatValue.Value = text.Substring(startIndex, Convert.ToInt32(startPtr - chat) - startIndex);
                        formatValue.Type = WELVINIAFormatType.Value;
                        ValueList.Add(formatValue);
                        startPtr += 2;

                        ptr2 = startPtr;
                        for(; ptr2 < endPtr; ptr2++)
                        {
                            if ((*ptr2 == '}') && (ptr2[-1] != '\\'))
                            {
                                formatValue = new WELVINIAFormatValue();
                                formatValue.Value = WELVINIAEncode.DecodeTagChar(startPtr, ptr2);
                                formatValue.Type = WELVINIAFormatType.Variable;
                                ValueList.Add(formatValue);
                                startIndex = Convert.ToInt32((ptr2 - chat)) + 1;
                                formatValue.Position = startIndex;
                                break;
                            }
                        }
                        startPtr = ptr2;
                    }
                    else if (startPtr[1] == '#')
                    {
                        formatValue = new WELVINIAFormatValue();
                        formatValue.Value = text.Substring(startIndex, Convert.ToInt32(startPtr - chat) - startIndex);
                        formatValue.Type = WELVINIAFormatType.Value;
                        ValueList.Add(formatValue);
                        startPtr += 2;

                        ptr2 = startPtr;
                        for (; ptr2 < endPtr; ptr2++)
                        {
                            if ((*ptr2 == '}') && (ptr2[-1] != '\\'))
                            {
                                formatValue = new WELVINIAFormatValue();
                                formatValue.Value = WELVINIAEncode.DecodeTagChar(startPtr, ptr2);
                                formatValue.Type = WELVINIAFormatType.Command;
                                ValueList.Add(formatValue);
                                startIndex = Convert.ToInt32((ptr2 - chat)) + 1;
                                formatValue.Position = startIndex;
                                break;
                            }
                        }
                        startPtr = ptr2;
                    }
                    else if (startPtr[1] == '$')
                    {
                        formatValue = new WELVINIAFormatValue();
                        formatValue.Value = text.Substring(startIndex, Convert.ToInt32(startPtr - chat) - startIndex);
                        formatValue.Type = WELVINIAFormatType.Value;
                        ValueList.Add(formatValue);
                        startPtr += 2;

                        ptr2 = startPtr;
                        for (; ptr2 < endPtr; ptr2++)
                        {
                            if ((*ptr2 == '}') && (ptr2[-1] != '\\'))
                            {
                                formatValue = new WELVINIAFormatValue();
                                formatValue.Value = WELVINIAEncode.DecodeTagChar(startPtr, ptr2);
                                formatValue.Type = WELVINIAFormatType.System;
                                ValueList.Add(formatValue);
                                startIndex = Convert.ToInt32((ptr2 - chat)) + 1;
                                formatValue.Position = startIndex;
                                break;
                            }
                        }
                        startPtr = ptr2;
                    }
                    else if (startPtr[1] == '~')
                    {
                        formatValue = new WELVINIAFormatValue();
                        formatValue.Value = text.Substring(startIndex, Convert.ToInt32(startPtr - chat) - startIndex);
                        formatValue.Type = WELVINIAFormatType.Value;
                        ValueList.Add(formatValue);
                        startPtr += 2;

                        ptr2 = startPtr;
                        for (; ptr2 < endPtr; ptr2++)
                        {
                            if ((*ptr2 == '}') && (ptr2[-1] != '\\'))
                            {
                                formatValue = new WELVINIAFormatValue();
                                formatValue.Value = WELVINIAEncode.DecodeTagChar(startPtr, ptr2);
                                formatValue.Type = WELVINIAFormatType.Path;
                                ValueList.Add(formatValue);
                                startIndex = Convert.ToInt32((ptr2 - chat)) + 1;
                                formatValue.Position = startIndex;
                                break;
                            }
                        }
                        startPtr = ptr2;
                    }
                    // Also steps past the { of an unrecognised pair such as {x, which then stays
                    // in the literal run.
                    startPtr++;

                }
                while (startPtr < endPtr);

                // Whatever follows the last consumed position becomes a final Value segment of the
                // last group opened.
                if (text.Length > startIndex)
                {
                    formatValue = new WELVINIAFormatValue();
                    formatValue.Value = text.Substring(startIndex, text.Length - startIndex);
                    formatValue.Type = WELVINIAFormatType.Value;
                    ValueList.Add(formatValue);
                }
            }
            // Parsing leaves ValueList on the last group opened, so it is moved back to the first
            // group in the list.
            if (FormatGroup.Count > 0)
            {
                ValueList = FormatGroup[0].Value;
            }

            LastIndex = FormatGroup.Count;
        }

        /// <summary>
        /// Makes the group at index the current one. An index at or past the group count returns
        /// false and leaves the current group unchanged.
        /// </summary>
        public bool SetIndex(int index)
        {
            if(index < FormatGroup.Count)
            {
                ValueList = FormatGroup[index].Value;
                CurrentIndex = index;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the first group whose name equals name by ordinal comparison. Passing null
        /// selects the first unnamed group, which is group 0.
        /// </summary>
        public bool SetIndex(string name)
        {
            for (int n=0;n< FormatGroup.Count;n++)
            {
                if(FormatGroup[n].Name == name)
            {
                ValueList = FormatGroup[n].Value;
                    CurrentIndex=n;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a second view on the same FormatGroup list, positioned at the first group named
        /// name, or null if there is none. The group list and its entry lists are shared rather
        /// than copied, so a later CreateFormat on either instance shows through the other.
        /// </summary>
        public WELVINIATextFormat GetFormat(string name)
        {
            for (int n = 0; n < FormatGroup.Count; n++)
            {
                if (FormatGroup[n].Name == name)
                {
                    WELVINIATextFormat format = new WELVINIATextFormat();
                    format.FormatGroup = this.FormatGroup;
                    format.ValueList = FormatGroup[n].Value;
                    format.CurrentIndex = n;
                    return format;
                }
            }
            return null;
        }        

        /// <summary>
        /// Moves to the next group only when it is unnamed, as made by {?}. A named next group, or
        /// the end of the list, returns false without moving.
        /// </summary>
        public bool NextNoneIndex()
        {
            if (CurrentIndex+1 < FormatGroup.Count)
            {
                if(FormatGroup[CurrentIndex+1].Name==null)
                {
                    ValueList = FormatGroup[CurrentIndex+1].Value;
                    CurrentIndex++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the live entry list of the first group with that name, or null. CreateFormat
        /// relies on this to reuse and clear a group.
        /// </summary>
        public List<WELVINIAFormatValue> GetFormatList(string name)
        {
            for (int n = 0; n < FormatGroup.Count; n++)
            {
                if (FormatGroup[n].Name == name)
                {
                    return FormatGroup[n].Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the current group, matching entries whose type has underlying value 0 and
        /// whose text equals key exactly.
        /// </summary>
        public bool Contains(string key)
        {
            int iCount = this.ValueList.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (this.ValueList[i].Type == 0 && (this.ValueList[i]).Value == key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Renders only the current group, appending Value text as is and replacing each Symbol
        /// with data[name]. A key missing from the Hashtable yields null, which Append writes as
        /// nothing. Command, Variable, System and Path segments are dropped.
        /// </summary>
        public string ToFormat(Hashtable data)
        {
            StringBuilder buffer = new StringBuilder();
            WELVINIAFormatValue formatValue;
            for (int i = 0; i < ValueList.Count; i++)
            {
                formatValue = ValueList[i];
                switch (formatValue.Type)
                {
                    case WELVINIAFormatType.Value:
                        buffer.Append(formatValue.Value);
                        break;
                    case WELVINIAFormatType.Symbol:
                        buffer.Append(data[formatValue.Value]);
                        break;
                }
            }
            return buffer.ToString();
        }        

        /// <summary>
        /// Turns an entry list back into template syntax, re-encoding each tag body with
        /// EncodeTagChar and wrapping it in its marker and braces.
        /// </summary>
        private string BulidFormat(List<WELVINIAFormatValue> list)
        {
            WELVINIAFormatValue formatValue;
            StringBuilder buffer = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                formatValue = list[i];
                switch (formatValue.Type)
                {
                    case WELVINIAFormatType.Value:
                        buffer.Append(formatValue.Value);
                        break;
                    case WELVINIAFormatType.Symbol:
                        buffer.Append("{*" + WELVINIAEncode.EncodeTagChar(formatValue.Value)+"}");
                        break;
                    case WELVINIAFormatType.Command:
                        buffer.Append("{#" + WELVINIAEncode.EncodeTagChar(formatValue.Value) + "}");
                        break;
                    case WELVINIAFormatType.Variable:
                        buffer.Append("{@" + WELVINIAEncode.EncodeTagChar(formatValue.Value) + "}");
                        break;
                    case WELVINIAFormatType.System:
                        buffer.Append("{$" + WELVINIAEncode.EncodeTagChar(formatValue.Value) + "}");
                        break;
                    case WELVINIAFormatType.Path:
                        buffer.Append("{~" + WELVINIAEncode.EncodeTagChar(formatValue.Value) + "}");
                        break;
                }
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Group 0 gets a {?name} prefix only if it has a name. Every later group is always
        /// prefixed, as {?} when its name is null, so NextNoneIndex still finds it after the output
        /// is parsed again.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < FormatGroup.Count; i++)
            {
                if (i == 0)
                {
                    if (FormatGroup[i].Name != null)
                    {
                        sb.Append("{?" + FormatGroup[i].Name + "}");
                    }
                }
                else
                {
                    sb.Append("{?" + FormatGroup[i].Name + "}");
                }                
                sb.Append(BulidFormat(FormatGroup[i].Value));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds SQL from every group, not just the current one. A group is marked missing when
        /// one of its Symbols is absent from Parameters or has a null Value, or when its Command
        /// returns null. With more than one group, missing groups are left out. Example: with
        /// groups [a, x, b] and "AND c" [y], setting only x gives a&lt;x&gt;b, and setting both
        /// gives a&lt;x&gt;bAND c&lt;y&gt;, where &lt;x&gt; is x's GetDbValue text.
        /// </summary>
        public string ToSql(WELVINIADbType dbType, Dictionary<string, WELVINIAField> Parameters)
        {

            StringBuilder sqlBuffer = new StringBuilder();

            StringBuilder buffer;
            WELVINIAFormatValue formatValue;

            for (int n = 0; n < FormatGroup.Count; n++)
            {
                buffer = new StringBuilder();
                bool bFound = false;
                List<WELVINIAFormatValue> groupValues = FormatGroup[n].Value;
                for (int i = 0; i < groupValues.Count; i++)
                {
                    formatValue = groupValues[i];
                    // Only Value, Symbol and Command entries contribute; entries of any other type
                    // add nothing here.
                    switch (formatValue.Type)
                    {
                        case WELVINIAFormatType.Value:
                            buffer.Append(formatValue.Value);
                            break;
                        case WELVINIAFormatType.Symbol:
                           

                            WELVINIAField field;
                            if (Parameters.TryGetValue(formatValue.Value, out field))
                            {
                                
                                // A null value marks the group missing. continue moves to the next
                                // entry of the same group, not to the next group.
                                if (field.Value == null)
                                {
                                   bFound = true ;
                                      continue;
                                }

                                // A field that fails Verify adds nothing but does not mark the
                                // group missing, so the group is still written without that value.
                                if (field.Verify() != WELVINIAErrorType.None)
                                {
                                    continue;
                                }
                                buffer.Append(field.GetDbValue(dbType));
                            }
                            else
                            {
                                bFound = true;
                            }
                            break;
                        case WELVINIAFormatType.Command:

                            WELVINIACommand welviniaCommand;
                            // The parsed command is cached in Tag, so later calls skip both the
                            // parse and the SQL method lookup.
                            if (formatValue.Tag != null)
                            {
                                welviniaCommand = formatValue.Tag as WELVINIACommand;
                            }
                            else
                            {
                                welviniaCommand = new WELVINIACommand(formatValue.Value);
                                welviniaCommand.Code = WELVINIACommandMethod.GetSqlMethodCode(welviniaCommand.Name);
                                formatValue.Tag = welviniaCommand;
                            }

                            // A null result marks the group missing; any other text is inserted as
                            // is.
                            string value = WELVINIACommandMethod.Run( welviniaCommand,dbType,Parameters);

                            if (value == null)
                            {
                                bFound= true;
                            }
                            else
                            {
                                buffer.Append(value);
                            }

                            break;
                    }
                }
                // A lone group is written even when it is marked missing.
                if (FormatGroup.Count == 1)
                {
                    sqlBuffer.Append(buffer);
                }
                else
                {
                    if (!bFound)
                    {
                        // Group 0 has a null name, which Append writes as nothing.
                        sqlBuffer.Append(FormatGroup[n].Name);
                        sqlBuffer.Append(buffer);
                    }
                }
            }
            return sqlBuffer.ToString();
        }

        /// <summary>
        /// Renders the current group into buffer, evaluating script segments in the context of
        /// node. Variable and System segments are parsed against node's function, and their node
        /// position is node.Position plus the segment's Position. A parse error or a non-Continue
        /// script result is returned at once, and whatever was already appended stays in buffer.
        /// </summary>
        public WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, StringBuilder buffer)
        {
            WELVINIAFormatValue formatValue;
            WELVINIAPath welviniaPath;
            WELVINIACommand welviniaCommand;
            WELVINIANode formatNode;
            WELVINIAParse parse;

            for (int n = 0; n < ValueList.Count; n++)
            {
                formatValue = ValueList[n];
                switch (formatValue.Type)
                {
                    case WELVINIAFormatType.Value:
                        buffer.Append(formatValue.Value);
                        break;
                    case WELVINIAFormatType.Symbol:
                        // Symbols are looked up through the shell, not through a caller-supplied
                        // table.
                        buffer.Append(shell.GetEntryValue(formatValue.Value));
                        break;
                    case WELVINIAFormatType.Path:
                        // A Path, Command or node held in Tag is reused. This method never writes
                        // Tag, so otherwise a new one is built on every call.
                        welviniaPath = formatValue.Tag as WELVINIAPath;
                        if (welviniaPath == null)
                        {
                            welviniaPath = new WELVINIAPath(shell.Environ.FILE, formatValue.Value);
                        }
                        welviniaPath.Run(shell, buffer);
                        break;
                    case WELVINIAFormatType.Command:

                        if (formatValue.Tag != null)
                        {
                            welviniaCommand = formatValue.Tag as WELVINIACommand;
                        }
                        else
                        {
                            welviniaCommand = new WELVINIACommand(formatValue.Value);
                            // Text command codes come from GetTextMethodCode, while the SQL
                            // renderers use GetSqlMethodCode for the same tag syntax.
                            welviniaCommand.Code = WELVINIACommandMethod.GetTextMethodCode(welviniaCommand.Name);

                        }
                        buffer.Append(WELVINIACommandMethod.Run(shell, welviniaCommand));

                        break;
                    case WELVINIAFormatType.Variable:
                        
                        formatNode = formatValue.Tag as WELVINIANode;
                        if (formatNode == null)
                        {
                            formatNode = new WELVINIANode(node.GetFunction());                            
                            formatNode.Position = node.Position;
                            parse = new WELVINIAParse(shell.Environ.Location, node.GetFunction(), formatValue.Value);
                            // On a parse failure, the shell's error result ends rendering.
                            if (!parse.ParseSingleRef(formatNode))
                            {
                                return shell.ThrowError(parse.Error);
                            }
                            formatNode.Position = node.Position +formatValue.Position;
                        }


                        // Clearing Return first stops a value left by an earlier evaluation from
                        // being appended when this one sets none.
                        shell.Return.Value = null;
                        WELVINIAReturn tr = WELVINIAScript.Run(shell, formatNode);
                        // Any result other than Continue ends rendering and is passed up, leaving
                        // the partial output in buffer.
                        if (tr != WELVINIAReturn.Continue)
                        {
                            return tr;
                        }
                        buffer.Append(shell.Return.Value);

                        break;
                    case WELVINIAFormatType.System:

                        formatNode = formatValue.Tag as WELVINIANode;
                        if (formatNode == null)
                        {
                            formatNode = new WELVINIANode(node.GetFunction());
                            formatNode.Position = node.Position;
                            parse = new WELVINIAParse(shell.Environ.Location, node.GetFunction(), formatValue.Value);
                            // System tags use ParseSingleMethod instead of ParseSingleRef;
                            // otherwise they follow the Variable case.
                            if (!parse.ParseSingleMethod(formatNode))
                            {
                                return shell.ThrowError(parse.Error);
                            }
                            formatNode.Position = node.Position + formatValue.Position;
                        }

                        shell.Return.Value = null;
                        WELVINIAReturn st = WELVINIAScript.Run(shell, formatNode);
                        if (st != WELVINIAReturn.Continue)
                        {
                            return st;
                        }
                        buffer.Append(shell.Return.Value);

                        break;
                }
            }
            return WELVINIAReturn.Continue;
        }

        /// <summary>
        /// Renders the same way as the node overload but without a calling node. Script segments
        /// are parsed with no function context and keep only the segment's own Position, the offset
        /// just after the tag's closing brace.
        /// </summary>
        public WELVINIAReturn Run(WELVINIAShell shell, StringBuilder buffer)
        {
            WELVINIAFormatValue formatValue;
            WELVINIAPath welviniaPath;
            WELVINIACommand welviniaCommand;
            WELVINIANode formatNode;
            WELVINIAParse parse;

            for (int n = 0; n < ValueList.Count; n++)
            {
                formatValue = ValueList[n];
                switch (formatValue.Type)
                {
                    case WELVINIAFormatType.Value:
                        buffer.Append(formatValue.Value);
                        break;
                    case WELVINIAFormatType.Symbol:
                        buffer.Append(shell.GetEntryValue(formatValue.Value));
                        break;
                    case WELVINIAFormatType.Path:
                        welviniaPath = formatValue.Tag as WELVINIAPath;
                        if (welviniaPath == null)
                        {
                            welviniaPath = new WELVINIAPath(shell.Environ.FILE, formatValue.Value);
                        }
                        welviniaPath.Run(shell, buffer);
                        break;
                    case WELVINIAFormatType.Command:

                        if (formatValue.Tag != null)
                        {
                            welviniaCommand = formatValue.Tag as WELVINIACommand;
                        }
                        else
                        {
                            welviniaCommand = new WELVINIACommand(formatValue.Value);
                            welviniaCommand.Code = WELVINIACommandMethod.GetTextMethodCode(welviniaCommand.Name);

                        }
                        buffer.Append(WELVINIACommandMethod.Run(shell,welviniaCommand));

                        break;
                    case WELVINIAFormatType.Variable:

                        formatNode = formatValue.Tag as WELVINIANode;
                        if (formatNode == null)
                        {
                            formatNode = new WELVINIANode();
                            formatNode.Position = formatValue.Position;
                            parse = new WELVINIAParse(shell.Environ.Location, formatValue.Value);
                            if (!parse.ParseSingleRef(formatNode))
                            {
                                return shell.ThrowError(parse.Error);
                            }
                        }                       
                        shell.Return.Value = null;
                        WELVINIAReturn tr = WELVINIAScript.Run(shell, formatNode);
                        if (tr != WELVINIAReturn.Continue)
                        {
                            return tr;
                        }
                        buffer.Append(shell.Return.Value);
                        break;
                    case WELVINIAFormatType.System:

                        formatNode = formatValue.Tag as WELVINIANode;
                        if (formatNode == null)
                        {
                            formatNode = new WELVINIANode();
                            formatNode.Position = formatValue.Position;
                            parse = new WELVINIAParse(shell.Environ.Location, formatValue.Value);
                            if (!parse.ParseSingleMethod(formatNode))
                            {
                                return shell.ThrowError(parse.Error);
                            }
                        }
                        shell.Return.Value = null;
                        WELVINIAReturn st = WELVINIAScript.Run(shell, formatNode);
                        if (st != WELVINIAReturn.Continue)
                        {
                            return st;
                        }
                        buffer.Append(shell.Return.Value);
                        break;
                }
            }
            return WELVINIAReturn.Continue;
        }

        /// <summary>
        /// Combines ToSql with script evaluation across every group. Symbols and Commands work as
        /// in ToSql, except that Verify is not called. Variable and System segments are evaluated,
        /// and their Return value is inserted. sql stays null when a parse error or non-Continue
        /// result stops the run; on success it holds the assembled text and Continue is returned.
        /// </summary>
        public WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIADbType dbType, Dictionary<string, WELVINIAField> Parameters,out string sql)
        {
            sql = null;

            StringBuilder sqlBuffer = new StringBuilder();

            StringBuilder buffer;
            WELVINIAFormatValue formatValue;
            WELVINIACommand welviniaCommand;

            WELVINIANode formatNode;
            WELVINIAParse parse;

            for (int n = 0; n < FormatGroup.Count; n++)
            {
                buffer = new StringBuilder();
                bool bFound = false;
                // Assigning the field rather than a local leaves ValueList on the last group when
                // the call ends, while CurrentIndex stays unchanged.
                ValueList = FormatGroup[n].Value;
                for (int i = 0; i < ValueList.Count; i++)
                {
                    formatValue = ValueList[i];
                    switch (formatValue.Type)
                    {
                        case WELVINIAFormatType.Value:
                            buffer.Append(formatValue.Value);
                            break;
                        case WELVINIAFormatType.Symbol:
                            WELVINIAField field;
                            if (Parameters.TryGetValue(formatValue.Value, out field))
                            {
                                if(field.Value==null)
                                {
                                   bFound = true ;
                                      continue;
                                }
                                buffer.Append(field.GetDbValue(dbType));
                            }
                            else
                            {
                                bFound = true;
                                continue;
                            }
                            break;
                        case WELVINIAFormatType.Command:

                            if (formatValue.Tag != null)
                            {
                                welviniaCommand = formatValue.Tag as WELVINIACommand;
                            }
                            else
                            {
                                welviniaCommand = new WELVINIACommand(formatValue.Value);
                                welviniaCommand.Code = WELVINIACommandMethod.GetSqlMethodCode(welviniaCommand.Name);
                                formatValue.Tag = welviniaCommand;
                            }

                            string value = WELVINIACommandMethod.Run(welviniaCommand, dbType, Parameters);

                            if (value == null)
                            {
                                bFound = true;
                                continue;
                            }

                            buffer.Append(value);

                            break;
                        case WELVINIAFormatType.Variable:

                            formatNode = formatValue.Tag as WELVINIANode;
                            if (formatNode == null)
                            {
                                formatNode = new WELVINIANode(node.GetFunction());
                                // Here the node keeps only the segment's Position, unlike the text
                                // Run with a node, which adds node.Position.
                                formatNode.Position = formatValue.Position;
                                parse = new WELVINIAParse(shell.Environ.Location, node.GetFunction(), formatValue.Value);
                                if (!parse.ParseSingleRef(formatNode))
                                {
                                    return shell.ThrowError(parse.Error);
                                }
                            }


                            shell.Return.Value = null;
                            WELVINIAReturn tr = WELVINIAScript.Run(shell, formatNode);
                            if (tr != WELVINIAReturn.Continue)
                            {
                                return tr;
                            }
                            buffer.Append(shell.Return.Value);

                            break;
                        case WELVINIAFormatType.System:

                            formatNode = formatValue.Tag as WELVINIANode;
                            if (formatNode == null)
                            {
                                formatNode = new WELVINIANode(node.GetFunction());
                                formatNode.Position = formatValue.Position;
                                parse = new WELVINIAParse(shell.Environ.Location, node.GetFunction(), formatValue.Value);
                                if (!parse.ParseSingleMethod(formatNode))
                                {
                                    return shell.ThrowError(parse.Error);
                                }
                            }

                            shell.Return.Value = null;
                            WELVINIAReturn st = WELVINIAScript.Run(shell, formatNode);
                            if (st != WELVINIAReturn.Continue)
                            {
                                return st;
                            }
                            buffer.Append(shell.Return.Value);

                            break;
                    }
                }
                // Groups are joined as in ToSql: a lone group is always kept; otherwise a missing
                // group is dropped.
                if (FormatGroup.Count == 1)
                {
                    sqlBuffer.Append(buffer);
                }
                else
                {
                    if (!bFound)
                    {
                        sqlBuffer.Append(FormatGroup[n].Name);
                        sqlBuffer.Append(buffer);
                    }
                }
            }
            sql = sqlBuffer.ToString();
            return WELVINIAReturn.Continue;
        }

        /// <summary>
        /// Lists the Symbol names of the current group in order, duplicates included. The first
        /// pass counts them to size the array, and null rather than an empty array is returned when
        /// there are none.
        /// </summary>
        public string[] GetSymbolKeys()
        {
            WELVINIAFormatValue formatValue;

            int count = 0;
            for (int i = 0; i < ValueList.Count; i++)
            {
                formatValue = ValueList[i];
                if (formatValue.Type == WELVINIAFormatType.Symbol)
                {
                    count++;
                }
            }
            if (count == 0)
            {
                return null;
            }
            string[] keys = new string[count];
            count = 0;
            for (int i = 0; i < ValueList.Count; i++)
            {
                formatValue = ValueList[i];
                if (formatValue.Type == WELVINIAFormatType.Symbol)
                {
                    keys[count] = formatValue.Value;
                    count++;
                }
            }
            return keys;
        }
    }
}
