/*
 * Plain data holder with two public string fields, Name and Wrap.
 */
namespace WELVINIA
{
    public class WELVINIAVerifyGroup
    {
        public string Name;
        public string Wrap;
       
        public WELVINIAVerifyGroup()
        {
        }
    }
}
