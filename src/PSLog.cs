using UnityEngine;

using System;
using System.IO;

using System.Collections.Generic;

/// <summary>
/// pslogger log a message
/// </summary>
public static class PSLog
{
    enum LogType
    {
        LOG,
        WARN,
        ERROR,
            
    }
	/// <summary>
	/// Log this message to the Unity console and otherwise
	/// </summary>
	/// <param name="msg">Message .</param>
	/// <param name="remoteLog">If set to <c>true</c> remote log.</param>
	/// <param name="includeTime">If set to <c>true</c> include time.</param>
	public static void Log (string msg = null, bool remoteLog = false, bool includeTime = false)
	{
		OutputLog (LogType.LOG, FormatLog ("", msg, includeTime), remoteLog);
	}

	/// <summary>
	/// Log this message to the log, prefixed with "[MonoBehaviour (gameObject.name)].
	/// </summary>
	/// <param name="mb">MonoBehaviour that is logging this message.</param>
	/// <param name="msg">Message.</param>
	/// <param name="includeTime">If set to <c>true</c> include time.</param>
	/// <param name="remoteLog">If set to <c>true</c> remote log.</param>
	public static void Log (this MonoBehaviour mb, string msg = null, bool remoteLog = false, bool includeTime = false)
	{
		OutputLog (LogType.LOG, FormatLog (mb, msg, includeTime), remoteLog);
	}

	/// <summary>
	/// Log this message to the Unity console and otherwise
	/// </summary>
	/// <param name="msg">Message .</param>
	/// <param name="remoteLog">If set to <c>true</c> remote log.</param>
	/// <param name="includeTime">If set to <c>true</c> include time.</param>
	public static void Log (string msg, Dictionary <string, object> dictionary, bool remoteLog = false, bool includeTime = false)
	{
		OutputLog (LogType.LOG, FormatLog ("", msg, includeTime), remoteLog);
		// Each dictionary entry is logged as its own line after the message; a null dictionary
		// throws here, after the message has already been logged.
		foreach (KeyValuePair<string, object> kvp in dictionary) {
			OutputLog (LogType.LOG, FormatLog ("", "key[" + kvp.Key + "] value[" + kvp.Value + "]", includeTime), remoteLog);
		}
	}

	/// <summary>
	/// Log this message to the log, prefixed with "[MonoBehaviour (gameObject.name)].
	/// </summary>
	/// <param name="mb">MonoBehaviour that is logging this message.</param>
	/// <param name="msg">Message.</param>
	/// <param name="includeTime">If set to <c>true</c> include time.</param>
	/// <param name="remoteLog">If set to <c>true</c> remote log.</param>
	public static void Log (this MonoBehaviour mb, string msg, Dictionary <string, object> dictionary, bool remoteLog = false, bool includeTime = false)
	{
		OutputLog (LogType.LOG, FormatLog (mb, msg, includeTime), remoteLog);
		foreach (KeyValuePair<string, object> kvp in dictionary) {
			OutputLog (LogType.LOG, FormatLog (mb, "key[" + kvp.Key + "] value[" + kvp.Value + "]", includeTime), remoteLog);
		}
	}

	/// <summary>
	/// Log a warning message.
	/// </summary>
	/// <param name="msg">Message to log.</param>
	public static void LogWarning (string msg = null, bool remoteLog = false, bool includeTime = false)
	{
		OutputLog (LogType.WARN, FormatLog ("", msg, includeTime), remoteLog);
	}

	/// <summary>
	/// Log this warning to the log, prefixed with "[MonoBehaviour (gameObject.name)].
	/// </summary>
	/// <param name="mb">MonoBehaviour that is logging this warning.</param>
	/// <param name="msg">Message.</param>
	/// <param name="includeTime">If set to <c>true</c> include time.</param>
	/// <param name="remoteLog">If set to <c>true</c> remote log.</param>
	public static void LogWarning (this MonoBehaviour mb, string msg = null, bool remoteLog = false, bool includeTime = false)
	{
		OutputLog (LogType.WARN, FormatLog (mb, msg, includeTime), remoteLog);
	}

	/// <summary>
	/// Log an error message.
	/// </summary>
	/// <param name="msg">Message to log.</param>
	public static void LogError (string msg = null, bool remoteLog = true, bool includeTime = false)
	{
		OutputLog (LogType.ERROR, FormatLog ("", msg, includeTime), remoteLog);
	}

	/// <summary>
	/// Log this error to the log, prefixed with "[MonoBehaviour (gameObject.name)].
	/// </summary>
	/// <param name="mb">MonoBehaviour that is logging this error.</param>
	/// <param name="msg">Message.</param>
	/// <param name="includeTime">If set to <c>true</c> include time.</param>
	/// <param name="remoteLog">If set to <c>true</c> remote log.</param>
	public static void LogError (this MonoBehaviour mb, string msg = null, bool remoteLog = true, bool includeTime = false)
	{
		OutputLog (LogType.ERROR, FormatLog (mb, msg, includeTime), remoteLog);
	}

	public delegate void MessageLoggedHandler (string message);

	/// <summary>
	/// The empty default handler means MessageLogged is never null here, so it can be raised
	/// without a null check.
	/// </summary>
	public static event MessageLoggedHandler MessageLogged = delegate {
	};



	/// <summary>
	/// Logs output helper - log to an appropriate method
	/// based on the log type.
	/// </summary>
	/// <param name="logType">Output type.</param>
	/// <param name="logStr">Text to log.</param>
	static void OutputLog (LogType logType, string logStr, bool remoteLog)
	{
		// log to the appropriate output based on the logtype.
		switch (logType) {
		case LogType.LOG:
			Debug.Log (logStr);
			break;
		case LogType.WARN:
			Debug.LogWarning (logStr);
			break;
		case LogType.ERROR:
			Debug.LogError (logStr);
			break;
		}

		// Every entry goes to the console first, then the trace file, then subscribers, in that
		// order, whatever the log type.
		WriteTraceToDisk (logStr);
		MessageLogged (logStr);
	}

	/// <summary>
	/// format log string
	/// </summary>
	/// <returns>String</returns>
	/// <param name="msg">Msg.</param>
	static string FormatLog (string msgHeader, string msg, bool includeTime)
	{
		// Skipping 2 frames drops FormatLog and the public Log overload; a MonoBehaviour overload
		// adds one more frame of this file, which the file-name loop then skips.
		System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace (2, true);

		int stackIndex = 0;
		string fileName = "PSLog.cs";
		int lineNum = 0;
		string callingMethod = "NoDebugInfo";
		// The loop walks outward from the logger's own frames until the first frame whose file is
		// not this file, so the reported method, file and line belong to the caller; frames
		// without file info end the search early.
		while (fileName == "PSLog.cs" && stackIndex <= stackTrace.FrameCount) {
			System.Diagnostics.StackFrame stackFrame = stackTrace.GetFrame (stackIndex);
			if (stackFrame != null) {
				fileName = stackFrame.GetFileName ();

				if (fileName == null) {

					// Seems general breaking by lumping them in a bunch, like unity's bindings
					fileName = "Unknown";
					lineNum = 0;
					callingMethod = "NoDebugInfo";
					break;
				}

				// Only the part after the last '/' is kept, so "Assets/Scripts/Player.cs" becomes
				// "Player.cs" and matches the loop's file-name check.
				fileName = fileName.Substring (fileName.LastIndexOf ('/') + 1);

				lineNum = stackFrame.GetFileLineNumber ();
				callingMethod = stackFrame.GetMethod ().Name;
			}
			stackIndex++;
		}

		// Compiler-generated names such as "<Start>b__0" are split on angle brackets and only the
		// first part is kept, e.g. "Start"; a plain name passes through unchanged.
		return (includeTime ? "[" + Time.time + "] " : "") + string.Format ("\n{0}{1} [{2}() at {3}:{4}]", msgHeader, msg == null ? "" : msg, callingMethod.Split (new string[] {"<",">"}, StringSplitOptions.RemoveEmptyEntries)[0], fileName, lineNum);
	}

	/// <summary>
	/// format log string prefixed with "[ClassName (gameObject.name)].
	/// </summary>
	/// <returns>String</returns>
	/// <param name="mb">Monobehavior that is logging this.</param>
	/// <param name="msg">Msg.</param>
	static string FormatLog (MonoBehaviour mb, string msg, bool includeTime)
	{
		// A destroyed object compares equal to null in Unity, so this check runs before mb.name is
		// read; the name is shown only when it differs from the type name.
		return FormatLog (mb == null ? "[! Already Destroyed MonoBehavior !]: " : mb.GetType ().ToString () + (mb.name == mb.GetType ().ToString() ? ": " : "[" + mb.name + "]: "), msg, includeTime);
	}

	/// <summary>
	/// Write out the Trace into a semi-permanent logging file.
	/// </summary>
	/// <param name="traceText">String tp be saved to file</param>
	static void WriteTraceToDisk (string traceText)
	{
		// Any disk failure is caught and reported to the console only, so logging never throws
		// into the caller.
		try {
			string folderPath = Application.persistentDataPath + "/trace/";

			if (!Directory.Exists (folderPath)) {
				Directory.CreateDirectory (folderPath);
			}

			bool trim = false;
			using (StreamWriter outputFile = new StreamWriter (folderPath + "Trace.log", true)) {
				outputFile.WriteLine (traceText);
				// The length is read after the write, so the file may grow to just past 499800
				// bytes before it is cut back.
				if (outputFile.BaseStream.Length > 499800L) {
					trim = true;
				}
			}

			if (trim) {
				string trimmed = null;
				using (StreamReader file = new StreamReader (folderPath + "Trace.log")) {
					// Trimming keeps only the last 199800 bytes; the seek lands on a byte offset,
					// so the first kept line may start mid-line.
					file.BaseStream.Seek (file.BaseStream.Length - 199800L, SeekOrigin.Begin);
					trimmed = file.ReadToEnd ();
				}

				using (StreamWriter output = new StreamWriter (folderPath + "Trace.log", false)) {
					output.Write (trimmed);
				}
			}
		} catch (Exception ex) {
			// This uses Debug.Log directly, not OutputLog, so a write failure does not recurse
			// into another disk write.
			Debug.Log ("Failed to Write: " + ex.Message + "\n" + ex.StackTrace);
		}
	}

}
