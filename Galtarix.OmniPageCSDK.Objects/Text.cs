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
    /// Text class for the document. This class will access if OCR text found on the document.
    /// </summary>
    public class Text : IDisposable
    {
        /// <summary>
        /// Document
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Document doc = null;

        /// <summary>
        /// Handle to find object
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal nint hfind = IntPtr.Zero;

        /// <summary>
        /// Constructor for Text.
        /// </summary>
        /// <param name="doc">Document object</param>
        [SecuritySafeCritical]
        internal Text(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        /// <param name="disposing">Desposing</param>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            if (this.hfind != IntPtr.Zero)
            {
                // The find handle is closed at most once because it is zeroed right after.
                RecAPIPlus.RecFindTextClose(this.hfind);
            }

            this.hfind = IntPtr.Zero;
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Finalize for Text.
        /// </summary>
        ~Text()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Finds the first of the given words.
        /// </summary>
        /// <param name="pageindex">Page index. If -1, then it will search the whole document</param>
        /// <param name="position">Word position</param>
        /// <param name="wordlist">Word list. This must terminate with wnulloize as zero.</param>
        /// <param name="flags">Flags</param>
        /// <param name="envlength">The amount of charaters to add before and after the found word.</param>
        /// <returns>Returns the found text</returns>
        [SecuritySafeCritical]
        public FoundText FindOne(int pageindex, int position, string[] wordlist, FindTextFlags flags, int envlength)
        {
            // Each search starts by closing any earlier find handle. Because false is passed,
            // finalization stays registered for the handle opened next. One Text therefore holds
            // at most one open search.
            this.Dispose(false);
            FoundText ft = null;
            nint hff;
            RECERR err = RecAPIPlus.RecFindTextFirst(this.doc.hdoc, pageindex, position, wordlist, flags, envlength, out hff, out ft);
            // The handle is stored before Check can throw, so Dispose still closes a search that
            // opened and then failed.
            this.hfind = hff;
            CSDKException.Check(err, true);
            // This comparison is reached only when Check let RecWordNotFound through. In that case
            // FindOne returns null instead of a match.
            if (err != RECERR.RecWordNotFound)
            {
                return ft;
            }

            return null;
        }

        /// <summary>
        /// Finds all the given words.
        /// </summary>
        /// <param name="pageindex">Page index. If -1, then it will search the whole document</param>
        /// <param name="position">Word position.</param>
        /// <param name="wordlist">Word list. This must terminate with wnulloize as zero.</param>
        /// <param name="flags">Flags</param>
        /// <param name="envlength">The amount of charaters to add before and after the found word.</param>
        /// <returns>Returns the found text</returns>
        [SecuritySafeCritical]
        public FoundText[] FindAll(int pageindex, int position, string[] wordlist, FindTextFlags flags, int envlength)
        {
            // Same as FindOne: the earlier search is closed first, and the new handle goes
            // straight into hfind.
            this.Dispose(false);

            FoundText ft = null;
            List<FoundText> results = new List<FoundText>();
            RECERR err = RecAPIPlus.RecFindTextFirst(this.doc.hdoc, pageindex, position, wordlist, flags, envlength, out this.hfind, out ft);
            CSDKException.Check(err, true);
            // The first match is added before any call to Next. The loop stops only on
            // RecWordNotFound, and any other error throws from Check.
            while (err != RECERR.RecWordNotFound)
            {
                results.Add(ft);
                err = RecAPIPlus.RecFindTextNext(this.hfind, out ft);
                CSDKException.Check(err, true);
            }

            return results.ToArray();
        }

        /// <summary>
        /// Redacts the given found text.
        /// </summary>
        /// <param name="foundtext">The found text to find.</param>
        [SecuritySafeCritical]
        public void Redact(FoundText foundtext)
        {
            // The current hfind is used, so the found text should come from the latest FindOne or
            // FindAll on this Text.
            CSDKException.Check(RecAPIPlus.RecRedactText(this.hfind, foundtext), true);
        }

        /// <summary>
        /// Convenience method. Perform a Redact anywhere in the document where a call to RecFindText() found a match since the last time RecExecuteRedaction() was called.
        /// </summary>
        [SecuritySafeCritical]
        public void Redact()
        {
            // Unlike the other overload, this acts on the whole document handle and needs no open
            // search.
            CSDKException.Check(RecAPIPlus.RecExecuteRedaction(this.doc.hdoc), true);
        }

        /// <summary>
        /// Sets the flags of the given found text.
        /// </summary>
        /// <param name="foundtext">The found text to find.</param>
        /// <param name="action">Flags to set.</param>
        /// <param name="set">Set or Clear the flags true/false.</param>
        [SecuritySafeCritical]
        public void Process(FoundText foundtext, FindTextAction action, bool set)
        {
            // Like Redact, this works within the search opened last on this Text.
            CSDKException.Check(RecAPIPlus.RecProcessText(this.hfind, foundtext, action, set), true);
        }
    }
}
