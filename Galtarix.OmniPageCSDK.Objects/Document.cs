namespace Galtarix.OmniPageCSDK.Objects
{
    using Galtarix.OmniPageCSDK.ArgTypes;
    using Galtarix.OmniPageCSDK.CAPI;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Security;

    /// <summary>
    /// Document to access it's pages.
    /// </summary>
    public class Document : IDisposable
    {
        /// <summary>
        /// Global settings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SettingCollection settings;

        /// <summary>
        /// The handle to document.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal nint hdoc = IntPtr.Zero;

        /// <summary>
        /// Creates a document instance.
        /// </summary>
        /// <param name="newfilename">Document's filename.</param>
        /// <param name="mode">File mode.</param>
        /// <param name="settings">Settings for this object.</param>
        [SecuritySafeCritical]
        public Document(string newfilename, DOCOPENMODE mode, SettingCollection settings = null)
        {
            nint hLog = RecAPI.enter_recapiLogO("Objects.Document constructor", newfilename + "," + mode.ToString(), "D:\\dailybuild\\CSDKWin22.12\\Release\\Engine\\PInvoke.NET\\OmniPageCSDK.Objects\\Document.cs", 159);
            // Settings has to be set before the native call because its settingID is passed in. A
            // null argument becomes a new SettingCollection.
            this.Settings = settings;
            CSDKException.Check(RecAPIPlus.RecCreateDoc(this.Settings.settingID, newfilename, out this.hdoc, mode), true);
            RecAPI.leave_recapiLogO(hLog, "Objects.Document", 0, "D:\\dailybuild\\CSDKWin22.12\\Release\\Engine\\PInvoke.NET\\OmniPageCSDK.Objects\\Document.cs", 162);
        }

        /// <summary>
        /// Reads an existing file.
        /// </summary>
        /// <param name="existingfilename">Document's filename</param>
        /// <param name="settings">Settings</param>
        [SecuritySafeCritical]
        public Document(string existingfilename, SettingCollection settings = null)
        {
            nint hLog = RecAPI.enter_recapiLogO("Objects.Document constructor", existingfilename, "D:\\dailybuild\\CSDKWin22.12\\Release\\Engine\\PInvoke.NET\\OmniPageCSDK.Objects\\Document.cs", 173);
            this.Settings = settings;
            // If Check throws, the constructor ends with no leave_recapiLogO call to match the
            // enter call.
            CSDKException.Check(RecAPIPlus.RecOpenDoc(this.Settings.settingID, existingfilename, out this.hdoc), true);
            RecAPI.leave_recapiLogO(hLog, "Objects.Document", 0, "D:\\dailybuild\\CSDKWin22.12\\Release\\Engine\\PInvoke.NET\\OmniPageCSDK.Objects\\Document.cs", 176);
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
        /// <param name="disposing">If true dispose.</param>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            if (this.hdoc != IntPtr.Zero)
            {
                // The same Settings instance used to open the document is needed to close it, so
                // its settingID must stay valid until Dispose.
                RecAPIPlus.RecCloseDoc(this.Settings.settingID, this.hdoc);
            }

            // Zeroing the handle makes a second Dispose, or the finalizer after Dispose, a no-op.
            this.hdoc = IntPtr.Zero;
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Finalize for Document.
        /// </summary>
        ~Document()
        {
            this.Dispose(false);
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
            internal set
            {
                // Null becomes a new collection, so Settings is never null and settingID can
                // always be read.
                this.settings = value == null ? new SettingCollection() : value;
            }
        }

        #region methods

        /// <summary>
        /// Saves the document.
        /// </summary>
        /// <param name="filename">Filename</param>
        [SecuritySafeCritical]
        public void Save(string filename)
        {
            CSDKException.Check(RecAPIPlus.RecSaveDoc(this.Settings.settingID, this.hdoc, filename), true);
        }

        /// <summary>
        /// Deletes the document.
        /// </summary>
        /// <param name="filename">Filename</param>
        [SecuritySafeCritical]
        public static void Delete(string filename)
        {
            // This is static and works on a filename, so no open Document is needed.
            CSDKException.Check(RecAPIPlus.RecDeleteDoc(filename), true);
        }

        /// <summary>
        /// Gets the page count.
        /// </summary>
        public int PageCount
        {
            [SecuritySafeCritical]
            get
            {
                int count = 0;
                CSDKException.Check(RecAPIPlus.RecGetPageCount(this.Settings.settingID, this.hdoc, out count), true);
                return count;
            }
        }

        /// <summary>
        /// Deletes the given page index.
        /// </summary>
        /// <param name="index">Page index to delete</param>
        [SecuritySafeCritical]
        public void DeletePage(int index)
        {
            CSDKException.Check(RecAPIPlus.RecDeletePage(this.Settings.settingID, this.hdoc, index), true);
        }

        /// <summary>
        /// Moves a page from the given page index to another.
        /// </summary>
        /// <param name="indexfrom">Index to move from</param>
        /// <param name="indexto">Index to move to</param>
        [SecuritySafeCritical]
        public void MovePage(int indexfrom, int indexto)
        {
            CSDKException.Check(RecAPIPlus.RecMovePage(this.Settings.settingID, this.hdoc, indexfrom, indexto), true);
        }

        /// <summary>
        /// Inserts a page in the document at the given index.
        /// </summary>
        /// <param name="page">Page to insert</param>
        /// <param name="index">Index to insert at</param>
        [SecuritySafeCritical]
        public void InsertPage(Page page, int index)
        {
            // Locking the page stops an insert and an update of the same Page from overlapping. It
            // does not guard the shared Settings against calls on other pages.
            lock (page)
            {
                bool freehPage = Settings["APIPlus.FreehPageAfterInsert"].BoolValue;
                // The setting is forced off only for the native call. The finally block puts the
                // caller's value back even when Check throws.
                Settings["APIPlus.FreehPageAfterInsert"].BoolValue = false;
                try
                {
                    CSDKException.Check(RecAPIPlus.RecInsertPage(this.Settings.settingID, this.hdoc, page.Handle, index), true);
                }
                finally
                {
                    Settings["APIPlus.FreehPageAfterInsert"].BoolValue = freehPage;
                }
            }
        }

        /// <summary>
        /// Updates the page at the given index.
        /// </summary>
        /// <param name="page">Page to update</param>
        /// <param name="index">Index to update</param>
        [SecuritySafeCritical]
        public void UpdatePage(Page page, int index)
        {
            lock (page)
            {
                bool freehPage = Settings["APIPlus.FreehPageAfterInsert"].BoolValue;
                // Same save, force-off and restore of the setting as in InsertPage.
                Settings["APIPlus.FreehPageAfterInsert"].BoolValue = false;
                try
                {
                    CSDKException.Check(RecAPIPlus.RecUpdatePage(this.Settings.settingID, this.hdoc, index, page.Handle), true);
                }
                finally
                {
                    Settings["APIPlus.FreehPageAfterInsert"].BoolValue = freehPage;
                }
            }
        }

        /// <summary>
        /// Gets the page statistics.
        /// </summary>
        /// <param name="index">Page index</param>
        /// <returns>Page statistics</returns>
        [SecuritySafeCritical]
        public STATISTIC GetPageStatistics(int index)
        {
            STATISTIC stat;
            CSDKException.Check(RecAPIPlus.RecGetPageStatistics(this.Settings.settingID, this.hdoc, index, out stat), true);
            return stat;
        }

        /// <summary>
        /// Gets page from the given index.
        /// </summary>
        /// <param name="index">Index of the page.</param>
        /// <returns>Page</returns>
        [SecuritySafeCritical]
        public Page GetPage(int index)
        {
            nint hpage = IntPtr.Zero;
            CSDKException.Check(RecAPIPlus.RecGetPage(this.Settings.settingID, this.hdoc, index, out hpage), true);
            // The new Page shares this document's Settings instance instead of getting a copy.
            return Page.CreatePage(hpage, this.Settings);
        }

        /// <summary>
        /// Converts the document to another format.
        /// </summary>
        /// <param name="filename">Filename of the new document.</param>
        [SecuritySafeCritical]
        public void Convert(string filename)
        {
            CSDKException.Check(RecAPIPlus.RecConvert2Doc(this.Settings.settingID, this.hdoc, filename), true);
        }

        /// <summary>
        /// Gets the Text object in which to access the OCR text in the document.
        /// </summary>
        public Text Text
        {
            [SecuritySafeCritical]
            get
            {
                // Each read returns a new Text with its own find handle, so every Text obtained
                // should be disposed on its own.
                return new Text(this);
            }
        }

        /// <summary>
        /// Opens SET dialog.
        /// </summary>
        /// <param name="windowhandle">Window's handle</param>
        /// <param name="pageindices">Indices of pages for SET.</param>
        /// <param name="template">Template</param>
        /// <param name="newtemplate">New template to use.</param>
        [SecuritySafeCritical]
        public void SETDialog(nint windowhandle, int[] pageindices, string template, out string newtemplate)
        {
            CSDKException.Check(RecAPIPlus.RecSETDialog(windowhandle, this.Settings.settingID, this.hdoc, pageindices, template, out newtemplate), true);
        }

        /// <summary>
        /// Executes SET for the given pages.
        /// </summary>
        /// <param name="pageindices">Indices of pages for SET.</param>
        /// <param name="template">SET template to use.</param>
        [SecuritySafeCritical]
        public void ExecuteSET(int[] pageindices, string template)
        {
            CSDKException.Check(RecAPIPlus.RecExecuteSET(this.Settings.settingID, this.hdoc, pageindices, template), true);
        }

        #endregion
    }
}
