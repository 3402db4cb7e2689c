/*
 * Extends RichTextBox into a code editor for markup with embedded "$" calls, "@" variables, script
 * blocks and style blocks, and for plain .js and .css files. Each unlocked text change goes
 * through OnTextChanged. That method records an RTF snapshot for undo and recolours the caret's
 * line with Coloration. From the character just typed, it may also open a completion ListBox
 * filled from the two shared SyntaxConfig objects. The Lock flag, set by BeginLock and cleared by
 * EndLock, keeps the editor's own edits (loading, colouring, undo, inserting completions) out of
 * that path. FileName must be set before colouring, since its extension picks the colouring mode.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
 
using System.Collections.Generic;
using System.IO;
using Welneza;

namespace WELVINIAEditor
{
    /// <summary>
    /// Holds one document: its path, dirty flag, undo snapshots and at most one completion list,
    /// kept as a child control named "mylb".
    /// </summary>
    public class SyntaxEditor : System.Windows.Forms.RichTextBox
    {
        /// <summary>
        /// Shared by every editor instance and loaded by the first constructor that finds them
        /// null, from XML files in the application base directory. SyntaxWELVINIA serves "$"
        /// functions and "@" variables in markup; SyntaxScript serves script code.
        /// </summary>
        public static SyntaxConfig SyntaxWELVINIA;
        public static SyntaxConfig SyntaxScript;

        /// <summary>
        /// Position in UndoRedoList of the snapshot that matches the shown text. Index 0 is the
        /// oldest kept state, so undo stops there; after each recorded edit it is reset to the last
        /// entry.
        /// </summary>
        public int UndoRedoIndex = 0;
        /// <summary>
        /// While true, OnTextChanged and OnVScroll return at once, so text or selection changes the
        /// editor makes itself are not recorded as undo steps and are not fed to completion and
        /// colouring.
        /// </summary>
        private bool Lock = false;
        /// <summary>
        /// Set by each recorded text change and cleared by a completed Save or SaveAs; GetTitle
        /// adds "*" to the caption while it is set.
        /// </summary>
        public bool Modify = false;

        public DateTime SelectTime = DateTime.Now;

        /// <summary>
        /// Character index where a chosen completion item starts replacing text. It is taken from
        /// the caret when the list opens and moved to the start of the typed word while the user
        /// keeps typing.
        /// </summary>
        public int LastSelectionStart = 0;
        /// <summary>
        /// Name before the "." that opened the list, used to fetch status text for the chosen item;
        /// a leading "$" is removed before the lookup. Null when the list was opened by "$" or by a
        /// new script word.
        /// </summary>
        public string LastSelectionFunction;

        /// <summary>
        /// Snapshots of the whole document as RTF with scroll position and caret, oldest first,
        /// capped at 100 entries by OnTextChanged.
        /// </summary>
        private List<UndoRedo> UndoRedoList = new List<UndoRedo>();

        /// <summary>
        /// Empty means an unsaved new document. Its extension decides the colouring mode and the
        /// comment style, so it is set before any colouring on load.
        /// </summary>
        public String FileName = "";

        public SyntaxEditor()
        {
            // With wrapping off each text line is one display line, so GetLineFromCharIndex agrees
            // with the Lines array used by colouring and completion.
            this.WordWrap = false;
            this.EnableAutoDragDrop = true;
            InitializeComponent();

            if (SyntaxWELVINIA==null)
            {
                SyntaxWELVINIA = new SyntaxConfig();
                SyntaxWELVINIA.Load(AppDomain.CurrentDomain.BaseDirectory + "welvinia.xml");
            }
            if (SyntaxScript == null)
            {
                SyntaxScript = new SyntaxConfig();
                SyntaxScript.Load(AppDomain.CurrentDomain.BaseDirectory + "script.xml");
            }
        }

        /// <summary>
        /// Opens the completion list for key and returns it, or returns null and changes nothing
        /// when the chosen config has no list for key. script picks SyntaxScript over
        /// SyntaxWELVINIA and also preselects an entry; otherwise no entry is preselected. The list
        /// is added as a child control at the caret, and its KeyDown handler does the insertion.
        /// </summary>
        public ListBox GetListBox(string key, bool script)
        {
            List<string> lst;
            if (script)
            {
                lst = SyntaxScript.GetList(key);
            }
            else
            {
                lst = SyntaxWELVINIA.GetList(key);
            }
            if (lst != null)
            {
                // Only one list may exist: an earlier one, found by its fixed name, is disposed
                // before the new one is built.
                Control[] ctls = Controls.Find("mylb", false);
                if (ctls.Length > 0)
                {
                    ((ListBox)ctls[0]).Dispose();
                }
                ListBox lstTips = new ListBox();
                lstTips.Name = "mylb";
                
                if (script)
                {
                    // Preselects the first entry that starts with the lowercased character left of
                    // the caret. The test is case-sensitive, so with entries "Date" and "document"
                    // and a typed "d", "document" is selected and "Date" is passed over.
                    string ch = Text.Substring(SelectionStart - 1, 1).ToLower();
                    bool found = false;
                    for (int i = 0; i < lst.Count; i++)
                    {
                        lstTips.Items.Add(lst[i]);
                        if (!found)
                        {
                            if (lst[i].StartsWith(ch))
                            {
                                lstTips.SelectedIndex = lstTips.Items.Count - 1;
                                found = true;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < lst.Count; i++)
                    {
                        lstTips.Items.Add(lst[i]);
                    }
                }
                // Remembers the caret so a later Return knows where inserted text starts;
                // OnTextChanged may move it back to the start of the typed word.
                LastSelectionStart = this.SelectionStart;
                lstTips.KeyDown += new KeyEventHandler(lstTips_KeyDown);
                lstTips.Show();
                lstTips.TabIndex = 100;
                // Placed 5 pixels right of and 14 below the caret's character; if that would cross
                // the editor's bottom edge, it is moved up by its own height to sit above the
                // caret.
                lstTips.Location = this.GetPositionFromCharIndex(this.SelectionStart);
                lstTips.Left += 5;
                lstTips.Top += 14;
                if (lstTips.Top + lstTips.Height > this.Height)
                {
                    lstTips.Top = lstTips.Top - lstTips.Height;
                }
                this.Controls.Add(lstTips);
                return lstTips;
            }
            return null;
        }
        /// <summary>
        /// Runs while the list has focus. Return inserts the selected item, Up and Down fall
        /// through to the list's own navigation, and any other key closes the list and hands focus
        /// back to the editor.
        /// </summary>
        void lstTips_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Lock keeps the replacement below from re-entering OnTextChanged, so the
                // insertion adds no undo snapshot and opens no new list.
                Lock = true;
                ListBox lb = (ListBox)sender;
                if (lb.SelectedIndex > -1)
                {
                    string str = lb.SelectedItem.ToString();                    
                    // When the list came from a "." after a name, the status bar shows
                    // SyntaxWELVINIA's text for that name and the chosen item; a "$" prefix is cut
                    // off before the lookup.
                    if (LastSelectionFunction != null)
                    {
                        if (LastSelectionFunction.StartsWith("$"))
                        {
                            Program.MainWindow.SetStatusText(SyntaxWELVINIA.GetFunctionText(LastSelectionFunction.Substring(1), str));
                        }
                        else
                        {
                            Program.MainWindow.SetStatusText(SyntaxWELVINIA.GetFunctionText(LastSelectionFunction, str));
                        }
                    }
                    // The item is pasted as RTF made by a scratch RichTextBox in the editor's
                    // font, so inserted text takes that font instead of the formatting at the
                    // caret.
                    RichTextBox r = new RichTextBox();
                    r.Font = this.Font;

                    r.Text = str;
                    r.Select(0, r.Text.Length);

                    // z counts the leading characters of the item that already match the text from
                    // LastSelectionStart; only those are overwritten. With "docu" typed and item
                    // "document", z is 4 and "docu" becomes "document". The match is
                    // case-sensitive, so "Docu" gives a z of 0 and the item is inserted before it.
                    int z = 0;
                    for (int i = LastSelectionStart; i < Text.Length && z < str.Length; z++, i++)
                    {
                        if (str[z] == Text[i])
                        {                            
                        }
                        else
                        {
                            break;
                        }                            
                    }
                    // Selects the matched prefix, replaces it with the item, then puts the caret
                    // just after the inserted item.
                    SelectionStart = LastSelectionStart;
                    SelectionLength = z;
                    SelectedRtf = r.SelectedRtf;
                    SelectionStart = LastSelectionStart + str.Length;
                    this.Focus();
                    lb.Dispose();
                }
                Lock = false;
            }
            else if (e.KeyCode != Keys.Down && e.KeyCode != Keys.Up)
            {
                Control[] ctls = this.Controls.Find("mylb", false);
                if (ctls.Length > 0)
                {
                    ((ListBox)ctls[0]).Dispose();
                }
                this.Focus();
            }
        }
        /// <summary>
        /// A click anywhere in the editor closes an open completion list before the base handler
        /// moves the caret.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Controls.ContainsKey("mylb"))
            {
                ListBox lstTips = (ListBox)this.Controls["mylb"];
                lstTips.Dispose();
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Handles keys typed in the editor while a list is open. Down moves focus into the list
        /// and advances its selection by one, stopping at the last item, or selects the first item
        /// when none is selected. Return and Space insert the selected item in place of the word
        /// before the caret.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.Controls.ContainsKey("mylb"))
            {
                ListBox lstTips = (ListBox)this.Controls["mylb"];
                if (e.KeyCode == Keys.Down)
                {
                    if (lstTips.Visible)
                    {
                        lstTips.Focus();
                        if (lstTips.SelectedIndex >= 0)
                        {
                            if (lstTips.SelectedIndex + 1 < lstTips.Items.Count)
                                lstTips.SelectedIndex = lstTips.SelectedIndex + 1;
                        }
                        else
                        {
                            lstTips.SelectedIndex = 0;
                        }
                    }
                }
                else if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
                {
                    // Walks left from the caret to the nearest "$", "@", ".", "=", tab, newline or
                    // space; the text between that character and the caret is the word to replace.
                    // findstat stays 0 only when the scan reaches the start of the text, and then
                    // nothing is inserted.
                    int findstat = 0;
                    int index = this.SelectionStart - 1;
                    string buf = this.Text;
                    for (; index >= 0; index--)
                    {
                        if (buf[index] == '$')
                        {
                            findstat = 1;
                            break;
                        }
                        else if (buf[index] == '@')
                        {
                            findstat = 2;
                            break;
                        }
                        else if (buf[index] == '.')
                        {
                            findstat = 3;
                            break;
                        }
                        else if (buf[index] == '=' || buf[index] == '\t' || buf[index] == '\n' || buf[index] == ' ')
                        {
                            findstat = 4;
                            break;
                        }
                    }
                    if (findstat > 0 && lstTips.SelectedIndex >= 0)
                    {
                        Lock = true;
                        string str = lstTips.SelectedItem.ToString();

                        if (LastSelectionFunction != null)
                        {
                            if (LastSelectionFunction.StartsWith("$"))
                            {
                                Program.MainWindow.SetStatusText(SyntaxWELVINIA.GetFunctionText(LastSelectionFunction.Substring(1), str));
                            }
                            else
                            {
                                Program.MainWindow.SetStatusText(SyntaxWELVINIA.GetFunctionText(LastSelectionFunction, str));
                            }
                        }

                        RichTextBox r = new RichTextBox();
                        r.Font = this.Font;
                        r.Text = str;
                        r.Select(0, r.Text.Length);

                        // Replaces the word with the item. With "$fo" before the caret and item
                        // "format", index stops on "$", the two characters "fo" are selected, and
                        // the result is "$format".
                        int dstindex = SelectionStart;
                        this.SelectionStart = index + 1;
                        this.SelectionLength = dstindex - index - 1;
                        this.SelectedRtf = r.SelectedRtf;
                        this.Focus();
                        Lock = false;
                    }
                    lstTips.Dispose();
                    // The key press is suppressed so that Return or Space is not also typed after the
                    // item is inserted; the list is closed even when nothing was inserted.
                    e.SuppressKeyPress = true;
                }
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Sets Lock and sends WM_SETREDRAW with 0, so the control stops painting while the editor
        /// changes text or selection itself. Calls do not nest: the first EndLock clears Lock and
        /// turns drawing back on.
        /// </summary>
        public void BeginLock()
        {
            Lock = true;
            Win32.SendMessage(this.Handle, Win32.WM_SETREDRAW, 0, IntPtr.Zero);
        }
        /// <summary>
        /// Turns drawing back on without repainting; callers that need the change on screen call
        /// Refresh afterwards.
        /// </summary>
        public void EndLock()
        {
            Lock = false;
            Win32.SendMessage(this.Handle, Win32.WM_SETREDRAW, 1, IntPtr.Zero);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // SyntaxEditor
            //
            this.Name = "WELVINIAEditor";
            this.ResumeLayout(false);

        }
        public bool CanUndo()
        {
            if (UndoRedoIndex > 0)
            {
                return true;
            }            
            return false;
        }
        /// <summary>
        /// True when a later snapshot exists. That happens after an Undo with no recorded edit
        /// since, because each recorded edit drops later snapshots.
        /// </summary>
        public bool CanRedo()
        {
            if (UndoRedoIndex + 1 < UndoRedoList.Count)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Steps back one snapshot and restores its RTF, caret and scroll position under the lock,
        /// so the restore is not recorded as a new edit. With snapshots A, B and C and the index on
        /// C, Undo shows B and Redo returns to C.
        /// </summary>
        public void Undo()
        {
            if (!CanUndo())
            {
                return;
            }
            BeginLock();
            UndoRedoIndex--;

            UndoRedo ur = UndoRedoList[UndoRedoIndex];

            this.Rtf = ur.Text;
            this.SelectionStart = ur.CursorLocation;
            
            // The scroll position is applied after the caret, so the saved view is what stays on
            // screen; Refresh repaints because drawing was off.
            SetScrollPos(ur.ScrollPos);

            EndLock();
            
            this.Refresh();
        }
        /// <summary>
        /// Moves forward one snapshot and restores it the same way Undo does.
        /// </summary>
        public void Redo()
        {
            if (!CanRedo())
            {
                return;
            }
            BeginLock();
            UndoRedoIndex++;
            UndoRedo ur = UndoRedoList[UndoRedoIndex];

            this.Rtf = ur.Text;
            this.SelectionStart = ur.CursorLocation;
            
            SetScrollPos(ur.ScrollPos);

            EndLock();

            this.Refresh();
        }
        
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        /// <summary>
        /// While locked, VScroll events caused by the editor's own selection moves are not passed
        /// on to handlers.
        /// </summary>
        protected override void OnVScroll(EventArgs e)
        {
            if (Lock)
                return;
            base.OnVScroll(e);
        }
        private bool IsScript(int line)
        {
            if (FileName.EndsWith(".js"))
            {
                return true;
            }
            else if (FileName.EndsWith(".css"))
            {
                return false;
            }
            else if (line > 0 && line < Lines.Length)
            {
                for (int i = line - 1; i > 0; i--)
                {
                    try
                    {
                        string str = Lines[i];
                        if (str.IndexOf("$function ") >= 0 || str.IndexOf("$sub ") >= 0 || str.IndexOf("</script>") >= 0)
                        {
                            return false;
                        }
                        else if (str.IndexOf("<script") >= 0)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        private string GetFunctionType(int line, string val)
        {
            if (line > 0)
            {
                string str = Lines[line];
                for (int i = line - 1; i > 0; i--)
                {
                    string curline = Lines[i];
                    int len = curline.Length;
                    int j = curline.IndexOf("=");
                    if (j > 0)
                    {
                        string v = "";
                        string a = "";
                        string member = curline.Substring(0, j);

                        member = member.Trim();
                        if (member == "@" + val)
                        {
                            int m = j + 1;
                            for (int k = m; k < len; k++)
                            {
                                if (curline[k] == '.')
                                {
                                    v = curline.Substring(m, k - m);
                                    m = k + 1;
                                }
                                else if (curline[k] == '(')
                                {
                                    if (v == "")
                                    {
                                        v = curline.Substring(m, k - m);
                                        // With no ".", the callee name is v and a is that name
                                        // without its first character; a "(" right after "="
                                        // leaves both empty.
                                        a = k > m ? v.Substring(1) : "";
                                    }
                                    else
                                    {
                                        a = curline.Substring(m, k - m);
                                    }
                                    m = k + 1;
                                    break;
                                }
                                else if (curline[k] == ';')
                                {
                                    break;
                                }
                            }
                            if (v.StartsWith("$"))
                            {
                                return SyntaxWELVINIA.GetReturnType(v.Substring(1), a);
                            }
                            else if (v.StartsWith("@") && a!="")
                            {
                                // A receiver variable, as "@d" in "@e=@d.add();", is first typed
                                // from the lines above this one; add is then looked up on that
                                // type.
                                v = GetFunctionType(i - 1, v.Substring(1));
                                return SyntaxWELVINIA.GetReturnType(v, a);
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Script counterpart of GetFunctionType for a variable named val. The name is the last
        /// space-separated word before "=", so "var d=..." matches "d". A quote met before any "("
        /// or ";", as in "var s='a';", gives "String". A receiver in SyntaxScript's "$" list is
        /// looked up directly: for "var d=document.getElementById(", a listed "document" gives the
        /// return type for "document" and "getElementById". Other receivers with a method are typed
        /// recursively from the lines above, and an exception ends the search with null.
        /// </summary>
        private string GetScriptType(int line,string val)
        {
            try
            {
                if (line >= 0)
                {
                    string str = Lines[line];
                    for (int i = line - 1; i > 0; i--)
                    {
                        string curline = Lines[i];
                        int len = curline.Length;
                        int j = curline.IndexOf("=");
                        if (j > 0)
                        {
                            string v = "";
                            string a = "";

                            string member = curline.Substring(0, j);
                            member = member.Trim();

                            if (member != "")
                            {
                                for (int k = member.Length - 1; k >= 0; k--)
                                {
                                    if (member[k] == ' ')
                                    {
                                        member = member.Substring(k + 1);
                                        member = member.Trim();
                                        break;
                                    }
                                }
                            }
                            if (member == val)
                            {
                                int m = j + 1;
                                for (int k = m; k < len; k++)
                                {
                                    if (curline[k] == '\"' || curline[k] == '\'')
                                    {
                                        return "String";
                                    }
                                    else if (curline[k] == '.')
                                    {
                                        v = curline.Substring(m, k - m);
                                        m = k + 1;
                                    }
                                    else if (curline[k] == '(')
                                    {
                                        if (v == "")
                                        {
                                            // Without a ".", the callee name serves as both
                                            // receiver and method; GetFunctionType instead drops
                                            // its first character for the method.
                                            v = curline.Substring(m, k - m);
                                            a = v;
                                        }
                                        else
                                        {
                                            a = curline.Substring(m, k - m);
                                        }
                                        m = k + 1;
                                        break;
                                    }
                                    else if (curline[k] == ';')
                                    {
                                        break;
                                    }
                                }
                                if (SyntaxScript.GetList("$").Contains(v))
                                {
                                    return SyntaxScript.GetReturnType(v, a);
                                }
                                else if (a != "")
                                {
                                    v = GetScriptType(i - 1, v);
                                    return SyntaxScript.GetReturnType(v, a);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Text drags are accepted as moves and any other data is refused; automatic drag-and-drop
        /// is switched on in the constructor.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            } 
            base.OnDragEnter(e);
        }

        /// <summary>
        /// Main edit path, skipped while locked. It records an undo snapshot, marks the document
        /// modified and recolours the caret's line. It then looks at the character just typed to
        /// open, narrow or close the completion list, and finally restores the caret and repaints.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (Lock)
                return;
            // Typing after an undo drops the snapshots after UndoRedoIndex, so the new one follows
            // the current state.
            if (CanRedo())
            {
                UndoRedoList.RemoveRange(UndoRedoIndex + 1, UndoRedoList.Count - UndoRedoIndex - 1);
            }
            // The snapshot is taken after the change. When the 101st is added the oldest is
            // dropped, so with 100 kept the index lands on 99.
            UndoRedoList.Add(new UndoRedo(Rtf, GetScrollPos(), SelectionStart));
            if (UndoRedoList.Count > 100)
            {
                UndoRedoList.RemoveAt(0);
            }
            UndoRedoIndex = UndoRedoList.Count - 1;
            // The lock keeps the font, colour and selection changes below from re-entering this
            // method.
            BeginLock();
            Modify = true;
            
            int cur = SelectionStart;
            
            SelectionFont = this.Font;

            // The parent's caption follows GetTitle, which now carries the modified mark.
            if (this.Parent != null)
            {
                this.Parent.Text = this.GetTitle();
            }
            if (Text.Length > 0)
            {
                if (cur > 0)
                {
                    // Only the caret's line is recoloured. Coloration takes an end index rather
                    // than a length, so the range runs from the line's first character to its end.
                    int line = GetLineFromCharIndex(cur);
                    if (line < Lines.Length)
                    {
                        string str = Lines[line];
                        int start = 0;
                        start = GetFirstCharIndexFromLine(line);
                        this.Coloration(start, start + str.Length);
                    }

                    // The character just typed, left of the caret, picks the completion action:
                    // "$" opens the WELVINIA function list, "." lists members of the name before
                    // it, and any other character may open a script word list or narrow an open
                    // one.
                    string t = this.Text;
                    if (t[this.SelectionStart - 1] == '$')
                    {
                        this.LastSelectionFunction = null;
                        this.GetListBox("$", false);
                    }
                    else if (t[this.SelectionStart - 1] == '.')
                    {
                        // Walks left from before the "." to find what it follows. A separator
                        // means a plain script name, and "$" means a WELVINIA function, stored
                        // with a "$" prefix. "@" means a variable whose type must be inferred, and
                        // another "." means a chained call, left with no name. For "x=$Date." r is
                        // "Date", no flag is set, and the list for "Date" opens from
                        // SyntaxWELVINIA.
                        int i = this.SelectionStart - 2;
                        string r = null;
                        bool isfunc = false;
                        bool isscript = false;
                        for (; i >= 0; i--)
                        {
                            if (t[i] == '\n' || t[i] == '=' || t[i] == ' ' || t[i] == '(' || t[i] == '[' || t[i] == ',')
                            {
                                r = t.Substring(i + 1, this.SelectionStart - i - 2);
                                this.LastSelectionFunction = r;
                                isscript = true;
                                break;
                            }
                            else if (t[i] == '$')
                            {
                                r = t.Substring(i + 1, this.SelectionStart - i - 2);
                                this.LastSelectionFunction = "$" + r;
                                break;
                            }
                            else if (t[i] == '@')
                            {
                                isfunc = true;
                                r = t.Substring(i + 1, this.SelectionStart - i - 2);
                                this.LastSelectionFunction = r;
                                break;
                            }
                            else if (t[i] == '.')
                            {
                                isscript = IsScript(line);
                                isfunc = true;                                
                                r = null;
                                this.LastSelectionFunction = r;
                                break;
                            }
                        }
                        // In script context a name found in SyntaxScript's "$" list opens its
                        // member list directly. Otherwise its type is inferred from an earlier
                        // assignment, and SyntaxScript's generic "@" list opens when that fails.
                        if (isscript)
                        {
                            if (SyntaxScript.GetList("$").Contains(r))
                            {
                                ListBox lb = GetListBox(r, true);
                            }
                            else
                            {
                                r = GetScriptType(line, r);
                                this.LastSelectionFunction = r;
                                if (r == null)
                                {
                                    ListBox lb = GetListBox("@", true);
                                }
                                else
                                {
                                    ListBox lb = GetListBox(r, true);
                                }
                            }
                        }
                        else if (isfunc)
                        {
                            // For a variable, the inferred type names the list. With no type,
                            // LastSelectionFunction becomes just "$" and SyntaxWELVINIA's generic
                            // "@" list opens.
                            r = GetFunctionType(line, r);
                            this.LastSelectionFunction = "$" + r;
                            if (r == null)
                            {
                                ListBox lb = GetListBox("@", false);
                            }
                            else
                            {
                                ListBox lb = GetListBox(r, false);
                            }
                        }
                        else if (r != null)
                        {
                            ListBox lb = GetListBox(r, false);
                        }
                    }
                    else
                    {
                        // Starting a word after "=", tab, newline or space in script context opens
                        // SyntaxScript's "$" list, which GetListBox preselects by the typed
                        // letter. The test needs at least three characters before the caret.
                        if (this.SelectionStart - 2 > 0 && (t[this.SelectionStart - 2] == '=' || t[this.SelectionStart - 2] == '\n' || t[this.SelectionStart - 2] == '\t' || t[this.SelectionStart - 2] == ' '))
                        {
                            if (IsScript(line))
                            {
                                this.LastSelectionFunction = null;
                                ListBox lb = GetListBox("$", true);
                            }
                        }
                        else if (this.Controls.ContainsKey("mylb"))
                        {
                            // With a list open, any other character narrows it. The word back to
                            // the last separator, "$", "@" or "." is lowercased, and the first
                            // item whose lowercased text starts with it is selected.
                            // LastSelectionStart moves to the word start so Return replaces the
                            // whole word. Typing "getE" selects "getElementById"; a word that
                            // matches nothing closes the list.
                            ListBox lstTips = (ListBox)this.Controls["mylb"];
                            string str1 = null;
                            int i;
                            for (i = SelectionStart - 1; i >= 0; i--)
                            {
                                if (t[i] == '$' || t[i] == '@' || t[i] == '.' || t[i] == '\r' || t[i] == '\n' || t[i] == '\t' || t[i] == ' ' || t[i] == '=')
                                {
                                    this.LastSelectionStart = i + 1;
                                    str1 = t.Substring(i + 1, this.SelectionStart - i - 1).ToLower();
                                    break;
                                }
                            }
                            bool found = false;
                            if (str1 != null)
                            {
                                for (int k = 0; k < lstTips.Items.Count; k++)
                                {
                                    if (lstTips.Items[k].ToString().ToLower().StartsWith(str1))
                                    {
                                        lstTips.SelectedIndex = k;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (!found)
                            {
                                lstTips.Dispose();
                            }
                        }
                    }
                }
            }
            // Restores the caret moved by colouring; drawing was off, so Refresh repaints.
            SelectionStart = cur;
            EndLock();
            base.OnTextChanged(e);
            this.Refresh();
        }
        /// <summary>
        /// Colours script text from i up to the end index len. Each delimiter ends a word: a word
        /// right after "." is coloured as a member if SyntaxScript's "@" list has it, and any other
        /// word is blue if the "$" list has it; the rest are black. Text after the last delimiter
        /// before len keeps its colour. In "document.title;" the word "document" is checked against
        /// the "$" list and "title" against the "@" list.
        /// </summary>
        private void ColorationScript(int i,int len)
        {
            string t;
            string buf = Text;
            int offset = i;
            List<string> lstScript = SyntaxScript.GetList("$");
            List<string> lstscript = SyntaxScript.GetList("@");
            for (; i < len; i++)
            {
                if (buf[i] == '\r' || buf[i]== '\n' || buf[i] == '\t' || buf[i] == '=' || buf[i] == '+' || buf[i] == ':' || buf[i] == '?' || buf[i] == ' ' || buf[i] == '[' || buf[i] == ']' || buf[i] == '(' || buf[i] == ')' || buf[i] == ',' || buf[i] == '.' || buf[i] == ';' || buf[i] == '<' || buf[i] == '>')
                {
                    if (i - offset > 0)
                    {
                        t = buf.Substring(offset, i - offset);
                        if (offset > 0 && buf[offset - 1] == '.')
                        {
                            if (lstscript.Contains(t))
                            {
                                // FromArgb(int) reads the number as packed RGB with zero alpha;
                                // wrapping it in FromArgb(255, ...) makes the same colour opaque.
                                // The same pattern recurs throughout the colouring code.
                                SetColor(buf, offset, i - offset, Color.FromArgb(255, Color.FromArgb(0x2B91AF)));
                            }
                            else
                            {
                                SetColor(buf, offset, i - offset, Color.Black);
                            }
                        }
                        else if (lstScript.Contains(t))
                        {
                            SetColor(buf, offset, i - offset, Color.Blue);
                        }
                        else
                        {
                            SetColor(buf, offset, i - offset, Color.Black);
                        }
                    }
                    offset = i + 1;
                }
            }
        } 
        /// <summary>
        /// In CSS text, the part before "{" is coloured black, the part inside "{...}" before ":"
        /// as a property and the part before ";" or "}" as a value.
        /// </summary>
        private void ColorationStyle(int i,int len)
        {
            string buf = Text;
            int offset = i;
            // style is true only between "{" and "}", so ":" and ";" outside a block colour
            // nothing.
            bool style = false;
            for (; i < len; i++)
            {
                if (buf[i] == '{')
                {
                    SetColor(buf, offset, i - offset, Color.Black);
                    offset = i + 1;
                    style = true;
                }
                else if (buf[i] == ':')
                {
                    if (style && i - offset > 0)
                    {
                        string t = buf.Substring(offset, i - offset);
                        SetColor(buf, offset, i - offset, Color.FromArgb(255, Color.FromArgb(0xFF0000)));
                    }
                    offset = i + 1;
                }
                else if (buf[i] == ';')
                {
                    if (style && i - offset > 0)
                    {
                        string t = buf.Substring(offset, i - offset);
                        SetColor(buf, offset, i - offset, Color.FromArgb(255, Color.FromArgb(0x0000FF)));
                    }
                    offset = i + 1;
                }
                else if (buf[i] == '}')
                {
                    // A last declaration without ";", such as "red" in "a{color:red}", is still
                    // coloured as a value when "}" closes the block.
                    if (i - offset > 0)
                    {
                        string s = buf.Substring(offset, i - offset);
                        string t = buf.Substring(offset, i - offset);
                        SetColor(buf, offset, i - offset, Color.FromArgb(255, Color.FromArgb(0x0000FF)));
                    }
                    offset = i + 1;
                    style = false;
                }
            }
        } 
        /// <summary>
        /// Colours length characters from start a line at a time and leaves the last line's part
        /// selected: Mono's RichTextBox may drop a selection that runs over a line end, and
        /// SelectionColor then throws.
        /// </summary>
        private void SetColor(string buf, int start, int length, Color color)
        {
            int end = start + length;
            do
            {
                // Each pass colours up to the next "\n" and leaves the newline itself uncoloured.
                // With start 10, length 15 and a newline at 14, characters 10 to 13 are coloured,
                // then 15 to 24. A zero length still runs once and selects nothing.
                int n = buf.IndexOf('\n', start, end - start);
                if (n < 0)
                    n = end;
                this.SelectionStart = start;
                this.SelectionLength = n - start;
                SelectionColor = color;
                SelectionFont = this.Font;
                start = n + 1;
            } while (start < end);
        }
        
        /// <summary>
        /// Recolours the whole document under the lock; drawing is back on afterwards, but nothing
        /// is repainted here.
        /// </summary>
        public void Coloration()
        {
            BeginLock();
            this.Coloration(0, this.Text.Length);
            EndLock();
        }

        /// <summary>
        /// Colours markup text from i up to the end index len, clamped to the text length; .js and
        /// .css files go to their own colourers instead. offset marks the start of text not yet
        /// coloured, which is painted black when the next token begins. The caller's selection is
        /// saved first and restored at the end, because SetColor moves it.
        /// </summary>
        private void Coloration(int i,int len)
        {
            int slen = this.SelectionStart;
            int sidx = this.SelectionLength;
            if (FileName.EndsWith(".js"))
            {
                this.ColorationScript(i, len);
                SelectionColor = Color.Black;
                SelectionFont = this.Font;
                this.SelectionStart = slen;
                this.SelectionLength = sidx;
                return;
            }
            if (FileName.EndsWith(".css"))
            {
                this.ColorationStyle(i, len);
                SelectionColor = Color.Black;
                SelectionFont = this.Font;
                this.SelectionStart = slen;
                this.SelectionLength = sidx;
                return;
            }
            int offset = i;
            if (len >= Text.Length)
                len = Text.Length;
            string buf = this.Text;
            for (; i < len; i++)
            {
                // A backslash skips the next character, so an escaped "$", "@", "<" or "/" starts
                // no token.
                if (buf[i] == '\\')
                {
                    i++;
                }
                else if (buf[i] == '/')
                {
                    if ((i == 0 || buf[i - 1] == '\n' || buf[i - 1] == '\t' || buf[i - 1] == ' ')
                        &&
                        (i < len - 1 && buf[i + 1] == '/')
                        )
                    {
                        int j;
                        for (j = i; j < len; j++)
                        {
                            if (buf[j] == '\r' || buf[j] == '\n')
                            {
                                SetColor(buf, i, j - i, Color.Gray);
                                break;
                            }
                        }
                        if (j == len)
                        {
                            SetColor(buf, i, j - i, Color.Gray);
                        }
                        offset = j + 1;
                        i = j;
                    }
                }
                else if (buf[i] == '$')
                {
                    // A "$" at the start or after a separator starts a function token. Its name
                    // runs to the first ".", space or punctuation and is coloured dark blue. After
                    // "." or a space, the following member is dark red up to the line end or a
                    // "(", and in the space case also a ":". For "$Date.now(" the name "$Date" is
                    // dark blue, ".now" dark red, and "(" gets the punctuation colour.
                    if (i == 0 || (buf[i - 1] == '\r' || buf[i - 1] == '\n' || buf[i - 1] == '\t' || buf[i-1] == '=' || buf[i-1] == ' ' || buf[i-1] == '[' || buf[i-1] == '(' || buf[i-1] == ','))
                    {
                        int j;
                        for (j = i; j < len; j++)
                        {
                            if (buf[j] == '.')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkBlue);

                                offset = j;
                                
                                for (; j < len; j++)
                                {
                                    if (buf[j] == '\r' || buf[j] == '\n')
                                    {
                                        SetColor(buf, offset, j - offset, Color.DarkRed);
                                        offset = j;
                                        // The goto leaves both loops at once; every path reaches
                                        // the label, which resumes the outer scan at the
                                        // terminator j.
                                        goto AAA;
                                    }
                                    else if (buf[j] == '(')
                                    {
                                        SetColor(buf, offset, j - offset, Color.DarkRed);

                                        SetColor(buf, j, 1, Color.FromArgb(255, Color.FromArgb(0xFF00FF)));

                                        offset = j + 1;
                                        goto AAA;
                                    }
                                }
                                break;
                            }
                            else if (buf[j] == ' ')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkBlue);

                                offset = j;

                                for (; j < len; j++)
                                {
                                    if (buf[j] == ':' || buf[j] == '\r' || buf[j] == '\n')
                                    {
                                        SetColor(buf, offset, j - offset, Color.DarkRed);
                                        offset = j;
                                        goto AAA;
                                    }
                                    else if (buf[j] == '(')
                                    {
                                        SetColor(buf, offset, j - offset, Color.DarkRed);

                                        SetColor(buf, j, 1, Color.FromArgb(255, Color.FromArgb(0xFF00FF)));

                                        offset = j + 1;
                                        goto AAA;
                                    }
                                }
                                break;
                            }
                            else if (buf[j] == '{' || buf[j]== '<' || buf[j]== '>'|| buf[j]== ';')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkBlue);

                                offset = j;
                                break;
                            }
                            else if (buf[j] == '(' || buf[j] == ')' || buf[j] == ']' || buf[j] == '[' || buf[j] == ',')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkBlue);

                                SetColor(buf, j, 1, Color.FromArgb(255, Color.FromArgb(0xFF00FF)));

                                offset = j + 1;
                                break;
                            }
                        }
                    AAA:
                        i = j;
                    }
                }
                else if (buf[i] == '@')
                {
                    // An "@" variable is coloured the same way in dark green; "=", "<", ">" and
                    // ";" also end its name.
                    if (i == 0 || (buf[i - 1] == '\r' || buf[i - 1] == '\n'|| buf[i - 1] == '\t' || buf[i - 1] == '=' || buf[i - 1] == ' '|| buf[i-1] == '(' || buf[i-1] == ',' ))
                    {
                        int j;
                        for (j = i; j < len; j++)
                        {
                            if (buf[j] == '.')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkGreen);

                                offset = j;
                                
                                for (; j < len; j++)
                                {
                                    if (buf[j] == '\r' || buf[j] == '\n')
                                    {
                                        SetColor(buf, offset, j - offset, Color.DarkRed);
                                        offset = j;
                                        goto AAA;
                                    }
                                    else if (buf[j] == '(')
                                    {
                                        SetColor(buf, offset, j - offset, Color.DarkRed);

                                        SetColor(buf, j, 1, Color.FromArgb(255, Color.FromArgb(0xFF00FF)));

                                        offset = j + 1;
                                        goto AAA;
                                    }
                                }
                                break;
                            }
                            else if (buf[j] == '=' || buf[j] == '<' || buf[j] == '>' || buf[j] == ';')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkGreen);

                                offset = j;
                                break;
                            }
                            else if (buf[j] == '(' || buf[j] == ')' || buf[j] == '[' || buf[j] == ']' || buf[j] == ',')
                            {
                                SetColor(buf, offset, j - offset, Color.Black);

                                SetColor(buf, i, j - i, Color.DarkGreen);

                                SetColor(buf, j, 1, Color.FromArgb(255, Color.FromArgb(0xFF00FF)));

                                offset = j + 1;
                                break;
                            }
                        }
                    AAA:
                        i = j;
                    }
                }
                else if (buf[i] == '(' || buf[i] == ')' || buf[i] == '[' || buf[i] == ']' || buf[i] == ',')
                {
                    // Brackets and commas colour the pending text dark blue and themselves in the
                    // punctuation colour.
                    SetColor(buf, offset, i - offset, Color.DarkBlue);

                    SetColor(buf, i, 1, Color.FromArgb(255, Color.FromArgb(0xFF00FF)));

                    offset = i + 1;
                }
                else if (buf[i] == '{')
                {
                    // A "{" followed by one of "*$%!=#@" opens a placeholder. The span from offset
                    // through the closing "}" is painted black, then the text inside the braces
                    // gets its own colour, so "{$name}" keeps black braces around a coloured
                    // "$name". With no "}" before len, nothing is coloured and scanning ends.
                    if (i + 1 < len && (buf[i + 1] == '*' || buf[i + 1] == '$' || buf[i + 1] == '%' || buf[i + 1] == '!' || buf[i + 1] == '=' || buf[i + 1] == '#' || buf[i + 1] == '@'))
                    {
                        int j;
                        for (j = i; j < len; j++)
                        {
                            if (buf[j] == '}')
                            {
                                SetColor(buf, offset, j - offset + 1, Color.Black);

                                SetColor(buf, i + 1, j - i - 1, Color.FromArgb(255, Color.FromArgb(0x2175CF)));
                                offset = j;
                                break;
                            }
                        }
                        i = j;
                    }
                }
                else if (buf[i] == '<')
                {
                    
                    // Colours a tag from "<" to ">": the first word is the tag name, later words
                    // after whitespace are attributes, and text before "=" is an attribute name.
                    // mo keeps the tag name unless the tag is a closing one, and "<!--" stops the
                    // tag scan at once for comment handling.
                    string mo = null;
                    int j;
                    int pos = i;
                    SetColor(buf, offset, pos - offset + 1, Color.Black);
                    for (j = i; j < len; j++)
                    {
                        if (buf[j] == ' ' || buf[j] == '\r' || buf[j] == '\n' || buf[j]== '\t')
                        {
                            if(mo==null && buf[i+1]!='/')
                            {
                                mo = buf.Substring(pos+1, j-i-1);
                                mo = mo.Trim();
                                if (mo == "!--")
                                {
                                    break;
                                }
                            }
                            this.SelectionStart = pos + 1;
                            this.SelectionLength = j - pos-1;
                            // pos equals i only for the first word, so the tag name gets one
                            // colour and later words another.
                            if (pos != i)
                            {
                                SelectionColor = Color.FromArgb(255, Color.FromArgb(255));
                            }
                            else
                            {
                                SelectionColor = Color.FromArgb(255, Color.FromArgb(0xA31515));
                            }
                            SelectionFont = this.Font;
                            offset = j;
                            pos = offset;
                        }
                        else if (buf[j] == '=')
                        {
                            SetColor(buf, pos + 1, j - pos-1, Color.FromArgb(255, Color.FromArgb(0xFF0000)));
                            offset = j;
                            pos = offset;
                        }
                        else if (buf[j] == '>')
                        {
                            this.SelectionStart = pos + 1;
                            this.SelectionLength = j - pos-1;
                            if (pos != i)
                            {
                                SelectionColor = Color.FromArgb(255, Color.FromArgb(255));
                            }
                            else
                            {
                                if (mo == null && buf[i + 1] != '/')
                                {
                                    mo = buf.Substring(pos + 1, j - i - 1);
                                }
                                SelectionColor = Color.FromArgb(255, Color.FromArgb(0xA31515));
                            }
                            SelectionFont = this.Font;
                            offset = j;
                            break;
                        }
                    }
                    // For script, style and "<!--" tags, the body up to the matching closing
                    // marker is coloured by ColorationScript, by ColorationStyle or as a comment.
                    // Scanning resumes one character before the marker, so a closing tag's "<" is
                    // read next as a tag. A body with no closing marker after the tag is left to
                    // the normal scan.
                    i = j;
                    if (mo != null)
                    {
                        if (mo == "script")
                        {
                            int k = buf.IndexOf("</script>", i);
                            if (k > 0)
                            {
                                this.ColorationScript(i, k);
                                i = k - 1;
                                offset = i;
                            }
                        }
                        else if (mo == "style")
                        {
                            int k = buf.IndexOf("</style>", i);
                            if (k > 0)
                            {
                                this.ColorationStyle(i, k);
                                i = k - 1;
                                offset = i;
                            }
                        }
                        else if (mo == "!--")
                        {
                            int k = buf.IndexOf("-->", i);
                            if (k > 0)
                            {
                                SetColor(buf, i+1, k - i-1, Color.FromArgb(255, Color.FromArgb(0x444444)));
                                i = k - 1;
                                offset = i;
                            }
                        }
                    }
                }
            }
            // Whatever follows the last token up to len is painted black.
            if (len - offset > 0)
            {
                SetColor(buf, offset, len - offset, Color.Black);
            }
            SelectionColor = Color.Black;
            SelectionFont = this.Font;
            this.SelectionStart = slen;
            this.SelectionLength = sidx;
        }  
        /// <summary>
        /// Lets the user pick a file and loads it the way Open(string) does; returns false if the
        /// dialog is cancelled.
        /// </summary>
        public bool Open()
        {
            OpenFileDialog od = new OpenFileDialog();
    	    od.Filter = "所有文件|*.*|配置文件（*.config）|*.config|XMLS文档（*.welvinia）|*.welvinia|HTML文档（*.html）|*.html";
    	    if (od.ShowDialog() == DialogResult.OK)
			{
                // Loading happens under the lock, so setting Text does not run OnTextChanged. The
                // loaded state is added by hand as the snapshot undo returns to, after any
                // snapshots already held.
                BeginLock();
                FileName = od.FileName;
                Text = OpenTextFile(FileName);
                Coloration(0, Text.Length);
                UndoRedoList.Add(new UndoRedo(Rtf, GetScrollPos(), this.SelectionStart));
                UndoRedoIndex = UndoRedoList.Count - 1;
                EndLock();
                return true;
            }
            return false;
		}

        /// <summary>
        /// Loads fileName without a dialog. FileName is set before the text, so Coloration picks
        /// the mode from its extension.
        /// </summary>
        public void Open(string fileName)
        {
            BeginLock();
            FileName = fileName;
            Text = OpenTextFile(FileName);
            Coloration(0, Text.Length);
            UndoRedoList.Add(new UndoRedo(Rtf, GetScrollPos(), this.SelectionStart));
            UndoRedoIndex = UndoRedoList.Count - 1;
            EndLock();
            this.Refresh();
        }   
        
		/// <summary>
		/// The RichTextBox keeps line breaks as "\n", so they are written back as
		/// Environment.NewLine; the file's existing encoding is kept. A cancelled save dialog writes
		/// nothing and leaves Modify set.
		/// </summary>
		public void Save()
		{
            // An untitled document asks for a path first.
            if (FileName == "")
            {
                SaveFileDialog od = new SaveFileDialog();
                od.Filter = "所有文件|*.*|配置文件（*.config）|*.config|XMLS文档（*.welvinia）|*.welvinia|HTML文档（*.html）|*.html";
                if (od.ShowDialog() == DialogResult.OK)
                {
                    FileName = od.FileName;
                    SaveTextFile(FileName, Text.Replace("\n", Environment.NewLine));
                }
                else
                {
                    return;
                }
            }
            else
            {
                SaveTextFile(FileName, Text.Replace("\n", Environment.NewLine));
            }
            // Reached only after a write, so the modified mark is cleared from the flag and the
            // caption.
            Modify = false;

            if (this.Parent != null)
            {
                this.Parent.Text = GetTitle();
            }
		}   

		/// <summary>
		/// Asks for a path, prefilled with the current one, writes the text there and makes it the
		/// document's path; a cancelled dialog changes nothing.
		/// </summary>
		public void SaveAs()
		{
            SaveFileDialog od = new SaveFileDialog();
            od.Filter = "所有文件|*.*|配置文件（*.config）|*.config|XMLS文档（*.welvinia）|*.welvinia|HTML文档（*.html）|*.html";
            if (FileName != "")
            {
                od.FileName = FileName;
            }
            if (od.ShowDialog() == DialogResult.OK)
            {
                FileName = od.FileName;
                SaveTextFile(FileName, Text.Replace("\n", Environment.NewLine));
                Modify = false;
            }
		}

        /// <summary>
        /// Comments out the selection. Line comments are used for .js, .welvinia and
        /// .welvinia.config files, for .html and .htm files when IsScript calls the selection's
        /// first line script, and for .xmlc.config files containing "$function" or "$sub" anywhere.
        /// Otherwise the whole selection is wrapped in "&lt;!--" and "--&gt;". Selecting "a\nb"
        /// gives "//a\n//b" or "&lt;!--a\nb--&gt;".
        /// </summary>
        public void Remark()
        {
            int index = this.SelectionStart;
            int len = this.SelectionLength;
            bool script = false;
            if (FileName.EndsWith(".js") || FileName.EndsWith(".welvinia") || FileName.EndsWith(".welvinia.config"))
            {
                script = true;
            }
            else if (FileName.EndsWith(".html") || FileName.EndsWith(".htm"))
            {
                script = IsScript(GetLineFromCharIndex(index));
            }
            else if (FileName.EndsWith(".xmlc.config"))
            {
                if (Text.IndexOf("$function") >= 0 || Text.IndexOf("$sub") >= 0)
                {
                    script = true;
                }
            }
            string str = this.SelectedText;
            string[] strs = str.Split('\n');
            StringBuilder sb = new StringBuilder();
            if (script)
            {
                for (int i = 0; i < strs.Length; i++)
                {
                    sb.Append("//");
                    sb.Append(strs[i]);
                    sb.Append("\n");
                }
                if (sb.Length > 0)
                {
                    sb.Length = sb.Length - 1;
                }
            }
            else
            {
                sb.Append("<!--");
                for (int i = 0; i < strs.Length; i++)
                {
                    sb.Append(strs[i]);
                    sb.Append("\n");
                }
                if (sb.Length > 0)
                {
                    sb.Length = sb.Length - 1;
                }
                sb.Append("-->");
            }
            // The replacement is typed over the selection and coloured in place.
            SelectedText = sb.ToString();
            // The lock is taken only after the replacement, so OnTextChanged has already recorded
            // it as an undo step; recolouring then covers the new text, which is left selected.
            BeginLock();
            Coloration(index, index + sb.Length);
            EndLock();
            SelectionStart = index;
            SelectionLength = sb.Length;
        }
        /// <summary>
        /// Reverses Remark with the same choice of style. In script style one "//" is removed from
        /// the very start of each line, so "//a\n  //b" becomes "a\n  //b". Otherwise every
        /// "&lt;!--" and "--&gt;" in the selection is removed, wherever it sits.
        /// </summary>
        public void UnRemark()
        {
            int index = this.SelectionStart;
            int len = this.SelectionLength;
            string str = this.SelectedText;
            bool script = false;
            if (FileName.EndsWith(".js") || FileName.EndsWith(".welvinia") || FileName.EndsWith(".welvinia.config"))
            {
                script = true;
            }
            else if (FileName.EndsWith(".html") || FileName.EndsWith(".htm"))
            {
                script = this.IsScript(GetLineFromCharIndex(index));
            }
            else if (FileName.EndsWith(".xmlc.config"))
            {
                if (Text.IndexOf("$function") >= 0 || Text.IndexOf("$sub") >= 0)
                {
                    script = true;
                }
            }
            StringBuilder sb = new StringBuilder();
            if (script)
            {
                string[] strs = str.Split('\n');
                for (int i = 0; i < strs.Length; i++)
                {
                    if (strs[i].StartsWith("//"))
                    {
                        sb.Append(strs[i].Substring(2));
                    }
                    else
                    {
                        sb.Append(strs[i]);
                    }
                    sb.Append("\n");
                }
                if (sb.Length > 0)
                {
                    sb.Length = sb.Length - 1;
                }
            }
            else
            {
                sb.Append(str.Replace("<!--", "").Replace("-->", ""));
            }
            // Set outside the lock, so the change is recorded for undo before the range is
            // recoloured.
            SelectedText = sb.ToString();
            BeginLock();
            Coloration(index, index + sb.Length);
            EndLock();
            this.SelectionStart = index;
            SelectionLength = sb.Length;
        }

        /// <summary>
        /// Trims each selected line and drops blank ones, so "  a \n\n b" becomes "a\nb". The
        /// result replaces the selection, is recoloured and stays selected.
        /// </summary>
        public void Trim()
        {
            int index = this.SelectionStart;
            int len = this.SelectionLength;
            string str = this.SelectedText;
            string[] strs = str.Split('\n');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i].Trim() != "")
                {
                    sb.Append(strs[i].Trim());
                    sb.Append("\n");
                }
            }
            if (sb.Length > 0)
            {
                sb.Length = sb.Length - 1;
            }
            SelectedText = sb.ToString();
            BeginLock();
            Coloration(index, index + sb.Length);
            EndLock();
            this.SelectionStart = index;
            SelectionLength = sb.Length;
        }

        /// <summary>
        /// A modified named file shows "*" before its name. An untitled document shows a fixed
        /// caption, with "*" after it when modified.
        /// </summary>
        public string GetTitle()
        {
            if(!Modify)
            {
                if (FileName == "")
                {
                    return "新建文档";
                }
                return Path.GetFileName(FileName);
            }
            if (FileName == "")
            {
                return "新建文档*";
            }
            return "*" + Path.GetFileName(FileName);
        }

        /// <summary>
        /// Reads the whole file with the encoding from GetEncoding's full check, and the reader
        /// still honours a byte order mark when it finds one. GetEncoding leaves the stream at its
        /// start, so nothing is skipped.
        /// </summary>
        public static string OpenTextFile(string filePath)
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs, SyntaxEditor.GetEncoding(fs, true), true);
            string str = sr.ReadToEnd();
            sr.Close();
            fs.Close(); 
            return str;
        }
        /// <summary>
        /// Keeps the encoding already on disk: the file is opened for reading only to sniff it,
        /// then overwritten. A file that did not exist is created empty by OpenOrCreate and so gets
        /// Encoding.Default. Encoding.UTF8 writes a byte order mark, so a file detected as UTF-8
        /// without one gains it here.
        /// </summary>
        public static void SaveTextFile(string filePath, string Text)
        {
            FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read);
            System.Text.Encoding ent = GetEncoding(fs, true);
            fs.Close(); 
            
            StreamWriter sr = new StreamWriter(filePath, false, ent);
            sr.Write(Text);
            sr.Close(); 
        }
        /// <summary>
        /// Chooses an encoding for an open stream; a null or empty stream gives Encoding.Default.
        /// The first two or three bytes are compared with the UTF-8, UTF-16 little-endian and
        /// UTF-16 big-endian byte order marks. Without a mark, the first 512 bytes, or every byte
        /// when bFullCheck is set, go to IsUTF8Bytes, and Default is kept if they fail. The stream
        /// is left at position 0.
        /// </summary>
        private static System.Text.Encoding GetEncoding(FileStream p_fs, bool bFullCheck)
        {
            System.Text.Encoding encoding = System.Text.Encoding.Default;
            if (p_fs != null && p_fs.Length >= 1)
            {
                string sByte1 = "";
                string sByte2 = "";
                string sByte3 = "";
                p_fs.Seek(0, SeekOrigin.Begin);

                byte lByte1 = System.Convert.ToByte(p_fs.ReadByte()); //Note: ReadByte returns an int, so it has to be coerced to a byte type.
                // Bytes are compared as hex text. "X" adds no leading zero, which does not affect
                // the checks because every mark byte has two hex digits.
                sByte1 = lByte1.ToString("X");
                if (p_fs.Length >= 2)
                {
                    byte lByte2 = System.Convert.ToByte(p_fs.ReadByte());
                    sByte2 = lByte2.ToString("X");
                }
                if (p_fs.Length >= 3)
                {
                    byte lByte3 = System.Convert.ToByte(p_fs.ReadByte());
                    sByte3 = lByte3.ToString("X");
                }
                if (sByte1 == "EF" && sByte2 == "BB" && sByte3 == "BF") //UTF8
                {
                    encoding = System.Text.Encoding.UTF8;
                }
                else if (sByte1 == "FF" && sByte2 == "FE") //Unicode
                {
                    encoding = System.Text.Encoding.Unicode;
                }
                else if (sByte1 == "FE" && sByte2 == "FF") //Unicode Big Endian
                {
                    encoding = System.Text.Encoding.BigEndianUnicode;
                }
                else //成立的话可能就是UTF8或者DEFAULT
                {
                    p_fs.Seek(0, SeekOrigin.Begin);
                    byte[] data;
                    if (!bFullCheck)
                    {
                        data = new byte[System.Math.Min(p_fs.Length, 512)];
                    }
                    else
                    {
                        data = new byte[p_fs.Length];
                    }
                    p_fs.Read(data, 0, data.Length);
                    // Text made only of bytes below 0x80 passes, so a plain ASCII file is treated
                    // as UTF-8 and, through SaveTextFile, is written back with a UTF-8 byte order
                    // mark.
                    if (IsUTF8Bytes(data))
                    {
                        encoding = System.Text.Encoding.UTF8;
                    }
                }
                p_fs.Seek(0, SeekOrigin.Begin);
            }
            return encoding;
        }
        /// <summary>
        /// Checks that data is well-formed UTF-8 by structure alone. charByteCounter holds how many
        /// bytes the current character still needs, counting the one in hand. A lead byte's leading
        /// 1 bits give the length: C3 is 11000011, so the counter becomes 2, and the next byte A9
        /// passes because its top bits are 10, bringing the counter back to 1. A continuation byte
        /// used as a lead, a lead with seven or more leading 1 bits, a bad continuation, or a
        /// sequence cut off at the end fails.
        /// </summary>
        private static bool IsUTF8Bytes(byte[] data)
        {
            int charByteCounter = 1;  //计算当前正分析的字符应还有的字节数
            byte curByte; //当前分析的字节.
            for (int i = 0; i < data.Length; i++)
            {
                curByte = data[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        //判断当前
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXX...........1111110X 
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    //若是UTF-8 此时第一位必须为1
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            if (charByteCounter > 1)
            {
                return false;
            }
            return true;
        }  
        /// <summary>
        /// Sends EM_GETSCROLLPOS with the address of a local POINT, which the control fills with
        /// the current scroll offset for undo snapshots.
        /// </summary>
        private unsafe Win32.POINT GetScrollPos()
        {
            Win32.POINT point = new Win32.POINT();
            System.IntPtr ptr = (System.IntPtr)(&point);
            Win32.SendMessage(
                    Handle,
                    Win32.EM_GETSCROLLPOS,
                    IntPtr.Zero,
                    ptr
            );
            return point;
        }
        /// <summary>
        /// RichTextBox.Find selects the hit on Windows, and the editor's callers rely on that;
        /// Mono's returns the index only, so the hit is selected here.
        /// </summary>
        public new int Find(string str, int start, int end, RichTextBoxFinds options)
        {
            int index = base.Find(str, start, end, options);
            if (index != -1)
            {
                Select(index, str.Length);
            }
            return index;
        }
        /// <summary>
        /// The shorter overloads pass an end of -1, which RichTextBox.Find reads as the end of the
        /// text, and go through the four-argument version so a hit is selected.
        /// </summary>
        public new int Find(string str, int start, RichTextBoxFinds options)
        {
            return Find(str, start, -1, options);
        }
        public new int Find(string str, RichTextBoxFinds options)
        {
            return Find(str, 0, -1, options);
        }
        public new int Find(string str)
        {
            return Find(str, 0, -1, RichTextBoxFinds.None);
        }
        /// <summary>
        /// Sends EM_SETSCROLLPOS with a POINT saved by GetScrollPos, restoring the view after an
        /// undo or redo.
        /// </summary>
        private unsafe void SetScrollPos(Win32.POINT point)
        {
            System.IntPtr ptr = (System.IntPtr)(&point);
            Win32.SendMessage(Handle,
                    Win32.EM_SETSCROLLPOS,
                    IntPtr.Zero,
                    ptr
            );
        }
    }
}
