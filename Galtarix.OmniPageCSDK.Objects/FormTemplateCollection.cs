/*
 * Wraps a native form template collection handle together with the first matching template found
 * for it. MatchingTemplateIDs starts from that first match and walks the chain of matches through
 * the native next-match call, wrapping each handle it gets with its template id. FindInfo reads a
 * string from the collection handle. Dispose, or the finalizer, frees only the collection handle,
 * so the collection should be read before it is disposed.
 */
namespace Galtarix.OmniPageCSDK.Objects
{
    using Galtarix.OmniPageCSDK.ArgTypes;
    using Galtarix.OmniPageCSDK.CAPI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Security;

    /// <summary>
    /// Form template collection.
    /// </summary>
    public class FormTemplateCollection : IDisposable
    {
        /// <summary>
        /// The first matching template.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal MatchingFormTemplate firstid;

        /// <summary>
        /// Handle to the form template collection.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal nint hformtemplatecollection = IntPtr.Zero;

        /// <summary>
        /// Constructor to FormTemplateCollection.
        /// </summary>
        /// <param name="id">First matching</param>
        /// <param name="collection">Handle to collection</param>
        [SecuritySafeCritical]
        internal FormTemplateCollection(MatchingFormTemplate id, nint collection)
        {
            this.hformtemplatecollection = collection;
            this.firstid = id;
        }

        /// <summary>
        /// Gets the find form info.
        /// </summary>
        public string FindInfo
        {
            [SecuritySafeCritical]
            get
            {
                string info;
                CSDKException.Check(RecAPI.kRecGetFindFormTemplateInfo(this.hformtemplatecollection, out info), true);
                return info;
            }
        }

        /// <summary>
        /// Gets matching templates found
        /// </summary>
        public MatchingFormTemplate[] MatchingTemplateIDs
        {
            [SecuritySafeCritical]
            get
            {
                List<MatchingFormTemplate> ids = new List<MatchingFormTemplate>();
                // With no first match, no native call is made and an empty array is returned.
                if (this.firstid != null)
                {
                    ids.Add(this.firstid);
                    // Each native call takes the previous match handle and returns the next handle
                    // and its template id. For three matches: firstid is added, call one yields
                    // the second, call two the third, and call three returns a zero handle, giving
                    // an array of three.
                    nint phftmatch = this.firstid.formtemplatematchingid;
                    nint hftmatch = IntPtr.Zero;
                    int iTemplId = 0;
                    RECERR err = RecAPI.kRecGetNextMatchingTemplate(phftmatch, out hftmatch, out iTemplId);
                    // The loop goes on only while Check returns true for the last result and a
                    // non-zero handle came back.
                    while (CSDKException.Check(err, true) && hftmatch != IntPtr.Zero)
                    {
                        ids.Add(new MatchingFormTemplate(hftmatch, iTemplId));
                        phftmatch = hftmatch;
                        hftmatch = IntPtr.Zero;
                        err = RecAPI.kRecGetNextMatchingTemplate(phftmatch, out hftmatch, out iTemplId);
                    }
                }

                // Every read walks the chain again and builds new wrappers for each match after
                // the first.
                return ids.ToArray();
            }
        }
        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed after an explicit Dispose, so the finalizer does not run
            // the same path again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        /// <param name="disposing">If true, then dispose this object.</param>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            // The handle is zeroed after it is freed, so a repeated Dispose or a later finalizer
            // does not free it twice; the disposing flag is never consulted.
            if (this.hformtemplatecollection != IntPtr.Zero)
            {
                RecAPI.kRecFreeFormTemplateCollection(this.hformtemplatecollection);
            }

            this.hformtemplatecollection = IntPtr.Zero;
        }

        /// <summary>
        /// Finalize for FormTemplateCollection.
        /// </summary>
        ~FormTemplateCollection()
        {
            this.Dispose(false);
        }
    }
}
