/*
 * Declares the P/Invoke bindings through which the managed SDK reaches AlvirioPosApi.dll, plus one
 * Kernel32 function. The class holds no state, so every lifetime rule falls on callers: buffers
 * passed as IntPtr must stay valid for the call, and any delegate handed to the DLL must stay
 * referenced for as long as native code may invoke it. BarcodeScannerAPI shows the pattern. It
 * reads the handle from StatusAPI.Handle, calls SetBarcodeDataBackFunction or
 * CancelBarcodeDataBack, and casts the int result to ErrorCode. Every import whose name ends in W
 * uses CharSet.Unicode, so its strings cross as UTF-16.
 */
namespace PosPrinterNative {
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Security.Permissions;
    
    
    /// <summary>
    /// These are raw entry points into AlvirioPosApi.dll. Every function except the ordinal imports
    /// and GetCurrentThreadId takes the int handle as its first argument, and each int result is
    /// cast to ErrorCode by callers such as BarcodeScannerAPI.
    /// </summary>
    internal class NativeMethods {
        
        /// <summary>
        /// EntryPoint names the wide export explicitly. With CharSet.Unicode, Name is passed as a
        /// pointer to a null-terminated UTF-16 copy of the managed string, which the marshaller
        /// releases after the call.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="OpenMonPrinterW", CharSet=CharSet.Unicode)]
        public static extern int OpenMonPrinterW(int Handle, String Name);
        
        /// <summary>
        /// No CallingConvention is given here, so the default Winapi applies. On Windows that is
        /// StdCall, so this import matches the ones that name StdCall explicitly.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int CloseMonPrinter(int Handle);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int LockPrinter(int Handle, uint TimeOut);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int UnlockPrinter(int Handle);
        
        /// <summary>
        /// Data and Argument are raw pointers, so the caller allocates and owns that memory and
        /// must keep it valid until the call returns. ReSize is passed by reference so the native
        /// side can write a size back. The bool Queue is marshalled by default as a 4-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DirectIOEx(int Handle, uint Size, IntPtr Data, ref uint ReSize, IntPtr Argument, uint Length, bool Queue, byte Command);

        [DllImport("AlvirioPosApi.dll")]
        public static extern int Reset(int Handle);
        
        /// <summary>
        /// Status is passed by reference. The caller supplies a variable that the native function
        /// writes into, and that variable keeps its old value if nothing is written.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int GetStatus(int Handle, ref uint Status);
        
        /// <summary>
        /// The marshaller turns the delegate into a native function pointer that is only valid
        /// while the delegate object stays reachable. If it is collected while still registered, a
        /// later native call would jump into freed code. BarcodeScannerAPI avoids this for the
        /// barcode callback by keeping its delegate in a field.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int SetStatusBackFunction(int Handle, ALVIRIO.SDK.PosPrinter.FncCbStatus Function);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int CancelStatusBack(int Handle);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int PowerOff(int Handle);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int GetCounter(int Handle, ushort Type, ref int Count);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int ResetCounter(int Handle, ushort Type);
        
        /// <summary>
        /// The native export named GetType is bound under the managed name GetPrinterType through
        /// EntryPoint. Each of the four ref byte arguments is a one-byte slot that the native side
        /// can write.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="GetType", CallingConvention=CallingConvention.StdCall)]
        public static extern int GetPrinterType(int Handle, ref byte Interface, ref byte Device, ref byte Version, ref byte Cutter);
        
        /// <summary>
        /// Table is passed by reference as a pointer to a single byte. Param is a raw pointer whose
        /// buffer the caller must supply.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int GetPrnCapability(int Handle, byte Type, ref byte Table, System.IntPtr Param);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int OpenDrawer(int Handle, byte Pin, byte Time);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int ControlFeature(int Handle, byte Function, int Parameter, int Timeout);
        
        /// <summary>
        /// The explicit LPWStr agrees with CharSet.Unicode, so FileName reaches the DLL as a UTF-16
        /// path.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="SendDataFileW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        public static extern int SendDataFileW(int Handle, [MarshalAs(UnmanagedType.LPWStr)] String FileName);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DirectSendReadW", CharSet=CharSet.Unicode)]
        public static extern int DirectSendReadW(int Handle, String WriteData, String ReadData, ref uint Size, IntPtr ReadType, uint BuffSize, bool Queue);
        
        /// <summary>
        /// GetProperty and SetProperty share one shape. Property and Data are caller-owned raw
        /// pointers, and Size is passed by reference so one value can go in and a different one can
        /// come back.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int GetProperty(int Handle, IntPtr Property, byte Command, IntPtr Data, ref uint Size);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int SetProperty(int Handle, IntPtr Property, byte Command, IntPtr Data, ref uint Size);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSelectTemplate(int Handle, int Type, int Id);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateImageData(int Handle, int Type, int Index);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSelectTemplateTextObject(int Handle, int Index);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DispSetTemplateTextDataW", CharSet=CharSet.Unicode)]
        public static extern int DispSetTemplateTextDataW(int Handle, String Text);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextBData(int Handle, int Code, IntPtr Text);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextAlignment(int Handle, int Align);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextLeftMargin(int Handle, int Margin);
        
        /// <summary>
        /// MarshalAs Bool passes a 4-byte Win32 BOOL, which is the same as the default for bool.
        /// true arrives as a nonzero int and false as zero.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextBold(int Handle, [MarshalAs(UnmanagedType.Bool)] bool Status);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextUnderline(int Handle, [MarshalAs(UnmanagedType.Bool)] bool Status);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextSize(int Handle, int Width, int Height);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextFont(int Handle, int Font);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextRegisteredFont(int Handle, int Id);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetCodePage(int Handle, int CodePage);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetInternationalCharacter(int Handle, int International);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextRightSpacing(int Handle, int Spacing);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextColor(int Handle, uint Color);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateTextLineSpacing(int Handle, int Spacing);
        
        /// <summary>
        /// BarcodeData is a raw pointer, so the caller must allocate and fill the unmanaged buffer
        /// and keep it alive across the call.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateBarcodeData(int Handle, int Type, int Height, IntPtr BarcodeData);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispSetTemplateQrCodeData(int Handle, int Type, int Version, int Level, int Size, [MarshalAs(UnmanagedType.Bool)] bool Smart, int Structured, IntPtr QrCodeData);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispShowTemplate(int Handle, int Wait);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispShowSlide(int Handle, int Id, int Wait);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispTurnOnScreen(int Handle, [MarshalAs(UnmanagedType.Bool)] bool Comp);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispEnterStandbyMode(int Handle);
        
        /// <summary>
        /// ReceiveCount is marked In and Out and passed by reference, so its value is sent to the
        /// DLL and the value written there is copied back. ReceiveList is a raw pointer, which
        /// leaves allocating the list buffer to the caller.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispGetRegisteredStateList(int Handle, int MaxCount, [In] [Out] ref int ReceiveCount, [Out] IntPtr ReceiveList);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DispRegisterTemplateW", CharSet=CharSet.Unicode)]
        public static extern int DispRegisterTemplateW(int Handle, int Id, String IniFile, String Section);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispUnregisterTemplate(int Handle, int Id);
        
        /// <summary>
        /// An Out StringBuilder is marshalled as a native buffer sized from its Capacity, and text
        /// up to the first null is copied back afterwards. Capacity must therefore be set large
        /// enough before the call. ReceiveCount travels both ways by reference.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        public static extern int DispGetObjectLabelW(int Handle, int Type, int Id, [In] [Out] ref int ReceiveCount, [Out] [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder Label);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DispRegisterImageDataW", CharSet=CharSet.Unicode)]
        public static extern int DispRegisterImageDataW(int Handle, int Id, String BmpFile, String Memory);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispUnregisterImageData(int Handle, int Id);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DispRegisterSlideDataW", CharSet=CharSet.Unicode)]
        public static extern int DispRegisterSlideDataW(int Handle, int Id, [In] String IniFile, [In] String Section);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispUnregisterSlideData(int Handle, int Id);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DispRegisterOptionFontW", CharSet=CharSet.Unicode)]
        public static extern int DispRegisterOptionFontW(int Handle, int Font, int Width, int Height, int Space, String Data);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispUnregisterOptionFont(int Handle);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="DispRegisterUserDefinedCharacterW", CharSet=CharSet.Unicode)]
        public static extern int DispRegisterUserDefinedCharacterW(int Handle, [MarshalAs(UnmanagedType.LPWStr)] String IniFile);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int DispUnregisterUserDefinedCharacter(int Handle);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int DispInitializeMemoryArea(int Handle, int Area);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int DispControlMacroRegistration(int Handle, int Status, int Count);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int DispExecuteMacro(int Handle, int Count, int Id);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int DispGetResponseRequest(int Handle, int Function, int Parameter);
        
        /// <summary>
        /// With out, the native side writes Memory and the caller does not need to initialize it
        /// first.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int DispGetMemory(int Handle, int Area, out uint Memory);
        
        [DllImport("AlvirioPosApi.dll", CallingConvention=CallingConvention.StdCall)]
        public static extern int DispDefragment(int Handle, int Area);
        
        /// <summary>
        /// BarcodeScannerAPI passes a delegate created once in its constructor and kept in a field.
        /// The function pointer given here therefore lasts as long as that instance, and scans
        /// arrive in its OnBarcodeData as a pointer to a NativeBarcodeData.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int SetBarcodeDataBackFunction(int Handle, NativeBarcodeCallback Function);

        /// <summary>
        /// The pairing call takes only the handle. BarcodeScannerAPI treats any result other than
        /// ERR_SUCCESS or ERR_ABORT as an error to log, and records every non-success result as its
        /// last error.
        /// </summary>
        [DllImport("AlvirioPosApi.dll")]
        public static extern int CancelBarcodeDataBack(int Handle);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="SelectSmartLabelFileW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        public static extern int SelectSmartLabelFileW(int Handle, [MarshalAs(UnmanagedType.LPWStr)] String FileName);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="ReplaceSmartLabelTextDataW", CharSet=CharSet.Unicode)]
        public static extern int ReplaceSmartLabelTextDataW(int Handle, int Id, [MarshalAs(UnmanagedType.LPWStr)] String TextData);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="ReplaceSmartLabelBarcodeDataW", CharSet=CharSet.Unicode)]
        public static extern int ReplaceSmartLabelBarcodeDataW(int Handle, int Id, [MarshalAs(UnmanagedType.LPWStr)] String BarcodeData);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="ReplaceSmartLabelImageDataW", CharSet=CharSet.Unicode)]
        public static extern int ReplaceSmartLabelImageDataW(int Handle, int Id, [MarshalAs(UnmanagedType.LPWStr)] String ImageData);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int PrintSmartLabelImageData(int Handle, int Id, byte Count);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int GetPrintSmartLabelMode(int Handle, ref uint Mode);
        
        [DllImport("AlvirioPosApi.dll")]
        public static extern int SetPrintSmartLabelMode(int Handle, uint Mode);
        
        /// <summary>
        /// A leading # makes EntryPoint an export ordinal rather than a name, so the managed name
        /// is independent of the DLL's export table. Only the number decides which function runs.
        /// Cdecl means the caller cleans the stack, and this must match the native function or the
        /// stack is left unbalanced after each call.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="#40", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern bool ValidateStringCommand(String path);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="#41", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern bool ValidateStringOption(String path);
        
        /// <summary>
        /// Unlike the Cdecl ordinal imports around it, this one leaves the default Winapi
        /// convention. Like every ordinal import, it takes no handle and returns no status for an
        /// ErrorCode cast.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="#42")]
        public static extern void SetThreeUintValues(uint style, uint size, uint blink);
        
        /// <summary>
        /// The native result is converted into a managed string on return, and there is no status
        /// code to check.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="#43", CharSet=CharSet.Unicode)]
        public static extern string GetLibraryInfoString();
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="#44", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern void ConfigureOutputPaths(uint kind, String caption, String text, String reserve, int count, uint Interval, uint position, String SerializeData);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="#45", CharSet=CharSet.Unicode)]
        public static extern void ReadFileToBytes(String key, ref byte[] pData, long size);
        
        [DllImport("AlvirioPosApi.dll", EntryPoint="#46", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern void SetStringKey(string key);
        
        /// <summary>
        /// No CallingConvention is given, so Winapi applies here as well. The string argument is
        /// passed as UTF-16 because of CharSet.Unicode.
        /// </summary>
        [DllImport("AlvirioPosApi.dll", EntryPoint="#48", CharSet=CharSet.Unicode)]
        public static extern void ApplyStringSetting(string data);
        
        /// <summary>
        /// ExactSpelling=true makes the marshaller look up only this exact export name and not try
        /// A- or W-suffixed variants. The result is the operating-system ID of the thread that
        /// makes the call.
        /// </summary>
        [DllImport("Kernel32", ExactSpelling=true)]
        public static extern int GetCurrentThreadId();
    }
}
