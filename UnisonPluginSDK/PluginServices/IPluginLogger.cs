using System.Runtime.CompilerServices;

namespace UnisonPluginSDK.PluginServices
{
	public interface IPluginLogger
	{
		public enum Level
		{
			/// <summary>
			/// Trace level information.
			/// Highest volume, least useful logs.
			/// </summary>
			trace = 0,

			/// <summary>
			/// Debug logs.
			/// </summary>
			debug = 1,

			/// <summary>
			/// Informational messages.
			/// </summary>
			info = 2,

			/// <summary>
			/// Warning entries.
			/// </summary>
			warn = 3,

			/// <summary>
			/// Error messages.
			/// </summary>
			err = 4,

			/// <summary>
			/// Critical errors and above.
			/// </summary>
			critical = 5,

			/// <summary>
			/// Disable all logs
			/// </summary>
			off = 6
		}

		/// <summary>
		/// The compiler fills in the mtd and file arguments with the calling member and its source
		/// path. Callers should leave them out.
		/// </summary>
		void Log(Level level, string text, [CallerMemberName] string mtd = "", [CallerFilePath] string file = "");

		/// <summary>
		/// This overload takes no level, so the implementation decides which level to use.
		/// </summary>
		void Log(string text, [CallerMemberName] string mtd = "", [CallerFilePath] string file = "");

		/// <summary>
		/// This logs only the calling member and file, with no text.
		/// </summary>
		void LogFunction([CallerMemberName] string mtd = "", [CallerFilePath] string file = "");
	}
}
