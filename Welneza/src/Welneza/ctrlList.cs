/*
 * Plain data types shared across the application: enums for operation kinds and file list styles,
 * and structs that carry file entries, cookies tied to window handles, image sizes, progress
 * counts, script calls, URL requests and window text. Most of them are marked serializable.
 */
using System;
using System.Collections.Generic;

namespace Welneza
{
    public enum DUType
    {
        List,
        Tree,
        Compare,
        Delete
    }
    public enum FileListStyle
    {
        UnixStyle,
        WindowsStyle,
        Unknown
    }
    public struct FileStruct
    {
        public string Flags;
        public string Owner;
        public string Group;
        public bool IsDirectory;
        public DateTime CreateTime;
        public string Name;
        public string Lock;
    }
    /// <summary>
    /// The Serializable attribute allows instances of this struct and the other marked ones to be
    /// serialized; FileStruct and MessageProgress lack it.
    /// </summary>
    [Serializable]
    public struct HostCookie
    {
        public string Cookie;
        public IntPtr Handle;
    }
    [Serializable]
    public struct ImageData
    {
        public string Path;

        public int Width;

        public int Height;
    }
    public struct MessageProgress
    {
        public long CurrentProgress;

        public long MaximumProgress;
    }
    [Serializable]
    public struct ScriptData
    {
        public string Method;

        public object[] Args;
    }
    [Serializable]
    public struct UrlCookie
    {
        public string HostName;
        public string Cookie;
        public IntPtr Handle;
    }
    [Serializable]
    public struct UrlData
    {
        public string Target;

        public string Url;

        /// <summary>
        /// Raw request bytes are kept here, separately from the text held in Body.
        /// </summary>
        public byte[] PostData;

        public string Body;

        public string Cookie;

        public int Mode;

        public int ImageIndex;
    }
    [Serializable]
    public struct WindowText
    {
        public string Text;
        public IntPtr Handle;
    }
}
