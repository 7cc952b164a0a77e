using System.Threading.Tasks;

namespace UnisonPluginSDK
{
	/// <summary>
	/// Interface for activator to notify changes
	/// </summary>
	public interface IPluginActivator
	{
		/// <summary>
		/// The values are sequential codes, not flags, so they must not be combined.
		/// </summary>
		public enum Notification
		{
			/// <summary>
			/// Zero is the default value of the enum.
			/// </summary>
			NoChange = 0x0,
			Shown = 0x1,
			Hidden = 0x2,
			Maximized = 0x3,
			Minimized = 0x4,
			Restored = 0x5,
			Foreground = 0x6,
			Backgroud = 0x7,
			Close = 0x8,
			TemporaryError = 0x9,
			PermanentError = 0xA,
		}

		/// <summary>
		/// Notify changes from the plugin to the application
		/// </summary>
		/// <param name="notification"></param>
		/// <returns></returns>
		Task Notify(Notification notification);
	}
}
