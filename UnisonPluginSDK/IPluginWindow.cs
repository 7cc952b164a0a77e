using System;
using System.Threading.Tasks;

namespace UnisonPluginSDK
{
	/// <summary>
	/// Provides a way to activate/deactivate a window attach to a plugin
	/// </summary>
	public interface IPluginWindow
	{
		/// <summary>
		/// Possile commands intercepted comming from the plugin when a button is command
		/// or it can be command from a alternative way
		/// </summary>
		public enum Command
		{
			/// <summary>
			/// Zero is the default value, so an unset Command reads as NoCommand.
			/// </summary>
			NoCommand = 0x0,
			Show = 0x1,
			Hide = 0x2,
			Tray = 0x3,
			Settings = 0x4,
			Quit = 0x5,
			Refresh = 0x6,
			PairingRequest = 0x7,
			TroubleshootRequest = 0x8
		}

		/// <summary>
		/// Starts the window from the plugin
		/// </summary>
		/// <returns>Boolean true for success start</returns>
		Task<bool> Start();

		/// <summary>
		/// Stops the window provided by the plugin
		/// </summary>
		/// <returns>Boolean result, true for sucess stop of the window</returns>
		Task<bool> Stop();

		/// <summary>
		/// Command sent by the plugin itself to the application
		/// </summary>
		event Action<IPluginWindow.Command> UserCommand;

		/// <summary>
		/// Notification chanhe received for the application
		/// like mimization, close form, VNC channel start, etc.
		/// </summary>
		event Action<IPluginActivator.Notification> NotifyChange;

		/// <summary>
		/// This takes the same Command values that UserCommand carries and completes without
		/// returning a result.
		/// </summary>
		Task AppCommand(Command command);
	}
}
