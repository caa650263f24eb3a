using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PESControllerLib
{
    /// <summary>
    /// Audit trail binding of the 21 CFR compliance server, handed out by IPESController.GetPESAuditor;
    /// only the members EnhancedSecurity calls are declared.
    /// </summary>
    [Guid("AD0CBADF-1A4A-4E8F-9384-518053FFB1EF")]
    [ComImport, TypeIdentifier]
    public interface IPESAuditor
    {
        /// <summary>
        /// Opens the audit trail of the application on the instrument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void InitAuditor([In, MarshalAs(UnmanagedType.BStr)] string strAppName,
            [In, MarshalAs(UnmanagedType.BStr)] string strInstrumentID);

        /// <summary>
        /// The folder of the system audit file.
        /// </summary>
        [DispId(2)]
        string SystemAuditPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The name of the system audit file.
        /// </summary>
        [DispId(3)]
        string SystemAuditFile { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Writes one audit record; data is an untyped COM SAFEARRAY the server may change.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void AuditWrite([In, MarshalAs(UnmanagedType.BStr)] string strAuditFile,
            [In, MarshalAs(UnmanagedType.BStr)] string strCategoryName,
            [In, MarshalAs(UnmanagedType.BStr)] string strUser,
            [In, MarshalAs(UnmanagedType.BStr)] string strEventCategory,
            [In, MarshalAs(UnmanagedType.BStr)] string strDescription,
            [In, Out] ref Array data);
    }
}
