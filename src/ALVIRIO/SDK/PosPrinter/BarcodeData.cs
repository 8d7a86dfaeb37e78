namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>
	/// [EN] Data of one scan from the barcode scanner<br/>
	/// [JA] バーコードスキャナからの1回分のスキャンデータ<br/>
	/// </summary>
	public class BarcodeData
	{
		/// <summary>
		/// [EN] Number of bytes in data<br/>
		/// [JA] データのバイト数<br/>
		/// </summary>
		public int		length;
		/// <summary>
		/// [EN] Scanned bytes<br/>
		/// [JA] スキャンしたデータ<br/>
		/// </summary>
		public byte[]	data;
		/// <summary>
		/// [EN] Reserved<br/>
		/// [JA] 予約<br/>
		/// </summary>
		public int		reserved;
	}
}	//namespace ALVIRIO.SDK.PosPrinter
