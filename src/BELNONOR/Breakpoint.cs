/*
 * Stores a class name with a cloned array of line numbers; getBreakpoints returns null until the
 * method named constructor runs.
 */
using System;
using Microsoft.VisualBasic;
namespace BELNONOR
{
public class Breakpoint
{

    public String className = null;
    private int[] linenumbers;

    public void constructor(ref String theclassname, ref int[] thelinenumbers)
    {
        className = theclassname;
        linenumbers = (int[])thelinenumbers.Clone();
    }

    public int[] getBreakpoints()
    {
        return linenumbers;
    }

}
}
