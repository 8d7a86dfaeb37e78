/*
 * Opens the scanner named by the only argument, prints each scan's byte count and UTF-8 text, and
 * after Enter or end of input cancels the scans and closes; every ErrorCode result is printed and
 * the run goes on whatever it is.
 */
using System;
using System.Text;
using ALVIRIO.SDK.PosPrinter;

namespace ScannerExample
{
	/// <summary>
	/// Example: prints the scans of a barcode scanner until Enter is pressed or the input ends
	/// </summary>
	public class Program
	{
		public static int Main(string[] args){
			if(args.Length != 1){
				Console.WriteLine("usage: ScannerExample <scanner name>");
				return 1;
			}

			BarcodeScannerAPI scanner = new BarcodeScannerAPI();
			Console.WriteLine("OpenMonPrinter: " + scanner.OpenMonPrinter(OpenType.TYPE_BARCODE_SCANNER, args[0]));

			// The handler is attached before SetBarcodeDataBack, which returns ERR_PARAM when no
			// handler is attached.
			scanner.BarcodeDataCallback += (BarcodeData barcodeData) => {
				Console.WriteLine("scan (" + barcodeData.length + "): " + Encoding.UTF8.GetString(barcodeData.data));
			};
			Console.WriteLine("SetBarcodeDataBack: " + scanner.SetBarcodeDataBack());

			Console.ReadLine();

			Console.WriteLine("CancelBarcodeDataBack: " + scanner.CancelBarcodeDataBack());
			Console.WriteLine("CloseMonPrinter: " + scanner.CloseMonPrinter());
			return 0;
		}
	}
}
