/*
 * Groups a target window, URL data, and asynchronous and script flags for one response.
 */
namespace Welneza
{
    public class ResponseData
    {
        public ApplicationWindow Window;

        public bool Asynchronous;

        public UrlData URL;

        public bool Script;
    }
}
