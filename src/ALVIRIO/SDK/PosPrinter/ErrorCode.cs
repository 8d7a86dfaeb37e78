namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>
	/// [EN] Result codes of the API; native results are cast to it<br/>
	/// [JA] APIの戻り値コード。ネイティブの戻り値をキャストする<br/>
	/// </summary>
	public enum ErrorCode
	{
		ERR_SUCCESS	= 0,	//Successfully ended
		ERR_TYPE	= -1,	//Parameter type error
		ERR_ABORT	= -2,	//Cancelled, or an exception occurred
		ERR_PARAM	= -3,	//Parameter error
		ERR_HANDLE	= -4,	//Invalid handle
	}
}	//namespace ALVIRIO.SDK.PosPrinter
