namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>
	/// [EN] Status callback function of NativeMethods.SetStatusBackFunction<br/>
	/// [JA] NativeMethods.SetStatusBackFunctionのステータスコールバック関数<br/>
	/// </summary>
	internal delegate int FncCbStatus(uint Status);
}	//namespace ALVIRIO.SDK.PosPrinter
