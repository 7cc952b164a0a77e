/*
 * Result codes for plugin operations: zero is the default, positive values report success,
 * negative values report errors.
 */
namespace UnisonPluginSDK
{
	public enum PluginResult
	{
		Default = 0x00000000,
		Success = 0x00000001,
		/// <summary>
		/// OK shares 1 with Success, so the two compare equal.
		/// </summary>
		OK = 0x00000001,
		Partial = 0x00000005,
		E_Failed = -10,
		E_License = -21,
		E_Hardware = -22,
		E_Platform = -23,
		E_System = -24,
		E_Configuration = -30,
		E_Unexpected = -31,
		E_State = -32,
		E_Runtime = -33,
		E_PluginManager = -50
	}
}
