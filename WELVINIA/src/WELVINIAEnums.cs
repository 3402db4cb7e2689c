/*
 * Declares shared enums and a key-to-object callback delegate. The enums cover data types, field
 * flag bits, modes, function and format kinds, and site layouts.
 */
using System;
using System.Web;
using System.IO;

namespace WELVINIA
{
    public delegate object WELVINIAEntry(string key);

    public enum WELVINIADataType
    {
        Number,
        Datetime,
        String,
        Object,
        None
    }

    /// <summary>
    /// Bit flags combined with |. WelviniaField.SetExtend and GetExtend turn only Required through
    /// Other to and from words, so AUTOFILL, GLOBAL and DefaultValue are set and read only as bits.
    /// </summary>
    public enum WELVINIAFieldExtend
    {
        None = 0x00,
        Required = 0x01,
        Unicode = 0x02,
        Index = 0x04,
        In = 0x08,
        Out = 0x10,
        Return = 0x20,
        Other = 0x40,
        AUTOFILL = 0x80,
        GLOBAL = 0x100,
        DefaultValue = 0x200
    }

    public enum WELVINIAMode
    {
        Edit,
        Virtual,
        Standard
    }

    public enum WELVINIAFunctionType
    {
        Sub = 0,
        Function = 1,
        Html = 2,
    }

    public enum WELVINIASite
    {
        Single,
        Subsites,
        Mix,
        Port
    }

    public enum WELVINIAFormatType
    {
        Value = 0,
        System = 1,
        Variable = 2,
        Symbol = 3,
        Command = 4,
        Path = 5,
    }

    internal enum WELVINIAFuncType
    {
        Function,
        Sub
    }
}
