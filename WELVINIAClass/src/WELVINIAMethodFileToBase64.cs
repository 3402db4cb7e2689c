/*
 * Reads a whole file and returns it to the script as a base64 data URI whose media type is chosen
 * from the file extension. The path argument is parsed as a Uri and its LocalPath is opened, so
 * both file URIs and absolute local paths work. A path that fails to parse or open, or a read that
 * throws, gives an empty string instead of a script error.
 */
using System;
using System.Web;
using System.IO;
using WELVINIA;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //----------------- fileToBase64 Method ------------------//
    //--------------------------------------------------//

    public class WELVINIAMethodFileToBase64 : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        /// <summary>
        /// The script receives a string: a data URI, or an empty string on failure.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        public string Name
        {
            get
            {
                return "toBase64";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                result[0] = "path";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path;
            // A failed argument read returns Error and does not go on to the file.
            if (!node.TryGetAttribute(shell, 0, out path))
            {
                return WELVINIAReturn.Error;
            }

            try
            {
                // Uri.LocalPath turns a file URI into an operating system path. For example, a
                // file URI for C:/img/a.png opens C:\img\a.png. A relative path cannot be parsed
                // as an absolute Uri, throws, and ends in the catch below.
                FileStream fs = new FileStream(new Uri(path).LocalPath, FileMode.Open, FileAccess.Read);
                long byteLength = fs.Length;
                // The buffer is sized to the whole file, so the file is loaded into memory in one
                // piece before encoding.
                byte[] bytes = new byte[byteLength];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                // The match ignores case because the path is lowered first, so "Logo.PNG" gives
                // "data:image/png;base64," followed by the encoded bytes. Only .png, .gif, .jpg,
                // .css and .js are matched. Any other extension, including .jpeg, sets no return
                // value but still continues.
                string p = path.ToLower();
                if (p.EndsWith(".png"))
                {
                    node.SetReturnValue(shell, "data:image/png;base64," + System.Convert.ToBase64String(bytes));
                }
                else if (p.EndsWith(".gif"))
                {
                    node.SetReturnValue(shell, "data:image/gif;base64," + System.Convert.ToBase64String(bytes));
                }
                else if (p.EndsWith(".jpg"))
                {
                    node.SetReturnValue(shell, "data:image/jpeg;base64," + System.Convert.ToBase64String(bytes));
                }
                else if (p.EndsWith(".css"))
                {
                    node.SetReturnValue(shell, "data:text/css;base64," + System.Convert.ToBase64String(bytes));
                }
                else if (p.EndsWith(".js"))
                {
                    node.SetReturnValue(shell, "data:text/javascript;base64," + System.Convert.ToBase64String(bytes));
                }
            }
            catch
            {
                // Every exception in the block above becomes an empty result, so the script sees
                // "" rather than an error.
                node.SetReturnValue(shell, "");
            }
            return WELVINIAReturn.Continue;
        }
    }
}
