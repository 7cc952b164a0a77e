using System;
using System.Threading.Tasks;

namespace UnisonPluginSDK
{
	/// <summary>
	/// Communication channel for plugins connected to services in the cloud and
	/// other services in the local computer
	/// </summary>
	public interface IPluginChannel
	{
		/// <summary>
		/// Event indicating plugin has received data from the service
		/// </summary>
		event Func<Byte[], Task<bool>> Receive;

		/// <summary>
		/// This is raised with no payload, unlike Receive, which carries the data.
		/// </summary>
		event Action Flush;

		/// <summary>
		/// Event indicating that socket connected status has changed
		/// </summary>
		event Action<bool> ConnectedChanged;

		/// <summary>
		/// Website unique number identifier of the cloud service connected
		/// </summary>
		int ChannelId { get; }

		/// <summary>
		/// Unique plugin identifier string of the service channel
		/// </summary>
		string PluginId { get; }

		/// <summary>
		/// Name of the plugin channel created with the host plugin id concatenaed
		/// with the unique identifier, for example:
		/// debug.hello:who.is.there@domain.example
		/// </summary>
		string ChannelName { get; }

		/// <summary>
		/// If the socket is connected to the remote service server
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Plugin sends data to the service bound to the channel
		/// </summary>
		/// <param name="data">Data of the message to send</param>
		/// <returns>Boolean True if the channel has been succeeded in sending the message</returns>
		Task<bool> PluginSend(byte[] data);
	}
}
