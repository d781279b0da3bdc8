using System.IO;
using System.Reflection;
using com.solvaria.interfaces;

namespace BELNONOR.Languages.MPASM
{
    /// <summary>
    /// The MPASM language of a source editor: colours PIC assembly with the MPASM scheme that
    /// ships beside this class. MPASM sources are assembled by MicrochipCodeGen
    /// (SourceProjectSheet.buildMPASM), so this provider has no build output.
    /// </summary>
    public class MPASM : ILanguageProvider
    {
        public MPASM(string appPath)
        {
        }

        public object Lexer
        {
            get
            {
                VelneNo.Syntax.Parser parser = new VelneNo.Syntax.Parser();
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BELNONOR.Languages.MPASM.MPASM.xml"))
                {
                    parser.Scheme.LoadStream(new StreamReader(stream));
                }
                return parser;
            }
        }

        public string Build(string lornedexRoot, string[] files, bool targetEmbedded)
        {
            return null;
        }
    }
}
