using Galtarix.OmniPageCSDK.ArgTypes;

using System;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;

namespace Galtarix.OmniPageCSDK.CAPI {
  /// <summary>
  /// Wrapping class for all the RecAPI accesible functions
  /// </summary>
  public sealed partial class RecAPI
  {
    /// <summary>
    /// kRecGetNextTemplateAttributeW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetNextTemplateAttributeW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetNextTemplateAttributeW(IntPtr hPage, string prevkey, out IntPtr key, out IntPtr value);
    //-- Miscellaneous functions
    /// <summary>
    /// Acquires a template attribute name and value pair for the given page handle.
    /// </summary>
    /// <param name="hPage">A page handle for which the action is to be performed.</param>
    /// <param name="prevkey">A null character value to get the first attribute or attribute key name from the previous execution of this API.</param>
    /// <param name="key">A pointer to the return value of attribute key name.</param>
    /// <param name="value">A pointer to the return value of template attribute value.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetNextTemplateAttribute(IntPtr hPage, string prevkey, out string key, out string value) 
    {
      // Pass null as prevkey to get the first attribute. Pass the key returned by the previous
      // call to move to the next one.
      RECERR re;
      IntPtr keyPtr;
      IntPtr valuePtr;
      re = _kRecGetNextTemplateAttributeW(hPage,prevkey,out keyPtr, out valuePtr);
      // Both strings are copied into managed memory before the native buffers are freed, so the
      // returned strings do not depend on native memory. PtrToStringUni yields null for a zero
      // pointer.
      key = Marshal.PtrToStringUni(keyPtr);
      value = Marshal.PtrToStringUni(valuePtr);
      _kRecFree(keyPtr);
      _kRecFree(valuePtr);
      return re;
    }

    /// <summary>
    /// kRecGetZoneAttributeW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetZoneAttributeW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetZoneAttributeW(IntPtr hPage, int nZone, string key, out IntPtr value);
    /// <summary>
    /// Gets template attribute value for specified attribute name.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed.</param>
    /// <param name="nZone">The zone for which the details are to be acquired (1 based).</param>
    /// <param name="key">A pointer to attribute key name.</param>
    /// <param name="value">A pointer to the return value of template attribute value.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetZoneAttribute(IntPtr hPage, Int32 nZone, string key, out string value) 
    {
      RECERR re;
      IntPtr valuePtr;
      re = _kRecGetZoneAttributeW(hPage, nZone, key, out valuePtr);
      value = Marshal.PtrToStringUni(valuePtr);
      _kRecFree(valuePtr);
      return re;
    }

    /// <summary>
    /// kRecGetOCRZoneAttributeW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneAttributeW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRZoneAttributeW(IntPtr hPage, int nZone, string key, out IntPtr value);
    /// <summary>
    /// Gets template attribute value for specified attribute name.
    /// </summary>
    /// <param name="hPage">A page handle for which the operation is to be performed</param>
    /// <param name="nZone">The OCR zone for which the details are to be acquired (1 based).</param>
    /// <param name="key">A pointer to attribute key name.</param>
    /// <param name="value">A pointer to the return value of template attribute value.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetOCRZoneAttribute(IntPtr hPage, Int32 nZone, string key, out string value) 
    {
      RECERR re;
      IntPtr valuePtr;
      re = _kRecGetOCRZoneAttributeW(hPage, nZone, key, out valuePtr);
      value = Marshal.PtrToStringUni(valuePtr);
      _kRecFree(valuePtr);
      return re;
    }

    /// <summary>
    /// kRecGetNextZoneAttributeW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetNextZoneAttributeW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetNextZoneAttributeW(IntPtr hPage, int nZone, string prevkey, out IntPtr key, out IntPtr value);
    /// <summary>
    /// Acquire attribute lists from Table and OCR Zones of the document defined by the given page handle. 
    /// </summary>
    /// <param name="hPage">A page handle for which the operation is to be performed</param>
    /// <param name="nZone">The OCR zone for which the details are to be acquired (1 based).</param>
    /// <param name="prevkey">A null character pointer to get the first attribute or attribute key name from the pprevious execution of this API.</param>
    /// <param name="key">A pointer to the return value of attribute key name.</param>
    /// <param name="value">A pointer to the return value of template attribute value.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetNextZoneAttribute(IntPtr hPage, Int32 nZone, string prevkey, out string key, out string value)
    {
      RECERR re;
      IntPtr valuePtr;
      IntPtr keyPtr;
      re = _kRecGetNextZoneAttributeW(hPage, nZone, prevkey, out keyPtr, out valuePtr );
      key = Marshal.PtrToStringUni(keyPtr);
      value = Marshal.PtrToStringUni(valuePtr);
      _kRecFree(keyPtr);
      _kRecFree(valuePtr);
      return re;
    }
    
    /// <summary>
    /// kRecGetNextOCRZoneAttributeW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetNextOCRZoneAttributeW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetNextOCRZoneAttributeW(IntPtr hPage, int nZone, string prevkey, out IntPtr key, out IntPtr value);
    /// <summary>
    /// Acquire attribute lists from OCR Zones of the document defined by the given page handle.
    /// </summary>
    /// <param name="hPage">A page handle for which the operation is to be performed.</param>
    /// <param name="nZone">The OCR zone for which the attributes are to be acquired (1 based).</param>
    /// <param name="prevkey">A null character value to get the first attribute or attribute key name from the previous execution of this API.</param>
    /// <param name="key">A pointer to the return value of attribute key name.</param>
    /// <param name="value">A pointer to the return value of template attribute value.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetNextOCRZoneAttribute(IntPtr hPage, Int32 nZone, string prevkey, out string key, out string value)
    {
      RECERR re;
      IntPtr valuePtr;
      IntPtr keyPtr;
      re = _kRecGetNextOCRZoneAttributeW(hPage, nZone, prevkey, out keyPtr, out valuePtr );
      key = Marshal.PtrToStringUni(keyPtr);
      value = Marshal.PtrToStringUni(valuePtr);
      _kRecFree(keyPtr);
      _kRecFree(valuePtr);
      return re;
    }

    /// <summary>
    /// kRecGetOCRZoneText wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRZoneText(int sid, IntPtr hPage, int nZone, out IntPtr Buffer, out int pnChars);
    /// <summary>
    /// Gets the OCR text for a given OCR zone.
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="hPage">A page handle for which the action is to be performed.</param>
    /// <param name="nZone">The zone for which the details are to be acquired (1 based index).</param>
    /// <param name="Buffer">OCR Text is returned.</param>
    /// <returns>RECERR</returns>
    /// <remarks>if success, need to call buffer returned by OCR API.</remarks>
    /// <example>
    /// kRecFree(void *
    /// handle)
    /// </example>
    public static RECERR kRecGetOCRZoneText(Int32 sid, IntPtr hPage, Int32 nZone, out string Buffer)
    {
      RECERR re;
      Int32 pnChars;
      IntPtr BufferPtr;
      re = _kRecGetOCRZoneText(sid, hPage, nZone, out BufferPtr ,out pnChars );
      // The text is read up to its null terminator. The buffer is then released once the managed
      // copy exists.
      Buffer = Marshal.PtrToStringUni(BufferPtr);
      _kRecFree(BufferPtr);
      return re;
    }

    /// <summary>
    /// kRecLoadFormTemplateLibraryW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecLoadFormTemplateLibraryW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecLoadFormTemplateLibraryW(int sid, string pTmplLib, [MarshalAs(UnmanagedType.Bool)] bool bLoadSTS, out IntPtr pphFormTmplArray, out int count);
    /// <summary>
    /// Loads a library of templates to be used by others template APIs.
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="pTmplLib">Path and file name of the template library file to load.</param>
    /// <param name="bLoadSTS">Specifies whether to have program load specific template style files (*.STS) that indirectly define individual templates. TRUE: Load STS files, FALSE: Do not load STS files.</param>
    /// <param name="pphFormTmplArray">Address of a pointer to point to an array of form template handles.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecLoadFormTemplateLibrary(Int32 sid, string pTmplLib, bool bLoadSTS, out IntPtr[] pphFormTmplArray)
    {
      RECERR re;
      IntPtr arrayPtr;
      Int32 count;
      re = _kRecLoadFormTemplateLibraryW(sid, pTmplLib, bLoadSTS,out arrayPtr, out count);
      // The handle array is copied only on success. On failure the out array is null, not empty.
      if(re == RECERR.RECERR_None)
      {
        pphFormTmplArray = new IntPtr[count];
        // A pointer is 4 bytes in a 32-bit process and 8 bytes in a 64-bit one. Element i sits at
        // byte offset i * ptrsize. For example, with count 3 in a 64-bit process the reads are at
        // offsets 0, 8 and 16.
        Int32 ptrsize = Marshal.SizeOf(typeof(IntPtr));
        for (Int32 i = 0; i < count; i++)
        {
          pphFormTmplArray[i] = Marshal.ReadIntPtr(arrayPtr , i * ptrsize);
        }
        // Only the native block that held the array is released here. The template handles copied
        // out of it stay valid and are released through kRecFreeFormTemplateArray.
        _kRecFree(arrayPtr);
      }
      else
      {
        pphFormTmplArray = null;
      }
      return re;
    }
    
    /// <summary>
    /// kRecFreeFormTemplateArray wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecFreeFormTemplateArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecFreeFormTemplateArray([In, Out] IntPtr[] hFormTmplArray, int nFormTmpl, [MarshalAs(UnmanagedType.Bool)] bool bFreeArray);
    /// <summary>
    /// Frees a form template array.
    /// </summary>
    /// <param name="hFormTmplArray">An array of form template handles.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecFreeFormTemplateArray([In, Out]IntPtr[] hFormTmplArray)
    {
      // The array's own length is passed as the count, so the caller's whole array is handed back.
      // A null array throws before the native call is reached.
      return _kRecFreeFormTemplateArray(hFormTmplArray, hFormTmplArray.Length,false);

    }

    /// <summary>
    /// kRecGetFormTemplateInfoW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetFormTemplateInfoW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetFormTemplateInfoW(IntPtr hFormTmpl, out IntPtr FullName, out IntPtr FormPath, out int FormPage);
    /// <summary>
    /// Gets relevant template information.
    /// </summary>
    /// <param name="hFormTmpl">A form template handle.</param>
    /// <param name="FullName">Acquired template full name.</param>
    /// <param name="FormPath">Path and file name of the template library file for which the template is saved. If the template is loaded individually, then the path and file name of the styles (*.STS) file.</param>
    /// <param name="FormPage">The form page index (0-based index).</param>
    /// <returns>A user-defined template name, returned in FullName.</returns>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetFormTemplateInfo(IntPtr hFormTmpl, out string FullName, out string FormPath, out Int32 FormPage)
    {
      RECERR re;
      IntPtr fullnamePtr;
      IntPtr pathPtr;
      // Both native strings are copied before being freed. FormPage is written directly by the
      // native call.
      re = _kRecGetFormTemplateInfoW(hFormTmpl, out fullnamePtr, out pathPtr, out FormPage);
      FullName = Marshal.PtrToStringUni(fullnamePtr);
      FormPath = Marshal.PtrToStringUni(pathPtr);
      _kRecFree(fullnamePtr);
      _kRecFree(pathPtr);
      return re;
    }
    
    /// <summary>
    /// kRecGetFormTemplateNameW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetFormTemplateNameW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetFormTemplateNameW(IntPtr hPage, out IntPtr ppName);
    /// <summary>
    /// Find and return a template for a given recognition results structure.
    /// </summary>
    /// <param name="hPage">A recognition results structure</param>
    /// <param name="ppFormFieldName">A template, returned in ppFormFieldName</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetFormTemplateName(IntPtr hPage, out string ppFormFieldName)
    {
      RECERR re;
      IntPtr ptr;
      // The name is copied to a managed string before the native buffer is released.
      re = _kRecGetFormTemplateNameW(hPage,out ptr);
      ppFormFieldName = Marshal.PtrToStringUni(ptr);
      _kRecFree(ptr);
      return re;
    }

    /// <summary>
    /// kRecFindFormTemplateW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecFindFormTemplateW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecFindFormTemplateW(int sid, IntPtr hPage, [In] IntPtr[] hFormTmplArray, int nFormTmpl, string FormPath, int FirstPage, int LastPage, out IntPtr hFormTmplCollection, out IntPtr BestMatchingId, out int Confidence, out int nMatching);
    /// <summary>
    /// Recognizes and identifies, based on templates, a recognition results structure as recognized from the information contained in a given OS template structure.
    /// For template identification, the function can be used, for example, in Figure Recognition, Barcode Recognition, or Forms Processing.
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="hPage">A page handle.</param>
    /// <param name="hFormTmplArray">A template array defining possible matching templates. The array of templates is returned by kRecLoadFormTemplateLibrary().</param>
    /// <param name="hFormTmplCollection">A form template collection handle containing the possible matching templates.</param>
    /// <param name="BestMatchingId">The match ID of the best matching template.</param>
    /// <param name="Confidence">Recognition confidence, as integer between 0 and 1000.</param>
    /// <param name="nMatching">Number of matching instances found.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecFindFormTemplate(Int32 sid, IntPtr hPage, [In] IntPtr[] hFormTmplArray,
      out IntPtr hFormTmplCollection, out IntPtr BestMatchingId, out Int32 Confidence, out Int32 nMatching)
    {
      // A null FormPath and -1 for both page limits mean the templates are matched irrespective of
      // library path and page range.
      return _kRecFindFormTemplateW(sid, hPage, hFormTmplArray, hFormTmplArray.Length,
        null,-1,-1,out hFormTmplCollection,out BestMatchingId, out Confidence, out nMatching );
    }

    /// <summary>
    /// Recognizes and identifies, based on templates, a recognition results structure as recognized from the information contained in a given OS template structure.
    /// For template identification, the function can be used, for example, in Figure Recognition, Barcode Recognition, or Forms Processing.
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="hPage">A page handle.</param>
    /// <param name="hFormTmplArray">A template array defining possible matching templates. The array of templates is returned by kRecLoadFormTemplateLibrary().</param>
    /// <param name="FormPath">Path and file name of the template library file that stores the templates. NULL to match the form templates irrespective of FormPath</param>
    /// <param name="FirstPage">The first page of the template library to be used in matching. -1 to match the form templates irrespective of FirstPage,must be less than LastPage</param>
    /// <param name="LastPage">The last page of the template library to be used in matching. -1 to match the form templates irrespective of LastPage, must be more than FirstPage</param>
    /// <param name="hFormTmplCollection">A form template collection handle containing the possible matching templates.</param>
    /// <param name="BestMatchingId">The match ID of the best matching template.</param>
    /// <param name="Confidence">Recognition confidence, as integer between 0 and 1000.</param>
    /// <param name="nMatching">Number of matching instances found.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecFindFormTemplate(Int32 sid, IntPtr hPage, [In] IntPtr[] hFormTmplArray, string FormPath, Int32 FirstPage, Int32 LastPage,
      out IntPtr hFormTmplCollection, out IntPtr BestMatchingId, out Int32 Confidence, out Int32 nMatching)
    {
      return _kRecFindFormTemplateW(sid, hPage, hFormTmplArray, hFormTmplArray.Length,
        FormPath,FirstPage,LastPage,out hFormTmplCollection,out BestMatchingId, out Confidence,out nMatching );
    }

    /// <summary>
    /// kRecGetFindFormTemplateInfoW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetFindFormTemplateInfoW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetFindFormTemplateInfoW(IntPtr hFormTmplCollection, out IntPtr pInfo);
    /// <summary>
    /// Gets information regarding the match instances associated with a particular form template collection, obtained by running kRecFindForm .
    /// </summary>
    /// <param name="hFormTmplCollection">A form template collection handle.</param>
    /// <param name="pInfo">A string value containing the information regarding the match instances is returned in pInfo</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetFindFormTemplateInfo(IntPtr hFormTmplCollection, out string pInfo)
    {
      RECERR re;
      IntPtr ptr;
      // The match information is copied to a managed string, then the native buffer is freed.
      re = _kRecGetFindFormTemplateInfoW(hFormTmplCollection,out ptr);
      pInfo = Marshal.PtrToStringUni(ptr);
      _kRecFree(ptr);
      return re;
    }

    /// <summary>
    /// kRecGetMatchingInfoW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetMatchingInfoW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetMatchingInfoW(IntPtr MatchId, out IntPtr FullName, out IntPtr FormPath, out int FormPage, out int PageCount);
    /// <summary>
    /// kRecGetMatchingInfoW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetMatchingInfoW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetMatchingInfoW(IntPtr MatchId, out IntPtr FullName, out IntPtr FormPath, out int FormPage, IntPtr PageCount);
    /// <summary>
    /// kRecGetMatchingInfoW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetMatchingInfoW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetMatchingInfoW(IntPtr MatchId, out IntPtr FullName, IntPtr FormPath, IntPtr FormPage, IntPtr PageCount);
    /// <summary>
    /// Gets relevant template information for a particular match instance.
    /// </summary>
    /// <param name="MatchId">The match ID for the match instance to be processed.</param>
    /// <param name="FullName">Acquired template full name.</param>
    /// <param name="FormPath">Path and file name of the template library file for which the template is saved. If the template is loaded individually, then the path and file name of the styles (*.STS) file.</param>
    /// <param name="FormPage">The form page index (0-based index).</param>
    /// <param name="PageCount">The number of pages in a form. 1 for a single page template.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetMatchingInfo(IntPtr MatchId, out string FullName, out string FormPath, out int FormPage, out int PageCount)
    {
      RECERR re;
      IntPtr fullnamePtr;
      IntPtr pathPtr;
      // The path and name are copied out, then both native buffers are freed. FormPage and
      // PageCount are written directly.
      re = _kRecGetMatchingInfoW(MatchId, out fullnamePtr, out pathPtr, out FormPage, out PageCount);
      FullName = Marshal.PtrToStringUni(fullnamePtr);
      FormPath = Marshal.PtrToStringUni(pathPtr);
      _kRecFree(fullnamePtr);
      _kRecFree(pathPtr);
      return re;
    }

    /// <summary>
    /// Gets relevant template information for a particular match instance.
    /// </summary>
    /// <param name="MatchId">The match ID for the match instance to be processed.</param>
    /// <param name="FullName">Acquired template full name.</param>
    /// <param name="FormPath">Path and file name of the template library file for which the template is saved. If the template is loaded individually, then the path and file name of the styles (*.STS) file.</param>
    /// <param name="FormPage">The form page index (0-based index).</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetMatchingInfo(IntPtr MatchId, out string FullName, out string FormPath, out int FormPage)
    {
      RECERR re;
      IntPtr fullnamePtr;
      IntPtr pathPtr;
      // IntPtr.Zero is passed where the page count is not requested, so the native side skips that
      // output.
      re = _kRecGetMatchingInfoW(MatchId, out fullnamePtr, out pathPtr, out FormPage,IntPtr.Zero);
      FullName = Marshal.PtrToStringUni(fullnamePtr);
      FormPath = Marshal.PtrToStringUni(pathPtr);
      _kRecFree(fullnamePtr);
      _kRecFree(pathPtr);
      return re;
    }

    /// <summary>
    /// Gets relevant template information for a particular match instance.
    /// </summary>
    /// <param name="MatchId">The match ID for the match instance to be processed.</param>
    /// <param name="FullName">Acquired template full name.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetMatchingInfo(IntPtr MatchId, out string FullName)
    {
      RECERR re;
      IntPtr fullnamePtr;
      // Only the full name is requested. The path, page and page-count outputs are passed as
      // IntPtr.Zero.
      re = _kRecGetMatchingInfoW(MatchId, out fullnamePtr, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
      FullName = Marshal.PtrToStringUni(fullnamePtr);
      _kRecFree(fullnamePtr);
      return re;
    }

    /// <summary>
    /// kRecSetCombCells wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecSetCombCells", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecSetCombCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, IntPtr pCells, int nCells);
    /// <summary>
    /// Sets cell information for the specified space pane zone.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed </param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="pCells">The cell details required.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecSetCombCells(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, COMB_CELL_INFO[] pCells)
    {
      IntPtr cellPtr = IntPtr.Zero;
      Int32 nCells = 0;
      RECERR re = 0;
      try 
      {
        // Elements are packed back to back into one unmanaged block, with element i at byte offset
        // i * SizeOf(COMB_CELL_INFO). With a null array, cellPtr stays IntPtr.Zero and nCells
        // stays 0, and the native call still runs with no cells.
        if (pCells != null)
        {
          // create the memory required
          cellPtr = Marshal.AllocHGlobal(pCells.Length * Marshal.SizeOf(typeof(COMB_CELL_INFO)));
          IntPtr ptr = cellPtr;
          for (int i = 0; i < pCells.Length; i++)
          {
            // fDeleteOld is false because the block is freshly allocated and holds no earlier
            // structure whose contents could be released.
            Marshal.StructureToPtr(pCells[i], ptr, false);
            ptr += Marshal.SizeOf(typeof(COMB_CELL_INFO));
          }
          nCells = pCells.Length;
        }

        re = _kRecSetCombCells(hPage, iiImg, xZone, cellPtr, nCells);
      }
      catch (Exception)
      {
       // Any exception during allocation, copying or the native call is reported as
       // RECERR_OutOfMemoryError and not rethrown.
       re = RECERR.RECERR_OutOfMemoryError;
      }
      finally
      {
        // The finally block releases the block on every path, including after an exception. The
        // native call must therefore not keep cellPtr beyond its return.
        if (cellPtr != IntPtr.Zero) 
          Marshal.FreeHGlobal(cellPtr);
      }
      return re;
    }
    
    /// <summary>
    /// kRecGetCombCells wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetCombCells", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetCombCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out IntPtr pCells, out int nCells);
    /// <summary>
    /// Get cell info for given paramters
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed </param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="pCells">Address of a to receive the required cell info</param>
    /// <param name="pnCells">Address of a variable in which the number of cells are returned in pCells.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetCombCells(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, out COMB_CELL_INFO[] pCells, out Int32 pnCells)
    {
      Int32 numCells = 0;
      pCells = null;
      pnCells = 0;
      RECERR re;
      IntPtr cellPtr;

      re = _kRecGetCombCells(hPage, iiImg, xZone, out cellPtr, out numCells);
      // Cells are read only when the count is positive. Otherwise pCells stays null and pnCells
      // stays 0.
      if (numCells > 0)
      {
        pCells = new COMB_CELL_INFO[numCells];
        IntPtr ptr = cellPtr;
        for (int i = 0; i < numCells; i++)
        {
          // This PtrToStructure overload fills an existing object, which requires COMB_CELL_INFO
          // to be a class with sequential or explicit layout.
          pCells[i] = new COMB_CELL_INFO();
          Marshal.PtrToStructure(ptr, pCells[i]);
          ptr += Marshal.SizeOf(typeof(COMB_CELL_INFO));
        }
        pnCells = numCells;
        // The native buffer is freed only after every element has been copied out, and only when
        // at least one cell was returned.
        _kRecFree(cellPtr);
      }
      return re;
    }

    /// <summary>
    /// kRecSetUserZoneFTEState wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecSetUserZoneFTEState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecSetUserZoneFTEState(IntPtr hPage, int nZone, FTE_ZONE_STATE state);
    /// <summary>
    /// Clear the user-defined status of the zone as a form template field.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed </param>
    /// <param name="nZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecClearUserZoneFTEState(IntPtr hPage, Int32 nZone)
    {
      // Clearing means setting the zone's state to FTE_ZONE_STATE_NONE through the same native
      // setter that assigns other states.
      return _kRecSetUserZoneFTEState(hPage, nZone, FTE_ZONE_STATE.FTE_ZONE_STATE_NONE);
    }

    /// <summary>
    /// kRecGetOCRZoneFormRecognitionState wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneFormRecognitionState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, out int pNumModChar, out IntPtr ppDataRuleName);
    /// <summary>
    /// kRecGetOCRZoneFormRecognitionState wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneFormRecognitionState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, out int pNumModChar, IntPtr ppDataRuleName);
    /// <summary>
    /// kRecGetOCRZoneFormRecognitionState wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneFormRecognitionState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, IntPtr pNumModChar, IntPtr ppDataRuleName);
    /// <summary>
    /// This function gets the Forms Recognition-related statistics for an OCR zone. 
    /// This function is normally used only with an automated zoning document view 
    /// template or other unknown document to get statistical data that will help 
    /// the developer decide whether the recognition result is good enough or if 
    /// further review is required.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed </param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="pInfo">format recognition results of the given OCR zone</param>
    /// <param name="pNumModChar">the number of characters which were suspected to be incorrect during recognition as indicated by the sudden decrease in letter probability. Not all errors can be suspected in this way. This is a way to approximate the ability of the OCR engine to understand that it may have made an error in recognition.</param>
    /// <param name="ppDataRuleName">name of the recognition data rule that was attached to the zone when it was created.</param>
    /// <returns>RECERR</returns>
    /// <remarks>if success, need to call buffer returned by OCR API.</remarks>
    public static RECERR kRecGetOCRZoneFormRecognitionState(IntPtr hPage,
      Int32 xZone,
      out FORMRECOGNITIONSTATE pInfo,
      out Int32 pNumModChar,
      out string ppDataRuleName)
    {
      RECERR re;
      IntPtr ptr = IntPtr.Zero;
      // The data rule name is copied into managed memory before its buffer is released.
      re = _kRecGetOCRZoneFormRecognitionState(hPage, xZone, out pInfo, out pNumModChar, out ptr);
      ppDataRuleName = Marshal.PtrToStringUni(ptr);
      _kRecFree(ptr);
      return re;
    }

    /// <summary>
    /// This function gets the Forms Recognition-related statistics for an OCR zone. 
    /// This function is normally used only with an automated zoning document view 
    /// template or other unknown document to get statistical data that will help 
    /// the developer decide whether the recognition result is good enough or if 
    /// further review is required.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed.</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index).</param>
    /// <param name="pInfo">format recognition results of the given OCR zone.</param>
    /// <param name="pNumModChar">the number of characters which were suspected to be incorrect during recognition as indicated by the sudden decrease in letter probability. Not all errors can be suspected in this way. This is a way to approximate the ability of the OCR engine to understand that it may have made an error in recognition.</param>
    /// <returns>RECERR</returns>
    /// <remarks>if success, need to call buffer returned by OCR API.</remarks>
    public static RECERR kRecGetOCRZoneFormRecognitionState(IntPtr hPage,
      Int32 xZone,
      out FORMRECOGNITIONSTATE pInfo,
      out Int32 pNumModChar)
    {
      // The data rule name is not requested, so its output pointer is IntPtr.Zero and nothing
      // needs to be freed.
      return _kRecGetOCRZoneFormRecognitionState(hPage, xZone, out pInfo, out pNumModChar, IntPtr.Zero);
    }

    /// <summary>
    /// This function gets the Forms Recognition-related statistics for an OCR zone. 
    /// This function is normally used only with an automated zoning document view 
    /// template or other unknown document to get statistical data that will help 
    /// the developer decide whether the recognition result is good enough or if 
    /// further review is required.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed.</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index).</param>
    /// <param name="pInfo">format recognition results of the given OCR zone.</param>
    /// <returns>RECERR</returns>
    /// <remarks>if success, need to call buffer returned by OCR API.</remarks>
    public static RECERR kRecGetOCRZoneFormRecognitionState(IntPtr hPage,
      Int32 xZone,
      out FORMRECOGNITIONSTATE pInfo)
    {
      // Both the suspect-character count and the data rule name are skipped by passing
      // IntPtr.Zero.
      return _kRecGetOCRZoneFormRecognitionState(hPage, xZone, out pInfo, IntPtr.Zero, IntPtr.Zero);
    }

    //-- Error related functions

    /// <summary>
    /// kRecGetLastErrorExW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLastErrorExW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLastErrorExW(out int ErrExt, out IntPtr ErrStr, IntPtr ErrXml);
    /// <summary>
    /// kRecGetLastErrorExW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLastErrorExW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLastErrorExW(out int ErrExt, out IntPtr ErrStr, out IntPtr ErrXml);
    /// <summary>
    /// kRecGetLastErrorExW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLastErrorExW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLastErrorExW(IntPtr ErrExt, out IntPtr ErrStr, IntPtr ErrXml);
    /// <summary>
    /// kRecGetLastErrorExW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLastErrorExW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLastErrorExW(out int ErrExt, IntPtr ErrStr, IntPtr ErrXml);
    /// <summary>
    /// kRecGetLastErrorExW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLastErrorExW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLastErrorExW(IntPtr ErrExt, IntPtr ErrStr, IntPtr ErrXml);
    /// <summary>
    /// kRecGetLastErrorExW wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLastErrorExW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLastErrorExW(IntPtr ErrExt, IntPtr ErrStr, out IntPtr ErrXml);
    /// <summary>
    /// Acquire error code information After kRecRecvImage failure.
    /// The function can be used when you need to acquire an error code string after an image recognition attempt fails. The error code string is stored in a buffer, the size of which is specified by the Size argument. The optional size of the error string is returned in lpdwActualSize.
    /// This function can also acquire the extended error code, which is described by the type RECERREXT structure or equivalent.
    /// </summary>
    /// <param name="ErrExt">The extended error code, returned in lpdwExtError. NULL to disregard.</param>
    /// <param name="ErrStr">Error code string, which specifies the error messages, returned in lpszErrorText.</param>
    /// <returns>RECERR</returns>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLastError(out int ErrExt, out string ErrStr)
    {
      RECERR re;
      IntPtr errStrPtr;
      // The XML output is skipped by passing IntPtr.Zero, so only the message string is freed
      // afterwards.
      re = _kRecGetLastErrorExW(out ErrExt, out errStrPtr, IntPtr.Zero);
      ErrStr = Marshal.PtrToStringUni(errStrPtr);
      _kRecFree(errStrPtr);
      return re;
    }

    /// <summary>
    /// Acquire error code information After kRecRecvImage failure.
    /// The function can be used when you need to acquire an error code string after an image recognition attempt fails.
    /// The error code string is stored in a buffer, the size of which is specified by the Size argument.
    /// The optional size of the error string is returned in lpdwActualSize.
    /// This function can also acquire the extended error code, which is described by the type RECERREXT structure or equivalent.
    /// This function can also be used to acquire XML-based error information.
    /// </summary>
    /// <param name="ErrExt">The extended error code, returned in lpdwExtError. NULL to disregard.</param>
    /// <param name="ErrStr">Error code string, which specifies the error messages, returned in lpszErrorText.</param>
    /// <param name="ErrXml">An XML string holding all extended error information.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLastError(out int ErrExt, out string ErrStr, out string ErrXml)
    {
      RECERR re;
      IntPtr errStrPtr;
      IntPtr errXMLPtr;
      // Both strings are copied into managed memory before their native buffers are freed.
      re = _kRecGetLastErrorExW(out ErrExt, out errStrPtr, out errXMLPtr);
      ErrStr = Marshal.PtrToStringUni(errStrPtr);
      ErrXml = Marshal.PtrToStringUni(errXMLPtr);
      _kRecFree(errStrPtr);
      _kRecFree(errXMLPtr);
      return re;
    }

    /// <summary>
    /// Acquire error code information After kRecRecvImage failure.
    /// The function can be used when you need to acquire an error code string after an image recognition attempt fails. The error code string is stored in a buffer, the size of which is specified by the Size argument. The optional size of the error string is returned in lpdwActualSize.
    ///</summary>
    /// <param name="ErrStr">Error code string, which specifies the error messages, returned in lpszErrorText.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLastError(out string ErrStr)
    {
      RECERR re;
      IntPtr errStrPtr;
      // The extended code and the XML are not requested, so those outputs are IntPtr.Zero.
      re = _kRecGetLastErrorExW(IntPtr.Zero, out errStrPtr, IntPtr.Zero);
      ErrStr = Marshal.PtrToStringUni(errStrPtr);
      _kRecFree(errStrPtr);
      return re;
    }

    /// <summary>
    /// Acquire error code information after kRecRecvImage failure.
    /// The function can be used when you need to acquire an error code string after an image recognition attempt fails. 
    /// This function can also acquire the extended error code, which is described by the type RECERREXT structure or equivalent.
    ///</summary>
    /// <param name="ErrExt">The extended error code, returned in lpdwExtError. NULL to disregard.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLastError(out int ErrExt)
    {
      // Only the extended code is requested. No string is produced, so nothing needs to be freed.
      return _kRecGetLastErrorExW(out ErrExt, IntPtr.Zero, IntPtr.Zero);
    }
    
    /// <summary>
    /// Acquire error code information after kRecRecvImage failure.
    /// The function can be used when you need to acquire an error code 
    ///</summary>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLastError()
    {
      // Every output is skipped. The call is made only for its RECERR result.
      return _kRecGetLastErrorExW(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
    }


    /// <summary>
    /// Gets extended error information related to an OCR Server error as XML string.
    ///</summary>
    /// <param name="ErrXml">An XML string holding all extended error information.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLastErrorEx(out string ErrXml)
    {
      RECERR re;
      IntPtr errXMLPtr;
      // Only the XML output is requested. The extended code and the message pointer are passed as
      // IntPtr.Zero.
      re = _kRecGetLastErrorExW(IntPtr.Zero, IntPtr.Zero, out errXMLPtr);
      ErrXml = Marshal.PtrToStringUni(errXMLPtr);
      _kRecFree(errXMLPtr);
      return re;
    }

    /// <summary>
    /// kRecGetErrorInfo wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetErrorInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RETCODEINFO _kRecGetErrorInfo(RECERR re, out IntPtr pErrSym);
    /// <summary>
    /// Returns information about an error code
    /// </summary>
    /// <param name="re">An error code whose properties are to be acquired.</param>
    /// <param name="pErrSym">Error code symbol</param>
    /// <returns>RETCODEINFO</returns>
    public static RETCODEINFO kRecGetErrorInfo(RECERR re, out string pErrSym)
    {
      RETCODEINFO ret;
      IntPtr npErrSym;
      ret = _kRecGetErrorInfo(re, out npErrSym);
      // The error symbol is read as an ANSI string, unlike the Unicode strings returned elsewhere
      // in this class.
      pErrSym = Marshal.PtrToStringAnsi(npErrSym);
      return ret;
    }

    /// <summary>
    /// kRecGetErrorUIText wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetErrorUIText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetErrorUIText(RECERR errCode, int errLong, string errStr, [Out] StringBuilder errUIText, ref int size);
    /// <summary>
    /// This function returns an error string that corresponds to the error code specified. It also takes OCR Server XML error string as an input parameter.
    /// </summary>
    /// <param name="errCode">Error code, to get the UI text for</param>
    /// <param name="errLong">Extended error code, returned by kRecGetLastError</param>
    /// <param name="errStr">Error code string, which specifies the error messages, returned in lpszErrorText.</param>
    /// <param name="errUIText">User friendly UI text, corresponding to the error code which was specified.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetErrorUIText(RECERR errCode, int errLong, string errStr, out string errUIText)
    {
      // determine the size of the out param.
      int uiTextSize = 0;
      // This is the first of two calls. It passes a null buffer so the native side only writes the
      // required length into uiTextSize. The second call then fills a StringBuilder of
      // exactly that capacity, so these two calls must stay in this order.
      _kRecGetErrorUIText(errCode, errLong, errStr, null, ref uiTextSize);
      StringBuilder errUITxt = new StringBuilder(uiTextSize);
      RECERR toRet = _kRecGetErrorUIText(errCode, errLong, errStr, errUITxt, ref uiTextSize);

      // remove trailing null
      if (errUITxt.Length > 0 && errUITxt[errUITxt.Length - 1] == 0)
      {
        errUITxt.Length--;
      }

      errUIText = errUITxt.ToString();
      return toRet;
    }

    /// <summary>
    /// kRecGetCellInfo wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetCellInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetCellInfo(IntPtr hPage, IMAGEINDEX iiImg, int xZone, int CellIndex, [In, Out] CELL_INFO pCellInfo);
    /// <summary>
    /// Get cell info for given paramters
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="CellIndex">Cell index to get the info on</param>
    /// <param name="pCellInfo">Address of a CELL_INFO structure to receive the required cell info</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetCellInfo(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, Int32 CellIndex, out CELL_INFO pCellInfo)
    {
      // A fresh instance is created so the native call has an object to fill. Any previous value
      // the caller held is not reused.
      pCellInfo = new CELL_INFO();
      return _kRecGetCellInfo(hPage, iiImg, xZone, CellIndex, pCellInfo);
    }
    
    /// <summary>
    /// kRecSplitCells wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecSplitCells", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecSplitCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, [MarshalAs(UnmanagedType.Bool)] bool bVertical, ref RECT pRect, POINT Position, int LineWidth, RLSTYLE LineStyle, int lineColor);
    /// <summary>
    /// Allows you to split one or more cells in a space pane
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration.</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="bVertical">Specifies the cell split direction, FALSE: horizontal split, TRUE: vertical split.</param>
    /// <param name="pRect">A management area location and dimension. NULL if the entire management area is in consideration.</param>
    /// <param name="Position">Position of of the line, relative to the management area.</param>
    /// <param name="LineWidth">The width of the line. More than 0.</param>
    /// <param name="LineStyle">The style of the line.</param>
    /// <param name="lineColor">The color of the line.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecSplitCells(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, [MarshalAs(UnmanagedType.Bool)] bool bVertical, RECT pRect, POINT Position, Int32 LineWidth, RLSTYLE LineStyle, Int32 lineColor)
    {
      // pRect is a by-value parameter here, so the native side gets a pointer to this method's
      // copy. Changes it makes to the rectangle do not reach the caller.
      return _kRecSplitCells(hPage, iiImg, xZone, bVertical, ref pRect, Position, LineWidth, LineStyle, lineColor);
    }
        
    /// <summary>
    /// kRecMergeCells wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecMergeCells", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecMergeCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, ref RECT pRect);
    /// <summary>
    /// Allows you to merge one or more cells in a space pane
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration.</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="pRect">A management area location and dimension. NULL if the entire management area is in consideration.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecMergeCells(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, RECT pRect)
    {
      // As in kRecSplitCells, the rectangle goes to the native call by reference to a local copy.
      return _kRecMergeCells(hPage, iiImg, xZone, ref pRect);
    }

   
    
    /// <summary>
    /// kRecGetCellName wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetCellName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetCellName(IntPtr hPage, int xZone, int cellIndex, out IntPtr pName);
    /// <summary>
    /// Acquire the space pane cell name or coordinates of the given zone in a page
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="cellIndex">Cell index to get the info on</param>
    /// <param name="name">Address of a variable to retrieve cell name or coordinates</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetCellName(IntPtr hPage, Int32 xZone, Int32 cellIndex, out string name)
    {
      IntPtr namePtr = IntPtr.Zero;
      RECERR re;
      re = _kRecGetCellName(hPage, xZone, cellIndex, out namePtr);
      // PtrToStringUni copies up to the null terminator and yields null when namePtr is zero.
      name = Marshal.PtrToStringUni(namePtr);
      return re;
    }

    /// <summary>
    /// kRecGetOCRCellName wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRCellName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRCellName(IntPtr hPage, int xZone, int cellIndex, out IntPtr pName);
    /// <summary>
    /// Acquire the space pane cell row and column name of the given zone in a page
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="cellIndex">Cell index to get the info on</param>
    /// <param name="name">Address of a variable to retrieve cell row and column name</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetOCRCellName(IntPtr hPage, Int32 xZone, Int32 cellIndex, out string name)
    {
      IntPtr namePtr = IntPtr.Zero;
      RECERR re;
      re = _kRecGetOCRCellName(hPage, xZone, cellIndex, out namePtr);
      // The row and column name is copied the same way and is null for a zero pointer.
      name = Marshal.PtrToStringUni(namePtr);
      return re;
    }

    /// <summary>
    /// kRecGetOCRTableCellText wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetOCRTableCellText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetOCRTableCellText(int sid, IntPtr hPage, int nZone, int nCell, out IntPtr pCellText, out int nMaxChars);
    /// <summary>
    /// This function gets the text for the given table OCR cell.
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="nZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="nCell">Cell index to get the info on</param>
    /// <param name="cellText">Cell text, cell content is the output parameter and results are placed in this string.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetOCRTableCellText(Int32 sid, IntPtr hPage, Int32 nZone, Int32 nCell, out string cellText)
    {
      IntPtr cellTextPtr = IntPtr.Zero;
      Int32 nMaxChars = 0;
      RECERR re;
      re = _kRecGetOCRTableCellText(sid, hPage, nZone, nCell, out cellTextPtr, out nMaxChars);
      // The cell text is copied up to its terminator, and the buffer is released after the copy.
      cellText = Marshal.PtrToStringUni(cellTextPtr);
      _kRecFree(cellTextPtr);
      return re;
    }
  

    /// <summary>
    /// kRecSetCells wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecSetCells", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecSetCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, CELL_INFO_Internal[] pCells, int nCells);
    /// <summary>
    /// Allows you to set configurable attributes of an individual cell in space pane zone
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="pCells">An array of cell info structure</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecSetCells(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, CELL_INFO[] pCells)
    {
      // Each CELL_INFO is converted to CELL_INFO_Internal, and the native side receives only that
      // converted array. A null pCells throws before the native call is reached.
      CELL_INFO_Internal[] cells = new CELL_INFO_Internal[pCells.Length];
      for (int i = 0; i < pCells.Length; i++)
        cells[i] = new CELL_INFO_Internal(pCells[i]);

      return _kRecSetCells(hPage, iiImg, xZone, cells, cells.Length);
    }
    
    /// <summary>
    /// kRecGetHSplitters wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetHSplitters", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetHSplitters(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out IntPtr splitters, out int count);
    /// <summary>
    /// This function gets the coordinates of the horizontal splitter lines in a space pane.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="splitters">A pointer to an array to receive the cell coordinates.</param>
    /// <returns>RECERR</returns>
    /// <remarks> If so, the function allocates memory for the array and places the pointer in it.</remarks>
    public static RECERR kRecGetHSplitters(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, out Int32[] splitters)
    {
      IntPtr splittersPtr;
      Int32 count = 0;
      RECERR re = _kRecGetHSplitters(hPage, iiImg, xZone, out splittersPtr, out count);
      // splitters is never null. It is an empty array when the count is 0, and the native buffer
      // is freed only when values were copied.
      splitters = new Int32[count];
      if (count > 0)
      {
        // The values are copied as 32-bit integers. For example, a count of 4 reads 16 bytes from
        // splittersPtr.
        Marshal.Copy(splittersPtr, splitters, 0, count);
        _kRecFree(splittersPtr);
      }

      return re;
    }

    /// <summary>
    /// kRecGetVSplitters wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetVSplitters", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetVSplitters(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out IntPtr splitters, out int count);
    /// <summary>
    /// This function gets the coordinates of the vertical splitter lines in a space pane.
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="xZone">The zone for which the details are to be acquired (1 based index)</param>
    /// <param name="splitters">A pointer to an array to receive the cell coordinates.</param>
    /// <returns>RECERR</returns>
    /// <remarks> If so, the function allocates memory for the array and places the pointer in it.</remarks>
    public static RECERR kRecGetVSplitters(IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, out Int32[] splitters)
    {
      IntPtr splittersPtr;
      Int32 count = 0;
      RECERR re = _kRecGetVSplitters(hPage, iiImg, xZone, out splittersPtr, out count);
      splitters = new Int32[count];
      if (count > 0)
      {
        // The same rules apply as for the horizontal splitters: the out array is empty when the
        // count is 0, and the buffer is freed only after a copy.
        Marshal.Copy(splittersPtr, splitters, 0, count);
        _kRecFree(splittersPtr);
      }

      return re;
    }
    
    /// <summary>
    /// Recognize a page in memory, or a disk file that was opened by kRecOpenFile
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecRecognize(Int32 sid, IntPtr hPage)
    {
      // The cast to string picks the overload that takes a string, which a bare null could not do
      // unambiguously.
      return kRecRecognize(sid, hPage, (string)null);
    }
    
    /// <summary>
    /// kRecGetLetters wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLetters", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLetters(IntPtr hPage, IMAGEINDEX iiImage, out IntPtr ppLetter, out int count);
    /// <summary>
    /// This function extracts the origin information of every bitmap from a recognized bitmap. 
    /// </summary>
    /// <param name="hPage">A page header handle for which the zone is to be processed</param>
    /// <param name="iiImage">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="ppLetter">The bitmaps that exist on the page must be put into the array. In this case, the origin information of the bitmaps is extracted.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLetters(IntPtr hPage, IMAGEINDEX iiImage, out LETTER[] ppLetter)
    {
      Int32 count = 0;
      IntPtr ptr;
      RECERR re = _kRecGetLetters(hPage, iiImage, out ptr, out count);
      // The out array is always created, empty when the count is 0. _kRecFree is still called on
      // ptr after the loop.
      ppLetter = new LETTER[count];
      IntPtr ip;
      ip = ptr;
      for (int z = 0; z < count; z++)
      {
        ppLetter[z] = new LETTER();
        // This overload fills the LETTER object created on the line above, so LETTER must be a
        // class with a fixed layout.
        Marshal.PtrToStructure(ip, ppLetter[z]);
        ip += Marshal.SizeOf(typeof(LETTER));
      }
      _kRecFree(ptr);
      return re;
    }

    /// <summary>
    /// kRecSetLetters wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecSetLetters", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecSetLetters(LETTERSTRENGTH towhere, IntPtr hPage, IMAGEINDEX iiImg, IntPtr lpLetter, int nLetters);
    /// <summary>
    /// This function returns a recognition results structure containing only updated bitmap information.
    /// </summary>
    /// <param name="towhere">Specifies how the letters are to be set, by one of the values described in the LETTERSTRENGTH type.</param>
    /// <param name="hPage">A handle to a page whose bitmaps are to be updated.</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="lpLetter">A array containing the updated bitmap information.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecSetLetters(LETTERSTRENGTH towhere, IntPtr hPage, IMAGEINDEX iiImg, LETTER[] lpLetter)
    {
      RECERR re;
      IntPtr dMem = IntPtr.Zero;
      try
      {
        // Letters are packed contiguously into one unmanaged block using the same stride rule as
        // the comb cells. A null array sends a zero pointer with a count of 0.
        if (lpLetter != null)
        {
          dMem = Marshal.AllocHGlobal(lpLetter.Length * Marshal.SizeOf(typeof(LETTER)));
          IntPtr ip = dMem;

          for (int z = 0; z < lpLetter.Length; z++)
          {
            Marshal.StructureToPtr(lpLetter[z], ip, false);
            ip += Marshal.SizeOf(typeof(LETTER));
          }

          re = _kRecSetLetters(towhere, hPage, iiImg, dMem, lpLetter.Length);

        }
        else
          re = _kRecSetLetters(towhere, hPage, iiImg, IntPtr.Zero, 0);
      }
      catch (Exception)
      {
        // Any exception along the way is reported as RECERR_OutOfMemoryError.
        re = RECERR.RECERR_OutOfMemoryError;
      }
      finally
      {
        // The letter block is released on every path, so the native side must not keep dMem after
        // _kRecSetLetters returns.
        if (dMem != IntPtr.Zero)
          Marshal.FreeHGlobal(dMem);
      }
      return re;
    }

    /// <summary>
    /// kRecGetLetterPalette wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetLetterPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetLetterPalette(IntPtr hPage, out IntPtr ppColours, out int count);
    /// <summary>
    /// This function gets the palette of a letter image in a OmniPage Document.
    /// </summary>
    /// <param name="hPage">A page from which the colours are to be acquired.</param>
    /// <param name="ppColours">RGB Values atored as an array of unsigned int.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetLetterPalette(IntPtr hPage, out uint[] ppColours)
    {
      Int32 count = 0;
      IntPtr ip;
      RECERR toRet = _kRecGetLetterPalette(hPage, out ip,out count);
      ppColours = new uint[count];
      // Copy the mem into the array.
      MoveMemory(ppColours, ip, Marshal.SizeOf(typeof(uint)) * count);
      _kRecFree(ip);
      return toRet;
    }
    
    /// <summary>
    /// kRecConvert2DTXT wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecConvert2DTXT", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecConvert2DTXT(int sid, [In] IntPtr[] ahPage, int nPage, string pFilename);
    /// <summary>
    /// Convert letter bitmaps of given pages in memory as given by corresponding kRecRecvImage() calls into a text file in text format
    /// A pointer to an array of recognition results structure/handle. Each element in the array is the recognition results structure of a page
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="ahPage">A page handle for which the zone is to be processed</param>
    /// <param name="pFilename">A pointer to the user allocated file name string.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecConvert2DTXT(Int32 sid, IntPtr[] ahPage, string pFilename)
    {
      // The array's own length is the page count, so every handle in ahPage is converted into the
      // one output file.
      return _kRecConvert2DTXT(sid, ahPage, ahPage.Length, pFilename);
    }

    /// <summary>
    /// Convert letter bitmaps of given pages in memory as given by corresponding kRecRecvImage() calls into a text file in text format
    /// A pointer to an array of recognition results structure/handle. Each element in the array is the recognition results structure of a page
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="ahPage">A page handle for which the zone is to be processed</param>
    /// <param name="pFilename">A pointer to the user allocated file name string.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecConvert2DTXT(Int32 sid, IntPtr ahPage, string pFilename)
    {
      // A single page is wrapped in a one-element array so the same native entry point handles
      // both overloads. The count is fixed at 1.
      return _kRecConvert2DTXT(sid, new IntPtr[] { ahPage }, 1, pFilename);
    }

    /// <summary>
    /// kRecConvert2DTXTEx wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecConvert2DTXTEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecConvert2DTXTEx(int sid, [In] IntPtr[] ahPage, int nPage, IMAGEINDEX iiImg, string pFilename);
    /// <summary>
    /// Convert letter bitmaps of given pages page-by-page in memory as given by corresponding kRecRecvImage() calls or file on disk into a text file in text format
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="ahPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="pFilename">A pointer to the user allocated file name string.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecConvert2DTXTEx(Int32 sid, IntPtr[] ahPage, IMAGEINDEX iiImg, string pFilename)
    {
      return _kRecConvert2DTXTEx(sid, ahPage, ahPage.Length, iiImg, pFilename);
    }

    /// <summary>
    /// Convert letter bitmaps of given pages page-by-page in memory as given by corresponding kRecRecvImage() calls or file on disk into a text file in text format
    /// </summary>
    /// <param name="sid">FTAPI session identifier</param>
    /// <param name="ahPage">A page handle for which the zone is to be processed</param>
    /// <param name="iiImg">The page image in which the zone is located, specified by one of the directives described in the IMAGEINDEX type enumeration</param>
    /// <param name="pFilename">A pointer to the user allocated file name string.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecConvert2DTXTEx(Int32 sid, IntPtr ahPage, IMAGEINDEX iiImg, string pFilename)
    {
      // A single page is wrapped in a one-element array with a count of 1, as in kRecConvert2DTXT.
      return _kRecConvert2DTXTEx(sid, new IntPtr[] { ahPage }, 1, iiImg, pFilename);
    }
    
    /// <summary>
    /// kRecGetChoiceStr wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetChoiceStr", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetChoiceStr(IntPtr hPage, out IntPtr ppChoices, out int nLen);
    /// <summary>
    /// Get tie around characters of zone.
    /// This should only be called when the application produces its own image of a results document, to avoid problemns with sizes, formats etc
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="ppChoices">Returned tie info of zone.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetChoiceStr(IntPtr hPage, out char[] ppChoices)
    {
      Int32 len = 0;
      IntPtr ptr;
      RECERR re = _kRecGetChoiceStr(hPage, out ptr, out len);
      // When the length is 0, the out array is null rather than empty, and no free is attempted.
      if (len != 0)
      {
        ppChoices = new char[len];
        // Marshal.Copy into a char array copies len UTF-16 units, that is 2 * len bytes. For
        // example, len 5 reads 10 bytes.
        Marshal.Copy(ptr, ppChoices, 0, len);
        _kRecFree(ptr);
        return re;
      }
      else
      {
        ppChoices = null;        
      }
      return re;
    }

    /// <summary>
    /// kRecGetSuggestionStr wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetSuggestionStr", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetSuggestionStr(IntPtr hPage, out IntPtr ppSuggestions, out int nLen);
    /// <summary>
    /// Get suggestion mode characters of zone.
    /// This should only be called when the application produces its own image of a results document, to avoid problemns with sizes, formats etc
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="ppSuggestions">Returned suggestion info of zone.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetSuggestionStr(IntPtr hPage, out char[] ppSuggestions)
    {
      Int32 len = 0;
      IntPtr ptr;
      RECERR re = _kRecGetSuggestionStr(hPage, out ptr, out len);
      // When the length is 0, ppSuggestions is null rather than an empty array.
      if (len != 0)
      {
        ppSuggestions = new char[len];
        Marshal.Copy(ptr, ppSuggestions, 0, len);
        _kRecFree(ptr);
        return re;
      }
      else
      {
        ppSuggestions = null;
      }
      return re;
    }
    
    /// <summary>
    /// kRecGetFontFaceStr wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetFontFaceStr", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetFontFaceStr(IntPtr hPage, out IntPtr ppFontFaces, out int nLen);
    /// <summary>
    /// Get fonts of zone
    ///This should only be called when the application produces its own image of a results document, to avoid problems with sizes, formats, etc
    /// </summary>
    /// <param name="hPage">A page handle for which the zone is to be processed</param>
    /// <param name="ppFontFaces">Returned font face info of zone</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetFontFaceStr(IntPtr hPage, out char[] ppFontFaces)
    {
      Int32 len = 0;
      IntPtr ptr;
      RECERR re = _kRecGetFontFaceStr(hPage, out ptr, out len);
      // ppFontFaces is always allocated, so it is an empty array rather than null when len is 0.
      ppFontFaces = new char[len];
      // Convert back the ASCII to UNICODE
      for (int x = 0; x < len; x++)
        ppFontFaces[x] = (char)Marshal.ReadByte(ptr, x);
      // Unlike the choice and suggestion readers, this method calls _kRecFree even when len is 0.
      _kRecFree(ptr);
      return re;
    }

    /// <summary>
    /// kRecGetModulesInfo wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecGetModulesInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecGetModulesInfo(out IntPtr ppModules, out UIntPtr count);
    /// <summary>
    /// Total number of OmniPage Build-in recognition Modules(OCR, FT, OTP)
    /// </summary>
    /// <param name="ppModules">Returns module list.</param>
    /// <returns>RECERR</returns>
    public static RECERR kRecGetModulesInfo(out KRECMODULEINFO[] ppModules)
    {
      IntPtr ptr;
      UIntPtr cnt = UIntPtr.Zero;
      RECERR re = _kRecGetModulesInfo(out ptr, out cnt);
      // The UIntPtr count is converted through uint to get an int array size.
      ppModules = new KRECMODULEINFO[(int)(uint)cnt];
      // KRECMODULEINFO entries are copied as raw bytes. The byte count is the element size times
      // the count, so the managed layout must match the native one byte for byte.
      MoveMemory(ppModules, ptr, Marshal.SizeOf(typeof(KRECMODULEINFO)) * (int)(uint)cnt);
      return re;
    }

    /// <summary>
    /// kRecSetIOStreamCB wrapper method.
    /// </summary>
    [DllImport("kernelapi", EntryPoint="kRecSetIOStreamCB", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private static extern RECERR _kRecSetIOStreamCB(_IOSTREAM_CB api);
    /// <summary>
    /// Sets host environment specific handler functions for I/O operations.
    /// </summary>
    /// <param name="api">IO api</param>
    /// <returns>RECERR_None if success, otherwise failed</returns>
    public static RECERR kRecSetIOStreamHandler(IOStreamCB api)
    {
      // The delegates are kept in the static g_StreamAPI so they stay reachable for as long as the
      // native engine holds their function pointers. If they lived only in locals, the garbage
      // collector could reclaim them while native code can still call back into them. Assigning a
      // new table drops the previous one, so the old handlers must not be needed by the engine
      // anymore.
      if (api != null)
      {
        // Populate the table, could do that in the constructor but this system protects against
        // 'locking out' others. IOStreamCB is too general to be sure.
        g_StreamAPI = new _IOSTREAM_CB();
        // Each entry binds one member of the caller's IOStreamCB. The whole table is handed to the
        // engine at once, so every slot has to be filled before _kRecSetIOStreamCB is called.
        g_StreamAPI.ropen_stream = new IOStreamCB.ROpenStreamDelegate(api.ROpenStreamCallBack);
        g_StreamAPI.rread_stream = new IOStreamCB.read_stream_fDelegate(api.Rread_stream_fCallBack);
        g_StreamAPI.rwrite_stream = new IOStreamCB.write_stream_fDelegate(api.Rwrite_stream_fCallBack);
        g_StreamAPI.rtell_stream = new IOStreamCB.tell_stream_fDelegate(api.Rtell_stream_fCallBack);
        g_StreamAPI.rseek_stream = new IOStreamCB.seek_stream_fDelegate(api.Rseek_stream_fCallBack);
        g_StreamAPI.rclose_stream = new IOStreamCB.RCloseStreamDelegate(api.RCloseStreamCallBack);
        g_StreamAPI.raccess_stream = new IOStreamCB.access_stream_fDelegate(api.Raccess_stream_fCallBack);
        g_StreamAPI.rcommit_stream = new IOStreamCB.commit_stream_fDelegate(api.Rcommit_stream_fCallBack);
        g_StreamAPI.rtrim_stream = new IOStreamCB.trim_stream_fDelegate(api.Rtrim_stream_fCallBack);
        g_StreamAPI.ris_stream = new IOStreamCB.is_stream_fDelegate(api.Ris_stream_fCallBack);
        _kRecSetIOStreamCB(g_StreamAPI);
      }
      else
      {
        // Passing null uninstalls the host handlers. The static reference is cleared and the
        // engine is told to stop using the table.
        g_StreamAPI = null;
        _kRecSetIOStreamCB(null);
      }
      // Both the install and the uninstall path report RECERR_None from this method.
      return RECERR.RECERR_None;
    }

  }
}
