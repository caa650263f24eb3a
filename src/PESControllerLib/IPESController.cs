/*
 * COM interop declaration of a controller. After Initialize is called with an ID, it hands out
 * auditor and server interfaces and answers Is21CFREnabled for a given instrument ID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PESControllerLib
{
    /// <summary>
    /// TypeIdentifier together with this GUID makes this local definition equivalent to any other
    /// definition of the same COM interface.
    /// </summary>
    [TypeIdentifier, Guid("70120B08-EA1A-4F1D-9F4E-8DD871C3421D")]
    [ComImport]
    public interface IPESController
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(2)]
        bool Initialize(
            [In, MarshalAs(UnmanagedType.BStr)] string strID);
        
        
        [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
    IPESAuditor GetPESAuditor();

        
        
        [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
    IPESServer GetPESServer();

        
        
        [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(8)]
        bool Is21CFREnabled(
            [In, MarshalAs(UnmanagedType.BStr)] string strInstrumentID);
    }
}
