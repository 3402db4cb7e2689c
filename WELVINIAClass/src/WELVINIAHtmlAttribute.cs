/*
 * Holds a name and a value as two public strings, with no logic of its own.
 */
namespace WELVINIAClass
{
    public class WELVINIAHtmlAttribute
    {
        public string Name;
        public string Value;
    }
}
