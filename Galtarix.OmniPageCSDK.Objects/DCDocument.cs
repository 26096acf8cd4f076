/*
 * Wraps a native document handle and reads or changes its source path, page, string attributes,
 * hidden state and warnings through RecAPI calls. Nothing is cached: each access goes to the
 * native side again. Every member except the attribute enumeration passes the returned status to
 * CSDKException.Check. The handle is set only by the internal constructor and is not released
 * here.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.ComponentModel;
using System.Diagnostics;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;

namespace Galtarix.OmniPageCSDK.Objects
{
    public class DCDocument
    {
        /// <summary>
        /// Native handle that every call below passes to RecAPI; it stays zero until the
        /// constructor assigns it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal IntPtr hDocument = IntPtr.Zero;
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal DCDocument(IntPtr handle)
        {
            this.hDocument = handle;
        }


        public string OriginalPath
        {
            [SecuritySafeCritical]
            get
            {
                string path = string.Empty;
                int page = 0;
                // One native call returns both the path and the page, so Page repeats this same
                // call and reading both properties costs two calls.
                CSDKException.Check(RecAPI.kRecGetDCDocumentOriginalPath(this.hDocument, out path, out page), true);
                return path;
            }
        }

        public int Page
        {
            [SecuritySafeCritical]
            get
            {
                string path = string.Empty;
                int page = 0;
                CSDKException.Check(RecAPI.kRecGetDCDocumentOriginalPath(this.hDocument, out path, out page), true);
                return page;
            }
        }

        public Dictionary<string, string> Attributes
        {
            [SecuritySafeCritical]
            get
            {
                var result = new Dictionary<string, string>();

                string key = null;
                string prevKey = null;
                string value = null;

                // A null prevKey asks for the first attribute, and each later call returns the one
                // after prevKey. The status is not checked, so the loop stops only when key comes
                // back null or empty.
                RecAPI.kRecGetNextDCDocumentAttribute(this.hDocument, prevKey, out key, out value);
                while (!string.IsNullOrEmpty(key))
                {
                    // Dictionary.Add throws ArgumentException if the native side reports the same
                    // key twice.
                    result.Add(key, value);
                    prevKey = key;
                    key = null;
                    RecAPI.kRecGetNextDCDocumentAttribute(this.hDocument, prevKey, out key, out value);
                }
                return result;
            }
        }

        [SecuritySafeCritical]
        public void SetAttribute(string key, string value)
        {
            CSDKException.Check(RecAPI.kRecSetDCDocumentAttribute(this.hDocument, key, value), true);
        }

        [SecuritySafeCritical]
        public string GetAttribute(string key)
        {
            string value = string.Empty;
            CSDKException.Check(RecAPI.kRecGetDCDocumentAttribute(this.hDocument, key, out value), true);
            return value;
        }

        public bool IsHidden
        {
            [SecuritySafeCritical]
            get
            {
                bool value = false;
                CSDKException.Check(RecAPI.kRecIsDCDocumentHidden(this.hDocument, out value), true);
                return value;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR Result = RECERR.REC_OK;
                // False unhides and true hides, and either status goes through the single Check
                // below.
                if (!value)
                {
                    Result = RecAPI.kRecUnhideDCDocument(this.hDocument);
                }
                else
                {
                    Result = RecAPI.kRecHideDCDocument(this.hDocument);
                }
                CSDKException.Check(Result, true);
            }
        }

        public string Warnings
        {
            [SecuritySafeCritical]
            get
            {
                string retVal = string.Empty;
                CSDKException.Check(RecAPI.kRecGetDCDocumentWarnings(hDocument, out retVal), true);
                return retVal;
            }
        }
    }
}
