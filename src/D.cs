/*
 * Wraps Unity's console logging with rich-text colour tags: the message in a colour per level,
 * then each extra argument after a grey bar in a rotating colour. Error calls also pause the
 * editor through Debug.Break. When OUTPUT_LOGFILE is set, each call also appends a plain line,
 * stamped with game time, to a text file one folder above the data folder.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;


public static class D
{
	#region privates
	private const string      DEBUG_COLOR_SPLIT   = "grey";
	private const string      INFO_COLOR_DEFAULT = "teal";
	private const string      WARNING_COLOR_DEFAULT = "#ff5000ff";
	private const string      ERROR_COLOR_DEFAULT = "red";

	private static readonly string [    ] DEBUG_COLORS = new string[] {"blue", "teal", "magenta", "purple", "green"};
	/// <summary>
	/// The default message colour is the last palette entry, so it matches the colour of the fifth
	/// argument.
	/// </summary>
	private static readonly string        DEBUG_COLOR_DEFAULT = DEBUG_COLORS[DEBUG_COLORS.Length - 1];
	#endregion


	#region debug colors
	public static Color NEUTRAL       = new Color(.38f, .49f, .21f);
	public static Color EMBER_RED     = new Color(.62f, .21f, .21f);
	public static Color RIME_BLUE     = new Color(.38f, .49f, .62f);

	/// <summary>
	/// Off by default; when on, every log call also opens and writes a file on the calling thread.
	/// </summary>
	public static bool OUTPUT_LOGFILE = false;
	#endregion


	#region debug functions
	// Debug
	public static void Log(object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, DEBUG_COLOR_DEFAULT, params_);
		Debug.Log(sb);
	}

	public static void Log(UnityEngine.Object context_, object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, DEBUG_COLOR_DEFAULT, params_);
		Debug.Log(sb, context_);
	}
	
	
	// Log Info
	public static void LogInfo(object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, INFO_COLOR_DEFAULT, params_);
		Debug.Log(sb);
	}

	public static void LogInfo(UnityEngine.Object context_, object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, INFO_COLOR_DEFAULT, params_);
		Debug.Log(sb, context_);
	}

	/// <summary>
	/// output_ lets a caller turn a log on or off at the call site without wrapping it in an if.
	/// </summary>
	public static void LogInfo(bool output_, object message_, params object[] params_)
	{
		if(output_)
		{
			StringBuilder sb = _MakeLogText(message_, INFO_COLOR_DEFAULT, params_);
			Debug.Log(sb);
		}
	}

	public static void LogInfo(UnityEngine.Object context_, bool output_, object message_, params object[] params_)
	{
		if(output_)
		{
			StringBuilder sb = _MakeLogText(message_, INFO_COLOR_DEFAULT, params_);
			Debug.Log(sb, context_);
		}
	}


	// Warning
	public static void LogWarning(object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, WARNING_COLOR_DEFAULT, params_);
		Debug.Log(sb);
	}

	public static void LogWarning(UnityEngine.Object context_, object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, WARNING_COLOR_DEFAULT, params_);
		Debug.Log(sb, context_);
	}


	// LogError
	public static void LogError(object message_, params object[] params_)
	{
		StringBuilder sb   = _MakeLogText(message_, ERROR_COLOR_DEFAULT, params_);
		Debug.LogError(sb);

		// Pauses play in the editor once the error has been logged.
		_Break();
	}

	public static void LogError(UnityEngine.Object context_, object message_, params object[] params_)
	{
		StringBuilder sb = _MakeLogText(message_, ERROR_COLOR_DEFAULT, params_);
		Debug.LogError(sb, context_);

		_Break();
	}


	// _Break
	private static void _Break() { Debug.Break(); }


	// _MakeLogText
	private static StringBuilder _MakeLogText(object message_, string color_, params object[] params_)
	{
		StringBuilder sb = new StringBuilder();

		sb.Append("<color=").Append(color_).Append(">");
		sb.Append(message_ == null ? "null" : message_.ToString());
		sb.Append("</color>");

		// Example: two params give "message | p0 | p1" with p0 blue and p1 teal; a sixth param
		// wraps back to blue.
		for(int i = 0; i < params_.Length; ++i)
		{
			sb.Append(" <color=").Append(DEBUG_COLOR_SPLIT).Append(">|</color>");
			sb.Append(" <color=").Append(DEBUG_COLORS[i % DEBUG_COLORS.Length]).Append(">");
			sb.Append(params_[i] == null ? "null" : params_[i].ToString());
			sb.Append("</color>");
		}

		if(OUTPUT_LOGFILE)
		{
			// Game time is shown as hh:mm:ss; Hours wraps at 24, so after a day the day count is
			// dropped.
			TimeSpan t       = TimeSpan.FromSeconds(Time.time);
			string   runtime = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);

			StringBuilder lb = new StringBuilder();
			lb.Append("[").Append(runtime).Append("] ");
			lb.Append(message_ == null ? "null" : message_.ToString());

			// In the file the params are joined straight onto the message, with no separator or
			// colour tags.
			for(int i = 0; i < params_.Length; ++i)
			{
				lb.Append(params_[i] == null ? "null" : params_[i].ToString());
			}

			// Each call opens the file in append mode, writes one entry and closes it again.
			string path   = Application.dataPath + "/../dofs_log.txt";

			StreamWriter writer = new StreamWriter(path, true);
			// WriteLine plus the extra newline leaves a blank line between entries.
			writer.WriteLine(lb + "\n");
			writer.Close();
		}

		return sb;
	}
	#endregion
}
