/*
 * Compiler error for an unrecognised variable name. It spans the whole name from pos, and its
 * ToString names the variable.
 */
namespace com.solvaria.exceptions
{
    public class UnknownLocalVariableException : CompilerError
    {
        private string name;

        public  UnknownLocalVariableException(string variableName, int pos)
            : base(pos, variableName.Length)
        {
            name = variableName;
        }

        public override string ToString()
        {
            return "Unknown Variable " + name;
        }
    }
}
