/*
 * Wraps a native image file opened through RecAPI. The constructor stores the returned handle in
 * himagefile, and most members pass that handle, often with the settings ID of the attached
 * SettingCollection, to a RecAPI call whose RECERR goes through CSDKException.Check. Dispose and
 * the finalizer share one close path that zeroes the handle. Page copy and replace read a second
 * ImageFile's handle directly. Image insert and update hand this handle to the Image's own page
 * object.
 */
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
        
        
        
        private string fileName;


        
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]

        internal IntPtr himagefile = IntPtr.Zero;

        
        [SecuritySafeCritical()]
        public ImageFile(string filename, FILEOPENMODE mode, IMF_FORMAT filetype, SettingCollection settings = null)
        {
            // Settings is assigned before the native open, so a null argument is already replaced
            // by a new SettingCollection.
            Settings = settings;
            // The native handle arrives through the out parameter; FileName is stored only after
            // this call has passed through Check.
            CSDKException.Check(RecAPI.kRecOpenImgFile(filename, out himagefile, mode, filetype), true);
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
                // Substituting a fresh SettingCollection for null keeps the Settings.settingID
                // reads in the page methods from dereferencing null.
                settings = (value == null) ? new SettingCollection() : value;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            // The native handle is already closed at this point, so the finalizer has nothing left
            // to do.
            GC.SuppressFinalize(this);
        }

        
        [SecuritySafeCritical()]
        protected virtual void Dispose(bool disposing)
        {
            // Testing for zero and then resetting the handle means repeated Dispose calls, or
            // Dispose followed by finalization, close the native file at most once. The disposing
            // flag does not change this path.
            if (himagefile != IntPtr.Zero)
                RecAPI.kRecCloseImgFile(himagefile);
            himagefile = IntPtr.Zero;
        }

        ~ImageFile()
        {
            Dispose(false);
        }

        public int PageCount
        {
            
            [SecuritySafeCritical()]
            get
            {
                int count;
                // The count is fetched from the native file on every read, so it reflects pages
                // deleted, copied or inserted earlier.
                CSDKException.Check(RecAPI.kRecGetImgFilePageCount(himagefile, out count), true);
                return count;
            }
        }

        public int PageIndex
        {
            
            [SecuritySafeCritical()]
            get
            {
                int index;
                CSDKException.Check(RecAPI.kRecGetImgFilePageIndex(himagefile, out index), true);
                return index;
            }
        }
        public string FileName
        {
            
            [SecuritySafeCritical()]
            get
            {
                return fileName;
            }
            
            [SecuritySafeCritical()]
            internal set
            {
                fileName = value;
            }
        }


        public ENCRYPT_LEVEL PDFEncryptionLevel
        {
            
            [SecuritySafeCritical()]
            get
            {
                ENCRYPT_LEVEL level;
                CSDKException.Check(RecAPI.kRecGetPDFEncLevel(himagefile, out level), true);
                return level;
            }
        }

        public string PDFPassword
        {
            
            [SecuritySafeCritical()]
            set
            {
                // This write-only setter calls kRecSetPdfPassword with the handle alone.
                // SetPassword below also passes the settings ID and a password mode.
                CSDKException.Check(RecAPI.kRecSetPdfPassword(this.himagefile, value), true);
            }
        }


        [SecuritySafeCritical()]
        public void SetPassword(string password, PDF_PASSWORD_MODE mode)
        {
            CSDKException.Check(RecAPI.kRecSetPdfPasswordEx(Settings.settingID, this.himagefile, password, mode), true);
        }


        [SecuritySafeCritical()]
        public void GetPageInfo(int index, out IMG_INFO info, out IMF_FORMAT format)
        {
            CSDKException.Check(RecAPI.kRecGetImgFilePageInfo(Settings.settingID, this.himagefile, index, out info, out format), true);
        }


        [SecuritySafeCritical()]
        public void DeletePage(int index)
        {
            CSDKException.Check(RecAPI.kRecDeleteImgFilePage(Settings.settingID, this.himagefile, index), true);
        }


        [SecuritySafeCritical()]
        public static bool IsMultipageFormat(IMF_FORMAT format)
        {
            bool multipage;
            CSDKException.Check(RecAPI.kRecIsMultipageImgFileFormat(format, out multipage), true);
            return multipage;
        }


        [SecuritySafeCritical()]
        public void CopyPage(int index, ImageFile sourcefile, int sourceindex)
        {
            // index is the position in this file, while sourceindex is the position in sourcefile,
            // whose handle is read directly.
            CSDKException.Check(RecAPI.kRecCopyImgFilePage(Settings.settingID, this.himagefile, index, sourcefile.himagefile, sourceindex), true);
        }


        [SecuritySafeCritical()]
        public void ReplacePage(int index, ImageFile sourcefile, int sourceindex)
        {
            CSDKException.Check(RecAPI.kRecReplaceImgFilePage(Settings.settingID, this.himagefile, index, sourcefile.himagefile, sourceindex), true);
        }


        [SecuritySafeCritical()]
        public static void Pack(string filename)
        {
            // This static call works on a file name rather than an open handle, and passes 0 where
            // instance methods pass Settings.settingID.
            CSDKException.Check(RecAPI.kRecPackImgFile(0, filename), true);
        }


        [SecuritySafeCritical()]
        public PDF_RESTRICTIONS GetPDFRestrictions(PDF_PASSWORD_MODE mode)
        {
            PDF_RESTRICTIONS restrictions = PDF_RESTRICTIONS.PDF_PERMISSIONS_ALLOWED_ALL;
            RECERR r = RecAPI.kRecGetPDFRestrictions(Settings.settingID, this.himagefile, mode, out restrictions);
            // RecRestrictionsNotSetErr is the one code exempted from Check. Either way the code is
            // stored in Engine.RECERR, so callers can tell that no restrictions were set.
            if (r != RECERR.RecRestrictionsNotSetErr)
                CSDKException.Check(r, true);
            Engine.RECERR = r;
            return restrictions;
        }


        [SecuritySafeCritical()]
        public void InsertImage(Image image, int index, IMF_FORMAT format)
        {
            // The image's own page object does the write, using the image's index and this file's
            // handle.
            image.page.InsertImgFilePage(image.imageindex, this.himagefile, index, format);
        }
        

        [SecuritySafeCritical()]
        public void ReplaceImage(Image image, int index, IMF_FORMAT format)
        {
            image.page.UpdateImgFilePage(image.imageindex, this.himagefile, index, format);
        }
    }
}
