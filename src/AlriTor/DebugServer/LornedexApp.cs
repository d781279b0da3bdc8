/*
 * Drives one simulation session. StartSim builds a DebugServer from the supplied app, license
 * provider, peripheral factory, connection settings, serial connector and standard IO, and keeps
 * the list of Java source files. Start must come after StartSim: it starts the server's service
 * and, when sources were given, compiles them and creates a JVM from the result. StopSim stops the
 * service if a server was built.
 */
using System;
using System.Collections.Generic;
using com.lornedex.apt;
using com.solvaria;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;


namespace AlriTor.DebugServer {
    [ComVisible(true)]
    public class LornedexApp  {
        private DebugServer _debugServer ;
        List<string> _javaSources;
        public void StartSim(IVBBApp app, PeripheralFactory apt, IDebugController master, IDebugger debugger, ILicenseProvider provider, String BelnonorIO, int remotePort, String connectionId, ISerialConnection rpcConnector, List<string> javaSources,IopenBELNONORExec standardIO) {
            _debugServer = new DebugServer(app, provider, apt, BelnonorIO, remotePort, connectionId, rpcConnector,standardIO);
            _javaSources = javaSources;
         }

        public void Start() {

            // Without a prior StartSim there is no server, and Start does nothing.
            if (_debugServer != null) {
                _debugServer.StartService();
                // An empty source list skips compiling and JVM creation, so only the service runs.
                if(_javaSources.Count!=0){
                    AppEngine.JavaCompilerService  compilerService = _debugServer.CompileJava(_javaSources);
                    _debugServer.CreateJVM(compilerService,false);
                    
                }
            }
        }
        public void StopSim() {

            if (_debugServer != null) {
                _debugServer.StopService();
            }
        } 
    }
}
