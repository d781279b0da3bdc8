/*
 * Compiler error for an unrecognised function name. The span starts at pos and covers the name's
 * length, and ToString names the function.
 */
namespace com.solvaria.exceptions
{
    public class UnknownFunctionCall : CompilerError
    {
        private string name;

        public UnknownFunctionCall(string functionName, int pos)
            : base(pos, functionName.Length)
        {
            name = functionName;
        }

        public override string ToString()
        {
            return "Unknown Function " + name;
        }       
    }
}
