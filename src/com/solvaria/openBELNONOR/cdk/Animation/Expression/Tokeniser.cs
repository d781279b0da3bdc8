using System;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.cdk.Animation.Expression
{
    /// <summary>
    /// A custom tokeniser class to break up formulas.  We need to split up expressions according to
    /// not only commas but second level constructs as well.  Nested java functions will not do, because
    /// this class takes a string and returns the individual tokens not as an array, but as a
    /// distinct function call, in succession as required.  It also returns empty strings rather than
    /// omitting tokens; this permits the description of default values.
    /// </summary>
    [ComVisible(true)]
    public class Tokeniser
    {
        private string expression;
        private int pos;
        private int len;
        private int lastPos;
        /// <summary>
        /// Set after a ')' or at the end of the input. The next call then returns "TERMINATOR"
        /// without reading any further.
        /// </summary>
        private bool nextIsTerminator;

        /// <summary>
        /// Construct a tokeniser object to handle the parsing of expressions
        /// </summary>
        /// <param name="expression">The mathematical expression to be tokenised</param>
        public Tokeniser(string expression)
        {
            this.expression = expression;
            pos = 0;
            // This throws on a null expression, because Length is read straight away.
            len = expression.Length;
        }

        /// <summary>
        /// Retrieve the next token in the sequence.
        /// </summary>
        /// <returns>The next token in the sequence, or "TERMINATOR" if the last token in the version has been passed.</returns>
        public string getNextToken()
        {
            //The first time we must always determine if the next one is a terminator.
            if (nextIsTerminator)
            {
                nextIsTerminator = false;
                // The flag is cleared once it has been reported, so a call after that goes on
                // scanning from pos.
                return "TERMINATOR";
            }

            //Advance until we reach a terminator
            while (pos < len)
            {
                //If we reach a mathematical delimiter, remove it
                //before returning the string.
                switch (expression[pos])
                {
                    case '(':
                    case ',':
                    // Every delimiter ends a token. A function name comes back without its '(' and
                    // each argument without its ','.
                    case ')':
                        //If we are aparently about to terminate the sequence, then
                        //at this subpoint we know that the string being returned
                        //is the last one.  In this case, we set a flag
                        //to be noted at the start of the next call, so the terminator can be
                        //returned then.

                        if (expression[pos] == ')')
                        {
                            nextIsTerminator = true;
                        }

                        //get the substring excluding the parenthesis
                        String token = expression.Substring(lastPos, pos - lastPos);

                        //increment the current position beyond the delimiting character, because we don't want any more references to it.
                        pos = pos + 1;

                        //set the last position to the current one.
                        lastPos = pos;

                        //To throw out blank spaces, repeat the process
                        //if the string is empty; otherwise return it.
                        if (!String.IsNullOrEmpty(token))
                        {
                            // The token is the text between delimiters, so it is never a literal
                            // ")"; this branch is not reached in practice.
                            if (token == ")")
                            {
                                return "TERMINATOR";
                            }

                            return token;
                        }

                        //If the total string length has been exceeded,
                        //the last empty stream was " ", so terminate the sequence.
                        if (pos >= expression.Length)
                        {
                            // An empty token at the end of the input ends the sequence. An empty
                            // token in the middle makes the loop go on to the next delimiter.
                            return "TERMINATOR";
                        }
                        continue;
                }
                pos++;
            }

            //C# doesn't allow 'else' statements after 'while' loops.
            {
                // Reached when the input runs out without a closing delimiter. The leftover text
                // is returned, and the following call returns "TERMINATOR". Once pos is at the
                // end, later calls return an empty token and a terminator, one after the other.
                String token = expression.Substring(lastPos, pos - lastPos);
                if (token == ")")
                {
                    token = "TERMINATOR";
                }
                nextIsTerminator = true;
                return token;
            }
        }
    }
}
