using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

// Every test drives a real window, and Mono's WinForms wants them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSProCodeColorizer.Tests
{
    /// <summary>
    /// The program's window, shown, with its controls found by name as the program joins them.
    /// </summary>
    class Window : IDisposable
    {
        public readonly Form1 form;

        public Window(Form1 form = null)
        {
            this.form = form ?? new Form1();
            this.form.Show();
        }

        public T control<T>(string name) where T : Control
        {
            return (T)form.Controls[name];
        }

        public string dest
        {
            get { return control<TextBox>("destBox").Text; }
        }

        public void click(string buttonName)
        {
            control<Button>(buttonName).PerformClick();
        }

        /// <summary>
        /// Types code into the source box with the given mode and checkboxes, and returns what
        /// destBox shows between the code box's start and end.
        /// </summary>
        public string format(string code, int mode = 0, bool lineNumbers = false, bool links = false)
        {
            control<ComboBox>("htmlMode").SelectedIndex = mode;
            control<CheckBox>("lineNumbersCheckbox").Checked = lineNumbers;
            control<CheckBox>("functionLinksCheckbox").Checked = links;
            control<TextBox>("sourceBox").Text = code;
            string text = dest;
            if (mode == 2)
                return text.Substring("[cspro]".Length, text.Length - "[cspro][/cspro]".Length);
            int start = text.IndexOf("'>") + 2;
            return text.Substring(start, text.LastIndexOf("</div>") - start);
        }

        /// <summary>
        /// Clicks a button that opens a file dialog, and answers the dialog with the given path as a
        /// user would: the file name typed in and the Open or Save button pressed.
        /// </summary>
        public void clickAndChooseFile(string buttonName, string path)
        {
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += (sender, e) =>
            {
                foreach (Form dialog in Application.OpenForms)
                {
                    if (dialog == form)
                        continue;
                    timer.Stop();
                    foreach (Control c in allControls(dialog))
                    {
                        ComboBox nameBox = c as ComboBox;
                        if (nameBox != null && nameBox.DropDownStyle == ComboBoxStyle.DropDown)
                            nameBox.Text = path;
                    }
                    foreach (Control c in allControls(dialog))
                    {
                        if (c is Button && (c.Text.Contains("Open") || c.Text.Contains("Save")))
                            ((Button)c).PerformClick();
                    }
                    return;
                }
            };
            timer.Start();
            click(buttonName);
            timer.Dispose();
        }

        private static IEnumerable<Control> allControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in allControls(c))
                    yield return child;
            }
        }

        public void Dispose()
        {
            form.Dispose();
        }
    }
}
