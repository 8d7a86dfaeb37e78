namespace PosPrinterNative {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// [EN] Scan data that the native side hands to NativeBarcodeCallback<br/>
	/// [JA] ネイティブ側がNativeBarcodeCallbackに渡すスキャンデータ<br/>
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeBarcodeData {
		public int		Length;		//Number of scanned bytes
		public IntPtr	Data;		//Scanned bytes
		public int		Reserved;	//Reserved
	}

	/// <summary>
	/// [EN] Callback function of NativeMethods.SetBarcodeDataBackFunction<br/>
	/// [JA] NativeMethods.SetBarcodeDataBackFunctionのコールバック関数<br/>
	/// </summary>
	internal delegate int NativeBarcodeCallback(IntPtr pBarcodeData);
}
