using System;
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

		public BarcodeScannerAPITests(){
			listener = new TextWriterTraceListener(TextWriter.Synchronized(traceText));
			Trace.Listeners.Add(listener);
		}

		public void Dispose(){
			Trace.Listeners.Remove(listener);
		}

		private int TraceCount(string level){
			listener.Flush();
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
	}
}
