using System;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// A control that holds the window of a page host; ProcessUnLoaded tells its owner that the host
    /// has ended. The pages run in this process (ApplicationManage), so nothing creates one.
    /// </summary>
    public class ApplicationHost : Control
    {
        public event EventHandler ProcessUnLoaded;
    }
}
