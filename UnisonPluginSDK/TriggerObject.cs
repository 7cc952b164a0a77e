using System;

namespace UnisonPluginSDK
{
	/// <summary>
	/// Represent the state and what the name of the trigger item packaging its objects
	/// </summary>
	public class TriggerObject
	{
		/// <summary>
		/// Item to manipulate the trigger implementation
		/// </summary>
		public ITrigger Item;

		/// <summary>
		/// Enables the trigger by the plugin it can be activated only if the plugin is start
		/// </summary>
		public bool Enabled;

		/// <summary>
		/// If the trigger item has been started
		/// </summary>
		public bool Started;

		/// <summary>
		/// Triggered event thrown by the objects where the plugin can raise an action
		/// </summary>
		public event Action<TriggerObject> Triggered;

		/// <summary>
		/// Constructor of the trigger to set the item and create the events handlers
		/// </summary>
		/// <param name="item">Item to represent as trigger object with the events attached</param>
		public TriggerObject(ITrigger item)
		{
			// Item is assigned before the subscriptions, so a null item throws on the next line
			// with Item already set.
			Item = item;
			// Subscribes to the item's events. Nothing here unsubscribes, so the item keeps this
			// wrapper alive for as long as it lives.
			item.Triggered += Item_Triggered;
			item.RuntimeFailure += Item_RuntimeFailure;
		}

		/// <summary>
		/// Event that triggers the Trigger.Action
		/// </summary>
		public void Item_Triggered()
		{
			// Passes this wrapper rather than the ITrigger, so handlers can read Enabled and
			// Started. It is a no-op when no handler is attached.
			Triggered?.Invoke(this);
		}

		private void Item_RuntimeFailure()
		{
			// A runtime failure only clears Started. Enabled is left as it was.
			Started = false;
		}
	}
}
