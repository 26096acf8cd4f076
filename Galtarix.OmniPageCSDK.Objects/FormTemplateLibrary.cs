namespace Galtarix.OmniPageCSDK.Objects
{
    using Galtarix.OmniPageCSDK.CAPI;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Security;

    /// <summary>
    /// Form template library.
    /// </summary>
    public class FormTemplateLibrary : IDisposable
    {
        /// <summary>
        /// Global Settings
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SettingCollection settings;

        /// <summary>
        /// Handles to form template pages.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal nint[] hformtemplatepages;

        /// <summary>
        /// Constructor to FormTemplateLibrary.
        /// </summary>
        /// <param name="filename">Form template library filename</param>
        /// <param name="settings">Settings</param>
        /// <param name="loadsettings">If true, use the tft format settings, for memory filles this can be false.</param>
        [SecuritySafeCritical]
        public FormTemplateLibrary(string filename, SettingCollection settings = null, bool loadsettings = true)
        {
            this.Settings = settings;
            // The native call fills the handle array, and this object then owns every handle in
            // it.
            CSDKException.Check(RecAPI.kRecLoadFormTemplateLibrary(this.Settings.settingID, filename, loadsettings, out this.hformtemplatepages), true);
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
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        /// <param name="disposing">If true, then dispose this object.</param>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            if (this.hformtemplatepages != null)
            {
                // The whole array is freed in one call, not each handle one by one.
                RecAPI.kRecFreeFormTemplateArray(this.hformtemplatepages);
            }

            // Setting the array to null makes a second Dispose, or the finalizer after Dispose, a
            // no-op.
            this.hformtemplatepages = null;
        }

        /// <summary>
        /// Finalize for FormTemplateLibrary.
        /// </summary>
        ~FormTemplateLibrary()
        {
            this.Dispose(false);
        }
    }
}
