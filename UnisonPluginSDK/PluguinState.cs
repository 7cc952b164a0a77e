/*
 * Plugin lifecycle states, with failures numbered from 100 up.
 */
namespace UnisonPluginSDK
{
	/// <summary>
	/// Plugin states
	/// </summary>
	public enum PluguinState
	{
		Undefined = 0,
		NotInitilized = 2,
		Initilizing = 3,
		Initialized = 4,
		Starting = 10,
		Started = 11,
		/// <summary>
		/// Running shares 11 with Started.
		/// </summary>
		Running = 11,
		PartiallyStarted = 12,
		Stopping = 20,
		/// <summary>
		/// Stopped shares 4 with Initialized, and Finalized shares 2 with NotInitilized, so these
		/// pairs compare equal.
		/// </summary>
		Stopped = 4,
		Finalizing = 50,
		Finalized = 2,
		E_GenericFailure = 100,
		E_InitFailed = 103,
		E_StartFailed = 110,
		E_StopFailed = 120,
		E_FinalizeFailed = 150
	}
}
