/*
 * Strongly typed access to two bitmaps in the assembly's Welneza.Properties.Resources resource
 * set, each read through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace Welneza.Properties
{
    /// <summary>
    /// The images of Resources.resx, read by name.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan = new ResourceManager("Welneza.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap home_24px_1196788_easyicon_net
        {
            // GetObject gives null for a name that is not in the resources, so the property then
            // returns null.
            get { return (Bitmap)resourceMan.GetObject("home_24px_1196788_easyicon_net"); }
        }

        internal static Bitmap detail
        {
            get { return (Bitmap)resourceMan.GetObject("detail"); }
        }
    }
}
