/*
 * Pairs a tag name and one attribute with an integer layer number.
 */
namespace WELVINIAClass
{
    public class WELVINIAHtmlPath
    {
        public string TagName;
        public WELVINIAHtmlAttribute TagAttribute;
        public int Layer;
    }
}
