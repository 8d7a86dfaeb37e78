using System;
using System.Runtime.InteropServices;
using PosPrinterNative;

namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>                                    
	/// System implementation API class for Barcode scanner[BarcodeScannerAPI]
	/// </summary>                                   
	public class BarcodeScannerAPI
	{
		//=========================================================================
		//Internal variables                                         
		//=========================================================================
		private StatusAPI statusApi;	//Instance of Status Monitoring API class

		//Callback function to keep alive
		private NativeBarcodeCallback	nativeCallback = null;

		//Add start-stop control flag for issue SAVANNAH-2525
		private bool	warnWhenNoHandler = true;


		//=========================================================================
		//Constructer and Destructer                                   
		//=========================================================================
		/// <summary>
		/// [EN] Constructer<br/>
		/// [JA] コンストラクタ<br/>
		/// </summary>
		public BarcodeScannerAPI(){
			//Initialize the flag (add for issue SAVANNAH-2525)
			warnWhenNoHandler = true;

			//Create an instance of Status Monitoring API class
			statusApi = new StatusAPI();
			//Instantiation the callback delegate
			nativeCallback = new NativeBarcodeCallback(this.OnBarcodeData);
		}


		//=========================================================================
		//Event delegate declaration                                  
		//=========================================================================
		/// <summary>
		/// Conversion function of BarcodeData
		/// </summary>
		public delegate void BarcodeDataCallbackHandler(BarcodeData barcodeData);

		/// <summary>
		/// [EN] Define variables of handler<br/>
		/// [JA] ハンドラ定義<br/>
		/// </summary>
		public event BarcodeDataCallbackHandler BarcodeDataCallback;

		//=========================================================================
		//System properties of the class                                 
		//=========================================================================
		/// <summary>
		/// [EN] Valid instance or not<br/>
		/// [JA] クラスインスタンスの有効性<br/>
		/// </summary>
		public bool IsValid {
			get { return statusApi.IsValid; }
		}
		/// <summary>
		/// [EN] Get last error<br/>
		/// [JA] 最後のエラー情報を取得<br/>
		/// </summary>
		public ErrorCode LastError {
			get { return statusApi.LastError; }
		}

		//=========================================================================
		//API header                                     
		//=========================================================================
		/// <summary>
		/// [EN] Open device connection<br/>
		/// [JA] 物理デバイスとの接続<br/>
		/// </summary>
		/// <returns>
		///   If the processing is completed normally[ErrorCode.ERR_SUCCESS]<br/>
		///   If a failure has occurredを[Other ErrorCode]<br/>
		///   Device connection 					= ERR_SUCCESS<br/>
		///   Parameter type error					= ERR_TYPE<br/>
		///   Cancelled								= ERR_ABORT<br/>
		///<br/>
		///   正常終了時は[ErrorCode.ERR_SUCCESS]<br/>
		///   異常発生時は[Other ErrorCode]<br/>
		///   デバイス接続 							= ERR_SUCCESS<br/>
		///   引数の形式エラー						= ERR_TYPE<br/>
		///   キャンセル							= ERR_ABORT<br/>
		/// </returns>
		/// <remarks>
		///<hr />MonPrinterDevice
		///<table width="95%"><tr><th>CM3-32-UE(USB)Nanec/Nanec30</th><th>CM6-32-UE(USB)</th><th>CM30-UE(USB)</th><th>PR200-40-64M-UE</th><th>RPD10UE</th><th>PR10UR</th></tr>
		///  <tr><td>o</td><td>o</td><td>o</td><td>o</td><td>o</td><td>o</td></tr>
		///</table>
		///
		///<hr />BarcodeScanner
		///<table width="95%"><tr><th>CZ-1001</th><th>BT-A3</th></tr>
		///  <tr><td>-</td><td>-</td></tr>
		///</table>
		/// </remarks>
		public ErrorCode OpenMonPrinter(OpenType type, string name){
			// Both branches overwrite this default, so ERR_ABORT is never returned from here
			// unless statusApi.OpenMonPrinter itself returns it.
			ErrorCode returncode = ErrorCode.ERR_ABORT;
			// Only the barcode scanner open type is accepted. Any other type returns ERR_TYPE
			// without touching statusApi, so no connection is attempted and LastError is left
			// unchanged.
			if(type == OpenType.TYPE_BARCODE_SCANNER){
				returncode = statusApi.OpenMonPrinter(type,name);
			}else{
				returncode = ErrorCode.ERR_TYPE;
			}

			return returncode;
		}

		/// <summary>
		/// [EN] Close device connection<br/>
		/// [JA] 物理デバイスとの接続強制終了<br/>
		/// </summary>
		/// <returns>
		///   If the processing is completed normally[ErrorCode.ERR_SUCCESS]<br/>
		///   If a failure has occurredを[Other ErrorCode]<br/>
		///   Successfully ended = ERR_SUCCESS<br/>
		///   Invalid handle	 = ERR_HANDLE<br/>
		///   Device Error		= Device error<br/>
		///<br/>
		///   正常終了時は[ErrorCode.ERR_SUCCESS]<br/>
		///   異常発生時は[Other ErrorCode]<br/>
		///   正常終了				 	= ERR_SUCCESS<br/>
		///   ハンドルエラー				= ERR_HANDLE<br/>
		///   装置エラー				= デバイスコード<br/>
		/// </returns>
		/// <remarks>
		///<hr />MonPrinterDevice
		///<table width="95%"><tr><th>CM3-32-UE(USB)Nanec/Nanec30</th><th>CM6-32-UE(USB)</th><th>CM30-UE(USB)</th><th>PR200-40-64M-UE</th><th>RPD10UE</th><th>PR10UR</th></tr>
		///  <tr><td>o</td><td>o</td><td>o</td><td>o</td><td>o</td><td>o</td></tr>
		///</table>
		///
		///<hr />BarcodeScanner
		///<table width="95%"><tr><th>CZ-1001</th><th>BT-A3</th></tr>
		///  <tr><td>-</td><td>-</td></tr>
		///</table>
		/// </remarks>
		///
		public ErrorCode CloseMonPrinter(){
			// Closing goes straight to statusApi. This class clears no callback and resets no flag
			// of its own here.
			return statusApi.CloseMonPrinter();
		}

		/// <summary>
		/// [EN] Set processing callback when there is data transmission from barcode scanner<br/>
		/// [JA] バーコードスキャナからデータ送信があった場合の処理コールバックを設定する<br/>
		/// </summary>
		/// <returns>
		///   If the processing is completed normally[ErrorCode.ERR_SUCCESS]<br/>
		///   If a failure has occurredを[Other ErrorCode]<br/>
		///   Successfully ended = ERR_SUCCESS<br/>
		///   Parameter type error		= ERR_TYPE<br/>
		///   Invalid handle	 = ERR_HANDLE<br/>
		///   Device Error		= Device error<br/>
		///<br/>
		///   正常終了時は[ErrorCode.ERR_SUCCESS]<br/>
		///   異常発生時は[Other ErrorCode]<br/>
		///   正常終了				 	= ERR_SUCCESS<br/>
		///   引数の形式エラー					= ERR_TYPE<br/>
		///   ハンドルエラー				= ERR_HANDLE<br/>
		///   装置エラー				= デバイスコード<br/>
		/// </returns>
		///
		/// <seealso cref="SetBarcodeDataBack"/>
		///
		/// <remarks>
		///<hr />MonPrinterDevice
		///<table width="95%"><tr><th>CM3-32-UE(USB)Nanec/Nanec30</th><th>CM6-32-UE(USB)</th><th>CM30-UE(USB)</th><th>PR200-40-64M-UE</th><th>RPD10UE</th><th>PR10UR</th></tr>
		///  <tr><td>-</td><td>-</td><td>-</td><td>-</td><td>-</td><td>-</td></tr>
		///</table>
		///
		///<hr />BarcodeScanner
		///<table width="95%"><tr><th>CZ-1001</th><th>BT-A3</th></tr>
		///  <tr><td>C</td><td>C</td></tr>
		///</table>
		/// </remarks>
		public ErrorCode SetBarcodeDataBack(){
			// Every path below reaches the WriteTraceEnd call, so each trace start is paired with
			// an end.
			statusApi.WriteTraceStart("" ,new object[0]);
			// ERR_ABORT is what remains if the native call is never reached because nativeCallback
			// is null.
			ErrorCode returncode = ErrorCode.ERR_ABORT;

			// An application handler must be attached to BarcodeDataCallback before registering.
			// Otherwise nothing is passed to the native side and ERR_PARAM is returned.
			if(null != BarcodeDataCallback){
				// The constructor assigns nativeCallback and no shown code sets it to null, so the
				// else branch is a guard only.
				if(null != nativeCallback){
					try{
						// Call DLL function
						statusApi.WriteCallLog (ResourceStrings.GetString(17264) ,new object[]{statusApi.Handle} );
						// The delegate passed here is the field instance, so it stays reachable
						// for as long as this object lives. A delegate handed to native code can
						// be collected while the native side still holds a pointer to it if
						// nothing managed references it.
						returncode = (ErrorCode)NativeMethods.SetBarcodeDataBackFunction(statusApi.Handle,nativeCallback);
					}catch(Exception ex){
						statusApi.WriteErrorLog (ResourceStrings.GetString(490) ,new object[]{ex.ToString()} );
						// An exception is reported as ERR_ABORT, and the check below skips
						// ERR_ABORT, so the failure is logged once rather than twice.
						returncode =  ErrorCode.ERR_ABORT;
					}
				}else{
					statusApi.WriteErrorLog (ResourceStrings.GetString(2254) ,new object[]{} );
				}

				//Error when SDK return error except normality and cancellation
				if(returncode != ErrorCode.ERR_SUCCESS && returncode != ErrorCode.ERR_ABORT){
					// ERR_ABORT is excluded because it is treated as cancellation, or as an
					// exception that was already logged above.
					statusApi.WriteErrorLog (ResourceStrings.GetString(608) ,new object[]{returncode} );
				}
			}else{
				statusApi.WriteErrorLog (ResourceStrings.GetString(17390) ,new object[]{} );
				// A missing handler is a caller error, reported as ERR_PARAM rather than as a
				// device or type error.
				returncode = ErrorCode.ERR_PARAM;
			}

			//Memorize error code
			if(returncode != ErrorCode.ERR_SUCCESS){
				// LastErrorCode is only written on failure. A later success leaves the previous
				// error visible through LastError.
				statusApi.LastErrorCode = returncode;
			}

			statusApi.WriteTraceEnd (ResourceStrings.GetString(40) ,new object[]{returncode} );
			return	returncode;
		}

		/// <summary>
		/// [EN] Cancel the setting of the processing callback when there is data transmission from barcode scanner.<br/>
		/// [JA] バーコードスキャナからデータ送信があった場合の処理コールバック設定をキャンセルする。<br/>
		/// </summary>
		/// <returns>
		///   If the processing is completed normally[ErrorCode.ERR_SUCCESS]<br/>
		///   If a failure has occurredを[Other ErrorCode]<br/>
		///   Successfully ended = ERR_SUCCESS<br/>
		///   Invalid handle	 = ERR_HANDLE<br/>
		///   Device Error		= ErrorCode device error<br/>
		///<br/>
		///　 正常終了時は[ErrorCode.ERR_SUCCESS]<br/>
		///   異常発生時は[Other ErrorCode]<br/>
		///   正常終了				 	= ERR_SUCCESS<br/>
		///   ハンドルエラー				= ERR_HANDLE<br/>
		///   装置エラー				= デバイスコード<br/>
		/// </returns>
		///
		/// <seealso cref="SetBarcodeDataBack"/>
		///
		/// <remarks>
		///<hr />MonPrinterDevice
		///<table width="95%"><tr><th>CM3-32-UE(USB)Nanec/Nanec30</th><th>CM6-32-UE(USB)</th><th>CM30-UE(USB)</th><th>PR200-40-64M-UE</th><th>RPD10UE</th><th>PR10UR</th></tr>
		///  <tr><td>-</td><td>-</td><td>-</td><td>-</td><td>-</td><td>-</td></tr>
		///</table>
		///
		///<hr />BarcodeScanner
		///<table width="95%"><tr><th>CZ-1001</th><th>BT-A3</th></tr>
		///  <tr><td>C</td><td>C</td></tr>
		///</table>
		/// </remarks>
		public ErrorCode CancelBarcodeDataBack(){
			// Every path reaches the WriteTraceEnd call, so this trace start always has an end.
			statusApi.WriteTraceStart("" ,new object[0]);

			ErrorCode returncode = ErrorCode.ERR_ABORT;

			try{
				// Call DLL function
				statusApi.WriteCallLog (ResourceStrings.GetString(17522) ,new object[]{statusApi.Handle} );
				// Cancelling does not check BarcodeDataCallback or nativeCallback, so it can be
				// called with or without an attached handler.
				returncode = (ErrorCode)NativeMethods.CancelBarcodeDataBack(statusApi.Handle);
			}catch(Exception ex){
				statusApi.WriteErrorLog (ResourceStrings.GetString(490) ,new object[]{ex.ToString()} );
				// An exception becomes ERR_ABORT, which the following check does not log again.
				returncode =  ErrorCode.ERR_ABORT;
			}

			//Error when SDK return error except normality and cancellation
			if(returncode != ErrorCode.ERR_SUCCESS && returncode != ErrorCode.ERR_ABORT){
				statusApi.WriteErrorLog (ResourceStrings.GetString(608) ,new object[]{returncode} );
			}


			//Memorize error code
			if(returncode != ErrorCode.ERR_SUCCESS){
				// As in SetBarcodeDataBack, success does not clear an earlier stored error.
				statusApi.LastErrorCode = returncode;
			}

			statusApi.WriteTraceEnd (ResourceStrings.GetString(40) ,new object[]{returncode} );
			return	returncode;
		}


		//=========================================================================
		//Callback of API                                     
		//=========================================================================
		/// <summary>
		/// [EN] Callback function for when there is data transmission from barcode scanner<br/>
		/// [JA] バーコードスキャナからデータの送信が行われた場合のコールバック関数<br/>
		/// </summary>
		private int OnBarcodeData(IntPtr pBarcodeData){
			// The handler is checked on every scan because the application may detach it at any
			// time while the native side keeps calling; the copy checked is the one invoked.
			BarcodeDataCallbackHandler handler = BarcodeDataCallback;
			if(null != handler){
				//Add start-stop control flag for issue SAVANNAH-2525
				if(!warnWhenNoHandler){
					// Re-arming the flag means the "no handler" warning can be logged again the
					// next time the handler goes missing.
					warnWhenNoHandler = true;
				}

				NativeBarcodeData 	castData;				//Data converted structure
				// SDK側の数値をUnmanagedで受け取る唯一の方法はStructure Copyであるため、取得する。
				castData = (NativeBarcodeData)Marshal.PtrToStructure(pBarcodeData,typeof(NativeBarcodeData));
				Byte[] tempData;				//Data conversion variable

				// A zero or negative Length produces an empty array and skips Marshal.Copy, so the
				// handler always receives a non-null data array.
				if(castData.Length > 0){
					// For example, a Length of 13 allocates 13 bytes and copies exactly 13 bytes
					// from castData.Data.
					tempData = new Byte[castData.Length];
					// To Managed
					Marshal.Copy(castData.Data,tempData,0,castData.Length);
				}else{
					tempData = new Byte[0];	//Create a variable in order not to output CS0165 warning
				}

				// The handler runs synchronously on the thread that invoked the native callback.
				// This method does not return to the native side until the handler finishes.
				handler(new BarcodeData{ length = castData.Length, data = tempData, reserved = castData.Reserved });

				//Add start-stop control flag for issue SAVANNAH-2525
			}else if(warnWhenNoHandler){
				// The warning is written once per stretch without a handler. The flag stays false
				// until a scan arrives with a handler attached again.
				statusApi.WriteWarningLog (ResourceStrings.GetString(17390) ,new object[]{} );
				warnWhenNoHandler = false;
			}

			// The native side always receives 0, whether or not a handler was present.
			return 0;
		}

	}	//public class BarcodeScannerAPI
}	//namespace ALVIRIO.SDK.PosPrinter
