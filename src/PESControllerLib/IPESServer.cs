/*
 * COM interop declaration of a server interface. It covers user logon and logoff, user, group and
 * domain queries, application registration, logon timeout notification and last-error lookup. Each
 * method carries its dispatch ID, and BSTR arguments and results marshal as .NET strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PESControllerLib
{
    [Guid("4F7AB992-CC82-49E4-B2F9-3270838A156E")]
    [ComImport, TypeIdentifier]
    public interface IPESServer
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        bool InitServer([In, MarshalAs(UnmanagedType.BStr)] string strAppName, 
            [MarshalAs(UnmanagedType.BStr), In] string strMachineID);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        int Logon();
        
        /// <summary>
        /// The argument order is domain, user name, password. This differs from IDataModel.Logon,
        /// which takes user name, password, domain, so callers must reorder the values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        int LogonWithCredentials([MarshalAs(UnmanagedType.BStr), In] string strDomainName, 
            [MarshalAs(UnmanagedType.BStr), In] string strUserName, [MarshalAs(UnmanagedType.BStr), In] string strPassword);
        
        /// <summary>
        /// The C# compiler applies optional parameter defaults at the call site, so a plain
        /// Logoff() passes false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void Logoff([In] bool bDisconnect = false);
        
        /// <summary>
        /// Returns the ID as an int. GetUserName also takes an int, but IsUserInGroup takes a uint,
        /// so that call needs a cast.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        int GetCurrentUserID();
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        int GetCurrentContext([In] int ThreadID);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void UnregisterApplicationByName([MarshalAs(UnmanagedType.BStr), In] string strAppName, [MarshalAs(UnmanagedType.BStr), In] string strServerName = "");
        
        /// <summary>
        /// The group type is passed by reference in both directions, so the caller supplies a value
        /// and may receive a different one back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        bool IsUserInGroup([In] uint hUserID, [MarshalAs(UnmanagedType.BStr), In] string strGroupName, [In, Out] ref UserGroupType pGroupType);
        
        /// <summary>
        /// Returns the user name and writes the domain into the out parameter.
        /// </summary>
        [DispId(24), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUserName([In] int hUserID, [Out, MarshalAs(UnmanagedType.BStr)] out string pstrDomainName);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
        uint GetLastError();
        
        /// <summary>
        /// Takes an error code, such as the one GetLastError returns, and gives back its text.
        /// </summary>
        [DispId(27), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string GetLastErrorDescription([In] uint dwErrCode);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(28)]
        void SetLogonTimeoutEvent([In] uint hNotifyEvent, 
            [In] uint secTimeout);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(29)]
        void SetLogonTimeoutWinMsg([In] uint hAppWin, [In] ushort wNotifyCodeLow, 
            [In] ushort wNotifyCodeHigh, [In] uint secTimeout);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(36)]
        void SetApplicationContext([In] uint hThread);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(37)]
        void SetWorkstationContext([In] uint hThread);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        bool IsUserLoggedIn();
        
        /// <summary>
        /// Returned as an untyped System.Array, so casting the elements is left to the caller.
        /// </summary>
        [DispId(43), MethodImpl(MethodImplOptions.InternalCall)]
        Array GetDomainList([MarshalAs(UnmanagedType.BStr), In] string strServerName);
        
        [MethodImpl(MethodImplOptions.InternalCall), DispId(45)]
        bool IsApplicationRegistered([MarshalAs(UnmanagedType.BStr), In] string strAppName);
    }
}
