// Part of the stand-in stubs/server (see Program.cs): compiles one Java source with Janino
// (Debian libjanino-java) against the sketch API stubs, which Janino reads as source.
// Usage: java -cp janino.jar:commons-compiler.jar:. JaninoCompile <stub-source-dir> <out-dir> <source-file> <name>
// Writes each class file to <out-dir> and prints its name; on a compile error prints the CompileException
// ("org.codehaus.commons.compiler.CompileException: File x, Line n, Column m: message") and exits 2.
import java.io.*;
import java.util.HashSet;
import org.codehaus.commons.compiler.CompileException;
import org.codehaus.commons.compiler.Location;
import org.codehaus.janino.*;
import org.codehaus.janino.util.ClassFile;
import org.codehaus.janino.util.resource.DirectoryResourceFinder;

public class JaninoCompile {
    public static void main(String[] args) throws Exception {
        IClassLoader system = new ClassLoaderIClassLoader(ClassLoader.getSystemClassLoader());
        IClassLoader api = new JavaSourceIClassLoader(new DirectoryResourceFinder(new File(args[0])), "UTF-8", new HashSet(), system);
        try {
            Reader reader = new InputStreamReader(new FileInputStream(args[2]), "UTF-8");
            Java.CompilationUnit unit = new Parser(new Scanner(args[3], reader)).parseCompilationUnit();
            final UnitCompiler compiler = new UnitCompiler(unit, api);
            // Janino 2.7 makes an override without @Override an error; javac does not, and the
            // sketches (ArduinoEditor's template: setup(), loop()) carry none. Every other error stands.
            compiler.setCompileErrorHandler(new UnitCompiler.ErrorHandler() {
                public void handleError(String message, Location location) throws CompileException {
                    if (!message.equals("Missing @Override"))
                        throw new CompileException(message, location);
                    try {
                        java.lang.reflect.Field count = UnitCompiler.class.getDeclaredField("compileErrorCount");
                        count.setAccessible(true);
                        count.setInt(compiler, count.getInt(compiler) - 1);
                    } catch (ReflectiveOperationException e) {
                        throw new CompileException(message, location);
                    }
                }
            });
            ClassFile[] classes = compiler.compileUnit(true, true, true);
            for (ClassFile cf : classes) {
                File out = new File(args[1], cf.getThisClassName().replace('.', '_') + ".class");
                FileOutputStream os = new FileOutputStream(out);
                os.write(cf.toByteArray());
                os.close();
                System.out.println(out.getName());
            }
        } catch (CompileException e) {
            System.out.println(e.toString());
            System.exit(2);
        }
    }
}
