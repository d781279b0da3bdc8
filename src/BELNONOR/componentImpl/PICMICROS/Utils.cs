using System;
using System.IO;
using System.Reflection;
using belnonor.componentImpl.PICMICROS;

namespace belnonor.componentImpl.PICMICROS
{
    internal static class Utils
    {

        /// <summary>
        /// A short name gets the namespace prefix, so "X.asm" and
        /// "belnonor.componentImpl.PICMICROS.X.asm" load the same resource.
        /// </summary>
        public static StreamReader getEmbeddedStream(String name)
        {
            // Resources are looked up in the assembly that called this method, not in this
            // assembly.
            Assembly asm = Assembly.GetCallingAssembly();
            String[] res = asm.GetManifestResourceNames();

            if (!name.StartsWith("belnonor.componentImpl.PICMICROS."))
            {
                name = "belnonor.componentImpl.PICMICROS." + name;

            }

            return new StreamReader(asm.GetManifestResourceStream(name));

        }
    }

}
