namespace UnisonPluginSDK.PluginServices
{
	/// <summary>
	/// Functional services plugging in the Gallery host plugin, to check trial
	/// or assets available in the Gallery.
	/// </summary>
	public interface IGalleryInterface
	{
	}
}
