using System;
using System.Collections;
using System.Text;

namespace CSProCodeColorizer
{
    public partial class Form1
    {
        private string formatCode(string code)
        {
            // The reserved words and built-in function names of the logic language, set on the
            // first call.
            if (reservedWordsList == null)
            {
                reservedWordsList = new string[] {
                // statements, declarations and operators
                "advance", "alias", "alpha", "and", "array", "ask", "box", "break", "by", "case",
                "crosstab", "declare", "do", "else", "elseif", "end", "endbox", "endcase", "enddo",
                "endfor", "endgroup", "endif", "endlevel", "endrecode", "endsect", "endwhen",
                "enter", "errmsg", "exit", "export", "file", "for", "forcase", "function",
                "global", "if", "in", "include", "killfocus", "level", "list", "move", "next",
                "noinput", "not", "numeric", "onfocus", "onoccchange", "or", "postproc", "preproc",
                "proc", "recode", "reenter", "select", "set", "skip", "stop", "string", "summary",
                "then", "to", "universe", "until", "valueset", "varying", "when", "where", "while",
                // special values
                "default", "false", "missing", "notappl", "refused", "true",
                // built-in functions
                "abs", "accept", "average", "clear", "close", "cmcode", "compare", "concat",
                "count", "curocc", "dateadd", "datediff", "datevalid", "delcase", "delete",
                "demode", "display", "edit", "editnote", "execpff", "execsystem", "exp",
                "fileconcat", "filecopy", "filedelete", "fileempty", "fileexist", "filename",
                "filerename", "filesize", "fileread", "filewrite", "find", "getbuffer",
                "getcaselabel", "getdeck", "getlabel", "getlanguage", "getnote", "getocclabel",
                "getoperatorid", "getrecord", "getsymbol", "getusername", "getvalue",
                "highlighted", "insert", "int", "invalueset", "ischecked", "key", "length",
                "loadcase", "locate", "log", "maxocc", "maxvalue", "max", "minvalue", "min",
                "noccurs", "open", "pathname", "pos", "poschar", "prompt", "protect", "putdeck",
                "putnote", "random", "randomin", "retrieve", "round", "savepartial", "seed",
                "seek", "selcase", "setfile", "setlanguage", "setvalue", "show", "showarray",
                "soccurs", "sort", "special", "sqrt", "strip", "sum", "sysdate", "sysparm",
                "systime", "tblcol", "tbllay", "tblmed", "tblrow", "tblsum", "timestamp",
                "tolower", "tonumber", "totocc", "toupper", "tr", "update", "userbar",
                "visualvalue", "write", "writecase"
                };
            }

            functionListing = new ArrayList();
            lineNumber = 1;
            columnNumber = 0;

            StringBuilder tmp = new StringBuilder(startCodeBox());
            if (lineNumbersCheckbox.Checked)
                tmp.Append(addLineNumber());

            // Anchors and links are HTML, so forum markup (mode 2) never gets them.
            bool makeLinks = functionLinksCheckbox.Checked && htmlMode.SelectedIndex != 2;
            bool expectingFunctionName = false;
            bool processingFunctionCode = false;
            bool alreadyRead = false;
            char prevChar = '\0';
            CharEnumerator ce = code.GetEnumerator();

            // alreadyRead=true means ce.Current holds a character that a reader stopped at and did
            // not use, so it is handled next without moving on.
            while (alreadyRead || ce.MoveNext())
            {
                char ch = ce.Current;
                alreadyRead = false;
                columnNumber++;

                if (ch == '{')
                {
                    tmp.Append(addComment(readUntilEndBracketComment(ce)));
                    prevChar = '}';
                }
                else if (ch == '/')
                {
                    bool nextRead = ce.MoveNext();
                    if (nextRead && ce.Current == '/')
                    {
                        columnNumber++;
                        tmp.Append(addComment(readUntilEndLineComment(ce)));
                        // The comment ends with its line break, or with the input.
                        prevChar = '\n';
                    }
                    else
                    {
                        // A lone slash is plain text. The enumerator has already moved on, so
                        // the character after it, if any, is still to be handled.
                        alreadyRead = nextRead;
                        tmp.Append(addElse(otherCharacterToHTML(ch, prevChar)));
                        prevChar = ch;
                    }
                }
                else if (ch == '"' || ch == '\'')
                {
                    tmp.Append(addString(readUntilEndString(ce, ch)));
                    // A string closed by a line break leaves columnNumber at 0 (addNewline resets
                    // it), so what follows starts a line.
                    prevChar = (columnNumber == 0) ? '\n' : ch;
                }
                else if (ch >= '0' && ch <= '9')
                {
                    string number = readNumber(ce, ch, out alreadyRead);
                    tmp.Append(addNumber(number));
                    prevChar = number[number.Length - 1];
                }
                else if (charCouldBeVariableName(ch))
                {
                    string word = readWord(ce, ch, out alreadyRead);
                    prevChar = word[word.Length - 1];

                    if (isKeyword(word))
                    {
                        tmp.Append(addKeyword(word));

                        // After "function" the first word that is not reserved (a return type may
                        // come first) names a user function, whose code runs to "end".
                        if (word.Equals("function", StringComparison.OrdinalIgnoreCase))
                            expectingFunctionName = true;
                        else if (word.Equals("end", StringComparison.OrdinalIgnoreCase))
                            processingFunctionCode = false;
                    }
                    else if (expectingFunctionName)
                    {
                        functionListing.Add(word);
                        expectingFunctionName = false;
                        processingFunctionCode = true;

                        if (makeLinks)
                            tmp.Append("<a name='function" + functionListing.Count + "'>" + addElse(word) + "</a>");
                        else
                            tmp.Append(addElse(word));
                    }
                    else
                    {
                        int functionNumber = isUserFunction(word, processingFunctionCode);
                        if (makeLinks && functionNumber > 0)
                            tmp.Append("<a href='#function" + functionNumber + "'>" + addElse(word) + "</a>");
                        else
                            tmp.Append(addElse(word));
                    }
                }
                else
                {
                    tmp.Append(addElse(otherCharacterToHTML(ch, prevChar)));
                    prevChar = ch;
                }
            }

            return tmp.Append(endCodeBox()).ToString();
        }
    }
}
