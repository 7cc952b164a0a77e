namespace UnisonPluginSDK.PluginServices
{
	/// <summary>
	/// Functional service available in the app for the plugin
	/// </summary>
	public interface IPluginServices
	{
		/// <summary>
		/// The logger is supplied by the host. The plugin uses it but does not create it.
		/// </summary>
		IPluginLogger Logger { get; }

		/// <summary>
		/// Functional services plugging in the Gallery host plugin, to check trial
		/// or assets available in the Gallery.
		/// </summary>
		IGalleryInterface Gallery { get; }
	}
}
