/*
 * Describes one typed field or parameter: its name, value, raw type word, size, scale, default
 * text and flag bits. SetType maps the type word to a coarse WELVINIADataType, and that value
 * drives validation in Verify, SQL literal building in GetDbValue and default conversion in
 * GetDefaultValue. SetExtend and GetExtend translate the flag bits to and from pipe-separated
 * words, and SetSize and GetSize do the same for size and scale. The parameterless constructor
 * leaves Type at Number, the enum's zero value, until SetType is called.
 */
using System;
using System.Xml.XPath;

namespace WELVINIA
{
    public class WELVINIAField
    {
        public WELVINIAFieldExtend Extend;
        public WELVINIADataType Type;
        /// <summary>
        /// The raw word given to SetType, kept as passed; GetSize checks it for "decimal".
        /// </summary>
        public string DataType;

        /// <summary>
        /// Read through Convert.ToString by Verify() and GetDbValue(dbType), so a null Value is
        /// handled as an empty string.
        /// </summary>
        public object Value;

        public string Name;
        public string Text;
        /// <summary>
        /// Text form of the default; GetDbValue emits it verbatim for empty numbers and dates, and
        /// "now()" is treated specially for dates.
        /// </summary>
        public string Default = "";
        /// <summary>
        /// For strings, the maximum length Verify allows, where 0 or less means no limit; for
        /// decimals, the precision that GetSize pairs with Scale.
        /// </summary>
        public int Size;
        public int Scale;

        public WELVINIAField()
        {
        }

        /// <summary>
        /// Short form used when only name, value and type are known; the field is marked as input.
        /// </summary>
        public WELVINIAField(string name, object value, string type)
        {
            Name = name;
            Value = value;
            SetType(type);
            Extend |= WELVINIAFieldExtend.In;
        }

        /// <summary>
        /// The extend text is a pipe list such as "required|in" and must not be null, because
        /// SetExtend calls Split on it.
        /// </summary>
        public WELVINIAField(string name, object value, string type, string extend, string text, int size, int scale, string defaultValue)
        {
            Name = name;
            Value = value;
            SetType(type);
            SetExtend(extend);
            Text = text;
            Size = size;
            Scale = scale;
            Default = defaultValue;
        }

        /// <summary>
        /// Field-by-field copy; a reference-type Value is shared with the copy rather than cloned.
        /// </summary>
        public WELVINIAField Copy()
        {
            WELVINIAField field = new WELVINIAField();
            field.Name = Name;
            field.Text = Text;
            field.Size = Size;
            field.Value = Value;
            field.DataType = DataType;
            field.Type = Type;
            field.Scale = Scale;
            field.Default = Default;
            field.Extend = Extend;
            return field;
        }

        /// <summary>
        /// ORs in one flag per recognised word and never clears bits. Matching is case-sensitive,
        /// and unknown or empty parts are ignored. Example: "required|out" gives 0x01 | 0x10 =
        /// 0x11.
        /// </summary>
        public void SetExtend(string ext)
        {
            foreach (string e in ext.Split('|'))
            {
                switch (e)
                {
                    case "required":
                        Extend |= WELVINIAFieldExtend.Required;
                        break;
                    case "unicode":
                        Extend |= WELVINIAFieldExtend.Unicode;
                        break;
                    case "index":
                        Extend |= WELVINIAFieldExtend.Index;
                        break;
                    case "in":
                        Extend |= WELVINIAFieldExtend.In;
                        break;
                    case "out":
                        Extend |= WELVINIAFieldExtend.Out;
                        break;
                    case "return":
                        Extend |= WELVINIAFieldExtend.Return;
                        break;
                    case "other":
                        Extend |= WELVINIAFieldExtend.Other;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the rules in order, required first and then the check for Type, and returns the
        /// first failure or None.
        /// </summary>
        public WELVINIAErrorType Verify(string strValue)
        {
            // Empty input fails here only for required fields; otherwise it goes on to the type
            // checks below.
            if ((Extend & WELVINIAFieldExtend.Required) == WELVINIAFieldExtend.Required && string.IsNullOrEmpty(strValue))
            {
                return WELVINIAErrorType.Required;
            }
            switch (Type)
            {
                case WELVINIADataType.Number:
                    // Empty input on a non-required number still reaches IsNumeric, so whether it
                    // passes depends on that helper.
                    if (!WELVINIAHelper.IsNumeric(strValue))
                    {
                        return WELVINIAErrorType.Number;
                    }
                    break;
                case WELVINIADataType.Datetime:
                    // Empty dates pass outright, so an optional date may be left blank.
                    if (string.IsNullOrEmpty(strValue))
                    {
                        return WELVINIAErrorType.None;
                    }
                    if (!WELVINIAHelper.IsDateTime(strValue))
                    {
                        return WELVINIAErrorType.Datetime;
                    }
                    break;
                case WELVINIADataType.String:
                    // Example: Size 10 with "hello world" (11 characters) gives Length.
                    if (Size > 0 && strValue.Length > Size)
                    {
                        return WELVINIAErrorType.Length;
                    }
                    break;
            }
            return WELVINIAErrorType.None;
        }

        public WELVINIAErrorType Verify()
        {
            return Verify(Convert.ToString(Value));
        }

        /// <summary>
        /// Builds the SQL literal for strValue from Type and the database kind, doubling single
        /// quotes. Null is returned only when Type is None.
        /// </summary>
        public string GetDbValue(WELVINIADatabase.WELVINIADbType dbType, string strValue)
        {
            switch (Type)
            {
                case WELVINIADataType.String:
                    // Unicode fields on MSSql get the N prefix; for example, O'Neil becomes
                    // N'O''Neil'.
                    if (dbType == WELVINIADatabase.WELVINIADbType.MSSql && (Extend & WELVINIAFieldExtend.Unicode) == WELVINIAFieldExtend.Unicode)
                    {
                        if (strValue == null) return "N''";
                        return "N'" + strValue.Replace("'", "''") + "'";
                    }
                    else
                    {
                        if (strValue == null) return "''";
                        return "'" + strValue.Replace("'", "''") + "'";
                    }
                case WELVINIADataType.Number:
                    // An empty number becomes the Default text verbatim, or the keyword null when
                    // there is no default.
                    if (string.IsNullOrEmpty(strValue))
                    {
                        if (string.IsNullOrEmpty(Default)) return "null";
                        else return Default;
                    }
                    // Non-numeric text is quoted rather than emitted bare.
                    if (!WELVINIAHelper.IsNumeric(strValue))
                    {
                        return "'" + strValue.Replace("'", "''") + "'";
                    }
                    return strValue;
                case WELVINIADataType.Datetime:
                    if (string.IsNullOrEmpty(strValue))
                    {
                        if (string.IsNullOrEmpty(Default)) return "null";
                        else if (Default == "now()")
                        {
                            // "now()" expands to the current time in the local format, wrapped in
                            // # for OleDb and in single quotes otherwise.
                            if (dbType == WELVINIADatabase.WELVINIADbType.OleDb) return "#" + DateTime.Now.ToString() + "#";
                            else return "'" + DateTime.Now.ToString() + "'";
                        }
                        else return Default;
                    }
                    // For OleDb, any # in the value is stripped first so it cannot close the
                    // literal early.
                    if (dbType == WELVINIADatabase.WELVINIADbType.OleDb) return "#" + strValue.Replace("#", "").Replace("'", "''") + "#";
                    return "'" + strValue.Replace("'", "''") + "'";
                case WELVINIADataType.Object:
                    // Object values are emitted as given, with no quoting.
                    return strValue;
            }
            return null;
        }

        public string GetDbValue(WELVINIADatabase.WELVINIADbType dbType)
        {
            return GetDbValue(dbType, Convert.ToString(Value));
        }

        /// <summary>
        /// Converts the Default text to a typed value: strings and objects come back unchanged,
        /// numbers as double, and dates as DateTime.
        /// </summary>
        public object GetDefaultValue()
        {
            object o;
            switch (Type)
            {
                case WELVINIADataType.String:
                    return Default;
                case WELVINIADataType.Number:
                    try
                    {
                        o = Convert.ToDouble(Default);
                    }
                    catch 
                    {
                        // An unparsable numeric default falls back to 0 boxed as int, not double.
                        o = 0;
                    }
                    break;
                case WELVINIADataType.Datetime:
                    if (Default == "now()")
                    {
                        // Returns the current time as a string, not a DateTime, unlike the branch
                        // below.
                        return DateTime.Now.ToString();
                    }
                    else if (!string.IsNullOrEmpty(Default))
                    {
                        try
                        {
                            o = Convert.ToDateTime(Default);
                        }
                        catch
                        {
                            // An unparsable date default yields null.
                            o = null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    break;
                case WELVINIADataType.Object:
                    return Default;
                default:
                    return null;
            }
            return o;
        }

        /// <summary>
        /// Decimal fields report "size,scale", so Size 10 and Scale 2 give "10,2"; every other type
        /// reports Size alone.
        /// </summary>
        public string GetSize()
        {
            if(DataType == "decimal")
            {
                return(Size.ToString()+","+Scale.ToString());
            }
            return(Size.ToString());
        }

        /// <summary>
        /// Inverse of GetSize; null or empty input leaves both values unchanged. "10,2" sets Size
        /// 10 and Scale 2, while "50" sets Size only and keeps the old Scale. Parts after the
        /// second are ignored, and any parse failure resets both to 0.
        /// </summary>
        public void SetSize(string size)
        {
            if (!string.IsNullOrEmpty(size))
            {
                string[] sizes = size.Split(",".ToCharArray());
                try
                {
                    if (sizes.Length > 1)
                    {
                        Size = Convert.ToInt32(sizes[0]);
                        Scale = Convert.ToInt32(sizes[1]);
                    }
                    else
                    {
                        Size = Convert.ToInt32(sizes[0]);
                    }
                }
                catch
                {
                    Size = 0;
                    Scale = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds the pipe list in the fixed order Required through Other, whatever order the
        /// input had. Example: Extend 0x11 gives "required|out". Null, not an empty string, is
        /// returned when none of these flags is set.
        /// </summary>
        public string GetExtend()
        {
            string str = "";
            if ((Extend & WELVINIA.WELVINIAFieldExtend.Required) == WELVINIAFieldExtend.Required)
            {
                str += "|required";
            }
            if ((Extend & WELVINIA.WELVINIAFieldExtend.Unicode) == WELVINIAFieldExtend.Unicode)
            {
                str += "|unicode";
            }
            if ((Extend & WELVINIA.WELVINIAFieldExtend.Index) == WELVINIAFieldExtend.Index)
            {
                str += "|index";
            }
            if ((Extend & WELVINIA.WELVINIAFieldExtend.In) == WELVINIAFieldExtend.In)
            {
                str += "|in";
            }
            if ((Extend & WELVINIA.WELVINIAFieldExtend.Out) == WELVINIAFieldExtend.Out)
            {
                str += "|out";
            }
            if ((Extend & WELVINIA.WELVINIAFieldExtend.Return) == WELVINIAFieldExtend.Return)
            {
                str += "|return";
            }
            if ((Extend & WELVINIA.WELVINIAFieldExtend.Other) == WELVINIAFieldExtend.Other)
            {
                str += "|other";
            }
            if (str.Length > 0)
            {
                // Drops the leading pipe that each append adds.
                return(str.Substring(1));
            }
            return null;
        }

        /// <summary>
        /// Keeps the raw word and maps it to Type. Matching is case-sensitive, and unknown words,
        /// including null, reach default and become String, so "Integer" maps to String.
        /// </summary>
        public void SetType(string type)
        {
            DataType = type;
            switch (type)
            {
                case "number":
                case "integer":
                case "decimal":
                case "identity":
                    Type = WELVINIADataType.Number;
                    break;
                case "string":
                case "varchar":
                case "nvarchar":
                case "text":
                case "ntext":
                case "char":
                case "nchar":
                default:
                    Type = WELVINIADataType.String;
                    break;
                case "datetime":
                    Type = WELVINIADataType.Datetime;
                    break;
                case "object":
                    Type = WELVINIADataType.Object;
                    break;
            }
        }
    }
}
