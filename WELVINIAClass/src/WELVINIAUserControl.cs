/*
 * Base class for user controls that take a Hashtable of parameters, which the userControl script
 * method sets before rendering.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WELVINIAClass
{
    public class WELVINIAUserControl : UserControl
    {
        public Hashtable Parameter
        {
            get;
            set;
        }
    }
}
