/*
 * Application-wide services a component can reach: awards, toolkit, references, options, recent
 * files, file reading, unique keys, the execution console, licensing and tokens, directories,
 * runtime properties, static analysis, builds and toasts.
 */
using com.solvaria.messages;
using com.solvaria.parameters;
using System;
using System.Collections.Generic;

namespace com.solvaria.interfaces
{
  public interface IVBBApp
  {
    /// <summary>
    /// An award is given either as an AwardAction value or, through IssueAwardSpecial, as a string.
    /// </summary>
    void IssueAward(AwardAction award);

    void IssueAwardSpecial(string award);

    bool IsAwarded(AwardAction award);

    IPlatformToolkit PlatformToolkit { get; }

    IReferences References { get; }

    IVBBOptions Options { get; }

    IRecentlyUsed RecentlyUsed { get; }

    string readFileAsString(string filename);

    string CreateUniqueKey();

    IopenBELNONORExec Exec { get; }

    /// <summary>
    /// SolutionDirectory is settable, while TempDirectory is read-only; both are Uri values.
    /// </summary>
    Uri SolutionDirectory { get; set; }

    bool IsFeatureLicensed(string feature);

    List<IopenBELNONORXmlDocument> LibraryXmlDocs { get; }

    bool isRunning { get; }

    void SelectCurrentDesignSheet(object o, object parent);

    string AppPath { get; }

    string Licenses { get; }

    string Token { get; }

    string AccessToken { get; }

    int State { get; set; }

    Uri TempDirectory { get; }

    /// <summary>
    /// Runtime properties are keyed by string name.
    /// </summary>
    Dictionary<string, IRuntimeProperty> RuntimeProperties { get; }

    bool IsStaticAnalysisEnabled { get; set; }

    string Build(IDXComponentCallback component);

    bool IsBelnonor4Arduino { get; }

    void SendToast(ConsoleMessage message);
  }
}
