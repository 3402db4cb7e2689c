using System;

namespace WELVINIAEditor
{
    /// <summary>
    /// One undo snapshot of a SyntaxEditor: the whole RTF text, the scroll position and the caret.
    /// </summary>
    public class UndoRedo
    {
        public string Text;
        public Win32.POINT ScrollPos;
        public int CursorLocation;

        public UndoRedo(string text, Win32.POINT scrollPos, int cursorLocation)
        {
            Text = text;
            ScrollPos = scrollPos;
            CursorLocation = cursorLocation;
        }
    }
}
