/*
 * Wraps native kernelapi exports for punch-hole detection, document classification, classification
 * attribute and warning queries, scanner selection and setup, and settings lookup, turning native
 * out-pointers into managed strings and arrays. Most public methods follow one pattern: call a
 * private P/Invoke declaration that yields a RECERR plus a native pointer, copy the pointed-to
 * data into managed memory, release the native block with _kRecFree or _kRecDeleteScannerNames,
 * and return the native code unchanged. Struct arrays are walked by stepping a pointer by the
 * marshalled element size, and packed scanner-name lists by each string's byte length. Several
 * overloads only fill an optional native argument with IntPtr.Zero. The copy must happen before
 * the free, because the managed result is built from the native buffer.
 */
using System;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Galtarix.OmniPageCSDK.ArgTypes;  // CAPI belongs to namespace Galtarix.OmniPageCSDK

namespace Galtarix.OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {
        // kRecDetectPunchHoles(int sid, nint hPage, RECT ROIs, out RECT Holes) first pass version.
        //     The ROIs and Holes lists are private and managed by the OmniPage API. This wrapper will
        //     allocate and pass the result as C# array.
        public static RECERR kRecDetectPunchHoles(int sid, System.IntPtr hPage,
            RECT[] ROIs, out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            // Both start at zero, so if the native call writes nothing back, the empty-result
            // branch below is taken instead of reading from an invalid pointer.
            int nHoles = 0;
            IntPtr pHoles = IntPtr.Zero;

            // Only PHOLE_DETECT is passed, without PHOLE_REMOVE, so the page is asked to report
            // holes and not to erase them. ROIs.Length is read before the call, so a null ROIs
            // array throws NullReferenceException here; the overload without ROIs covers the
            // whole-page case.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, ROIs, ROIs.Length, ref pHoles, ref nHoles, PHOLE_FLAGS.PHOLE_DETECT, minDiameter, maxDiameter);
            // Either a null buffer or a zero count counts as no holes. Holes is then null rather
            // than an empty array, and ret is passed back untouched, so callers must test both the
            // return code and null.
            if (pHoles == IntPtr.Zero || nHoles == 0)
            {
                Holes = null;
                return ret;
            }

            // The finally block makes sure the native list is handed to _kRecFree even if the
            // managed allocation or the copy throws.
            try
            {
                Holes = new RECT[nHoles];
                // MoveMemory gets the destination array, the native pointer and a byte count of
                // nHoles times the marshalled RECT size. For example, if RECT marshals to 16
                // bytes, three holes mean 48 bytes copied.
                MoveMemory(Holes, pHoles, nHoles * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                // Freed only after the copy, because Holes now holds its own managed data and no
                // longer depends on the native buffer.
                _kRecFree(pHoles);
            }
            return ret;
        }

        // kRecDetectPunchHoles(int sid, nint hPage, out RECT Holes) first pass version.
        //     The ROIs and Holes lists are private and managed by the OmniPage API. This wrapper will
        //     allocate and pass the result as C# array.
        //     We use null to stand for empty ROIs ( all pics all over the page ).
        public static RECERR kRecDetectPunchHoles(int sid, System.IntPtr hPage,
            out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int nHoles = 0;
            IntPtr pHoles = IntPtr.Zero;

            // A null pointer with a count of zero is passed in place of an ROI array, which is how
            // this overload expresses the whole-page case.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, IntPtr.Zero, 0, ref pHoles, ref nHoles, PHOLE_FLAGS.PHOLE_DETECT, minDiameter, maxDiameter);
            // As in the ROI overload, a null pointer or a zero count yields a null Holes array and
            // the unchanged return code.
            if (pHoles == IntPtr.Zero || nHoles == 0)
            {
                Holes = null;
                return ret;
            }

            try
            {
                Holes = new RECT[nHoles];
                // The byte count scales with the RECT marshal size, for example 2 holes times 16
                // bytes gives 32 bytes if RECT marshals to 16.
                MoveMemory(Holes, pHoles, nHoles * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                // Released in finally so the native list does not outlive this call, whether or
                // not the copy succeeded.
                _kRecFree(pHoles);
            }
            return ret;
        }



        // kRecDetectAndRemovePunchHoles(int sid, nint hPage, RECT[] ROIs, out RECT[] Holes)
        // returns : all punchholes
        //     The ROIs and Holes lists are private and managed by the OmniPage API. This wrapper will
        //     allocate and pass the result as C# array.
        public static RECERR kRecDetectAndRemovePunchHoles(int sid, System.IntPtr hPage,
            RECT[] ROIs, out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int nHoles = 0;
            IntPtr pHoles = IntPtr.Zero;

            // Combining PHOLE_DETECT and PHOLE_REMOVE asks the native side both to report the
            // holes and to erase them from the page, so the page handle is modified by this call.
            // ROIs must not be null, since its Length is read first.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, ROIs, ROIs.Length, ref pHoles, ref nHoles,
                   PHOLE_FLAGS.PHOLE_DETECT | PHOLE_FLAGS.PHOLE_REMOVE, minDiameter, maxDiameter);
            // An empty result still returns ret unchanged; removal may have been attempted even
            // when no holes are reported back.
            if (pHoles == IntPtr.Zero || nHoles == 0)
            {
                Holes = null;
                return ret;
            }

            try
            {
                Holes = new RECT[nHoles];
                // Copies nHoles RECT entries as raw bytes into the freshly sized managed array
                // before the native list is freed.
                MoveMemory(Holes, pHoles, nHoles * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                _kRecFree(pHoles);
            }
            return ret;
        }

        // kRecDetectAndRemovePunchHoles(int sid, nint hPage, out RECT[] Holes)
        // returns : all punchholes
        //     The ROIs and Holes lists are private and managed by the OmniPage API. This wrapper will
        //     allocate and pass the result as C# array.
        //     We use null to stand for empty ROIs ( all pics all over the page ).
        public static RECERR kRecDetectAndRemovePunchHoles(int sid, System.IntPtr hPage,
            out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int nHoles = 0;
            IntPtr pHoles = IntPtr.Zero;

            // Same detect-and-remove flags as the ROI overload, but with a null ROI pointer and
            // zero count, so the whole page is searched and cleaned.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, IntPtr.Zero, 0, ref pHoles, ref nHoles,
                   PHOLE_FLAGS.PHOLE_DETECT | PHOLE_FLAGS.PHOLE_REMOVE, minDiameter, maxDiameter);
            if (pHoles == IntPtr.Zero || nHoles == 0)
            {
                Holes = null;
                return ret;
            }

            try
            {
                Holes = new RECT[nHoles];
                // The copy length is nHoles times the RECT marshal size, matching the array
                // allocated just above.
                MoveMemory(Holes, pHoles, nHoles * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                // The native hole list is released here on both the success path and the exception
                // path.
                _kRecFree(pHoles);
            }
            return ret;
        }



        /// <summary>
        /// Convenience overload that forwards to the five-argument kRecStartWriteImgEx with
        /// IntPtr.Zero as the fourth argument; img is marked [In], so it is only passed toward the
        /// native side.
        /// </summary>
        public static RECERR kRecStartWriteImgEx(int sid, [In]IMG_INFO img, START_CONV flags, out IntPtr handle)
        {
            return kRecStartWriteImgEx(sid, img, flags, IntPtr.Zero, out handle);
        }



        // C# specification of _kRecClassifyPage(int, nint, nint, out nint, out uint, out nint, out int, out bool)
        /// <summary>
        /// kRecClassifyPage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecClassifyPage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecClassifyPage(int sid, IntPtr hDCProject, IntPtr hPage, out IntPtr bestClass, out uint confidence, out IntPtr pClassifyInfo, out int nMatches, [MarshalAs(UnmanagedType.Bool)] out bool isClassfied);
        /// <summary>
        /// Classifies one page against the classification project and converts the native array of
        /// CLASSIFY_INFO records into a managed array. bestClass, confidence and isClassfied come
        /// straight from the native out-parameters.
        /// </summary>
        public static RECERR kRecClassifyPage(int sid, System.IntPtr hDCProject, System.IntPtr hPage,
            out IntPtr bestClass, out uint confidence, out CLASSIFY_INFO[] pClassifyInfos, out Boolean isClassfied)
        {
            // Pre-assigned so the outputs hold defined values before the native call;
            // pClassifyInfos stays null when no matches are reported.
            pClassifyInfos = null;
            bestClass = IntPtr.Zero;

            IntPtr pClassifyInfo = IntPtr.Zero;
            int nMatches = 0;
            //out with void* CLASSIFY_INFO did not marshal with CustomMarshaler
            RECERR retCode = _kRecClassifyPage(
                sid, hDCProject, hPage, out bestClass, out confidence, out pClassifyInfo, out nMatches, out isClassfied);

            // marshal the properties
            if (nMatches > 0)
            {
                // The match count alone decides whether entries are read; retCode is not consulted
                // before marshalling.
                pClassifyInfos = new CLASSIFY_INFO[nMatches];
                IntPtr pCurrent = pClassifyInfo;
                for (int i = 0; i < nMatches; i++)
                {
                    // Marshal.PtrToStructure with an existing object fills that object in place,
                    // which requires CLASSIFY_INFO to be a class with a defined layout; a value
                    // type would throw ArgumentException.
                    pClassifyInfos[i] = new CLASSIFY_INFO();
                    Marshal.PtrToStructure(pCurrent, pClassifyInfos[i]);
                    // Advances by the marshalled record size through a long cast; for example,
                    // with a 24-byte record the third entry starts 48 bytes past the base pointer.
                    pCurrent = (IntPtr)((long)pCurrent + Marshal.SizeOf(typeof(CLASSIFY_INFO)));
                }
                // The native block is released only on this branch, after every record has been
                // copied into managed objects.
                _kRecFree(pClassifyInfo); // free the array of pointers
            }

            // The native code is returned as-is, so a failure code can accompany a non-null
            // pClassifyInfos array.
            return retCode;
        }

        /// <summary>
        /// kRecGetDCTextProcessorResultW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCTextProcessorResultW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCTextProcessorResultW(IntPtr hDCProject, string pFileName, int nPage, int phase, out IntPtr pResult);
        // convert string out params to managed code
        internal static RECERR kRecGetDCTextProcessorResult(IntPtr hDCProject, String pFileName, Int32 nPage, Int32 phase, out String pResult)
        {
            // Not initialized, because the out parameter of the native call assigns it in every
            // case.
            IntPtr pStr;
            RECERR ret = _kRecGetDCTextProcessorResultW(hDCProject, pFileName, nPage, phase,out pStr);
            // Read as a UTF-16 string to match the W entry point; Marshal.PtrToStringUni returns
            // null when the pointer is zero, so pResult may be null.
            pResult = Marshal.PtrToStringUni(pStr);
            // Frees the native string after it has been copied into the managed string.
            _kRecFree(pStr);
            return ret;
        }


        /*
        // [Class Interface]
        */

        // C# specification of _kRecClassifyDocument(int, nint, String, int, out nint, out uint, out nint, out int, out bool)
        /// <summary>
        /// kRecClassifyDocument wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecClassifyDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecClassifyDocument(int sid, IntPtr hDCProject, string pFileName, int nPage, out IntPtr phDCBestClass, out uint confidence, out IntPtr pClassifyInfo, out int nClasses, [MarshalAs(UnmanagedType.Bool)] out bool isConfident);
        /// <summary>
        /// Classifies a page of an image file given by name and page index, following the same
        /// pattern as kRecClassifyPage: call, then walk the returned record array by element size
        /// and free it.
        /// </summary>
        public static RECERR kRecClassifyDocument(int sid, System.IntPtr hDCProject, System.String pFileName,
            Int32 nPage, out IntPtr phDCBestClass, out uint confidence, out CLASSIFY_INFO[] pClassifyInfo, out Boolean isConfident)
        {
            pClassifyInfo = null;
            IntPtr pInfos = IntPtr.Zero;
            int nClasses = 0;


            // Set before the call so the out parameter is definitely assigned; the native call
            // overwrites it anyway.
            phDCBestClass = IntPtr.Zero;

            // confidence is pre-zeroed for the same reason and is then replaced by the native
            // value.
            confidence = 0;

            //out with void* CLASSIFY_INFO did not marshal with CustomMarshaler
            RECERR retCode = _kRecClassifyDocument(sid, hDCProject, pFileName, nPage, out phDCBestClass, out confidence, out pInfos, out nClasses, out isConfident);

            // marshal the properties
            if (nClasses > 0)
            {
                // Records are marshalled only when nClasses is positive; a zero or negative count
                // leaves pClassifyInfo null.
                pClassifyInfo = new CLASSIFY_INFO[nClasses];
                IntPtr pCurrent = pInfos;
                for (int i = 0; i < nClasses; i++)
                {
                    pClassifyInfo[i] = new CLASSIFY_INFO();
                    // Fills the freshly created CLASSIFY_INFO object in place from native memory
                    // at pCurrent.
                    Marshal.PtrToStructure(pCurrent, pClassifyInfo[i]);
                    // Steps to the next record; for example, with a 32-byte record, entry i is
                    // read at base plus 32 times i.
                    pCurrent = (IntPtr)((long)pCurrent + Marshal.SizeOf(typeof(CLASSIFY_INFO)));
                }
                // Released after the loop so that every record has been copied before the native
                // array goes away.
                _kRecFree(pInfos); // free the array of pointers
            }

            return retCode;
        }

        // C# specification of _kRecClassifyText(int, nint, String, out nint, out uint, out nint, out int, out bool)
        /// <summary>
        /// kRecClassifyText wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecClassifyText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecClassifyText(int sid, IntPtr hDCProject, string pText, out IntPtr phDCBestClass, out uint confidence, out IntPtr pClassifyInfo, out int nClasses, [MarshalAs(UnmanagedType.Bool)] out bool isConfident);
        /// <summary>
        /// Classifies a text string instead of a page or file, with the same out-parameter handling
        /// and the same record-array marshalling as the other two classify wrappers.
        /// </summary>
        public static RECERR kRecClassifyText(int sid, System.IntPtr hDCProject, System.String pText,
            out IntPtr phDCBestClass, out uint confidence, out CLASSIFY_INFO[] pClassifyInfo, out Boolean isConfident)
        {
            pClassifyInfo = null;
            IntPtr pInfos = IntPtr.Zero;
            int nClasses = 0;


            // Definitely assigned before the call; the value the native side writes replaces it.
            phDCBestClass = IntPtr.Zero;

            confidence = 0;

            //out with void* CLASSIFY_INFO did not marshal with CustomMarshaler
            RECERR retCode = _kRecClassifyText(sid, hDCProject, pText, out phDCBestClass, out confidence, out pInfos, out nClasses, out isConfident);

            // marshal the properties
            if (nClasses > 0)
            {
                // One managed object per reported class, sized from the native count.
                pClassifyInfo = new CLASSIFY_INFO[nClasses];
                IntPtr pCurrent = pInfos;
                for (int i = 0; i < nClasses; i++)
                {
                    pClassifyInfo[i] = new CLASSIFY_INFO();
                    Marshal.PtrToStructure(pCurrent, pClassifyInfo[i]);
                    // Pointer arithmetic goes through long, so it also works when IntPtr is 64
                    // bits wide.
                    pCurrent = (IntPtr)((long)pCurrent + Marshal.SizeOf(typeof(CLASSIFY_INFO)));
                }
                // The native array is freed only after all nClasses records are copied.
                _kRecFree(pInfos); // free the array of pointers
            }

            return retCode;
        }


        /// <summary>
        /// kRecGetDCClassName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCClassName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCClassName(IntPtr hDCClass, out IntPtr ppName);
        // convert string out params to managed code
        public static RECERR kRecGetDCClassName(System.IntPtr hDCClass, out System.String ppName)
        {
            // Starts as zero so the variable has a known value before the native call writes it.
            System.IntPtr pStr = System.IntPtr.Zero;
            // CharSet.Ansi on the import affects no parameter here, because the name comes back as
            // a raw pointer rather than a marshalled string.
            RECERR ret = _kRecGetDCClassName(hDCClass, out pStr);
            // The text is read as UTF-16; a zero pointer yields a null name.
            ppName = System.Runtime.InteropServices.Marshal.PtrToStringUni(pStr);
            // The native string is freed after the managed copy exists.
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetDCClassFolder wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCClassFolder", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCClassFolder(IntPtr hDCClass, out IntPtr ppFolder);
        /// <summary>
        /// Returns the class folder as a managed string, read as UTF-16 and then freed with
        /// _kRecFree.
        /// </summary>
        public static RECERR kRecGetDCClassFolder(System.IntPtr hDCClass, out System.String ppFolder)
        {
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCClassFolder(hDCClass, out pStr);
            ppFolder = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetDCClassAttribute wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCClassAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCClassAttribute(IntPtr hDCClass, string pKey, out IntPtr ppValue);
        /// <summary>
        /// pKey is marshalled as UTF-16 through CharSet.Unicode, and the returned value pointer is
        /// read as UTF-16 and freed.
        /// </summary>
        public static RECERR kRecGetDCClassAttribute(System.IntPtr hDCClass, System.String pKey, out System.String ppValue)
        {
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCClassAttribute(hDCClass, pKey, out pStr);
            ppValue = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetNextDCClassAttribute wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetNextDCClassAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetNextDCClassAttribute(IntPtr hDCClass, string pprevKey, out IntPtr ppKey, out IntPtr ppValue);
        /// <summary>
        /// Enumeration step: the caller passes the previous key and receives the next key and its
        /// value, so repeated calls walk a class's attributes.
        /// </summary>
        public static RECERR kRecGetNextDCClassAttribute(System.IntPtr hDCClass, System.String pprevKey, out System.String ppKey, out System.String ppValue)
        {
            System.IntPtr pKey = IntPtr.Zero;
            System.IntPtr pValue = IntPtr.Zero;

            RECERR ret = _kRecGetNextDCClassAttribute(hDCClass, pprevKey, out pKey, out pValue);

            // Both strings are copied before either native pointer is freed.
            ppKey = Marshal.PtrToStringUni(pKey);
            ppValue = Marshal.PtrToStringUni(pValue);
            // Key and value are separate native allocations, so each is freed on its own.
            _kRecFree(pKey);
            _kRecFree(pValue);
            return ret;
        }

        /// <summary>
        /// kRecGetDCDocumentOriginalPath wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCDocumentOriginalPath", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCDocumentOriginalPath(IntPtr hDCDocument, out IntPtr ppPath, out int nPage);
        /// <summary>
        /// Returns the path the document was read from plus a page number; nPage is passed straight
        /// through from the native out-parameter.
        /// </summary>
        public static RECERR kRecGetDCDocumentOriginalPath(System.IntPtr hDCDocument, out System.String ppPath, out Int32 nPage)
        {
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCDocumentOriginalPath(hDCDocument, out pStr, out nPage);
            // The path is read as UTF-16 whatever the import's CharSet says, since it arrives as a
            // raw pointer.
            ppPath = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetDCDocumentAttribute wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCDocumentAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCDocumentAttribute(IntPtr hDCDocument, string Key, out IntPtr Value);
        /// <summary>
        /// Looks up one document attribute by key; Key goes out as UTF-16 and Value comes back as a
        /// freed-after-copy UTF-16 string.
        /// </summary>
        public static RECERR kRecGetDCDocumentAttribute(System.IntPtr hDCDocument, System.String Key, out System.String Value)
        {
            System.IntPtr pStr = IntPtr.Zero;
            RECERR ret = _kRecGetDCDocumentAttribute(hDCDocument, Key, out pStr);
            Value =  Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetNextDCDocumentAttribute wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetNextDCDocumentAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetNextDCDocumentAttribute(IntPtr hDCDocument, string prevKey, out IntPtr ppKey, out IntPtr ppValue);
        /// <summary>
        /// Document counterpart of kRecGetNextDCClassAttribute: feed back the previous key to get
        /// the next key and value pair.
        /// </summary>
        public static RECERR kRecGetNextDCDocumentAttribute(System.IntPtr hDCDocument, System.String prevKey, out System.String ppKey, out System.String ppValue)
        {
            System.IntPtr pKey = IntPtr.Zero;
            System.IntPtr pValue = IntPtr.Zero;
            RECERR ret = _kRecGetNextDCDocumentAttribute(hDCDocument, prevKey, out pKey, out pValue);
            ppKey = Marshal.PtrToStringUni(pKey);
            ppValue = Marshal.PtrToStringUni(pValue);
            // Key and value pointers are freed one by one after both managed strings are built.
            _kRecFree(pKey);
            _kRecFree(pValue);
            return ret;
        }

        /// <summary>
        /// kRecGetDCDocumentWarningsW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCDocumentWarningsW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCDocumentWarningsW(IntPtr hDCDocument, out IntPtr text);
        /// <summary>
        /// Calls the W entry point and returns the document's warning text as a managed string.
        /// </summary>
        public static RECERR kRecGetDCDocumentWarnings(System.IntPtr hDCDocument, out System.String text)
        {
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCDocumentWarningsW(hDCDocument, out pStr);
            // A zero pointer produces a null text, not an empty string.
            text = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }


        /// <summary>
        /// kRecGetDCClassWarningsW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCClassWarningsW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCClassWarningsW(IntPtr hDCClass, out IntPtr text);
        /// <summary>
        /// Same pattern for class warnings: read the UTF-16 text, free the native string, return
        /// the native code.
        /// </summary>
        public static RECERR kRecGetDCClassWarnings(System.IntPtr hDCClass, out System.String text)
        {
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCClassWarningsW(hDCClass, out pStr);
            text = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }


        /// <summary>
        /// kRecGetDCProjectWarningsW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCProjectWarningsW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCProjectWarningsW(IntPtr hDCProject, out IntPtr text);
        /// <summary>
        /// Project-level warnings, handled exactly like the document and class warning wrappers.
        /// </summary>
        public static RECERR kRecGetDCProjectWarnings(System.IntPtr hDCProject, out System.String text)
        {
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCProjectWarningsW(hDCProject, out pStr);
            text = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetDCLogFileName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCLogFileName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCLogFileName(IntPtr hDCProject, string pFileName, int nPage, out IntPtr pLogFileName);
        /// <summary>
        /// pFileName goes out as an ANSI string under CharSet.Ansi, while the returned log file
        /// name is read as UTF-16.
        /// </summary>
        internal static RECERR kRecGetDCLogFileName(IntPtr hDCProject, String pFileName, Int32 nPage, out String pLogFileName)
        {
            IntPtr pStr;
            RECERR ret = _kRecGetDCLogFileName(hDCProject, pFileName, nPage, out pStr);
            // Copied before the free so pLogFileName does not point into released memory.
            pLogFileName = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetImgFileExtensions wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgFileExtensions", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgFileExtensions(IMF_FORMAT format, out IntPtr extensions);
        /// <summary>
        /// Returns the file extension text for one image format as a single managed string, without
        /// splitting it.
        /// </summary>
        public static RECERR kRecGetImgFileExtensions(IMF_FORMAT format, out String extensions)
        {
            IntPtr pStr;
            RECERR ret = _kRecGetImgFileExtensions(format, out pStr);
            // Read as UTF-16 from the raw pointer, then freed on the next line.
            extensions = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetDCMetaWords wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCMetaWords", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCMetaWords(IntPtr hDCProject, LANGUAGES lang, out IntPtr pMetaWordsXml);
        public static RECERR kRecGetDCMetaWords(System.IntPtr hDCProject, LANGUAGES lang, out System.String pMetaWordsXml)
        {
            // The String.Empty default is overwritten whatever the native call does, so a zero
            // pointer still ends as null and not empty.
            pMetaWordsXml = String.Empty;
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCMetaWords(hDCProject, lang, out pStr);
            // Copies the returned text, described by its name as XML, into a managed string before
            // the native buffer is freed.
            pMetaWordsXml = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }
        /// <summary>
        /// kRecGetDCStopWords wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCStopWords", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCStopWords(IntPtr hDCProject, LANGUAGES lang, out IntPtr pStopWords);
        public static RECERR kRecGetDCStopWords(System.IntPtr hDCProject, LANGUAGES lang, out System.String pStopWords)
        {
            // As with the meta words, this default is replaced unconditionally on the lines below.
            pStopWords = String.Empty;
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCStopWords(hDCProject, lang, out pStr);
            // The stop-word text for the given language is read as UTF-16.
            pStopWords = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }
        /// <summary>
        /// kRecGetDCClassNGrams wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetDCClassNGrams", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetDCClassNGrams(IntPtr hDCClass, LANGUAGES lang, out IntPtr pNGramsXml);
        public static RECERR kRecGetDCClassNGrams(System.IntPtr hDCClass, LANGUAGES lang, out System.String pNGramsXml)
        {
            // Pre-assigned but always overwritten once the native call returns.
            pNGramsXml = String.Empty;
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecGetDCClassNGrams(hDCClass, lang, out pStr);
            // Class n-gram text for one language, copied and then freed.
            pNGramsXml = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }
        /// <summary>
        /// kRecCheckDCProject wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCheckDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCheckDCProject(int sid, IntPtr hDCProject, out IntPtr pInfo);
        /// <summary>
        /// Checks the classification project and returns a text report through pInfo, read as
        /// UTF-16 and then freed.
        /// </summary>
        public static RECERR kRecCheckDCProject(Int32 sid, System.IntPtr hDCProject, out System.String pInfo)
        {
            pInfo = String.Empty;
            System.IntPtr pStr = System.IntPtr.Zero;
            RECERR ret = _kRecCheckDCProject(sid, hDCProject, out pStr);
            pInfo = Marshal.PtrToStringUni(pStr);
            _kRecFree(pStr);
            return ret;
        }

        /// <summary>
        /// ClassifyPageT wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="ClassifyPageT", CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _ClassifyPageT(string pLibraryPath, string pFileName, [Out] StringBuilder pMatch, int nMatchLen);
        /*
        // [Platform Interface]
        */
        //Convert REC_TCHAR[REC_MAX_PATH] to TStr
        internal static RECERR ClassifyPageT(string pLibraryPath, string FileName, out string pMatch)
        {
            // The buffer's capacity is REC_MAX_PATH characters, and that Capacity value is passed
            // as the buffer length so the native side knows how much it may write.
            StringBuilder pMatchBPath = new StringBuilder(REC_MAX_PATH);
            // CharSet.Auto lets the runtime choose the string width for both path arguments and
            // the StringBuilder buffer.
            RECERR retVal = _ClassifyPageT(pLibraryPath, FileName, pMatchBPath, pMatchBPath.Capacity);
            // ToString returns the characters up to the native terminator; the buffer is owned by
            // the managed side, so nothing needs freeing.
            pMatch = pMatchBPath.ToString();
            return retVal;
        }




        /// <summary>
        /// kRecGetOCRCellInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRCellInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRCellInfo(IntPtr hPage, IMAGEINDEX iiImg, int xZone, int CellIndex, [In, Out] CELL_INFO pCellInfo);
        // [OCR Analysis] - custom marhsaling forced manual marshaling
        public static RECERR kRecGetOCRCellInfo(System.IntPtr hPage, IMAGEINDEX iiImg, Int32 xZone, Int32 CellIndex, out CELL_INFO pCellInfo)
        {
            // A new CELL_INFO object is created first because the native call fills an existing
            // instance; [In, Out] on a reference type copies its fields both ways across the call.
            pCellInfo = new CELL_INFO();
            return _kRecGetOCRCellInfo(hPage, iiImg, xZone, CellIndex, pCellInfo);
        }

        [DllImport("kernelapi", EntryPoint="kRecGetAutoBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetAutoBarTypes(int sid, [Out] BAR_ENA[] pBarEna);
        public static RECERR kRecGetAutoBarTypes(Int32 sid, out BAR_ENA[] pBarEna)
        {
            // The array length equals BAR_ENA_TYPE.BECount, one slot per enum member; [Out] lets
            // the native side write into the managed array.
            pBarEna = new BAR_ENA[(int)BAR_ENA_TYPE.BECount];
            return _kRecGetAutoBarTypes(sid, pBarEna);
        }

        /*
        // [Scanner API]
        */


        /// <summary>
        /// kRecGetAllScanners wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetAllScanners", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetAllScanners(out int nScanners, out IntPtr pScanners);
        /// <summary>
        /// kRecDeleteScannerNames wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecDeleteScannerNames", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecDeleteScannerNames(IntPtr pScanners);
        // kRecGetScannerNames/[in sid]
        //     The array of strings is private and managed by the OmniPage API. This wrapper will
        //     allocate and pass the result as C# array.
        public static RECERR kRecGetAllScanners(out string[] pScanners)
        {
            // Str receives one native block holding the scanner names back to back; nScanners says
            // how many names are in it.
            IntPtr Str = IntPtr.Zero;
            int nScanners = 0;

            RECERR ret = _kRecGetAllScanners(out nScanners, out Str);
            // Only the count is tested, not ret; zero scanners yields a null array rather than an
            // empty one.
            if (nScanners == 0)
            {
                pScanners = null;
                return ret;
            }

            // The finally hands the block to _kRecDeleteScannerNames, a separate release call from
            // _kRecFree, once copying is finished or has failed.
            try
            {
                pScanners = new string[nScanners];
                IntPtr pStr = Str;
                for (int i = 0; i < nScanners; i++)
                {
                    // Reads one null-terminated UTF-16 name starting at the current pointer.
                    pScanners[i] = Marshal.PtrToStringUni(pStr);
                    // Skips the name's characters at two bytes each plus the two-byte terminator;
                    // for example, after a 4-character name the next one begins 10 bytes further
                    // on.
                    pStr = (IntPtr)((long)pStr + (pScanners[i].Length * 2) + 2);
                }
            }
            finally
            {
                _kRecDeleteScannerNames(Str);
            }

            return ret;
        }


        /// <summary>
        /// kRecGetScanners wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScanners", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetScanners(int sid, out int nScanners, out IntPtr pScanners);
        public static RECERR kRecGetScanners(int sid, out string[] pScanners)
        {
            IntPtr Str = IntPtr.Zero;
            int nScanners = 0;

            // Per-session variant of kRecGetAllScanners: the same packed-name block and walk,
            // scoped by sid.
            RECERR ret = _kRecGetScanners(sid, out nScanners, out Str);
            // A zero count returns a null array together with the unchanged native code.
            if (nScanners == 0)
            {
                pScanners = null;
                return ret;
            }

            try
            {
                pScanners = new string[nScanners];
                IntPtr pStr = Str;
                for (int i = 0; i < nScanners; i++)
                {
                    pScanners[i] = Marshal.PtrToStringUni(pStr);
                    // Byte offset per name is Length times 2 plus 2, which assumes exactly one
                    // UTF-16 terminator between names.
                    pStr = (IntPtr)((long)pStr + (pScanners[i].Length * 2) + 2);
                }
            }
            finally
            {
                // The packed block is released through the scanner-name deletion call, not through
                // _kRecFree.
                _kRecDeleteScannerNames(Str);
            }

            return ret;
        }


        /// <summary>
        /// kRecScanInit wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecScanInit", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecScanInit(IntPtr hWnd, string pScanIni, SCAN_INI iniLoc, string pISIScustID);
        /// <summary>
        /// Plain pass-through; both strings are marshalled as ANSI because of the import's
        /// CharSet.Ansi.
        /// </summary>
        public static RECERR kRecScanInit(
            IntPtr hWnd,
            String pScanIni ,
            SCAN_INI iniLoc ,
            String pISIScustID )
        {
            return _kRecScanInit(hWnd,pScanIni,iniLoc,pISIScustID);
        }
        
        /// <summary>
        /// Overload without a window handle; IntPtr.Zero is passed as hWnd.
        /// </summary>
        public static RECERR kRecScanInit(
            String pScanIni ,
            SCAN_INI iniLoc ,
            String pISIScustID )
        {
            return _kRecScanInit(IntPtr.Zero, pScanIni, iniLoc, pISIScustID);
        }


        /// <summary>
        /// Forwards to the overload that takes a window handle, passing IntPtr.Zero for it.
        /// </summary>
        public static RECERR kRecScannerWizard(String pProduct)
        {
            return kRecScannerWizard(IntPtr.Zero, pProduct);
        }

        /// <summary>
        /// Same forwarding with a zero window handle; pScanner, pProduct and bSilent go through
        /// unchanged.
        /// </summary>
        public static RECERR kRecScannerWizardByName(String pScanner, String pProduct, Boolean bSilent)
        {
            return kRecScannerWizardByName(IntPtr.Zero, pScanner, pProduct, bSilent);
        }



        /// <summary>
        /// kRecSetScannerSelected wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetScannerSelected", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetScannerSelected(int sid, string pScanner, IntPtr pbNotAvailable);
        /// <summary>
        /// IntPtr.Zero is passed for pbNotAvailable, so the native side is not given a place to
        /// report availability; pScanner is sent as UTF-16.
        /// </summary>
        public static RECERR kRecSetScannerSelected(Int32 sid, System.String pScanner)
        {
            return _kRecSetScannerSelected(sid, pScanner, IntPtr.Zero);
        }


        /// <summary>
        /// kRecGetScannerSelected wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScannerSelected", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetScannerSelected(int sid, out IntPtr pScanner);
        public static RECERR kRecGetScannerSelected(Int32 sid, out System.String pScanner)
        {
            // Zero-initialized before the native call writes the selected scanner's name pointer.
            IntPtr pStr = IntPtr.Zero;
            RECERR ret = _kRecGetScannerSelected(sid, out pStr);
            // Read as UTF-16 from the raw pointer; a zero pointer gives a null name.
            pScanner = Marshal.PtrToStringUni(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetScanner wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScanner", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetScanner(int sid, out IntPtr pScanner);
        /// <summary>Identical to kRecGetScannerSelected.</summary>
        public static RECERR kRecGetScanner(Int32 sid, out System.String pScanner)
        {
            // Same handling as kRecGetScannerSelected, but calling the kRecGetScanner entry point.
            IntPtr pStr = IntPtr.Zero;
            RECERR ret = _kRecGetScanner(sid, out pStr);
            // The name is copied into a managed string directly from the returned pointer.
            pScanner = Marshal.PtrToStringUni(pStr);
            return ret;
        }

        /// <summary>
        /// kRecGetScannerManufacturer wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScannerManufacturer", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetScannerManufacturer(int sid, [Out] StringBuilder pManufacturer, int buflen);
        public static RECERR kRecGetScannerManufacturer(Int32 sid, out System.String pManufacturer)
        {
            // Unlike the pointer-returning getters, this one lends the native side a managed
            // buffer of 256 characters, so there is nothing to free afterwards.
            StringBuilder sb = new StringBuilder(256);
            // The length argument matches the StringBuilder capacity; under CharSet.Ansi the
            // buffer is passed as ANSI and converted back on return.
            RECERR ret = _kRecGetScannerManufacturer(sid, sb, 256);
            pManufacturer = sb.ToString();
            return ret;
        }

        /// <summary>
        /// kRecGetScannerModel wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScannerModel", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetScannerModel(int sid, [Out] StringBuilder pModel, int buflen);
        public static RECERR kRecGetScannerModel(Int32 sid, out System.String pModel)
        {
            // Same fixed 256-character caller-owned buffer as the manufacturer query.
            StringBuilder sb = new StringBuilder(256);
            RECERR ret = _kRecGetScannerModel(sid, sb, 256);
            // The result ends at the first terminator the native side wrote into the buffer.
            pModel = sb.ToString();
            return ret;
        }

        /// <summary>
        /// kRecGetScannerVersion wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScannerVersion", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetScannerVersion(int sid, [Out] StringBuilder pVersion, int buflen);
        public static RECERR kRecGetScannerVersion(Int32 sid, out System.String pVersion)
        {
            // Fixed-size buffer again; the 256 passed as buflen must stay in step with the
            // capacity given to the StringBuilder.
            StringBuilder sb = new StringBuilder(256);
            RECERR ret = _kRecGetScannerVersion(sid, sb, 256);
            pVersion = sb.ToString();
            return ret;
        }

        /// <summary>
        /// kRecGetScannerSizesSupported wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetScannerSizesSupported", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR kRecGetScannerSizesSupported_(int sid, ref UIntPtr size, [Out] RSDPP[] PaperSizes, [Out] RSDPO[] Orientations, RSDPS PaperSource);
        //! Returns the values supported by the scanner.
        /*! Returns the values supported by the scanner.
            \param sid [in]         Session id.
            \param PaperSize [out]    The size that was set.
            \param Orientation [out]  The orientation that was set.
            \param PaperSource [in]            Return size and orientation for this source.
            \return The return code of the function
        */
        public static RECERR kRecGetScannerSizesSupported(
            Int32 sid,
            RSDPP[] PaperSizes,
            RSDPO[] Orientations,
            RSDPS PaperSource
            )
        {
            // The count sent in is the smaller of the two array lengths, so the native side is
            // never told it has more slots than both arrays hold; for example, 10 sizes and 8
            // orientations give 8. Any count written back through ref is dropped by this overload.
            UIntPtr size = unchecked((UIntPtr)Math.Min(PaperSizes.Length, Orientations.Length));
            // [Out] on both arrays lets the native side fill the caller's existing arrays in
            // place.
            return kRecGetScannerSizesSupported_(sid, ref size, PaperSizes, Orientations, PaperSource);
        }



        //! Returns the values supported by the scanner for the given PaperSource.
        /*! Returns the values supported by the scanner for the given PaperSource.
            \param sid [in]         Session id.
            \param PaperSize [out]    The size that was set.
            \param Orientation [out]  The orientation that was set.
            \param PaperSource [in]            Return size and orientation for this source.
            \return The return code of the function
        */
        public static RECERR kRecGetScannerSizesSupported(
            Int32 sid,
            ref UIntPtr size,
            RSDPP[] PaperSizes,
            RSDPO[] Orientations,
            RSDPS PaperSource
            )
        {
            // Ensure that size is not greater than the actual size of the arrays.
            if ((int)size > Math.Min(PaperSizes.Length, Orientations.Length))
                throw new ArgumentOutOfRangeException("size");
            // size is passed by ref, so whatever count the native side writes back becomes visible
            // to the caller after this returns.
            return kRecGetScannerSizesSupported_(sid, ref size, PaperSizes, Orientations, PaperSource);
        }

        /*! Returns the values supported by the scanner.
            \param sid [in]         Session id.
            \param PaperSize [out]    The size that was set.
            \param Orientation [out]  The orientation that was set.
            \param PaperSource [in]            Return size and orientation for this source.
            \return The return code of the function
        */
        public static RECERR kRecGetScannerSizesSupported(
            Int32 sid,
            out RSDPP[] PaperSizes,
            out RSDPO[] Orientations,
            RSDPS PaperSource
            )
        {
            // First pass: null arrays with a zero size ask the native side only for the number of
            // entries, which comes back in size.
            UIntPtr size = UIntPtr.Zero; ;
            // Passing null for [Out] arrays sends null pointers, so no entries are written on this
            // pass.
            RECERR rc = kRecGetScannerSizesSupported_(sid, ref size, null, null, PaperSource);
            // If the count query fails, both outputs are null and the first call's code is
            // returned without a second call.
            if (rc != RECERR.RCOK)
            {
                PaperSizes = null;
                Orientations = null;
                return rc;
            }
            // Second pass sizes both arrays from the count; for example, a size of 5 gives two
            // five-element arrays filled by the call below.
            PaperSizes = new RSDPP[unchecked((int)size)];
            Orientations = new RSDPO[unchecked((int)size)];
            // The second call's code is what the caller receives, and size is updated again but
            // not returned.
            return kRecGetScannerSizesSupported_(sid, ref size, PaperSizes, Orientations, PaperSource);
        }


        /// <summary>
        /// kRecSetScanPaperSize wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetScanPaperSize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetScanPaperSize(int sid, ref SIZE pPaperSize);
        /// <summary>
        /// ref gives the native function a pointer to the paper-size value, which is what its
        /// parameter expects.
        /// </summary>
        public static RECERR kRecSetScanPaperSize(Int32 sid, SIZE pPaperSize)
        {
            return _kRecSetScanPaperSize(sid, ref pPaperSize);
        }


        /// <summary>
        /// kRecSetScanArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetScanArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetScanArea(int sid, ref RECT pRect);
        /// <summary>
        /// Same ref-passing pattern for the scan rectangle.
        /// </summary>
        public static RECERR kRecSetScanArea(Int32 sid, RECT pRect)
        {
            return _kRecSetScanArea(sid, ref pRect);
        }



        /// <summary>
        /// kRecScanPages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecScanPages", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecScanPages(int sid, string pImgFile, IMF_FORMAT ImgFileFormat, ONETOUCH_CB.CallBackDelegate pfnCallBack, IntPtr pContext);
        /// <summary>
        /// Runs a scan into an image file, optionally reporting progress through a managed callback
        /// object. The using block disposes that object once the scan call returns; a null callback
        /// is allowed and leaves the native function pointer null.
        /// </summary>
        public static RECERR kRecScanPages(Int32 sid, String pImgFile, IMF_FORMAT ImgFileFormat, ONETOUCH_CB callback)
        {
            // This preset is replaced by the native result whenever _kRecScanPages runs, which it
            // does for both null and non-null callbacks.
            RECERR rc = RECERR.RCSCANNER_NOTAVAILABLE; // not available
            using (callback)
            {
                ONETOUCH_CB.CallBackDelegate pfnCallBack = null;
                if (callback != null)
                    pfnCallBack = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                // The context pointer is fixed at IntPtr.Zero.
                rc = _kRecScanPages(sid, pImgFile, ImgFileFormat, pfnCallBack, IntPtr.Zero); // void* param unused
            }
            return rc;

        }

        /*
        // [Settings API]
        */

        /// <summary>
        /// kRecSettingGetHandle wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetHandle", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetHandle(IntPtr root_of_query, string symb_name, out IntPtr ret_handle, IntPtr has_setting);
        /// <summary>
        /// IntPtr.Zero for has_setting means the native side is not asked whether the setting
        /// exists.
        /// </summary>
        public static RECERR kRecSettingGetHandle(nint root_of_query, String symb_name, out nint ret_handle)
        {
            return _kRecSettingGetHandle(root_of_query, symb_name, out ret_handle, IntPtr.Zero);
        }
        // overload doesn't need first arg
        public static RECERR kRecSettingGetHandle(String symb_name, out nint ret_handle, [MarshalAs(UnmanagedType.Bool)]out bool has_setting)
        {
            // Forwards to the four-argument overload with a zero root so that has_setting can
            // still be reported.
            return kRecSettingGetHandle(IntPtr.Zero, symb_name, out ret_handle, out has_setting);
        }

        public static RECERR kRecSettingGetHandle(String symb_name, out nint ret_handle)
        {
            // Zero root and no existence flag: the plainest lookup by symbolic name.
            return _kRecSettingGetHandle(IntPtr.Zero, symb_name, out ret_handle, IntPtr.Zero );
        }

        /// <summary>
        /// kRecSettingGetName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetName(IntPtr node, out IntPtr the_name);
        public static RECERR kRecSettingGetName(nint node,out String the_name)
        {
			// Assigned through the native out parameter before use.
			IntPtr _the_name;
            RECERR ret= _kRecSettingGetName(node, out _the_name);
			// Setting names are read as ANSI text, unlike most strings in this file, which are
			// read as UTF-16.
			the_name = Marshal.PtrToStringAnsi(_the_name);
			return ret;
        }


        public static RECERR kRecSettingGetFirstChild(nint the_parent, out nint the_child)
        {
            // The first child is requested as the child following IntPtr.Zero, so the next-child
            // call treats a zero previous node as the start.
            return kRecSettingGetNextChild(the_parent, IntPtr.Zero, out the_child);
        }
        /// <summary>
        /// kRecSettingGetString wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetString", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetString(int sid, IntPtr sett, out IntPtr the_value);
        public static RECERR kRecSettingGetString(Int32 sid, nint sett, out System.String the_value)
        {
            IntPtr _the_value;
            // ANSI-valued setting: the pointer returned by the native side is read with
            // PtrToStringAnsi.
            RECERR ret = _kRecSettingGetString(sid, sett, out _the_value);
			// A zero pointer gives a null value.
			the_value = Marshal.PtrToStringAnsi(_the_value);
			return ret;
			
		}
        /// <summary>
        /// kRecSettingGetUString wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetUString", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetUString(int sid, IntPtr sett, out IntPtr the_value);
        public static RECERR kRecSettingGetUString(Int32 sid, nint sett, out System.String the_value)
        {
            IntPtr _the_value;
            // The U variant is read as UTF-16 even though its import declares CharSet.Ansi, since
            // the string comes back as a raw pointer.
            RECERR ret = _kRecSettingGetUString(sid, sett, out _the_value);
            the_value = Marshal.PtrToStringUni(_the_value);
            return ret;
            
        }
        

        /// <summary>
        /// kRecSettingGetIntArray wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetIntArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetIntArray(int sid, IntPtr sett, out IntPtr the_value);
        public static RECERR kRecSettingGetIntArray(Int32 sid, nint sett, out int[] the_value)
        {
            IntPtr arr = IntPtr.Zero;
            // The native call returns only a pointer to the integer data; the element count comes
            // from a separate size query.
            RECERR ret = _kRecSettingGetIntArray(sid, sett, out arr);
            // The size is looked up and data copied only on RCOK; any other code yields a null
            // array.
            if (ret == RECERR.RCOK)
            {
                int sz = 0;
                // ret is replaced by this call's code, so the caller sees the size query's result,
                // while the copy below still runs with whatever size was returned.
                ret = kRecSettingGetSizeOfArray(sett, out sz);
                the_value = new int[sz];
                // Copies sz 32-bit integers; for example, a size of 4 copies 16 bytes into a
                // managed int array.
                Marshal.Copy(arr, the_value, 0, sz);
            }
            else
                the_value = null;
            return ret;
        }
        /// <summary>
        /// kRecSettingGetDoubleArray wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetDoubleArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetDoubleArray(int sid, IntPtr sett, out IntPtr the_value);
        public static RECERR kRecSettingGetDoubleArray(Int32 sid, nint sett, out double[] the_value)
        {
            IntPtr arr = IntPtr.Zero;
            // Same two-step retrieval as the integer array: a data pointer first, then the count
            // from kRecSettingGetSizeOfArray.
            RECERR ret = _kRecSettingGetDoubleArray(sid, sett, out arr);
            if (ret == RECERR.RCOK)
            {
                int sz = 0;
                // The returned code overwrites ret, as in the integer variant.
                ret = kRecSettingGetSizeOfArray(sett, out sz);
                the_value= new double[sz];
                // Copies sz doubles at 8 bytes each, so a size of 3 reads 24 bytes.
                Marshal.Copy(arr, the_value, 0, sz);
            }
            else
                the_value = null;
            return ret;
        }




        /// <summary>
        /// kRecSettingGetStringDefault wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetStringDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetStringDefault(IntPtr sett, out IntPtr the_default);
        public static RECERR kRecSettingGetStringDefault(nint sett, out String the_default)
        {
            IntPtr _the_default = IntPtr.Zero; ;
            // Fetches the setting's default string pointer rather than its current value.
            RECERR ret = _kRecSettingGetStringDefault(sett, out _the_default);
            // The default is read as ANSI text; a zero pointer gives null.
            the_default = Marshal.PtrToStringAnsi(_the_default);
            return ret;
        }

        /// <summary>
        /// kRecSettingGetUStringDefault wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSettingGetUStringDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetUStringDefault(IntPtr sett, out IntPtr the_default);
        public static RECERR kRecSettingGetUStringDefault(nint sett, out String the_default)
        {
            IntPtr _the_default = IntPtr.Zero;
            // Default value of a U-type setting, returned as a raw pointer.
            RECERR ret = _kRecSettingGetUStringDefault(sett, out _the_default);
            // Read as UTF-16, matching kRecSettingGetUString for current values.
            the_default = Marshal.PtrToStringUni(_the_default);
            return ret;
        }
    }

}
