/*
 * Turns CSPro logic typed or loaded into the upper box into colorized markup, shown read-only in
 * the lower box. Every edit, mode change or checkbox toggle reruns formatCode on the whole source
 * and replaces destBox's text. The scanning helpers share a CharEnumerator with their caller,
 * along with the lineNumber and columnNumber fields. Each helper therefore leaves the enumerator
 * and the column count where the caller must resume. The htmlMode index picks the output dialect:
 * 0 gives a full HTML page, 1 a bare styled div, and 2 bracket tags. Copy, save and clipboard HTML
 * export all read destBox's finished text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CSProCodeColorizer
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox sourceBox;
        private System.Windows.Forms.TextBox destBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button copyAsTextButton;
        private System.Windows.Forms.Button copyAsHTML;
        private System.Windows.Forms.Button loadButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.CheckBox functionLinksCheckbox;
        private System.Windows.Forms.CheckBox lineNumbersCheckbox;
        private System.Windows.Forms.ComboBox htmlMode;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Incremented by addNewline only while the line-number box is checked, and printed by
        /// addLineNumber.
        /// </summary>
        private int lineNumber;
        /// <summary>
        /// 1-based column of the character being emitted on the current line. The readers add one
        /// per character, addNewline sets it to 0, and addTab uses it to find the next tab stop.
        /// </summary>
        private int columnNumber;
        /// <summary>
        /// User function names, compared case-insensitively by isUserFunction, which returns the
        /// 1-based position of a match.
        /// </summary>
        private ArrayList functionListing;
        /// <summary>
        /// Reserved words, matched case-insensitively by isKeyword.
        /// </summary>
        private string[] reservedWordsList;

        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            destBox.Text = formatCode("");

            // Setting the index fires htmlMode_SelectedIndexChanged, which renders again in HTML
            // mode and sets the copy and save button states.
            htmlMode.SelectedIndex=0;
        }

        /// <summary>
        /// Disposes the designer's component container if one exists; called only from
        /// Dispose(true).
        /// </summary>
        private void releaseComponents()
        {
            if (components != null) 
            {
                components.Dispose();
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.sourceBox = new System.Windows.Forms.TextBox();
            this.destBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.copyAsTextButton = new System.Windows.Forms.Button();
            this.copyAsHTML = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.functionLinksCheckbox = new System.Windows.Forms.CheckBox();
            this.lineNumbersCheckbox = new System.Windows.Forms.CheckBox();
            this.htmlMode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // sourceBox
            // 
            this.sourceBox.AcceptsTab = true;
            this.sourceBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sourceBox.Location = new System.Drawing.Point(12, 35);
            this.sourceBox.MaxLength = 327670;
            this.sourceBox.Multiline = true;
            this.sourceBox.Name = "sourceBox";
            this.sourceBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.sourceBox.Size = new System.Drawing.Size(760, 217);
            this.sourceBox.TabIndex = 0;
            this.sourceBox.WordWrap = false;
            this.sourceBox.TextChanged += new System.EventHandler(this.sourceBox_TextChanged);
            // 
            // destBox
            // 
            this.destBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.destBox.Location = new System.Drawing.Point(12, 291);
            this.destBox.MaxLength = 327670;
            this.destBox.Multiline = true;
            this.destBox.Name = "destBox";
            this.destBox.ReadOnly = true;
            this.destBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.destBox.Size = new System.Drawing.Size(760, 217);
            this.destBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "CSPro Source Code";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 273);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Formatted HTML";
            // 
            // copyAsTextButton
            // 
            this.copyAsTextButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.copyAsTextButton.Location = new System.Drawing.Point(255, 522);
            this.copyAsTextButton.Name = "copyAsTextButton";
            this.copyAsTextButton.Size = new System.Drawing.Size(119, 23);
            this.copyAsTextButton.TabIndex = 5;
            this.copyAsTextButton.Text = "Copy HTML Source";
            this.copyAsTextButton.UseVisualStyleBackColor = true;
            this.copyAsTextButton.Click += new System.EventHandler(this.copyAsTextButton_Click);
            // 
            // copyAsHTML
            // 
            this.copyAsHTML.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.copyAsHTML.Location = new System.Drawing.Point(411, 522);
            this.copyAsHTML.Name = "copyAsHTML";
            this.copyAsHTML.Size = new System.Drawing.Size(119, 23);
            this.copyAsHTML.TabIndex = 6;
            this.copyAsHTML.Text = "Copy Formatted Logic";
            this.copyAsHTML.UseVisualStyleBackColor = true;
            this.copyAsHTML.Click += new System.EventHandler(this.copyAsHTML_Click);
            // 
            // loadButton
            // 
            this.loadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.loadButton.Location = new System.Drawing.Point(15, 522);
            this.loadButton.Name = "loadButton";
            this.loadButton.Size = new System.Drawing.Size(119, 23);
            this.loadButton.TabIndex = 7;
            this.loadButton.Text = "Load Logic File";
            this.loadButton.UseVisualStyleBackColor = true;
            this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(653, 522);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(119, 23);
            this.saveButton.TabIndex = 8;
            this.saveButton.Text = "Save HTML";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // functionLinksCheckbox
            // 
            this.functionLinksCheckbox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.functionLinksCheckbox.AutoSize = true;
            this.functionLinksCheckbox.Location = new System.Drawing.Point(383, 15);
            this.functionLinksCheckbox.Name = "functionLinksCheckbox";
            this.functionLinksCheckbox.Size = new System.Drawing.Size(155, 17);
            this.functionLinksCheckbox.TabIndex = 9;
            this.functionLinksCheckbox.Text = "Make User Functions Links";
            this.functionLinksCheckbox.UseVisualStyleBackColor = true;
            this.functionLinksCheckbox.CheckedChanged += new System.EventHandler(this.functionLinksCheckbox_CheckedChanged);
            // 
            // lineNumbersCheckbox
            // 
            this.lineNumbersCheckbox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lineNumbersCheckbox.AutoSize = true;
            this.lineNumbersCheckbox.Location = new System.Drawing.Point(246, 15);
            this.lineNumbersCheckbox.Name = "lineNumbersCheckbox";
            this.lineNumbersCheckbox.Size = new System.Drawing.Size(113, 17);
            this.lineNumbersCheckbox.TabIndex = 10;
            this.lineNumbersCheckbox.Text = "Add Line Numbers";
            this.lineNumbersCheckbox.UseVisualStyleBackColor = true;
            this.lineNumbersCheckbox.CheckedChanged += new System.EventHandler(this.lineNumbersCheckbox_CheckedChanged);
            // 
            // htmlMode
            // 
            this.htmlMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.htmlMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.htmlMode.FormattingEnabled = true;
            this.htmlMode.Items.AddRange(new object[] {
            "HTML",
            "CSPro Users Blog",
            "CSPro Users Forum"});
            this.htmlMode.Location = new System.Drawing.Point(609, 8);
            this.htmlMode.Name = "htmlMode";
            this.htmlMode.Size = new System.Drawing.Size(163, 21);
            this.htmlMode.TabIndex = 11;
            this.htmlMode.SelectedIndexChanged += new System.EventHandler(this.htmlMode_SelectedIndexChanged);
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.htmlMode);
            this.Controls.Add(this.lineNumbersCheckbox);
            this.Controls.Add(this.functionLinksCheckbox);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.loadButton);
            this.Controls.Add(this.copyAsHTML);
            this.Controls.Add(this.copyAsTextButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.destBox);
            this.Controls.Add(this.sourceBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CSPro Code Colorizer";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Reformats the entire source on every keystroke, so the work grows with the length of the
        /// text.
        /// </summary>
        private void sourceBox_TextChanged(object sender, System.EventArgs e)
        {
            destBox.Text = formatCode(sourceBox.Text);
        }

        private void htmlMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            destBox.Text = formatCode(sourceBox.Text);
            // Clipboard HTML export and file save are offered only in plain HTML mode (index 0);
            // blog and forum output can only be copied as text.
            copyAsHTML.Enabled=(htmlMode.SelectedIndex==0);
            saveButton.Enabled=(htmlMode.SelectedIndex==0);
        }

        private void functionLinksCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            destBox.Text = formatCode(sourceBox.Text);
        }

        private void lineNumbersCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            destBox.Text = formatCode(sourceBox.Text);
        }

        /// <summary>
        /// Puts destBox's markup on the clipboard as Unicode text, so pasting shows the tags rather
        /// than rendering them.
        /// </summary>
        private void copyAsTextButton_Click(object sender, System.EventArgs e)
        {
            Clipboard.Clear();
            Clipboard.SetText(destBox.Text, TextDataFormat.UnicodeText);
        }

        /// <summary>
        /// Builds the Windows clipboard HTML format, whose header holds StartHTML, EndHTML,
        /// StartFragment and EndFragment offsets into the whole string. Eight-character
        /// placeholders are written first so the header length is known before the offsets are.
        /// </summary>
        private void copyAsHTML_Click(object sender, System.EventArgs e)
        {
            string clipboardHTML =
                "Format:HTML Format Version:1.0\n"+
                "StartHTML:<<<<<<<1\n"+
                "EndHTML:<<<<<<<2\n"+
                "StartFragment:<<<<<<<3\n"+
                "EndFragment:<<<<<<<4\n";

            // The header ends here. Placeholders and padded numbers are both eight characters
            // wide, so this offset is still right after replacement.
            int startHTML = clipboardHTML.Length;

            // The fragment runs from the first "<div" to just past the first "</div>" (6 is that
            // tag's length). If no div were present, IndexOf would give -1 and Substring would
            // throw; the button is enabled only in mode 0, where startCodeBox emits a div.
            int startFragment = destBox.Text.IndexOf("<div");
            int endFragment = destBox.Text.IndexOf("</div>")+6;

            clipboardHTML += destBox.Text.Substring(0, startFragment) + "<!--StartFragment-->";

            int startHTMLFragment = clipboardHTML.Length;
            // Re-decodes the fragment's UTF-8 bytes with the system default code page, so the
            // string carries the UTF-8 byte sequence rather than the original characters.
            clipboardHTML += System.Text.Encoding.GetEncoding(0).GetString(
                System.Text.Encoding.UTF8.GetBytes(destBox.Text.Substring(startFragment, endFragment-startFragment)));

            int endHTMLFragment = clipboardHTML.Length;
            clipboardHTML += "<!--EndFragment-->" + destBox.Text.Substring(endFragment);

            int endHTML = clipboardHTML.Length;

            // {0,8} right-aligns each offset in eight characters, e.g. 97 becomes six spaces
            // followed by 97, matching the placeholder's width.
            clipboardHTML = clipboardHTML.Replace("<<<<<<<1",String.Format("{0,8}",startHTML));
            clipboardHTML = clipboardHTML.Replace("<<<<<<<2",String.Format("{0,8}",endHTML));
            clipboardHTML = clipboardHTML.Replace("<<<<<<<3",String.Format("{0,8}",startHTMLFragment));
            clipboardHTML = clipboardHTML.Replace("<<<<<<<4",String.Format("{0,8}",endHTMLFragment));

            Clipboard.Clear();
            Clipboard.SetText(clipboardHTML, TextDataFormat.Html);
        }

        /// <summary>
        /// Accepts a drop only when files are being dragged; AllowDrop is set on the form during
        /// initialization.
        /// </summary>
        private void Form1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void Form1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // When several files are dropped, only the first one is loaded.
            string [] files = (string[]) e.Data.GetData(DataFormats.FileDrop);

            loadFile(files[0]);
        }

        private void loadButton_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();

            openDialog.Filter = "CSPro logic files (*.apc;*.app)|*.apc;*.app|All files (*.*)|*.*" ;
            openDialog.FilterIndex = 1 ;

            if(openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
                loadFile(openDialog.FileName);
        }

        /// <summary>
        /// Reads with the system default encoding unless a byte-order mark overrides it, and
        /// rejoins the lines with CRLF. ReadLine accepts \r, \n or \r\n, so mixed line endings are
        /// normalized and a trailing line break is dropped. Assigning sourceBox.Text raises
        /// TextChanged and so triggers a reformat.
        /// </summary>
        private void loadFile(string filename)
        {
            StreamReader reader = new StreamReader(File.OpenRead(filename), Encoding.Default);
            string tmp= "";
            string line;
            bool newline=false;
            while ((line = reader.ReadLine()) != null)
            {
                if (newline==true)  tmp = tmp + "\r\n";
                tmp = tmp + line;
                newline=true;
            }
            reader.Close();
            sourceBox.Text = tmp;

        }

        private void saveButton_Click(object sender, System.EventArgs e)
        {
            // create a save dialog box
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();

            // set the default extension
            saveDialog.Filter = "HTML files (*.html)|*.html|All files (*.*)|*.*" ;
            saveDialog.FilterIndex = 1 ;

            // Process save file dialog box results
            if( saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                // File.Create overwrites any existing file. Encoding.UTF8 writes a byte-order
                // mark, and UTF-8 matches the charset the mode-0 page declares.
                StreamWriter writer = new StreamWriter(File.Create(saveDialog.FileName), Encoding.UTF8);
                writer.Write(destBox.Text);
                writer.Close();
            }
        }
        /// <summary>
        /// Opens a colored span for the current mode. Any index other than 2, including -1 before
        /// anything is selected, gives an HTML font tag.
        /// </summary>
        private string startFont(string color)
        {
            switch (htmlMode.SelectedIndex)
            {
                case 1:     return "<font color='" + color + "'>";
                case 2:     return "[color="+color+"]";
            }
            return "<font color='" + color + "'>";
        }
        /// <summary>
        /// Closing counterpart of startFont; the two must be chosen under the same mode.
        /// </summary>
        private string endFont()
        {
            switch (htmlMode.SelectedIndex)
            {
                case 1:     return "</font>";
                case 2:     return "[/color]";
            }
            return "</font>";
        }

        /// <summary>
        /// Only ASCII letters, digits and underscore count, so any other character ends a word.
        /// </summary>
        private bool charCouldBeVariableName(char ch)
        {
            if ( ( ch >= 'a' && ch <= 'z' ) || ( ch >= 'A' && ch <= 'Z' ) || ( ch >= '0' && ch <= '9' ) || ch == '_' )
                return(true);

            return(false);
        }

        /// <summary>
        /// Called with Current on an opening brace the caller has already seen. It copies text
        /// until the brace that brings the depth back to zero, so "{ a { b } c }" stays one
        /// comment. The result includes both braces, and Current is left on the closing brace. If
        /// the input ends first, the comment runs to the end.
        /// </summary>
        private string readUntilEndBracketComment(CharEnumerator ce)
        {
            string tmp="{";
            int bracketDepth=1;
            char prevChar='\0';
            if (ce.MoveNext()) 
            {
                do
                {
                    char ch = ce.Current;
                    // otherCharacterToHTML may reset columnNumber (newline) or advance it further
                    // (tab), so the increment must come before that call.
                    columnNumber++;   // otherCharacterToHTML might change this, so default to incrementing

                    // format certain characters for html
                    tmp += otherCharacterToHTML(ch, prevChar);

                    if (ch=='{')   bracketDepth++;
                    else if (ch=='}')   bracketDepth--;
                    if (bracketDepth==0) break;

                    prevChar=ch;
                }
                while (ce.MoveNext());
            }
            return tmp;
        }

        /// <summary>
        /// Called with Current on the second slash. It copies through the newline, which
        /// otherCharacterToHTML already turns into a line break (plus a line number when enabled),
        /// so the caller must not emit that newline again.
        /// </summary>
        private string readUntilEndLineComment(CharEnumerator ce)
        {
            string tmp="//";
            char prevChar = '\0';
            if (ce.MoveNext()) 
            {
                do
                {
                    char ch = ce.Current;
                    columnNumber++;   // otherCharacterToHTML might change this, so default to incrementing

                    // format certain characters for html
                    tmp += otherCharacterToHTML(ch, prevChar);

                    if (ch=='\n')  break;

                    prevChar=ch;
                }
                while (ce.MoveNext());
            }
            return tmp;
        }

        /// <summary>
        /// prevCh is the first digit the caller already consumed. Digits and periods are collected:
        /// in "12.5+x" the result is "12.5", with Current on '+' and alreadyRead set.
        /// </summary>
        private string readNumber(CharEnumerator ce, char prevCh, out bool alreadyRead)
        {
            string retVal = new string(prevCh, 1);

            if (ce.MoveNext())
            {
                do
                {
                    char ch = ce.Current;
                    columnNumber++;
                    if ((ch < '0' || ch > '9') && ch != '.')
                    {
                        // alreadyRead=true means ce.Current holds a character this method did not
                        // use, and the caller must process it next. columnNumber is stepped back so
                        // that character is not counted twice.
                        alreadyRead = true;
                        columnNumber--;
                        return retVal;
                    }
                    retVal += ch;
                }
                while (ce.MoveNext());
            }

            // Input ran out inside the number, so there is no unread character left for the
            // caller.
            alreadyRead = false;
            return retVal;
        }

        /// <summary>
        /// Stops at the matching quote unless a backslash precedes it, or at a line end so an
        /// unclosed string cannot run onto later lines. For \r\n, the \r stops the scan and emits
        /// nothing, which leaves the \n for the caller.
        /// </summary>
        private string readUntilEndString(CharEnumerator ce, char quoteChar)
        {
            string tmp = new string(quoteChar, 1);
            char prevChar = '\0';
            if (ce.MoveNext()) 
            {
                do
                {
                    char ch = ce.Current;
                    columnNumber++;   // otherCharacterToHTML might change this, so default to incrementing

                    // format certain characters for html
                    tmp += otherCharacterToHTML(ch, prevChar);

                    if (ch==quoteChar && prevChar!='\\')   break;
                    if (ch=='\n' || ch=='\r')   break;
                    prevChar=ch;
                }
                while (ce.MoveNext());
            }
            return tmp;
        }

        /// <summary>
        /// Same protocol as readNumber: "x1_y=" yields "x1_y", with Current on '=' and alreadyRead
        /// true.
        /// </summary>
        private string readWord(CharEnumerator ce, char prevCh, out bool alreadyRead)
        {
            string retVal = new string(prevCh, 1);

            if (ce.MoveNext()) 
            {
                do
                {
                    char ch = ce.Current;
                    columnNumber++;

                    if (!charCouldBeVariableName(ch))
                    {
                        alreadyRead = true;
                        columnNumber--;
                        return retVal;
                    }
                    retVal += ch;
                }
                while (ce.MoveNext());
            }

            alreadyRead = false;
            return retVal;
        }


        /// <summary>
        /// Linear, case-insensitive scan of the reserved words.
        /// </summary>
        private bool isKeyword(string word)
        {
            foreach (string reservedWord in reservedWordsList)
            {
                if (word.Equals(reservedWord, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return(false);
        }

        /// <summary>
        /// Returns the 1-based index of a match, or 0. When processingFunctionCode is true the last
        /// entry is skipped: with three names, only indexes 0 and 1 are checked.
        /// </summary>
        private int isUserFunction(string word, bool processingFunctionCode)
        {
            for (int i = 0; i < (functionListing.Count-(processingFunctionCode ? 1 : 0)); ++i)
                if (word.Equals((string)functionListing[i], StringComparison.OrdinalIgnoreCase))
                    return(i + 1);

            return 0;
        }

        /// <summary>
        /// \r is dropped and \n becomes a line break. &lt;, &gt; and &amp; are escaped except in
        /// mode 2, where they reach the last line unchanged. A space following a space, tab,
        /// newline or the start ('\0') becomes a non-breaking space so runs and indentation
        /// survive; a lone space stays plain.
        /// </summary>
        private string otherCharacterToHTML(char ch, char prevCh)
        {
            if (ch=='\r')
                return "";
            else if (ch=='\n')
                return addNewline();
            else if (ch=='\t')
                return addTab();
            else if (ch=='<')
            {
                if (htmlMode.SelectedIndex!=2)
                    return "&lt;";
            }
            else if (ch=='>')
            {
                if (htmlMode.SelectedIndex!=2)
                   return "&gt;";
            }
            else if (ch=='&')
            {
                if (htmlMode.SelectedIndex!=2)
                   return "&amp;";
            }
            else if (ch==' ')
            {
                switch (prevCh)
                {
                    case ' ':
                    case '\n':
                    case '\t':
                    case '\0':      return spaceWord();
                }
                return " ";
            }
            return new string(ch,1);
        }

        /// <summary>
        /// Mode 0 gives a full UTF-8 page with an unbordered white box, mode 1 a dashed, tinted
        /// div, and any other index the [cspro] tag. endCodeBox closes each of these in the same
        /// way.
        /// </summary>
        private string startCodeBox()
        {
            switch (htmlMode.SelectedIndex)
            {
                case 0:     return "<!doctype html><html><head><meta http-equiv='Content-Type' content='text/html; charset=UTF-8' /></head><body><div style='word-wrap:break-word;margin:0px;padding:0px;border:0px;background-color:#ffffff;font-family:Courier New;font-size:10pt;'>";
                case 1:     return "<div style='word-wrap:break-word;margin:20px;padding:10px;border:1px dashed #97caff;background-color:#eff6fc;font-family:Courier New;font-size:10pt;'>";
            }
            return "[cspro]";
        }

        private string endCodeBox()
        {
            switch (htmlMode.SelectedIndex)
            {
                case 0:     return "</div></body></html>";
                case 1:     return "</div>";
            }
            return "[/cspro]";
        }

        private string addComment(string text)
        {
            return startFont("green") + text + endFont();
        }

        private string addString(string text)
        {
            return startFont("fuchsia") + text + endFont();
        }

        private string addNumber(string text)
        {
            return startFont("red") + text + endFont();
        }

        private string addKeyword(string text)
        {
            return startFont("blue") + text + endFont();
        }

        /// <summary>
        /// Only forum mode wraps plain text in black color tags; the HTML modes pass it through
        /// unchanged.
        /// </summary>
        private string addElse(string text)
        {
            return (htmlMode.SelectedIndex == 2) ? startFont("black") + text + endFont() : text;
        }

        private string addTab()
        {
            string retVal = "";
            // columnNumber is the 1-based column of the tab itself, so this pads to the next multiple
            // of 4. Column 1 gives 4 spaces, column 3 gives 2 and column 4 gives 1.
            int spaces = 4 - ((columnNumber - 1) % 4);
            // Padding uses spaceWord rather than plain spaces so the markup does not collapse it.
            for (int i = spaces; i > 0; --i)
                retVal += spaceWord();

            // This leaves columnNumber on the last padded column. The caller already counted the
            // tab's own column, hence minus 1.
            columnNumber +=  spaces - 1;
            return retVal;
        }

        private string addNewline()
        {
            // columnNumber restarts at 0 so the first character of the next line is column 1 for
            // tab-stop arithmetic.
            columnNumber=0;
            // Forum mode keeps a real CRLF; the HTML modes use a <br /> tag.
            string tmp = (htmlMode.SelectedIndex == 2) ? "\r\n" : "<br />";

            if (lineNumbersCheckbox.Checked)
            {
                // Incremented before printing, so the number labels the line that begins after
                // this break.
                lineNumber++;
                return tmp + addLineNumber();
            }
            else
               return tmp;
        }

        /// <summary>
        /// Mode 2 uses a bracket-tag pair as its non-collapsing space; the other modes use
        /// &amp;nbsp;.
        /// </summary>
        private string spaceWord()
        {
            string retVal;

            if (htmlMode.SelectedIndex == 2)
                retVal = "[sp][/sp]";
            else
                retVal = "&nbsp;";

            return retVal;
        }

        private string addLineNumber()
        {
            return startFont("gray")+String.Format("{0,5}",lineNumber).Replace(" ",spaceWord())+": "+spaceWord()+endFont();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose. base.Dispose sits in finally so
            // it still runs if releasing them throws.
            if (disposing)
            {
                try
                {
                    this.releaseComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

    }
}
