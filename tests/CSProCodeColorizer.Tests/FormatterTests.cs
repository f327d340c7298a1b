/*
 * Checks the exact markup the formatter produces for small pieces of logic, by setting the
 * window's mode and checkboxes and reading destBox back through Window.format. Expected strings
 * are built by hand, with font giving each colored span, so any change to colors, escaping,
 * spacing or tag order fails here.
 */
using System.Windows.Forms;
using Xunit;

namespace CSProCodeColorizer.Tests
{
    public class FormatterTests
    {
        static string font(string color, string text)
        {
            return "<font color='" + color + "'>" + text + "</font>";
        }

        static string format(string code, int mode = 0, bool lineNumbers = false, bool links = false)
        {
            using (Window window = new Window())
                return window.format(code, mode, lineNumbers, links);
        }

        [Fact]
        public void ColorizeMarksEachKindOfToken()
        {
            // Reserved words and built-in functions come out blue, numbers red, strings in either
            // quote fuchsia and both comment kinds green, while <, > and & are escaped and CR LF
            // becomes <br />.
            Assert.Equal(
                font("blue", "if") + " x &lt; " + font("red", "12") + " &amp; y &gt; " + font("red", "0") + " " +
                font("blue", "then") + " " + font("blue", "errmsg") + "(" + font("fuchsia", "\"hi\"") + "," +
                font("fuchsia", "'a'") + "); " + font("green", "{note}") + "<br />" + font("green", "//&nbsp;end"),
                format("if x < 12 & y > 0 then errmsg(\"hi\",'a'); {note}\r\n// end"));
        }

        [Fact]
        public void OutputModesGivePageBlogAndForumMarkup()
        {
            using (Window window = new Window())
            {
                ComboBox htmlMode = window.control<ComboBox>("htmlMode");
                // Only SelectedIndex changes after this, so destBox is rebuilt from the same
                // source for each mode.
                Assert.Equal(font("blue", "if") + " a&lt;b<br />&nbsp;&nbsp;x", window.format("if a<b\r\n  x", 0));
                Assert.StartsWith("<!doctype html><html><head><meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />", window.dest);

                htmlMode.SelectedIndex = 1;
                Assert.Equal("<div style='word-wrap:break-word;margin:20px;padding:10px;border:1px dashed #97caff;background-color:#eff6fc;font-family:Courier New;font-size:10pt;'>" +
                    font("blue", "if") + " a&lt;b<br />&nbsp;&nbsp;x</div>", window.dest);
                Assert.False(window.control<Button>("copyAsHTML").Enabled);
                Assert.False(window.control<Button>("saveButton").Enabled);

                htmlMode.SelectedIndex = 2;
                // Forum markup wraps each piece outside a reserved word in its own black tag,
                // keeps CR LF and writes leading spaces as [sp][/sp].
                Assert.Equal("[cspro][color=blue]if[/color][color=black] [/color][color=black]a[/color][color=black]<[/color]" +
                    "[color=black]b[/color][color=black][/color][color=black]\r\n[/color][color=black][sp][/sp][/color]" +
                    "[color=black][sp][/sp][/color][color=black]x[/color][/cspro]", window.dest);

                htmlMode.SelectedIndex = 0;
                Assert.True(window.control<Button>("copyAsHTML").Enabled);
                Assert.True(window.control<Button>("saveButton").Enabled);
            }
        }

        [Fact]
        public void LineNumbersStartEachLine()
        {
            Assert.Equal(font("gray", "&nbsp;&nbsp;&nbsp;&nbsp;1: &nbsp;") + "a<br />" +
                font("gray", "&nbsp;&nbsp;&nbsp;&nbsp;2: &nbsp;") + "b", format("a\r\nb", 0, true));
        }

        [Fact]
        public void UserFunctionsLinkToTheirDeclaration()
        {
            // twice follows the reserved return type numeric, and functions are numbered in
            // declaration order, so twice is function1 and show2 function2.
            string code = "function numeric twice(x)\r\ntwice = x * 2;\r\nend\r\n" +
                "function show2()\r\nshow2 = twice(1);\r\nend\r\ny = twice(3) + show2();";

            string linked = format(code, 0, false, true);
            Assert.Contains(font("blue", "function") + " " + font("blue", "numeric") + " <a name='function1'>twice</a>(x)", linked);
            // Inside its own body a function's name is left unlinked, while calls to other
            // functions link.
            Assert.Contains("<br />twice = x", linked);
            Assert.Contains("<a name='function2'>show2</a>()<br />show2 = <a href='#function1'>twice</a>(", linked);
            Assert.EndsWith("y = <a href='#function1'>twice</a>(" + font("red", "3") + ") + <a href='#function2'>show2</a>();", linked);

            Assert.DoesNotContain("<a ", format(code, 1, false, false));
            // Mode 2 gets no anchors even with links on.
            Assert.DoesNotContain("<a ", format(code, 2, false, true));
        }

        [Fact]
        public void CommentsNestRunToTheirEndAndKeepTheLineBreak()
        {
            // Braces nest, an unclosed brace runs to the end of input, a // comment keeps its line
            // break inside its span, and lone slashes stay plain.
            Assert.Equal(font("green", "{a {b} c}") + " x", format("{a {b} c} x"));
            Assert.Equal(font("green", "{a<br />b"), format("{a\r\nb"));
            Assert.Equal("x " + font("green", "//&nbsp;c<br />") + "&nbsp;&nbsp;y", format("x // c\r\n  y"));
            Assert.Equal("a/b/", format("a/b/"));
        }

        [Fact]
        public void StringsEndAtTheirQuoteOrTheLineEnd()
        {
            Assert.Equal(font("fuchsia", "\"a\\\"b\"") + " c", format("\"a\\\"b\" c"));
            Assert.Equal(font("fuchsia", "'open") + "<br />&nbsp;x", format("'open\r\n x"));
            // With LF alone the line break falls inside the unclosed string's span, while with CR
            // LF it falls outside.
            Assert.Equal(font("fuchsia", "'open<br />") + "&nbsp;x", format("'open\n x"));
        }

        [Fact]
        public void TokensNextToEachOtherLoseNoCharacter()
        {
            // Each reader stops at a character it does not take, which must still be handled next,
            // so nothing between adjacent tokens is lost.
            Assert.Equal("x=" + font("red", "12.5") + ";y+ab3" + font("fuchsia", "\"s\"") + font("red", "7") +
                font("green", "{c}") + font("blue", "if") + "(z)", format("x=12.5;y+ab3\"s\"7{c}if(z)"));
        }

        [Fact]
        public void TabsStopEveryFourColumns()
        {
            // Tabs pad to the next multiple of four columns: ab then a tab gives 2 &nbsp;, {c}
            // then a tab gives 1, and after LF the count restarts.
            Assert.Equal("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;x", format("\t\tx"));
            Assert.Equal("ab&nbsp;&nbsp;c", format("ab\tc"));
            Assert.Equal(font("red", "12") + "&nbsp;&nbsp;c", format("12\tc"));
            Assert.Equal(font("green", "{c}") + "&nbsp;x", format("{c}\tx"));
            Assert.Equal(font("green", "//&nbsp;&nbsp;b<br />") + "&nbsp;&nbsp;&nbsp;&nbsp;" + font("fuchsia", "'a&nbsp;&nbsp;'"),
                format("//\tb\n\t'a\t'"));
        }

        [Fact]
        public void SpaceRunsAndLeadingSpacesDoNotCollapse()
        {
            // c ends column 8, so the tab adds 4 &nbsp; and the space after it one more, while a
            // lone space between words stays plain.
            Assert.Equal("&nbsp;&nbsp;a b &nbsp;c&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;d", format("  a b  c\t d"));
        }

        [Fact]
        public void ReservedWordsMatchInAnyCaseAndOnlyWhole()
        {
            Assert.Equal(font("blue", "IF") + " " + font("blue", "EndIf") + " iffy x_if endifs",
                format("IF EndIf iffy x_if endifs"));
        }
    }
}
