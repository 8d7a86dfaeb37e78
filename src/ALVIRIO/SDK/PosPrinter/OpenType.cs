namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>
	/// [EN] Type of device connection<br/>
	/// [JA] デバイス接続の種類<br/>
	/// </summary>
	public enum OpenType
	{
		TYPE_PRINTER,			//Printer (refused by BarcodeScannerAPI)
		TYPE_BARCODE_SCANNER,	//Barcode scanner
	}
}	//namespace ALVIRIO.SDK.PosPrinter
