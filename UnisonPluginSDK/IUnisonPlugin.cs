using System;
using System.Threading.Tasks;

namespace UnisonPluginSDK
{
	/// <summary>
	/// Interface to expose a plugin, for example simulation trigger, status trigger, etc
	/// </summary>
	public interface IUnisonPlugin
	{
		/// <summary>
		/// Exposure to be used by a production hw setting or a non production
		/// HW or development setting. Could be power by debugging connected but not
		/// rights to run recipes and other similar actions.
		/// </summary>
		bool AllowedForProduction { get; }

		/// <summary>
		/// Unique plugin identifier provided by the plugin, for example gallery.iot, 
		/// service.recipe, etc
		/// </summary>
		string PluginId { get; }

		/// <summary>
		/// Retrieves the uniqueness plugin ids in an array since one plugin can host
		/// serveral plugin ids, for example debug triggers may have different action
		/// applications that pertain to a kind of IoT action.
		/// </summary>
		string[] PluginIdNames { get; }

		/// <summary>
		/// Unique title of the plugin it uses for the window if there is one, plus
		/// it identifies the plugin. Instead of the PluginId, which can have more
		/// than on host plugin ids the title identifies it if the window is 
		/// present it uses the title and version from the plugin not id internally
		/// used.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Description of the plugin functionallity, usualy is used in debug window
		/// descriptions that will appear in the about and minimized view of the plugin
		/// it will give to the user a proper information..
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Version of the plugin indicates if the plugin from the latest and its
		/// interoperabilitym in the application.
		/// </summary>
		string Version { get; }

		/// <summary>
		/// Retrieve the plugin state before checkingr
		/// </summary>
		PluguinState State { get; }

		/// <summary>
		/// Initialize the plugin setting up all the inner functions configurations are mandatory
		/// as permissions and so on.
		/// </summary>
		/// <returns>PluginResult.OK if all is setup before running</returns>
		Task<PluginResult> Initialize();

		/// <summary>
		/// Finalize the plugin by erasing all particular resource not required and do some
		/// garbage collection so the remaining resources are used by the app.
		/// </summary>
		/// <returns>PluginResult.OK if cleap finish succesfully</returns>
		Task<PluginResult> Finalize();

		/// <summary>
		/// Start the plugin realize all actions trigger connection socket, websocket or other
		/// VNC communication channel to be able to work.
		/// </summary>
		/// <returns>PluginResult.OK if the plugin has been activated without problems</returns>
		Task<PluginResult> Start();

		/// <summary>
		/// Once the plugin has started it can be stopped using this function so it unlocks all
		/// the inner functions without releasing the memory resource.
		/// </summary>
		/// <returns>PluginResult.OK if all inner function has been stopped</returns>
		Task<PluginResult> Stop();

		/// <summary>
		/// States the source of the external trigger as undefined by default, from the
		/// the app activator, etc.
		/// </summary>
		public enum ExternalTriggerSource
		{
			/// <summary>
			/// Zero is the default, so an unset source reads as Undefined. The text passed with it
			/// comes from the activator, and its meaning depends on the source.
			/// </summary>
			Undefined = 0,
			/// <summary>
			/// The numeric values are fixed, so existing values should keep their numbers when
			/// sources are added.
			/// </summary>
			Activation = 1,

		}

		/// <summary>
		/// External trigger to activate actions from the plugin by external sources as external
		/// trigger channels as special activator. There are some sources that provide a trigger
		/// name, the app or the activator.
		/// </summary>
		/// <param name="source">Source name of the activate</param>
		/// <param name="text">Text parameter send from the activator</param>
		/// <returns>PluginResult.OK if the external trigger is accepted</returns>
		Task<PluginResult> ExternalTrigger(ExternalTriggerSource source, string text);
	}
}
