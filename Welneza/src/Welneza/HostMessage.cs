/*
 * Packs commands, text, progress figures and serialized objects into WM_COPYDATA messages between
 * windows, and unpacks them on the receiving side. Every sender fills a CopyDataStruct with its
 * own window handle in dwData and passes the command code as wParam. Payloads go in one of two
 * ways: in a buffer given by lpData and cbData, or, for bare commands, as the integer in cbData
 * itself. The Get/TryGet methods read the same struct back from the message's lParam. Senders that
 * allocate a buffer free it as soon as SendMessage returns, so receivers must copy the data out
 * before their handler returns. Object payloads use BinaryFormatter, and a nested binder limits
 * deserialization to a fixed set of types.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Windows.Forms;

namespace Welneza
{
    public class HostMessage
    {
        #region STATES

        /// <summary>
        /// These values travel as the wParam of WM_COPYDATA and are the only thing that tells the
        /// receiver which kind of payload it got.
        /// </summary>
        public const int CMD_OPEN = 1025;
        public const int CMD_PROGRESS = 1026;
        public const int CMD_STATUS = 1027;
        public const int CMD_TITLE = 1028;
        public const int CMD_ADDRESS = 1029;
        public const int CMD_MODE = 1030;
        public const int CMD_POPUP = 1031;
        public const int CMD_URL = 1032;
        public const int CMD_BACK = 1033;
        public const int CMD_FORWARD = 1034;
        public const int CMD_STOP = 1035;
        public const int CMD_REFRESH = 1036;
        public const int CMD_CONFIG = 1037;
        public const int CMD_SAVEAS = 1038;
        public const int CMD_HTML = 1039;
        public const int CMD_INSERTSCRIPT = 1040;
        public const int CMD_INVOKESCRIPT = 1041;
        public const int CMD_RETURNSCRIPT = 1042;
        public const int CMD_REQUEST = 1043;
        public const int CMD_OUT = 1044;
        public const int CMD_DOCUMENT = 1045;
        public const int CMD_SETCOOKIE = 1046;
        public const int CMD_GETCOOKIE = 1047;
        public const int CMD_BROWSERWINDOW = 1048;
        public const int CMD_LINKS = 1049;
        /// <summary>
        /// The numbering jumps from 1049 to 1056; receivers compare exact values, so sender and
        /// receiver must agree on every number here.
        /// </summary>
        public const int CMD_SAVEIMAGE = 1056;
        public const int CMD_SCROLLBOTTOM = 1057;

        #endregion

        #region PAGE NAMES

        // The browser pages (WebBrowserPage, WebMain) name the same commands by what they do.
        public const int WM_COPYDATA = Win32.WM_COPYDATA;
        /// <summary>
        /// Each alias has the same value as its CMD_ constant, so a switch cannot use both names as
        /// case labels without a duplicate-case error.
        /// </summary>
        public const int WM_NAVIGATE = CMD_OPEN;
        public const int WM_BROWSER_PROGRESS = CMD_PROGRESS;
        public const int WM_BROWSER_MESSAGE = CMD_STATUS;
        public const int WM_BROWSER_TITLE = CMD_TITLE;
        public const int WM_BROWSER_URL = CMD_ADDRESS;
        public const int WM_BROWSER_COMMAND = CMD_MODE;
        public const int WM_NAVIGATE_Target = CMD_URL;
        public const int WM_BROWSER_BACK = CMD_BACK;
        public const int WM_BROWSER_FORWARD = CMD_FORWARD;
        public const int WM_BROWSER_STOP = CMD_STOP;
        public const int WM_BROWSER_REFRESH = CMD_REFRESH;
        public const int WM_BROWSER_CONFIG = CMD_CONFIG;
        public const int WM_BROWSER_SAVE = CMD_SAVEAS;
        public const int WM_BROWSER_RESPONSE = CMD_HTML;
        public const int WM_BROWSER_SCRIPT = CMD_INSERTSCRIPT;
        public const int WM_BROWSER_SCRIPT_METHOD = CMD_INVOKESCRIPT;
        public const int WM_BROWSER_SCRIPT_METHOD_CALLBACK = CMD_RETURNSCRIPT;
        public const int WM_BROWSER_READONLY = CMD_DOCUMENT;
        public const int WM_SENDCOOKIE = CMD_SETCOOKIE;
        public const int WM_CREATE = CMD_BROWSERWINDOW;
        public const int WM_BROWSER_LINKS = CMD_LINKS;
        public const int WM_BROWSER_SCREEN = CMD_SAVEIMAGE;
        public const int WM_BROWSER_SCROLL = CMD_SCROLLBOTTOM;

        #endregion

        #region INTERFACE

        /// <summary>
        /// Lays out cur and max as a MessageProgress in a pinned byte array and sends it to
        /// Program.ServerHandle with wParam CMD_PROGRESS; handle goes in dwData, and
        /// GetProgressStruct reads the figures back.
        /// </summary>
        public static void SendServerProgress(int cmd, IntPtr handle, long cur, long max)
        {
            MessageProgress progress = new MessageProgress();

            progress.MaximumProgress = max;
            progress.CurrentProgress = cur;

            int progressSize = Marshal.SizeOf(typeof(MessageProgress));

            byte[] progressBytes = new byte[progressSize];

            // Pinning stops the GC from moving the array while its address sits in lpData; freeing
            // it after SendMessage is possible because SendMessage returns only after the receiver
            // has handled the message.
            GCHandle gch = GCHandle.Alloc(progressBytes, GCHandleType.Pinned);
            IntPtr progressPtr = gch.AddrOfPinnedObject();
            // fDeleteOld is false because the buffer is freshly allocated and holds no old
            // structure to release.
            Marshal.StructureToPtr(progress, progressPtr, false);

            CopyDataStruct data = new CopyDataStruct();
            data.dwData = handle;
            data.lpData = progressPtr;
            data.cbData = progressSize;

            Win32.SendMessage(Program.ServerHandle, Win32.WM_COPYDATA, CMD_PROGRESS, ref data);

            gch.Free();
        }

        /// <summary>
        /// Reads exactly cbData bytes as ANSI text, so the sender does not need a terminating zero.
        /// </summary>
        public static string GetText(IntPtr param)
        {
            CopyDataStruct data = (CopyDataStruct)Marshal.PtrToStructure(param, typeof(CopyDataStruct));
            return Marshal.PtrToStringAnsi(data.lpData, data.cbData);
        }

        /// <summary>
        /// Mirror of SendServerProgress: lParam points at the CopyDataStruct, whose lpData points
        /// at the MessageProgress.
        /// </summary>
        public static MessageProgress GetProgressStruct(IntPtr param)
        {
            CopyDataStruct data = (CopyDataStruct)Marshal.PtrToStructure(param, typeof(CopyDataStruct));
            MessageProgress progress = (MessageProgress)Marshal.PtrToStructure(data.lpData, typeof(MessageProgress));
            return progress;
        }

        /// <summary>
        /// A null obj is sent as lpData zero and cbData zero, which TryGetObject reports as success
        /// with obj null; otherwise the serialized bytes are copied into unmanaged memory that
        /// lives only for the duration of the call.
        /// </summary>
        public static void SendObject(int cmd, IntPtr sendHandle, IntPtr receiveHandle, object obj)
        {
            CopyDataStruct data = new CopyDataStruct();
            if (obj != null)
            {
                byte[] objBytes = ObjectToByteA(obj);
                data.lpData = Marshal.AllocHGlobal(objBytes.Length);
                data.cbData = objBytes.Length;
                data.dwData = sendHandle;
                Marshal.Copy(objBytes, 0, data.lpData, objBytes.Length);
            }
            else
            {
                data.lpData = IntPtr.Zero;
                data.cbData = 0;
                data.dwData = sendHandle;
            }

            Win32.SendMessage(receiveHandle, Win32.WM_COPYDATA, cmd, ref data);
            Marshal.FreeHGlobal(data.lpData);
        }

        /// <summary>
        /// Returns false only when bytes were present but ByteAToObject gave null, which covers
        /// both a corrupt stream and a type refused by the binder; send is filled in every case.
        /// </summary>
        public static bool TryGetObject(IntPtr param, out object obj, out IntPtr send)
        {
            CopyDataStruct data = (CopyDataStruct)Marshal.PtrToStructure(param, typeof(CopyDataStruct));
            send = data.dwData;

            if (data.lpData != IntPtr.Zero)
            {
                byte[] objBytes = new byte[data.cbData];
                Marshal.Copy(data.lpData, objBytes, 0, objBytes.Length);
                obj = HostMessage.ByteAToObject(objBytes);

                if (obj == null)
                    return false;
            }
            else
            {
                obj = null;
            }

            return true;
        }

        /// <summary>
        /// Sends no buffer: the integer rides in cbData with lpData left zero. For example,
        /// SendCommand(CMD_MODE, a, b, 2) lets the receiver get 2 back from TryGetCommand.
        /// </summary>
        public static void SendCommand(int cmd, IntPtr sendHandle, IntPtr receiveHandle, int command)
        {
            CopyDataStruct data = new CopyDataStruct();
            data.cbData = command;
            data.dwData = sendHandle;

            Win32.SendMessage(receiveHandle, Win32.WM_COPYDATA, cmd, ref data);
        }

        /// <summary>
        /// Waits up to 5000 ms, and SMTO_ABORTIFHUNG returns early if the receiving thread is hung;
        /// the result is false when the value written to ret is 0 and true otherwise.
        /// </summary>
        public static bool SendCommandTimout(int cmd, IntPtr sendHandle, IntPtr receiveHandle, int command)
        {
            CopyDataStruct data = new CopyDataStruct();
            data.cbData = command;
            data.dwData = sendHandle;

            long ret;

            Win32.SendMessageTimeout(receiveHandle, Win32.WM_COPYDATA, cmd, ref data, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, (uint)5000, out ret);

            if (ret == 0)
            {
                //return a failure
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true; it does not check whether the message actually carried a command
        /// rather than a buffer.
        /// </summary>
        public static bool TryGetCommand(IntPtr param, out int cmd, out IntPtr send)
        {
            CopyDataStruct data = (CopyDataStruct)Marshal.PtrToStructure(param, typeof(CopyDataStruct));
            cmd = data.cbData;
            send = data.dwData;

            return true;
        }

        /// <summary>
        /// Encoding.Default bytes are sent without a terminator, so "abc" goes out as three bytes
        /// with cbData 3; both sides must use the same default code page for the text to
        /// round-trip.
        /// </summary>
        public static void SendText(int cmd, IntPtr sendHandle, IntPtr receiveHandle, string text)
        {
            CopyDataStruct data = new CopyDataStruct();
            byte[] textBytes = Encoding.Default.GetBytes(text);
            data.lpData = Marshal.AllocHGlobal(textBytes.Length);
            data.cbData = textBytes.Length;

            data.dwData = sendHandle;
            Marshal.Copy(textBytes, 0, data.lpData, textBytes.Length);

            Win32.SendMessage(receiveHandle, Win32.WM_COPYDATA, cmd, ref data);
            Marshal.FreeHGlobal(data.lpData);
        }

        /// <summary>
        /// Decodes with the same Encoding.Default as SendText and always returns true.
        /// </summary>
        public static bool TryGetText(IntPtr param, out string str, out IntPtr send)
        {
            CopyDataStruct data = (CopyDataStruct)Marshal.PtrToStructure(param, typeof(CopyDataStruct));
            send = data.dwData;

            byte[] bytes = new byte[data.cbData];
            Marshal.Copy(data.lpData, bytes, 0, bytes.Length);
            str = Encoding.Default.GetString(bytes);

            return true;
        }

        /// <summary>
        /// Any serialization exception, such as a type not marked serializable, is swallowed and
        /// the method returns null.
        /// </summary>
        public static byte[] ObjectToByteA(object obj)
        {
            MemoryStream ms = new MemoryStream();
            byte[] retVal = null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                retVal = ms.ToArray();
            }
            catch { }
            finally
            {
                ms.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when Deserialize throws, which includes every case where MessageBinder
        /// rejects a type named in the stream.
        /// </summary>
        public static object ByteAToObject(byte[] ba)
        {
            MemoryStream ms = new MemoryStream();
            object retVal = null;
            try
            {
                ms = new MemoryStream(ba);
                ms.Position = 0;
                BinaryFormatter bf = new BinaryFormatter();
                // The binder is consulted for each type named in the stream, so a single refused
                // type makes the whole call fail.
                bf.Binder = new MessageBinder();
                retVal = bf.Deserialize(ms);
            }
            catch { }
            finally
            {
                ms.Close();
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Resolves each type name the formatter meets and throws SerializationException unless
        /// IsAllowed accepts it.
        /// </summary>
        private sealed class MessageBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false so that an unknown name yields null and takes the same
                // rejection path as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not permitted: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[][] recurses twice and ends at
                // the primitive check.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version) || type == typeof(System.Data.DataTable))
                    return true;
                // Types from this assembly pass; generic ones pass only if every type argument
                // passes as well.
                if (type.Assembly == typeof(HostMessage).Assembly)
                    return !type.IsGenericType || type.GetGenericArguments().All(IsAllowed);
                // Generic collections and Nullable<T> pass when all their arguments do:
                // Dictionary<string, List<int>> is accepted, while List<object> is refused because
                // object matches no rule.
                if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                    return type.GetGenericArguments().All(IsAllowed);
                return false;
            }
        }
    }
}
