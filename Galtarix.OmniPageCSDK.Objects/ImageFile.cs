using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;

namespace Galtarix.OmniPageCSDK.Objects
{
    public class ImageFile : System.IDisposable
    {
        
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]

        internal SettingCollection settings;
        
        
        
        private string cl;


        
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]

        internal IntPtr himagefile = IntPtr.Zero;

        
        [SecuritySafeCritical()]
        public ImageFile(string filename, FILEOPENMODE mode, IMF_FORMAT filetype, SettingCollection settings = null)
        {
            // Settings is assigned before the file is opened, so it is set even when the open
            // fails.
            Settings = settings;
            var r = RecAPI.kRecOpenImgFile(filename, out himagefile, mode, filetype);
            CSDKException.Check(r, true);
            // FileName is set only after CSDKException.Check has accepted the open result.
            this.FileName = filename;
        }
        public SettingCollection Settings
        {
            
            [SecuritySafeCritical()]
            get
            {
                return settings;
            }
            
            [SecuritySafeCritical()]
            set
            {
                // Null becomes an empty SettingCollection, so Settings.settingID is always
                // available to the page methods.
                settings = (value == null) ? new SettingCollection() : value;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        
        [SecuritySafeCritical()]
        protected virtual void Dispose(bool disposing)
        {
            // The handle is zeroed after closing, so a second Dispose call or the finalizer never
            // closes it again.
            if (himagefile != IntPtr.Zero)
                RecAPI.kRecCloseImgFile(himagefile);
            himagefile = IntPtr.Zero;
        }

        /// <summary>
        /// Dispose(false) still closes the native handle, because the handle is unmanaged and
        /// nothing else releases it.
        /// </summary>
        ~ImageFile()
        {
            Dispose(false);
        }

        public int PageCount
        {
            
            [SecuritySafeCritical()]
            get
            {
                int p;
                var r = RecAPI.kRecGetImgFilePageCount(himagefile, out p);
                CSDKException.Check(r, true);
                return p;
            }
        }

        public int PageIndex
        {
            
            [SecuritySafeCritical()]
            get
            {
                int p;
                var r = RecAPI.kRecGetImgFilePageIndex(himagefile, out p);
                CSDKException.Check(r, true);
                return p;
            }
        }
        public string FileName
        {
            
            [SecuritySafeCritical()]
            get
            {
                return cl;
            }
            
            [SecuritySafeCritical()]
            internal set
            {
                cl = value;
            }
        }


        public ENCRYPT_LEVEL PDFEncryptionLevel
        {
            
            [SecuritySafeCritical()]
            get
            {
                ENCRYPT_LEVEL level;
                var r = RecAPI.kRecGetPDFEncLevel(himagefile, out level);
                CSDKException.Check(r, true);
                return level;
            }
        }

        public string PDFPassword
        {
            
            [SecuritySafeCritical()]
            set
            {
                RECERR r = RecAPI.kRecSetPdfPassword(this.himagefile, value);
                CSDKException.Check(r, true);
            }
        }


        [SecuritySafeCritical()]
        public void SetPassword(string password, PDF_PASSWORD_MODE mode)
        {
            RECERR r = RecAPI.kRecSetPdfPasswordEx(Settings.settingID, this.himagefile, password, mode);
            CSDKException.Check(r, true);
        }


        [SecuritySafeCritical()]
        public void GetPageInfo(int index, out IMG_INFO info, out IMF_FORMAT format)
        {
            RECERR r = RecAPI.kRecGetImgFilePageInfo(Settings.settingID, this.himagefile, index, out info, out format);
            CSDKException.Check(r, true);
        }


        [SecuritySafeCritical()]
        public void DeletePage(int index)
        {
            RECERR r = RecAPI.kRecDeleteImgFilePage(Settings.settingID, this.himagefile, index);
            CSDKException.Check(r, true);
        }


        [SecuritySafeCritical()]
        public static bool IsMultipageFormat(IMF_FORMAT format)
        {
            bool flag;
            RECERR r = RecAPI.kRecIsMultipageImgFileFormat(format, out flag);
            CSDKException.Check(r, true);
            return flag;
        }


        [SecuritySafeCritical()]
        public void CopyPage(int index, ImageFile sourcefile, int sourceindex)
        {
            // sourcefile must be a non-null ImageFile that is still open; a disposed one passes a
            // zero handle.
            RECERR r = RecAPI.kRecCopyImgFilePage(Settings.settingID, this.himagefile, index, sourcefile.himagefile, sourceindex);
            CSDKException.Check(r, true);
        }


        [SecuritySafeCritical()]
        public void ReplacePage(int index, ImageFile sourcefile, int sourceindex)
        {
            RECERR r = RecAPI.kRecReplaceImgFilePage(Settings.settingID, this.himagefile, index, sourcefile.himagefile, sourceindex);
            CSDKException.Check(r, true);
        }


        [SecuritySafeCritical()]
        public static void Pack(string filename)
        {
            RECERR r = RecAPI.kRecPackImgFile(0, filename);
            CSDKException.Check(r, true);
        }


        [SecuritySafeCritical()]
        public PDF_RESTRICTIONS GetPDFRestrictions(PDF_PASSWORD_MODE mode)
        {
            // Starts as allowed-all so a definite value is returned even when the engine reports
            // no restrictions.
            PDF_RESTRICTIONS restrictions = PDF_RESTRICTIONS.PDF_PERMISSIONS_ALLOWED_ALL;
            RECERR r = RecAPI.kRecGetPDFRestrictions(Settings.settingID, this.himagefile, mode, out restrictions);
            // A PDF with no restrictions set is not treated as an error; any other failing code
            // goes to CSDKException.Check.
            if (r != RECERR.RecRestrictionsNotSetErr)
                CSDKException.Check(r, true);
            // Keeps the raw code so a caller can tell "restrictions not set" apart from success.
            Engine.RECERR = r;
            return restrictions;
        }


        [SecuritySafeCritical()]
        public void InsertImage(Image image, int index, IMF_FORMAT format)
        {
            // The image's own page does the writing, using this file's handle as the target.
            image.page.InsertImgFilePage(image.imageindex, this.himagefile, index, format);
        }
        

        [SecuritySafeCritical()]
        public void ReplaceImage(Image image, int index, IMF_FORMAT format)
        {
            image.page.UpdateImgFilePage(image.imageindex, this.himagefile, index, format);
        }
    }
}
