namespace Galtarix.OmniPageCSDK.Objects
{
    using Galtarix.OmniPageCSDK.ArgTypes;
    using Galtarix.OmniPageCSDK.CAPI;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Security;

    /// <summary>
    /// Form template page for special form processing.
    /// </summary>
    public class FormTemplatePage : IDisposable
    {
        /// <summary>
        /// Global Settings
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SettingCollection settings;

        /// <summary>
        /// Handle to form template page
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal nint hformtemplatepage = IntPtr.Zero;

        /// <summary>
        /// Constructor to FormTemplatePage.
        /// </summary>
        /// <param name="filename">FormTemplatePage filename</param>
        /// <param name="settings">Settings</param>
        [SecuritySafeCritical]
        public FormTemplatePage(string filename, SettingCollection settings = null)
        {
            this.Settings = settings;
            // A failed load throws here. The handle stays zero, and Dispose then frees nothing.
            CSDKException.Check(RecAPI.kRecLoadFormTemplate(this.Settings.settingID, out this.hformtemplatepage, filename), true);
        }

        /// <summary>
        /// Gets and sets settings.
        /// </summary>
        public SettingCollection Settings
        {
            [SecuritySafeCritical]
            get
            {
                return this.settings;
            }
            [SecuritySafeCritical]
            set
            {
                this.settings = value == null ? new SettingCollection() : value;
            }
        }

        /// <summary>
        /// Constructor to FormTemplatePage.
        /// </summary>
        /// <param name="buffer">File buffer</param>
        /// <param name="settings">Settings</param>
        [SecuritySafeCritical]
        public FormTemplatePage(byte[] buffer, SettingCollection settings = null)
        {
            this.Settings = settings;
            RECERR rc = 0;
            nint pBlock = IntPtr.Zero;
            nint pFile = IntPtr.Zero;
            nint blockSize = IntPtr.Zero;
            uint dwBytesWritten = 0;

            // The template is passed to the loader through a temporary engine file whose name
            // comes from this instance's hash code.
            string path = string.Format("*file{0}", this.GetHashCode());
            rc = Engine.kRecOpenW(path, Engine.FILEOPENFLAGS.RC_CREATE | Engine.FILEOPENFLAGS.RC_WRITE, out pFile);
            // Check with false returns a flag instead of throwing, so each later step runs only
            // while rc still holds success.
            if (CSDKException.Check(rc, false))
            {
                rc = Engine.kRecWrite(pFile, buffer, (uint)buffer.Length, out dwBytesWritten);
            }

            if (pFile != IntPtr.Zero)
            {
                // A close result replaces rc only when no error came before it, so the first
                // failure is the one kept. For example, if the write fails, the close still runs
                // and rc keeps the write error.
                if (CSDKException.Check(rc, false))
                {
                    rc = Engine.kRecClose(pFile);
                }
                else
                {
                    Engine.kRecClose(pFile);
                }
            }

            // The template is loaded only when open, write and close all succeeded.
            if (CSDKException.Check(rc, false))
            {
                rc = RecAPI.kRecLoadFormTemplate(this.Settings.settingID, out this.hformtemplatepage, path);
            }

            // pFile is not reset after closing, so here it means only that the temporary file was
            // created. The file is then removed whether or not the load worked.
            if (pFile != IntPtr.Zero)
            {
                if (CSDKException.Check(rc, false))
                {
                    rc = Engine.kRecRemoveW(path, out pBlock, out blockSize);
                }
                else
                {
                    Engine.kRecRemoveW(path, out pBlock, out blockSize);
                }

                // pBlock is freed even when the remove failed.
                Engine.kRecFree(pBlock);
            }

            // This is the single point that throws, and it reports the first failing step.
            CSDKException.Check(rc, true);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(bool) never calls SuppressFinalize itself, so the public Dispose has to do
            // it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        /// <param name="disposing">If true, then dispose this object.</param>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            if (this.hformtemplatepage != IntPtr.Zero)
            {
                RecAPI.kRecFreeFormTemplate(this.hformtemplatepage);
            }

            // Zeroing the handle makes a second Dispose, or the finalizer after Dispose, a no-op.
            this.hformtemplatepage = IntPtr.Zero;
        }

        /// <summary>
        /// Finalize for FormTemplatePage.
        /// </summary>
        ~FormTemplatePage()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets the info of the form template page.
        /// </summary>
        /// <param name="fullname">Form full name</param>
        /// <param name="formpath">Form path</param>
        /// <param name="page">Page index</param>
        [SecuritySafeCritical]
        public void GetInfo(out string fullname, out string formpath, out int page)
        {
            CSDKException.Check(RecAPI.kRecGetFormTemplateInfo(this.hformtemplatepage, out fullname, out formpath, out page), true);
        }
    }
}
