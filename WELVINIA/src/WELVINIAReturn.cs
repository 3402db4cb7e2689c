/*
 * Outcomes that XMLSIMethod.Execute reports, such as Continue, Break, Jump or Error.
 */
namespace WELVINIA
{
    public enum WELVINIAReturn
    {
        Continue,
        Break,
        Return,
        Next,
        End,
        Jump,
        Error
    }
}
