using System;
using System.Diagnostics;
using System.Threading;
using PosPrinterNative;

namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>
	/// Status Monitoring API class[StatusAPI]
	/// </summary>
	public class StatusAPI
	{
		//=========================================================================
		//Internal variables
		//=========================================================================
		private static int	handleCounter = 0;	//Last handle taken by an instance
		private int			handle;				//Handle of this instance for the native calls
		private bool		isOpen = false;		//Connection opened by OpenMonPrinter


		//=========================================================================
		//Constructer
		//=========================================================================
		/// <summary>
		/// [EN] Constructer: takes the next handle<br/>
		/// [JA] コンストラクタ：次のハンドルを取得<br/>
		/// </summary>
		public StatusAPI(){
			handle = Interlocked.Increment(ref handleCounter);
		}


		//=========================================================================
		//System properties of the class
		//=========================================================================
		/// <summary>
		/// [EN] Handle for the native calls<br/>
		/// [JA] ネイティブ呼び出し用ハンドル<br/>
		/// </summary>
		public int Handle {
			get { return handle; }
		}
		/// <summary>
		/// [EN] Valid instance or not (connection open)<br/>
		/// [JA] クラスインスタンスの有効性（接続中）<br/>
		/// </summary>
		public bool IsValid {
			get { return isOpen; }
		}
		/// <summary>
		/// [EN] Last error, written only on failure<br/>
		/// [JA] 最後のエラー（異常時のみ書き込み）<br/>
		/// </summary>
		internal ErrorCode LastErrorCode { get; set; }
		/// <summary>
		/// [EN] Get last error<br/>
		/// [JA] 最後のエラー情報を取得<br/>
		/// </summary>
		public ErrorCode LastError {
			get { return LastErrorCode; }
		}


		//=========================================================================
		//API header
		//=========================================================================
		/// <summary>
		/// [EN] Open device connection<br/>
		/// [JA] 物理デバイスとの接続<br/>
		/// </summary>
		public ErrorCode OpenMonPrinter(OpenType type, string name){
			ErrorCode returncode = CallNative(() => NativeMethods.OpenMonPrinterW(handle, name));
			if(returncode == ErrorCode.ERR_SUCCESS){
				isOpen = true;
			}
			return returncode;
		}

		/// <summary>
		/// [EN] Close device connection<br/>
		/// [JA] 物理デバイスとの接続強制終了<br/>
		/// </summary>
		public ErrorCode CloseMonPrinter(){
			ErrorCode returncode = CallNative(() => NativeMethods.CloseMonPrinter(handle));
			if(returncode == ErrorCode.ERR_SUCCESS){
				isOpen = false;
			}
			return returncode;
		}

		/// <summary>
		/// [EN] Call a DLL function: an exception becomes ERR_ABORT, a failure is logged and memorized<br/>
		/// [JA] DLL関数呼び出し：例外はERR_ABORT、異常はログ出力して記憶<br/>
		/// </summary>
		private ErrorCode CallNative(Func<int> nativeCall){
			WriteTraceStart("" ,new object[0]);
			ErrorCode returncode = ErrorCode.ERR_ABORT;

			try{
				returncode = (ErrorCode)nativeCall();
			}catch(Exception ex){
				WriteErrorLog (ResourceStrings.GetString(490) ,new object[]{ex.ToString()} );
				returncode = ErrorCode.ERR_ABORT;
			}

			//Error when SDK return error except normality and cancellation
			if(returncode != ErrorCode.ERR_SUCCESS && returncode != ErrorCode.ERR_ABORT){
				WriteErrorLog (ResourceStrings.GetString(608) ,new object[]{returncode} );
			}

			//Memorize error code
			if(returncode != ErrorCode.ERR_SUCCESS){
				LastErrorCode = returncode;
			}

			WriteTraceEnd (ResourceStrings.GetString(40) ,new object[]{returncode} );
			return	returncode;
		}


		//=========================================================================
		//Log output
		//=========================================================================
		/// <summary>
		/// [EN] Write the start of a trace<br/>
		/// [JA] トレース開始を出力<br/>
		/// </summary>
		public void WriteTraceStart(string format, object[] args){
			Trace.TraceInformation(LogLine(format, args));
		}

		/// <summary>
		/// [EN] Write the end of a trace<br/>
		/// [JA] トレース終了を出力<br/>
		/// </summary>
		public void WriteTraceEnd(string format, object[] args){
			Trace.TraceInformation(LogLine(format, args));
		}

		/// <summary>
		/// [EN] Write a DLL call<br/>
		/// [JA] DLL呼び出しを出力<br/>
		/// </summary>
		public void WriteCallLog(string format, object[] args){
			Trace.TraceInformation(LogLine(format, args));
		}

		/// <summary>
		/// [EN] Write an error<br/>
		/// [JA] エラーを出力<br/>
		/// </summary>
		public void WriteErrorLog(string format, object[] args){
			Trace.TraceError(LogLine(format, args));
		}

		/// <summary>
		/// [EN] Write a warning<br/>
		/// [JA] 警告を出力<br/>
		/// </summary>
		public void WriteWarningLog(string format, object[] args){
			Trace.TraceWarning(LogLine(format, args));
		}

		/// <summary>
		/// [EN] One log line: the message and the arguments<br/>
		/// [JA] ログ1行：メッセージと引数<br/>
		/// </summary>
		private static string LogLine(string format, object[] args){
			return (format + " " + string.Join(", ", args)).Trim();
		}
	}	//public class StatusAPI
}	//namespace ALVIRIO.SDK.PosPrinter
