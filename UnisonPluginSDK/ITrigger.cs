using System;
using System.Threading.Tasks;

namespace UnisonPluginSDK
{
	/// <summary>
	/// A trigger object represent a trigger that can be activated and evoke an action.
	/// A ITrigger implementation instance should be exported with the plugin assembly
	/// using the ExportAttribute and MEF, so the plugin interface can retrieved
	/// the interface from the class. 
	/// </summary>
	public interface ITrigger
	{
		/// <summary>
		/// The name assigned to this ITrigger object.
		/// </summary>
		String TriggerName { get; }

		/// <summary>
		/// Event that happened when trigger call in the inner level executed, because
		/// of replying from a hardware or user request in an UI
		/// </summary>
		event Action Triggered;

		/// <summary>
		/// Event that triggers when a runtime failure is produce by the a runtime failure,
		/// in this case the Started is updated to false value
		/// </summary>
		event Action RuntimeFailure;

		/// <summary>
		/// Indicates if the inner trigger has been started as a action like
		/// notification of an application runing, rights to execute recipe, etc.
		/// </summary>
		Boolean Active { get; }

		/// <summary>
		/// Establish a connection or starts the trigger.
		/// </summary>
		/// <returns>
		/// True if the trigger start action succeeded.
		/// </returns>
		Task<Boolean> Start();

		/// <summary>
		/// Stops then trigger
		/// </summary>
		Task Stop();
	}
}
