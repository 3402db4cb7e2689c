/*
 * Error severities and error categories; WELVINIAField.Verify returns None, Required, Number,
 * Datetime or Length.
 */
using System;

namespace WELVINIA
{
    public enum WELVINIAErrorStyle
    { 
        Warn,
        Error,
        None
    }

    public enum WELVINIAErrorType
    {
        Exist,
        Type,
        Match,
        IO,
        Define,
        Range,
        General,
        Database,
        Grammar,
        Number,
        Datetime,
        Length,
        Required,
        None
    }
}
