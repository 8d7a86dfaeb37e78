/*
 * Drives BarcodeScannerAPI as an application would, against scanner files in a temporary folder
 * where each line is one scan. Handler calls land in a blocking queue that NextScan drains with a
 * ten-second limit, and a trace listener writing into a synchronized StringWriter lets TraceCount
 * count error and warning lines. xUnit builds a new instance for each test, so each test gets its
 * own folder, queue and listener, which Dispose takes away again.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using ALVIRIO.SDK.PosPrinter;
using Xunit;

namespace PosPrinter.Tests
{
	/// <summary>
	/// Tests of BarcodeScannerAPI as an application calls it; the trace is captured while each runs
	/// </summary>
	public class BarcodeScannerAPITests : IDisposable
	{
		private readonly StringWriter traceText = new StringWriter();
		private readonly TraceListener listener;
		private readonly DirectoryInfo folder = Directory.CreateTempSubdirectory();
		private readonly BlockingCollection<BarcodeData> received = new BlockingCollection<BarcodeData>();

		public BarcodeScannerAPITests(){
			listener = new TextWriterTraceListener(TextWriter.Synchronized(traceText));
			// Trace.Listeners is shared by the whole process, so this listener also captures the
			// library's log lines, and Dispose must remove it.
			Trace.Listeners.Add(listener);
		}

		public void Dispose(){
			Trace.Listeners.Remove(listener);
			folder.Delete(true);
		}

		//A scanner file of the stand-in: each line is one scan
		private string ScannerFile(string lines){
			// Every call writes the same scanner.txt, replacing any earlier content.
			string path = Path.Combine(folder.FullName, "scanner.txt");
			File.WriteAllText(path, lines);
			return path;
		}

		private void OnScan(BarcodeData barcodeData){
			// Called from scan delivery, and BlockingCollection accepts adds from any thread.
			received.Add(barcodeData);
		}

		private string NextScan(){
			BarcodeData barcodeData;
			Assert.True(received.TryTake(out barcodeData, TimeSpan.FromSeconds(10)), "no scan arrived");
			// The reported length must match the byte count, for example 7 for "ABC-123".
			Assert.Equal(barcodeData.data.Length, barcodeData.length);
			return System.Text.Encoding.ASCII.GetString(barcodeData.data);
		}

		//Opens a scanner file and starts the scans to OnScan
		private BarcodeScannerAPI StartScanner(string path){
			BarcodeScannerAPI scanner = new BarcodeScannerAPI();
			// The handler has to be attached before SetBarcodeDataBack, which returns ERR_PARAM
			// without one.
			Assert.Equal(ErrorCode.ERR_SUCCESS, scanner.OpenMonPrinter(OpenType.TYPE_BARCODE_SCANNER, path));
			scanner.BarcodeDataCallback += OnScan;
			Assert.Equal(ErrorCode.ERR_SUCCESS, scanner.SetBarcodeDataBack());
			return scanner;
		}

		private int TraceCount(string level){
			listener.Flush();
			// TraceError and TraceWarning lines contain " Error: " or " Warning: ", so one such
			// line splits the text into two parts and counts as 1.
			string[] parts = traceText.ToString().Split(" " + level + ": ");
			return parts.Length - 1;
		}

		//=========================================================================
		//Rules that need no device
		//=========================================================================
		[Fact]
		public void OpenWithPrinterTypeIsRefused(){
			BarcodeScannerAPI scanner = new BarcodeScannerAPI();
			Assert.Equal(ErrorCode.ERR_TYPE, scanner.OpenMonPrinter(OpenType.TYPE_PRINTER, "printer"));
			Assert.False(scanner.IsValid);
		}

		[Fact]
		public void SetBarcodeDataBackWithoutHandlerIsParamError(){
			BarcodeScannerAPI scanner = new BarcodeScannerAPI();
			Assert.Equal(ErrorCode.ERR_PARAM, scanner.SetBarcodeDataBack());
			Assert.Equal(ErrorCode.ERR_PARAM, scanner.LastError);
			Assert.Equal(1, TraceCount("Error"));
		}

		//=========================================================================
		//Barcode jobs, through the native stand-in
		//=========================================================================
		[Fact]
		public void OpenConnectsToAnExistingScannerOnly(){
			BarcodeScannerAPI scanner = new BarcodeScannerAPI();
			// An empty file is enough to open, while the missing path below must fail and leave
			// its code in LastError.
			Assert.Equal(ErrorCode.ERR_SUCCESS, scanner.OpenMonPrinter(OpenType.TYPE_BARCODE_SCANNER, ScannerFile("")));
			Assert.True(scanner.IsValid);
			scanner.CloseMonPrinter();

			BarcodeScannerAPI missing = new BarcodeScannerAPI();
			ErrorCode returncode = missing.OpenMonPrinter(OpenType.TYPE_BARCODE_SCANNER, Path.Combine(folder.FullName, "none.txt"));
			Assert.NotEqual(ErrorCode.ERR_SUCCESS, returncode);
			Assert.False(missing.IsValid);
			Assert.Equal(returncode, missing.LastError);
		}

		[Fact]
		public void ScansReachTheHandlerInOrder(){
			BarcodeScannerAPI scanner = StartScanner(ScannerFile("4901234567894\nABC-123\n"));
			Assert.Equal("4901234567894", NextScan());
			Assert.Equal("ABC-123", NextScan());
			scanner.CloseMonPrinter();
		}

		[Fact]
		public void NoScanReachesTheHandlerAfterCancel(){
			string path = ScannerFile("4901234567894\n");
			BarcodeScannerAPI scanner = StartScanner(path);
			Assert.Equal("4901234567894", NextScan());
			Assert.Equal(ErrorCode.ERR_SUCCESS, scanner.CancelBarcodeDataBack());

			File.AppendAllText(path, "ABC-123\n");
			//The stand-in hands on the lines already in the file before a reading thread stops,
			//so a thread that the cancel left running would deliver this line here
			scanner.CloseMonPrinter();
			// Empty also shows that the first scan was the only one delivered, since NextScan
			// already took it.
			Assert.Empty(received);
		}

		[Fact]
		public void CloseDisconnectsOnce(){
			BarcodeScannerAPI scanner = new BarcodeScannerAPI();
			scanner.OpenMonPrinter(OpenType.TYPE_BARCODE_SCANNER, ScannerFile(""));
			Assert.Equal(ErrorCode.ERR_SUCCESS, scanner.CloseMonPrinter());
			Assert.False(scanner.IsValid);
			// The first close cleared IsValid, and closing again is expected to report ERR_HANDLE
			// rather than succeed twice.
			Assert.Equal(ErrorCode.ERR_HANDLE, scanner.CloseMonPrinter());
		}

		[Fact]
		public void ScansWithoutHandlerWarnOnce(){
			string path = ScannerFile("");
			BarcodeScannerAPI scanner = StartScanner(path);
			// Detaching after SetBarcodeDataBack leaves scans running with no handler to receive
			// them.
			scanner.BarcodeDataCallback -= OnScan;

			File.AppendAllText(path, "4901234567894\nABC-123\n");
			//The cancel lets both lines through before the reading stops
			scanner.CancelBarcodeDataBack();
			// Two scans without a handler are expected to produce a single warning, not one for
			// each scan.
			Assert.Equal(1, TraceCount("Warning"));
			scanner.CloseMonPrinter();
		}
	}
}
