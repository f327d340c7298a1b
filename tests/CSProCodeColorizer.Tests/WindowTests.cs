/*
 * Exercises the window as a user would: its starting state, loading logic through the open dialog
 * or by dropping files, copying the result to the clipboard as text or as HTML, and saving it.
 * Window answers the file dialogs by a timer, and DropTarget calls the form's drag handlers
 * directly, so no real mouse or keyboard is needed.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace CSProCodeColorizer.Tests
{
    public class WindowTests
    {
        [Fact]
        public void StartShowsTheEmptyHtmlPage()
        {
            using (Window window = new Window())
            {
                Assert.Equal("CSPro Code Colorizer", window.form.Text);
                Assert.NotNull(window.form.Icon);
                // The default mode is HTML, whose page already holds the empty code box.
                Assert.Equal("HTML", window.control<ComboBox>("htmlMode").Text);
                Assert.StartsWith("<!doctype html><html><head>", window.dest);
                Assert.EndsWith("10pt;'></div></body></html>", window.dest);
                Assert.True(window.control<Button>("copyAsHTML").Enabled);
                Assert.True(window.control<Button>("saveButton").Enabled);
            }
        }

        [Fact]
        public void LoadLogicFileFillsTheSourceBox()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".apc");
            File.WriteAllText(path, "PROC A\nx = 1;\n");
            using (Window window = new Window())
            {
                window.clickAndChooseFile("loadButton", path);

                // The file's LF line breaks show as CR LF in the source box, its final line break
                // is gone, and the text is formatted at once.
                Assert.Equal("PROC A\r\nx = 1;", window.control<TextBox>("sourceBox").Text);
                Assert.Contains("<font color='blue'>PROC</font> A<br />", window.dest);
            }
            File.Delete(path);
        }

        class DropTarget : Form1
        {
            /// <summary>
            /// Raises the drag events in the order WinForms does, and only drops when OnDragEnter
            /// accepted the data.
            /// </summary>
            public DragDropEffects drop(IDataObject data)
            {
                DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                OnDragEnter(e);
                if (e.Effect != DragDropEffects.None)
                    OnDragDrop(e);
                return e.Effect;
            }
        }

        [Fact]
        public void DroppingFilesLoadsTheFirst()
        {
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            File.WriteAllText(first, "x\r\ny");
            File.WriteAllText(second, "other");
            DropTarget target = new DropTarget();
            using (Window window = new Window(target))
            {
                // Plain text is refused: there is no effect and the source box stays empty.
                Assert.Equal(DragDropEffects.None, target.drop(new DataObject(DataFormats.Text, "x")));
                Assert.Equal("", window.control<TextBox>("sourceBox").Text);

                DataObject files = new DataObject(DataFormats.FileDrop, new string[] { first, second });
                // With two files dropped, only the first is read.
                Assert.Equal(DragDropEffects.Copy, target.drop(files));
                Assert.Equal("x\r\ny", window.control<TextBox>("sourceBox").Text);
            }
            File.Delete(first);
            File.Delete(second);
        }

        [Fact]
        public void CopyHtmlSourcePutsTheTextOnTheClipboard()
        {
            using (Window window = new Window())
            {
                window.format("if x");
                window.click("copyAsTextButton");

                Assert.Equal(window.dest, Clipboard.GetText());
            }
        }

        [Fact]
        public void CopyFormattedLogicGivesTheHtmlClipboardFormat()
        {
            using (Window window = new Window())
            {
                window.format("x = 1;");
                window.click("copyAsHTML");

                string clip = Clipboard.GetText(TextDataFormat.Html);
                // Reads a numeric header field of the HTML clipboard text, such as StartHTML, as a
                // character offset into it.
                Func<string, int> offset = name => int.Parse(Regex.Match(clip, name + ":\\s*(\\d+)").Groups[1].Value);
                Assert.StartsWith("Format:HTML Format Version:1.0\n", clip);
                // From StartHTML on, the clipboard holds destBox with fragment markers added,
                // EndHTML is the full length, and the fragment runs from the div to its closing
                // tag.
                Assert.Equal(window.dest, clip.Substring(offset("StartHTML")).Replace("<!--StartFragment-->", "").Replace("<!--EndFragment-->", ""));
                Assert.Equal(clip.Length, offset("EndHTML"));
                Assert.StartsWith("<div style=", clip.Substring(offset("StartFragment")));
                Assert.EndsWith("x = <font color='red'>1</font>;</div>", clip.Substring(0, offset("EndFragment")));
            }
        }

        [Fact]
        public void SaveHtmlWritesTheTextAsUtf8()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
            using (Window window = new Window())
            {
                window.format("errmsg(\"é\");");
                window.clickAndChooseFile("saveButton", path);

                Assert.Equal(window.dest, File.ReadAllText(path, Encoding.UTF8));
                // é stays a literal character in the output, and the file is read back as UTF-8 to
                // match it exactly.
                Assert.Contains("\"é\"", window.dest);
            }
            File.Delete(path);
        }
    }
}
