/*
 * Wraps one engine image page. Constructors get an image handle from a file, memory, a bitmap, a
 * scanner, another page or streamed rows. InitCommon then saves the image to a temporary page
 * file, mirrors the engine's user and OCR zones in two managed lists and frees the handle; later
 * access goes through the Handle getter and PageCache. A wrapper's position in those lists is the
 * zone index sent to the engine, found by reference lookup on every call. Members lock the page
 * around engine calls; mutators set Dirty, re-collect zone lists, notify only after the lock is
 * released and raise engine errors last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// Every public constructor has the same shape. It assigns Settings first so that settingID is
	/// available, gets hpage from the engine, then runs InitCommon. Any exception disposes the
	/// half-built page before it is rethrown, so a native handle obtained before the failure is
	/// closed and freed, and the temp file is deleted.
	/// </summary>
	public class Page : IDisposable
	{
		/// <summary>
		/// The Settings setter never stores null here. Dispose sets this field to null, so a member
		/// that reads Settings.settingID after disposal throws NullReferenceException.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal SettingCollection settings;
		/// <summary>
		/// Collection objects created in InitCommon with this page as owner. The Fire* methods
		/// below forward change notices to them.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal OCRZones ocrZones;
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal UserZones userZones;

		/// <summary>
		/// Obtained from the engine when the instance is created, before any constructor body runs.
		/// InitCommon writes the page into this file. Dispose deletes the file and sets the field
		/// to null, so a second Dispose does not try to delete it again.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal string tempFileName = Engine.GetTempFileName( null, null );
		/// <summary>
		/// Constructors fill this from the engine's load or create call. InitCommon frees that
		/// handle and resets the field to zero, and Dispose closes and frees it only when it is
		/// still nonzero.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal IntPtr hpage = IntPtr.Zero;
		/// <summary>
		/// Managed mirror of the engine's user zones. The position of a wrapper in this list is the
		/// index passed to the engine for it, so list order must follow engine order.
		/// CollectUserZones replaces the whole list, and wrappers obtained before a rebuild are
		/// then no longer found by reference.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal List<UserZone> listUserZones = new List<UserZone>();
		/// <summary>
		/// Managed mirror of the engine's OCR zones, indexed the same way as listUserZones and
		/// rebuilt by CollectOCRZones.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal List<OCRZone> listOCRZones = new List<OCRZone>();

		/// <summary>
		/// Set to true by members that change zones, image state or template data. Within this
		/// class only the public Dirty setter can set it back to false.
		/// </summary>
		private bool dirty = false;

		/// <summary>
		/// Taken by CopyTo and MergeTo before they lock their two pages, so two copies between the
		/// same pages in opposite directions cannot each hold one page and wait for the other.
		/// </summary>
		private static readonly object copyLock = new object();

		/// <summary>
		/// Runs once per constructor, after hpage holds a loaded image. It builds the zone
		/// collections, stores the image in the temp page file, reads the zone counts while the
		/// handle is still live, and then gives up the handle. Any failed step throws, and the
		/// calling constructor disposes the page.
		/// </summary>
		[SecuritySafeCritical]
		protected internal void InitCommon()
		{
			// Saves the engine's last-error value so the page-file steps below leave it as it was
			// for callers. If a step throws, the restore at the end is skipped.
			RECERR err = Engine.RECERR;
			ocrZones = new OCRZones( this );
			userZones = new UserZones( this );
			// The page file is created at tempFileName from the handle the constructor obtained.
			CSDKException.Check( Engine.kRecCreatePageFile( Settings.settingID, hpage, tempFileName ), true );

			// Letters and frames are flagged for serialization before the page file is closed, so
			// the close that writes the file includes them.
			CSDKException.Check( Engine.kRecSetSerializationFlag( hpage, Engine.PAGE_SFLAGS.SFLAGS_SAVELETTERS, true ), true );
			CSDKException.Check( Engine.kRecSetSerializationFlag( hpage, Engine.PAGE_SFLAGS.SFLAGS_SAVEFRAMES, true ), true );

			// Zones have to be gathered here, while hpage is still a live handle. Both lists start
			// empty, so each collect rebuilds only when the engine reports at least one zone.
			CollectUserZones( hpage );
			CollectOCRZones( hpage );
			// Closing writes the page to the temp file. The image is then freed and hpage is reset
			// to zero, so Dispose does not free the same handle again.
			CSDKException.Check( Engine.kRecClosePageFile( Settings.settingID, hpage ), true );
			CSDKException.Check( RecAPI.kRecFreeImg( hpage ), true );
			hpage = IntPtr.Zero;

			// Registration happens after hpage is zero. The Handle getter registers the page again
			// on every access.
			PageCache.Register( this );

			Engine.RECERR = err;
		}

		/// <summary>
		/// Runs the same cleanup as Dispose but skips SuppressFinalize. It is the only cleanup for
		/// pages that are never disposed.
		/// </summary>
		~Page()
		{
			Dispose( false );
		}
		public void Dispose()
		{
			Dispose( true );
		}
		/// <summary>
		/// Unregisters from PageCache before taking the page lock. Under the lock it closes any
		/// handle still open without saving, frees it, deletes the temp file and clears the fields.
		/// A second call finds hpage zero and tempFileName null and does no native work.
		/// </summary>
		[SecuritySafeCritical]
		protected virtual void Dispose( bool disposing )
		{
			PageCache.Unregister( this );

			lock( this )
			{
				// A nonzero handle here comes from a constructor that failed after the engine
				// produced an image, or from a handle still held at disposal. It is closed without
				// saving, so the temp file is not written again just before it is deleted.
				if( hpage != IntPtr.Zero )
				{
					Engine.kRecClosePageFileNoSave( Settings.settingID, hpage );
					RecAPI.kRecFreeImg( hpage );
				}

				// Any exception from File.Delete is swallowed, so disposal always reaches the
				// field resets below.
				try
				{
					if( tempFileName != null )
					{
						File.Delete( tempFileName );
					}
				}
				catch
				{ }

				hpage = IntPtr.Zero;
				tempFileName = null;

				settings = null;
			}
			// Only the explicit Dispose path passes true; the finalizer passes false and leaves
			// finalization as it is.
			if( disposing )
			{
				GC.SuppressFinalize( this );
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="filename">A path to the file containing the image.</param>
		/// <param name="index">A zero-based index of the  page to load ( or -1 - to load all pages ). </param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <param name="datastream">Indicates whether the image being loaded should be stored as a DataStream.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLoadImgF(_kRecSettings, LPCFILENAMEA, LPHIMG, INT32)</unmanaged>
		/// <unmanaged>kRecLoadImgDataStreamF(_kRecSettings, LPCFILENAMEA, LPHIMG, INT32)</unmanaged>
		[SecuritySafeCritical]
		public Page( string filename, int index, SettingCollection settings = null, bool datastream = false )
		{
			try
			{
				// Settings is assigned first because each load call needs Settings.settingID. A
				// null argument becomes a fresh default collection through the setter.
				this.Settings = settings;
				// datastream selects the DataStream variant of the load. Both variants write the
				// new handle into hpage and take the same index argument.
				if( datastream )
				{
					CSDKException.Check( RecAPI.kRecLoadImgDataStreamF( Settings.settingID, filename, out hpage, index ), true );
				}
				else
				{
					CSDKException.Check( RecAPI.kRecLoadImgF( Settings.settingID, filename, out hpage, index ), true );
				}

				InitCommon();
			}
			catch
			{
				// Dispose releases whatever the failed step left behind: hpage if the load had
				// succeeded, and the temp file in every case. The original exception is then
				// rethrown unchanged.
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="bitmap">An array of bytes containing the image.</param>
		/// <param name="imageinfo">IMG_INFO structure.</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLoadImgM(_kRecSettings, LPVOID, LPIMG_INFO, LPHIMG)</unmanaged>
		[SecuritySafeCritical]
		public Page( byte[] bitmap, IMG_INFO imageinfo, SettingCollection settings = null )
		{
			try
			{
				this.Settings = settings;
				// The raw bytes are handed to the engine together with imageinfo, which the engine
				// uses to interpret them. The result goes into hpage.
				CSDKException.Check( RecAPI.kRecLoadImgM( this.Settings.settingID, bitmap, imageinfo, out hpage ), true );
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="bitmap">An object of the System.Drawing.Bitmap type.</param>
		/// <param name="imageinfo">IMG_INFO structure.</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecCreateImg(_kRecSettings, INT32, INT32, INT32, INT32, USHORT, LPHIMG)</unmanaged>
		/// <unmanaged>kRecPutImgArea(_kRecSettings, LPVOID, HIMG, INT32, INT32)</unmanaged>
		[SecuritySafeCritical]
		public Page( Bitmap bitmap, IMG_INFO imageinfo, SettingCollection settings = null )
		{
			try
			{
				this.Settings = settings;
				// An empty image with the size, resolution and bit depth from imageinfo is created
				// first. The Bitmap is then copied into it at the top-left corner (0, 0).
				CSDKException.Check( RecAPI.kRecCreateImg( this.Settings.settingID, imageinfo.Size.cx, imageinfo.Size.cy, imageinfo.DPI.cx, imageinfo.DPI.cy, imageinfo.BitsPerPixel, out hpage ), true );
				CSDKException.Check( RecAPI.kRecPutImgArea( this.Settings.settingID, bitmap, hpage, 0, 0 ), true );
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="bitmap">An array of bytes containing the image.</param>
		/// <param name="imageinfo">COMPRESSED_IMG_INFO structure.</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <param name="datastream">Indicates whether the image being loaded should be stored as a DataStream.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLoadImgMC(_kRecSettings, LPVOID, INT32, LPIMG_INFO, LPHIMG)</unmanaged>
		/// <unmanaged>kRecLoadImgDataStreamMC(_kRecSettings, LPVOID, INT32, LPIMG_INFO, LPHIMG)</unmanaged>
		[SecuritySafeCritical]
		public Page( byte[] bitmap, COMPRESSED_IMG_INFO imageinfo, SettingCollection settings = null, bool datastream = false )
		{
			try
			{
				this.Settings = settings;
				if( datastream )
				{
					// The whole array length is passed as the data size, and the compressed layout
					// is described by imageinfo.
					CSDKException.Check( RecAPI.kRecLoadImgDataStreamMC( this.Settings.settingID, bitmap, bitmap.Length, imageinfo, out hpage ), true );
				}
				else
				{
					CSDKException.Check( RecAPI.kRecLoadImgMC( this.Settings.settingID, bitmap, bitmap.Length, imageinfo, out hpage ), true );
				}
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="file">The image file.</param>
		/// <param name="index">The zero-based index of the page to load ( or -1 - to load all pages ). This argument will be ignored if image file is already opened (_handle is not GNULL).</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <param name="datastream">Indicates whether the image being loaded should be stored as a DataStream.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLoadImg( _kRecSettings, HIMGFILE, LPHIMG, INT32)</unmanaged>
		/// <unmanaged>kRecLoadImgDataStream( _kRecSettings, HIMGFILE, LPHIMG, INT32)</unmanaged>
		[SecuritySafeCritical]
		public Page( ImageFile file, int index, SettingCollection settings = null, bool datastream = false )
		{
			try
			{
				this.Settings = settings;
				if( datastream )
				{
					// Uses the handle of an already opened ImageFile; index selects the page to
					// load from it.
					CSDKException.Check( RecAPI.kRecLoadImgDataStream( this.Settings.settingID, file.himagefile, out hpage, index ), true );
				}
				else
				{
					CSDKException.Check( RecAPI.kRecLoadImg( this.Settings.settingID, file.himagefile, out hpage, index ), true );
				}
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="scanner">The scanner to acquire the image from. Its settings are used for this page.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLoadImg( _kRecSettings, HIMGFILE, LPHIMG, INT32 )</unmanaged>
		[SecuritySafeCritical]
		public Page( Scanner scanner )
		{
			try
			{
				this.Settings = scanner.Settings;
				// The scanner is marked as selected before loading from the IMGF_SCANNER source
				// with index -1. The page shares the scanner's own settings rather than taking a
				// settings parameter.
				scanner.Selected = true;
				CSDKException.Check( RecAPI.kRecLoadImg( this.Settings.settingID, RecAPI.IMGF_SCANNER, out hpage, -1 ), true );
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="page">An object that contains the image to duplicate.</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecDuplicateImg( _kRecSettings, HIMG, LPHIMG )</unmanaged>
		[SecuritySafeCritical]
		public Page( Page page, SettingCollection settings = null )
		{
			try
			{
				this.Settings = settings;
				// The source page is locked while its handle is read and duplicated, so no other
				// locked operation on it runs during the copy. The lock is released before
				// InitCommon runs on the new image.
				lock( page )
				{
					CSDKException.Check( Engine.kRecDuplicateImg( Settings.settingID, page.Handle, out hpage ), true );
				}
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="sizex">The horizontal image resolution ( in pixels ).</param>
		/// <param name="sizey">The vertical image resolution ( in pixels ).</param>
		/// <param name="dpix">The horizontal image resolution ( in dots per inch, DPI ).</param>
		/// <param name="dpiy">The vertical image resolution ( in dots per inch, DPI ).</param>
		/// <param name="bitsperpixel">The depth of newly created image. Possible values: 1 for binary images and 8 for greyscale or color images.</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecCreateImg( _kRecSettings, INT32, INT32, INT32, INT32, USHORT, LPHIMG )</unmanaged>
		[SecuritySafeCritical]
		public Page( int sizex, int sizey, int dpix, int dpiy, ushort bitsperpixel, SettingCollection settings = null )
		{
			try
			{
				this.Settings = settings;
				// Creates a blank image of the given size, resolution and depth; no pixel data is
				// written.
				CSDKException.Check( RecAPI.kRecCreateImg( this.Settings.settingID, sizex, sizey, dpix, dpiy, bitsperpixel, out hpage ), true );
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="info">IMG_INFO struct.</param>
		/// <param name="flags">START_CONV struct.</param>
		/// <param name="palette">Pointer to the image color palette - color values, where only first three bytes are useful; other bytes are ignored by function and may have any value.</param>
		/// <param name="lines">The image itself.</param>
		/// <param name="settings">The SettingCollection, where processing settings are stored. If set as a null, the set of settings will be initialized with default values.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecStartWriteImgEx( _kRecSettings, IMG_INFO, START_CONV, LPVOID, LPHPUTIMG )</unmanaged>
		/// <unmanaged>kRecWriteImgEx( HPUTIMG, LPVOID )</unmanaged>
		/// <unmanaged>kRecStopWriteImgEx( HPUTIMG, LPHIMG )</unmanaged>
		[SecuritySafeCritical]
		public Page( IMG_INFO info, START_CONV flags, byte[] palette, byte[][] lines, SettingCollection settings = null )
		{
			try
			{
				this.Settings = settings;
				// Rows are streamed in array order between the start and stop calls, and the stop
				// call yields the finished image in hpage. An empty lines array writes no rows, so
				// the stop call receives no data.
				IntPtr hputimg = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecStartWriteImgEx( this.Settings.settingID, info, flags, palette, out hputimg ), true );
				for( int i = 0; i < lines.Length; ++i )
				{
					CSDKException.Check( RecAPI.kRecWriteImgEx( hputimg, lines[i] ), true );
				}
				CSDKException.Check( RecAPI.kRecStopWriteImgEx( hputimg, out hpage ), true );
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Page class.
		/// </summary>
		/// <param name="info">IMG_INFO struct.</param>
		/// <param name="flags">START_CONV struct.</param>
		/// <param name="lines">The image itself.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecStartWriteImgEx( _kRecSettings, IMG_INFO, START_CONV, LPVOID, LPHPUTIMG )</unmanaged>
		/// <unmanaged>kRecWriteImgEx( HPUTIMG, LPVOID )</unmanaged>
		/// <unmanaged>kRecStopWriteImgEx( HPUTIMG, LPHIMG )</unmanaged>
		[SecuritySafeCritical]
		public Page( IMG_INFO info, START_CONV flags, byte[][] lines )
		{
			try
			{
				// Settings reads the still-null field here, so the setter replaces it with a
				// default SettingCollection. This overload has no settings or palette parameter.
				this.Settings = Settings;
				IntPtr hputimg = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecStartWriteImgEx( this.Settings.settingID, info, flags, out hputimg ), true );
				for( int i = 0; i < lines.Length; ++i )
				{
					CSDKException.Check( RecAPI.kRecWriteImgEx( hputimg, lines[i] ), true );
				}
				CSDKException.Check( RecAPI.kRecStopWriteImgEx( hputimg, out hpage ), true );
				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Takes ownership of an image handle the engine has already produced. hpage is set before
		/// InitCommon, so if InitCommon fails, Dispose frees that handle.
		/// </summary>
		[SecuritySafeCritical]
		protected Page( IntPtr page, SettingCollection settings = null )
		{
			try
			{
				this.Settings = settings;

				hpage = page;

				InitCommon();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Gives code outside this class access to the protected handle constructor. The new Page
		/// owns the handle from then on.
		/// </summary>
		[SecuritySafeCritical]
		internal static Page CreatePage( IntPtr page, SettingCollection settings = null )
		{
			return new Page( page, settings );
		}

		/// <summary>
		/// The setter never stores null: null becomes a new default SettingCollection, so
		/// Settings.settingID can be read right after assignment. The object passed in is stored as
		/// is, so pages given the same instance share it.
		/// </summary>
		public SettingCollection Settings
		{
			[SecuritySafeCritical]
			get
			{
				return settings;
			}
			[SecuritySafeCritical]
			set
			{
				settings = value == null ? new SettingCollection() : value;
			}
		}

		public bool Dirty
		{
			[SecuritySafeCritical]
			get
			{
				return dirty;
			}
			[SecuritySafeCritical]
			set
			{
				dirty = value;
			}
		}

		/// <summary>
		/// Each read registers the page with PageCache under the page lock before returning hpage.
		/// Nearly every engine call in this class uses this getter rather than the field. The
		/// nested lock(this) taken while callers already hold it is allowed, because Monitor locks
		/// are re-entrant for the same thread.
		/// </summary>
		protected internal IntPtr Handle
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					PageCache.Register( this );
					return hpage;
				}
			}
		}

		public UserZones UserZones
		{
			[SecuritySafeCritical]
			get
			{
				return userZones;
			}
		}

		public OCRZones OCRZones
		{
			[SecuritySafeCritical]
			get
			{
				return ocrZones;
			}
		}

		/// <summary>
		/// The user zone notice always goes out first. When fireocrzones is true, the OCR
		/// collection is then told all its zones are invalid. Callers pass the result of
		/// CollectOCRZones as that flag.
		/// </summary>
		[SecuritySafeCritical]
		internal void FireUserZoneChanged( UserZone zone, bool fireocrzones )
		{
			userZones.FireZoneChanged( zone );

			if( fireocrzones )
			{
				FireAllOCRZonesInvalid();
			}
		}

		[SecuritySafeCritical]
		internal void FireUserZoneAdded( UserZone zone, bool fireocrzones )
		{
			userZones.FireZoneAdded( zone );

			if( fireocrzones )
			{
				FireAllOCRZonesInvalid();
			}
		}

		[SecuritySafeCritical]
		internal void FireUserZoneDeleted( UserZone zone, bool fireocrzones )
		{
			userZones.FireZoneDeleted( zone );

			if( fireocrzones )
			{
				FireAllOCRZonesInvalid();
			}
		}

		/// <summary>
		/// Used after operations that may replace or renumber every user zone. Like the single-zone
		/// notices, it adds an OCR invalidation when the flag is set.
		/// </summary>
		[SecuritySafeCritical]
		internal void FireAllUserZonesInvalid( bool fireocrzones )
		{
			userZones.FireAllZonesInvalid();

			if( fireocrzones )
			{
				FireAllOCRZonesInvalid();
			}
		}

		[SecuritySafeCritical]
		internal void FireOCRZoneChanged( OCRZone zone )
		{
			ocrZones.FireZoneChanged( zone );
		}

		[SecuritySafeCritical]
		internal void FireAllOCRZonesInvalid()
		{
			ocrZones.FireAllZonesInvalid();
		}

		/// <summary>
		/// Rebuilds the user zone wrappers from the engine's zone count and reports whether the
		/// list was rebuilt. Callers use the result to decide whether to send a full invalidation.
		/// </summary>
		[SecuritySafeCritical]
		internal bool CollectUserZones( IntPtr handle )
		{
			lock( this )
			{
				int prevuserzonecount = listUserZones.Count;
				int curruserzonecount = 0;
				RecAPI.kRecGetZoneCount( handle, out curruserzonecount );
				// Returns false only when the list was empty and the engine still reports no
				// zones. For example, 0 before and 0 now gives false, while 3 before and 3 now
				// still rebuilds and returns true, because equal counts do not show whether the
				// zones changed.
				if( curruserzonecount == prevuserzonecount && curruserzonecount == 0 )
				{
					return false;
				}
				// A new list is built instead of clearing the old one. Copies already returned by
				// GetUserZones stay intact, but the old wrappers are no longer found by
				// GetUserZoneIndex.
				listUserZones = new List<UserZone>();
				for( int i = 0; i < curruserzonecount; ++i )
				{
					// content and type go to the engine by ref with these starting values. Only
					// the content that comes back decides which wrapper class is created.
					ANCHORCONTENT content = ANCHORCONTENT.ANCHORCONTENT_INT64;
					ANCHORTYPE type = ANCHORTYPE.ANCHOR_SIMPLEOBJECTS;
					// The loop stops at the first failed anchor query, leaving the list shorter
					// than the engine's count, and the method still returns true.
					if( !CSDKException.Check( RecAPI.kRecGetAnchorInfo( handle, i, ref content, ref type ), false ) )
					{
						break;
					}
					// INT64 content maps to InputZone; any other content value maps to AnchorZone.
					if( content == ANCHORCONTENT.ANCHORCONTENT_INT64 )
					{
						listUserZones.Add( new InputZone( this ) );
					}
					else
					{
						listUserZones.Add( new AnchorZone( this ) );
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Same rule as CollectUserZones: it returns false only when the list was empty before and
		/// after. Otherwise every OCR zone gets a fresh OCRZone wrapper in engine order. Each user
		/// zone mutator calls it and passes its result on as the OCR invalidation flag.
		/// </summary>
		[SecuritySafeCritical]
		internal bool CollectOCRZones( IntPtr handle )
		{
			lock( this )
			{
				int prevocrzonecount = listOCRZones.Count;
				int currocrzonecount = 0;
				RecAPI.kRecGetOCRZoneCount( handle, out currocrzonecount );
				if( currocrzonecount == prevocrzonecount && currocrzonecount == 0 )
				{
					return false;
				}
				listOCRZones = new List<OCRZone>();
				for( int i = 0; i < currocrzonecount; ++i )
				{
					listOCRZones.Add( new OCRZone( this ) );
				}
				return true;
			}
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers can iterate it while another thread
		/// rebuilds or edits the list.
		/// </summary>
		[SecuritySafeCritical]
		internal List<UserZone> GetUserZones()
		{
			lock( this )
			{
				return listUserZones.ToList();
			}
		}

		[SecuritySafeCritical]
		internal List<OCRZone> GetOCRZones()
		{
			lock( this )
			{
				return listOCRZones.ToList();
			}
		}

		[SecuritySafeCritical]
		internal int GetUserZoneCount()
		{
			lock( this )
			{
				return listUserZones.Count;
			}
		}

		[SecuritySafeCritical]
		internal int GetOCRZoneCount()
		{
			lock( this )
			{
				return listOCRZones.Count;
			}
		}

		/// <summary>
		/// index is a position in the managed list. An out-of-range value makes List&lt;T&gt; throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		[SecuritySafeCritical]
		internal UserZone GetUserZone( int index )
		{
			lock( this )
			{
				return listUserZones[index];
			}
		}

		[SecuritySafeCritical]
		internal OCRZone GetOCRZone( int index )
		{
			lock( this )
			{
				return listOCRZones[index];
			}
		}

		/// <summary>
		/// Matches by reference rather than equality, so only the exact wrapper object in the
		/// current list is found. A zone that is not found, including one from before a rebuild,
		/// yields int.MinValue instead of -1. Callers pass that value to the engine as the zone
		/// index.
		/// </summary>
		[SecuritySafeCritical]
		internal int GetUserZoneIndex( Zone zone )
		{
			lock( this )
			{
				int index = listUserZones.FindIndex( z => ReferenceEquals( z, zone ) );
				return index == -1 ? int.MinValue : index;
			}
		}

		[SecuritySafeCritical]
		internal int GetOCRZoneIndex( Zone zone )
		{
			lock( this )
			{
				int index = listOCRZones.FindIndex( z => ReferenceEquals( z, zone ) );
				return index == -1 ? int.MinValue : index;
			}
		}

		/// <summary>
		/// The per-zone getters share one shape. Under the page lock they translate the wrapper to
		/// its current list position, pass that to the engine and throw if the engine reports an
		/// error.
		/// </summary>
		[SecuritySafeCritical]
		internal ZONE GetUserZoneInfo( IMAGEINDEX imageindex, Zone zone )
		{
			lock( this )
			{
				ZONE info = null;
				CSDKException.Check( RecAPI.kRecGetZoneInfo( Handle, imageindex, out info, GetUserZoneIndex( zone ) ), true );
				return info;
			}
		}

		[SecuritySafeCritical]
		internal ZONE GetOCRZoneInfo( IMAGEINDEX imageindex, OCRZone zone )
		{
			lock( this )
			{
				ZONE info = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneInfo( Handle, imageindex, out info, GetOCRZoneIndex( zone ) ), true );
				return info;
			}
		}

		[SecuritySafeCritical]
		internal RECT[] GetUserZoneLayout( IMAGEINDEX imageindex, Zone zone )
		{
			lock( this )
			{
				RECT[] layout = null;
				CSDKException.Check( RecAPI.kRecGetZoneLayout( Handle, imageindex, out layout, GetUserZoneIndex( zone ) ), true );
				return layout;
			}
		}

		[SecuritySafeCritical]
		internal RECT[] GetOCRZoneLayout( IMAGEINDEX imageindex, OCRZone zone )
		{
			lock( this )
			{
				RECT[] layout = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneLayout( Handle, imageindex, out layout, GetOCRZoneIndex( zone ) ), true );
				return layout;
			}
		}

		[SecuritySafeCritical]
		internal POINT[] GetUserZoneNodeArray( IMAGEINDEX imageindex, Zone zone )
		{
			lock( this )
			{
				POINT[] nodes = null;
				CSDKException.Check( RecAPI.kRecGetZoneNodeArray( Handle, imageindex, out nodes, GetUserZoneIndex( zone ) ), true );
				return nodes;
			}
		}

		[SecuritySafeCritical]
		internal POINT[] GetOCRZoneNodeArray( IMAGEINDEX imageindex, OCRZone zone )
		{
			lock( this )
			{
				POINT[] nodes = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneNodeArray( Handle, imageindex, out nodes, GetOCRZoneIndex( zone ) ), true );
				return nodes;
			}
		}

		[SecuritySafeCritical]
		internal string GetUserZoneAttribute( string key, Zone zone )
		{
			lock( this )
			{
				string value = null;
				CSDKException.Check( RecAPI.kRecGetZoneAttribute( Handle, GetUserZoneIndex( zone ), key, out value ), true );
				return value;
			}
		}

		[SecuritySafeCritical]
		internal string GetOCRZoneAttribute( string key, OCRZone zone )
		{
			lock( this )
			{
				string value = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneAttribute( Handle, GetOCRZoneIndex( zone ), key, out value ), true );
				return value;
			}
		}

		/// <summary>
		/// Walks the zone's attributes one key at a time by asking the engine for the key after the
		/// current one, starting from a null key, and collects them into a new dictionary.
		/// </summary>
		[SecuritySafeCritical]
		internal Dictionary<string, string> GetUserZoneAttributes( Zone zone )
		{
			lock( this )
			{
				Dictionary<string, string> values = new Dictionary<string, string>();
				int index = GetUserZoneIndex( zone );

				string curkey = null;

				string nextkey = null;
				string nextvalue = null;

				// One copy of the handle is read once and reused for every call in the walk.
				IntPtr hpage = this.Handle;
				CSDKException.Check( RecAPI.kRecGetNextZoneAttribute( hpage, index, curkey, out nextkey, out nextvalue ), true );
				// For example, with keys a and b the first call (curkey null) gives a, the second
				// gives b, and the third gives an empty key, which ends the loop with two entries.
				// A key returned twice would make Dictionary.Add throw ArgumentException.
				while( !string.IsNullOrEmpty( nextkey ) )
				{
					curkey = nextkey;
					nextkey = null;

					values.Add( curkey, nextvalue );

					CSDKException.Check( RecAPI.kRecGetNextZoneAttribute( hpage, index, curkey, out nextkey, out nextvalue ), true );
				}
				return values;
			}
		}

		/// <summary>
		/// Same key-by-key walk as GetUserZoneAttributes, over the attributes of an OCR zone.
		/// </summary>
		[SecuritySafeCritical]
		internal Dictionary<string, string> GetOCRZoneAttributes( OCRZone zone )
		{
			lock( this )
			{
				Dictionary<string, string> values = new Dictionary<string, string>();
				int index = GetOCRZoneIndex( zone );

				string curkey = null;

				string nextkey = null;
				string nextvalue = null;

				IntPtr hpage = this.Handle;
				CSDKException.Check( RecAPI.kRecGetNextOCRZoneAttribute( hpage, index, curkey, out nextkey, out nextvalue ), true );
				while( !string.IsNullOrEmpty( nextkey ) )
				{
					curkey = nextkey;
					nextkey = null;

					values.Add( curkey, nextvalue );

					CSDKException.Check( RecAPI.kRecGetNextOCRZoneAttribute( hpage, index, curkey, out nextkey, out nextvalue ), true );
				}
				return values;
			}
		}

		/// <summary>
		/// The engine fills barbinary and zonelevel along with the array of bar code types, all in
		/// one call that also takes the page's settings.
		/// </summary>
		[SecuritySafeCritical]
		internal BAR_ENA[] GetUserZoneBarTypes( Zone zone, out bool barbinary, out bool zonelevel )
		{
			lock( this )
			{
				BAR_ENA[] types = null;
				CSDKException.Check( RecAPI.kRecGetZoneBarTypes( Settings.settingID, Handle, GetUserZoneIndex( zone ), out types, out barbinary, out zonelevel ), true );
				return types;
			}
		}

		[SecuritySafeCritical]
		internal BAR_ENA[] GetOCRZoneBarTypes( OCRZone zone, out bool barbinary, out bool zonelevel )
		{
			lock( this )
			{
				BAR_ENA[] types = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneBarTypes( Settings.settingID, Handle, GetOCRZoneIndex( zone ), out types, out barbinary, out zonelevel ), true );
				return types;
			}
		}

		[SecuritySafeCritical]
		internal string GetUserZoneName( UserZone zone )
		{
			lock( this )
			{
				string name = null;
				CSDKException.Check( RecAPI.kRecGetZoneName( Handle, GetUserZoneIndex( zone ), out name ), true );
				return name;
			}
		}

		/// <summary>
		/// The model for the user zone setters below. They dirty the page and call the engine under
		/// the lock, re-collect the OCR zones, send notices outside the lock, and raise any error
		/// last.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetUserZoneName( string name, UserZone zone )
		{
			// err is kept instead of thrown inside the lock. This way the OCR list is re-collected
			// and the notices are sent even when the engine call fails.
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetZoneName( hpage, GetUserZoneIndex( zone ), name );
				// Changing a user zone can change the OCR zone set, so the OCR list is rebuilt
				// from the same handle before the lock is released.
				hasocrzones = CollectOCRZones( hpage );
			}
			// Check with false serves only as a success test here. On success a user zone change
			// goes out, plus an OCR invalidation when the OCR list was rebuilt. On failure only
			// the OCR invalidation goes out, if there is one.
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			// Any error is raised only after every notice has gone out.
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// The data rule id is the chk_sect field of the zone's info for image index II_BW.
		/// </summary>
		[SecuritySafeCritical]
		internal string GetDataRuleId( InputZone zone )
		{
			lock( this )
			{
				ZONE info = zone.GetZoneInfo( IMAGEINDEX.II_BW );
				return info.chk_sect;
			}
		}

		/// <summary>
		/// Read-modify-write of chk_sect in the zone's II_BW info. The write goes through
		/// UpdateInputZone, which dirties the page, re-collects the OCR zones and sends the usual
		/// notices.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetDataRuleId( string dataRuleId, InputZone zone )
		{
			ZONE info = zone.GetZoneInfo( IMAGEINDEX.II_BW );
			info.chk_sect = dataRuleId;
			this.UpdateInputZone( IMAGEINDEX.II_BW, info, zone );
		}

		[SecuritySafeCritical]
		internal string GetOCRZoneName( OCRZone zone )
		{
			lock( this )
			{
				string name = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneName( Handle, GetOCRZoneIndex( zone ), out name ), true );
				return name;
			}
		}

		/// <summary>
		/// OCR zone edits re-collect neither list; only the edited OCR zone is announced, after the
		/// lock is released. If the engine call fails, Check throws inside the lock and no notice
		/// is sent.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetOCRZoneName( string name, OCRZone zone )
		{
			lock( this )
			{
				Dirty = true;
				CSDKException.Check( RecAPI.kRecSetOCRZoneName( Handle, GetOCRZoneIndex( zone ), name ), true );
			}
			FireOCRZoneChanged( zone );
		}

		[SecuritySafeCritical]
		internal string GetUserZoneFormFieldName( UserZone zone )
		{
			lock( this )
			{
				string name = null;
				CSDKException.Check( RecAPI.kRecGetZoneFormFieldName( Handle, GetUserZoneIndex( zone ), out name ), true );
				return name;
			}
		}

		[SecuritySafeCritical]
		internal void SetUserZoneFormFieldName( string name, UserZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetZoneFormFieldName( hpage, GetUserZoneIndex( zone ), name );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal string GetOCRZoneFormFieldName( OCRZone zone )
		{
			lock( this )
			{
				string name = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneFormFieldName( Handle, GetOCRZoneIndex( zone ), out name ), true );
				return name;
			}
		}

		[SecuritySafeCritical]
		internal void SetOCRZoneFormFieldName( string name, OCRZone zone )
		{
			lock( this )
			{
				Dirty = true;
				CSDKException.Check( RecAPI.kRecSetOCRZoneFormFieldName( Handle, GetOCRZoneIndex( zone ), name ), true );
			}
			FireOCRZoneChanged( zone );
		}

		/// <summary>
		/// Same pattern as SetUserZoneName; key and value go to the engine unchanged.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetUserZoneAttribute( string key, string value, UserZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetZoneAttribute( hpage, GetUserZoneIndex( zone ), key, value );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Same pattern as SetUserZoneName, sending the array of bar code types and the barbinary
		/// flag for the zone.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetZoneBarTypes( BAR_ENA[] types, UserZone zone, bool barbinary )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetZoneBarTypes( hpage, GetUserZoneIndex( zone ), types, barbinary );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Removes a user zone from the engine and, on success only, from the managed list.
		/// </summary>
		[SecuritySafeCritical]
		internal void DeleteUserZone( UserZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecDeleteZone( Handle, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
				// The wrapper is removed only when the engine delete succeeded, so later wrappers
				// shift down one position. For example, deleting position 1 of 4 moves the wrapper
				// that was at position 2 to position 1.
				if( CSDKException.Check( err, false ) )
				{
					listUserZones.Remove( zone );
				}
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneDeleted( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Replaces the zone's stored ZONE record for the given image index. SetDataRuleId also
		/// writes through this method.
		/// </summary>
		[SecuritySafeCritical]
		internal void UpdateInputZone( IMAGEINDEX imageindex, ZONE zoneinfo, InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecUpdateZone( hpage, imageindex, zoneinfo, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Unlike the user zone updates, this re-collects no list and sends no notice. An engine
		/// error is thrown inside the lock.
		/// </summary>
		[SecuritySafeCritical]
		internal void UpdateOCRZone( IMAGEINDEX imageindex, ZONE zoneinfo, OCRZone zone )
		{
			lock( this )
			{
				Dirty = true;
				CSDKException.Check( RecAPI.kRecUpdateOCRZone( Handle, imageindex, zoneinfo, GetOCRZoneIndex( zone ) ), true );
			}
		}

		/// <summary>
		/// Same pattern as SetUserZoneName; the rectangle and imageindex go to the engine
		/// unchanged. SubUserZoneRect below has the same structure.
		/// </summary>
		[SecuritySafeCritical]
		internal void AddUserZoneRect( IMAGEINDEX imageindex, RECT rect, InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecAddZoneRect( hpage, imageindex, rect, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void SubUserZoneRect( IMAGEINDEX imageindex, RECT rect, InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSubZoneRect( hpage, imageindex, rect, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// The full rectangle array replaces the zone's layout for the given image index, with the
		/// usual re-collect and notices.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetUserZoneLayout( IMAGEINDEX imageindex, RECT[] rects, InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetZoneLayout( hpage, imageindex, rects, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Invokes the engine to locate or detect areas on the current page that should be processed uniquely to recognize handwriting.
		/// </summary>
		/// <param name="mode">Enum. Sets the recognition mode in which the current page is to be processed.</param>
		/// <param name="UserRect">Rectangle boundary in which the area to be processed is detected or located.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLocateHandwriting( _kRecSettings, HIMG, LOCATEHANDWRITINGMODE, const RECT&amp; )</unmanaged>
		[SecuritySafeCritical]
		public void LocateHandwriting( LOCATEHANDWRITINGMODE mode, RECT UserRect )
		{
			// Both lists are re-collected after the call. If the user list was rebuilt, all user
			// zones are invalidated and the OCR flag rides along; otherwise only an OCR rebuild is
			// announced. The engine error is raised at the end.
			bool userzoneschanged = false;
			bool ocrzoneschanged = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				err = RecAPI.kRecLocateHandwriting( Settings.settingID, Handle, mode, UserRect );
				userzoneschanged = CollectUserZones( Handle );
				ocrzoneschanged = CollectOCRZones( Handle );
			}
			if( userzoneschanged )
			{
				FireAllUserZonesInvalid( ocrzoneschanged );
			}
			else if( ocrzoneschanged )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// The new Page takes ownership of newpage and shares this page's Settings instance. It is
		/// built before err is checked; page is null when the engine gave no new page.
		/// </summary>
		[SecuritySafeCritical]
		public void CreateHandwritingPage( out Page page, CREATEHANDWRINGPAGEMODE mode, RECT UserRect )
		{
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				IntPtr newpage = IntPtr.Zero;
				err = RecAPI.kRecCreateHandwritingPage( Settings.settingID, hpage, out newpage, mode, UserRect );
				page = newpage == IntPtr.Zero ? null : new Page( newpage, Settings );
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// The engine returns anchor positions, and each one is mapped back to the wrapper at that
		/// position in the current list. A position outside the list makes List&lt;T&gt; throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		[SecuritySafeCritical]
		internal UserZone[] GetUserZoneRefAnchors( InputZone zone )
		{
			lock( this )
			{
				int[] indexes = null;
				CSDKException.Check( RecAPI.kRecGetZoneRefAnchors( Handle, GetUserZoneIndex( zone ), out indexes ), true );
				UserZone[] anchors = new UserZone[indexes.Length];
				for( int i = 0; i < indexes.Length; ++i )
				{
					anchors[i] = listUserZones[indexes[i]];
				}
				return anchors;
			}
		}

		/// <summary>
		/// Anchor wrappers are translated to list positions before the call. An anchor missing from
		/// the list is sent to the engine as int.MinValue in the array.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetUserZoneRefAnchors( REF_ANCHOR_MODE mode, UserZone[] anchors, InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				int[] indexes = new int[anchors.Length];
				for( int i = 0; i < anchors.Length; ++i )
				{
					indexes[i] = GetUserZoneIndex( anchors[i] );
				}
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetZoneRefAnchors( hpage, GetUserZoneIndex( zone ), indexes );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// A negative index from the engine means there is no drop-out color zone, and null is
		/// returned. A non-negative index is resolved through GetUserZone, which takes the page
		/// lock again on the same thread.
		/// </summary>
		[SecuritySafeCritical]
		internal UserZone GetDropOutColorZone()
		{
			lock( this )
			{
				int index = -1;
				CSDKException.Check( RecAPI.kRecGetDropOutColorZoneIndex( Handle, out index ), true );
				if( index >= 0 )
				{
					return GetUserZone( index );
				}
				return null;
			}
		}

		/// <summary>
		/// Runs comb location on the zone with the page's settings, then re-collects the OCR zones
		/// and notifies as in SetUserZoneName.
		/// </summary>
		[SecuritySafeCritical]
		internal void LocateComb( InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecLocateComb( Settings.settingID, hpage, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void CreateCombInfo( InputZone zone, bool hastopborder, COMB_SPLITTER_HEIGHT splitterHeight )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecCreateCombInfo( hpage, GetUserZoneIndex( zone ), hastopborder, splitterHeight );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void DeleteCombInfo( InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecDeleteCombInfo( hpage, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Read-only query: the page is not dirtied and no notice is sent.
		/// </summary>
		[SecuritySafeCritical]
		internal bool IsComb( InputZone zone )
		{
			lock( this )
			{
				bool iscomb = false;
				CSDKException.Check( RecAPI.kRecIsComb( Handle, GetUserZoneIndex( zone ), out iscomb ), true );
				return iscomb;
			}
		}

		[SecuritySafeCritical]
		internal int GetCombCellCount( InputZone zone )
		{
			lock( this )
			{
				int count = 0;
				CSDKException.Check( RecAPI.kRecGetCombCellCount( Handle, GetUserZoneIndex( zone ), out count ), true );
				return count;
			}
		}

		[SecuritySafeCritical]
		internal void SetCombInfo( InputZone zone, bool hastopborder, COMB_SPLITTER_HEIGHT splitterHeight )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetCombInfo( hpage, GetUserZoneIndex( zone ), hastopborder, splitterHeight );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void GetCombInfo( InputZone zone, out bool hastopborder, out COMB_SPLITTER_HEIGHT splitterHeight )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetCombInfo( Handle, GetUserZoneIndex( zone ), out hastopborder, out splitterHeight ), true );
			}
		}

		[SecuritySafeCritical]
		internal void SetCombCells( InputZone zone, IMAGEINDEX imageindex, COMB_CELL_INFO[] cells )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetCombCells( hpage, imageindex, GetUserZoneIndex( zone ), cells );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// defindex is received from the engine but dropped; only the cells array is returned.
		/// </summary>
		[SecuritySafeCritical]
		internal COMB_CELL_INFO[] GetCombCells( InputZone zone, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				COMB_CELL_INFO[] cells = null;
				int defindex = 0;
				CSDKException.Check( RecAPI.kRecGetCombCells( Handle, imageindex, GetUserZoneIndex( zone ), out cells, out defindex ), true );
				return cells;
			}
		}

		/// <summary>
		/// force goes to the engine unchanged; the rest follows the SetUserZoneName pattern.
		/// </summary>
		[SecuritySafeCritical]
		internal void LocateTable( InputZone zone, bool force )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecLocateTable( Settings.settingID, hpage, GetUserZoneIndex( zone ), force );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void LocateTableColumns( InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecLocateTableColumns( Settings.settingID, hpage, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void CreateTableInfo( InputZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecCreateTableInfo( hpage, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal int GetTableCellCount( InputZone zone )
		{
			lock( this )
			{
				int count = 0;
				CSDKException.Check( RecAPI.kRecGetCellCount( Handle, GetUserZoneIndex( zone ), out count ), true );
				return count;
			}
		}

		[SecuritySafeCritical]
		internal int GetOCRTableCellCount( OCRZone zone )
		{
			lock( this )
			{
				int count = 0;
				CSDKException.Check( RecAPI.kRecGetOCRCellCount( Handle, GetOCRZoneIndex( zone ), out count ), true );
				return count;
			}
		}

		[SecuritySafeCritical]
		internal void GetTableDimensions( InputZone zone, out int rows, out int columns )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetTableDimensions( Handle, GetUserZoneIndex( zone ), out rows, out columns ), true );
			}
		}

		[SecuritySafeCritical]
		internal void GetOCRTableDimensions( OCRZone zone, out int rows, out int columns )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetOCRTableDimensions( Handle, GetOCRZoneIndex( zone ), out rows, out columns ), true );
			}
		}

		/// <summary>
		/// Text retrieval takes the page's settings as well as the handle, and the OCR zone's
		/// current position.
		/// </summary>
		[SecuritySafeCritical]
		internal string GetOCRTableCellText( OCRZone zone, int cell )
		{
			lock( this )
			{
				string text = null;
				CSDKException.Check( RecAPI.kRecGetOCRTableCellText( Settings.settingID, Handle, GetOCRZoneIndex( zone ), cell, out text ), true );
				return text;
			}
		}

		[SecuritySafeCritical]
		internal void GetTableCellName( InputZone zone, int cell, out string name )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetCellName( Handle, GetUserZoneIndex( zone ), cell, out name ), true );
			}
		}

		/// <summary>
		/// Cell names are changed without re-collecting any list or sending notices; an engine
		/// error is thrown inside the lock.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetTableCellName( InputZone zone, int cell, string name )
		{
			lock( this )
			{
				Dirty = true;
				CSDKException.Check( RecAPI.kRecSetCellName( Handle, GetUserZoneIndex( zone ), cell, name ), true );
			}
		}

		[SecuritySafeCritical]
		internal void GetOCRTableCellName( OCRZone zone, int cell, out string name )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetOCRCellName( Handle, GetOCRZoneIndex( zone ), cell, out name ), true );
			}
		}

		[SecuritySafeCritical]
		internal void SetOCRTableCellName( OCRZone zone, int cell, string name )
		{
			lock( this )
			{
				Dirty = true;
				CSDKException.Check( RecAPI.kRecSetOCRCellName( Handle, GetOCRZoneIndex( zone ), cell, name ), true );
			}
		}

		[SecuritySafeCritical]
		internal void SetTableCells( InputZone zone, IMAGEINDEX imageindex, CELL_INFO[] cells )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetCells( hpage, imageindex, GetUserZoneIndex( zone ), cells );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Asks for the cell count first, then makes one engine call per cell, with indices 0 to
		/// count - 1. For example, a count of 6 gives six info calls and a six-element array. The
		/// zone's position is looked up again on every call.
		/// </summary>
		[SecuritySafeCritical]
		internal CELL_INFO[] GetTableCells( InputZone zone, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				List<CELL_INFO> cells = new List<CELL_INFO>();
				int cellcount = 0;
				CSDKException.Check( RecAPI.kRecGetCellCount( Handle, GetUserZoneIndex( zone ), out cellcount ), true );
				for( int i = 0; i < cellcount; ++i )
				{
					CELL_INFO cellinfo;
					CSDKException.Check( RecAPI.kRecGetCellInfo( Handle, imageindex, GetUserZoneIndex( zone ), i, out cellinfo ), true );
					cells.Add( cellinfo );
				}
				return cells.ToArray();
			}
		}

		/// <summary>
		/// Same count-then-fetch loop as GetTableCells, using the OCR zone calls.
		/// </summary>
		[SecuritySafeCritical]
		internal CELL_INFO[] GetOCRTableCells( OCRZone zone, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				List<CELL_INFO> cells = new List<CELL_INFO>();
				int cellcount = 0;
				CSDKException.Check( RecAPI.kRecGetOCRCellCount( Handle, GetOCRZoneIndex( zone ), out cellcount ), true );
				for( int i = 0; i < cellcount; ++i )
				{
					CELL_INFO cellinfo;
					CSDKException.Check( RecAPI.kRecGetOCRCellInfo( Handle, imageindex, GetOCRZoneIndex( zone ), i, out cellinfo ), true );
					cells.Add( cellinfo );
				}
				return cells.ToArray();
			}
		}

		/// <summary>
		/// All geometry and line style arguments go to the engine unchanged, followed by the usual
		/// OCR re-collect and notices.
		/// </summary>
		[SecuritySafeCritical]
		internal void SplitTableCells( InputZone zone, IMAGEINDEX imageindex, bool vertical, RECT rect, POINT position, int linewidth, RLSTYLE linestyle, int linecolor )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSplitCells( hpage, imageindex, GetUserZoneIndex( zone ), vertical, rect, position, linewidth, linestyle, linecolor );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void MergeTableCells( InputZone zone, IMAGEINDEX imageindex, RECT rect )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecMergeCells( hpage, imageindex, GetUserZoneIndex( zone ), rect );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// xdist and ydist go to the engine as given; the engine fills cellindex and borderindex.
		/// </summary>
		[SecuritySafeCritical]
		internal void GetPointInfoFromTable( InputZone zone, IMAGEINDEX imageindex, POINT point, int xdist, int ydist, out int cellindex, out BORDERINDEX borderindex )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetPointInfoFromTable( Handle, imageindex, GetUserZoneIndex( zone ), point, xdist, ydist, out cellindex, out borderindex ), true );
			}
		}

		[SecuritySafeCritical]
		internal POINT GetTabPositionInTable( InputZone zone, IMAGEINDEX imageindex, POINT point )
		{
			lock( this )
			{
				POINT pos;
				CSDKException.Check( RecAPI.kRecGetTabPositionInTable( Handle, imageindex, GetUserZoneIndex( zone ), point, out pos ), true );
				return pos;
			}
		}

		[SecuritySafeCritical]
		internal void SetTableCellColor( InputZone zone, int cellindex, uint color )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetCellColor( hpage, GetUserZoneIndex( zone ), cellindex, color );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Returns the color as the raw uint from the engine; 0 is only the starting value before
		/// the call.
		/// </summary>
		[SecuritySafeCritical]
		internal uint GetTableCellColor( InputZone zone, int cellindex )
		{
			lock( this )
			{
				uint color = 0;
				CSDKException.Check( RecAPI.kRecGetCellColor( Handle, GetUserZoneIndex( zone ), cellindex, out color ), true );
				return color;
			}
		}

		[SecuritySafeCritical]
		internal int[] GetTableHSplitters( InputZone zone, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				int[] splitters = null;
				CSDKException.Check( RecAPI.kRecGetHSplitters( Handle, imageindex, GetUserZoneIndex( zone ), out splitters ), true );
				return splitters;
			}
		}

		[SecuritySafeCritical]
		internal int[] GetTableVSplitters( InputZone zone, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				int[] splitters = null;
				CSDKException.Check( RecAPI.kRecGetVSplitters( Handle, imageindex, GetUserZoneIndex( zone ), out splitters ), true );
				return splitters;
			}
		}

		[SecuritySafeCritical]
		internal void MoveTableCellBorder( InputZone zone, IMAGEINDEX imageindex, int cellindex, BORDERINDEX borderindex, POINT newposition )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecMoveCellBorder( hpage, imageindex, GetUserZoneIndex( zone ), cellindex, borderindex, newposition );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Only queries the engine: the page is not dirtied and no notice is sent. Five points come
		/// back through the out parameters.
		/// </summary>
		[SecuritySafeCritical]
		internal void DragTableCellBorder( InputZone zone, IMAGEINDEX imageindex, int cellindex, BORDERINDEX borderindex, out POINT xy, out POINT from, out POINT to, out POINT mmin, out POINT mmax )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDragCellBorder( Handle, imageindex, GetUserZoneIndex( zone ), cellindex, borderindex, out xy, out from, out to, out mmin, out mmax ), true );
			}
		}

		/// <summary>
		/// Unlike UpdateInputZone, this passes Settings.settingID and a plain rectangle instead of
		/// a ZONE record.
		/// </summary>
		[SecuritySafeCritical]
		internal void UpdateAnchorZone( IMAGEINDEX imageindex, RECT rect, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecUpdateAnchorZone( Settings.settingID, hpage, imageindex, rect, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal bool GetAnchorZoneFlag( ANCHORFLAG flag, AnchorZone zone )
		{
			lock( this )
			{
				bool value = false;
				CSDKException.Check( RecAPI.kRecGetAnchorFlag( Handle, GetUserZoneIndex( zone ), flag, out value ), true );
				return value;
			}
		}

		[SecuritySafeCritical]
		internal void SetAnchorZoneFlag( ANCHORFLAG flag, bool value, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorFlag( hpage, GetUserZoneIndex( zone ), flag, value );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal string GetAnchorZoneText( AnchorZone zone )
		{
			lock( this )
			{
				string zonetext = null;
				CSDKException.Check( RecAPI.kRecGetAnchorText( Handle, GetUserZoneIndex( zone ), out zonetext ), true );
				return zonetext;
			}
		}

		[SecuritySafeCritical]
		internal void SetAnchorZoneText( string zonetext, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorText( hpage, GetUserZoneIndex( zone ), zonetext );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal string GetAnchorZoneRegExp( AnchorZone zone )
		{
			lock( this )
			{
				string zonetext = null;
				CSDKException.Check( RecAPI.kRecGetAnchorRegExp( Handle, GetUserZoneIndex( zone ), out zonetext ), true );
				return zonetext;
			}
		}

		[SecuritySafeCritical]
		internal void SetAnchorZoneRegExp( string zonetext, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorRegExp( hpage, GetUserZoneIndex( zone ), zonetext );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal SIZE GetAnchorZoneDrift( IMAGEINDEX imageindex, AnchorZone zone )
		{
			lock( this )
			{
				SIZE size;
				CSDKException.Check( RecAPI.kRecGetAnchorDrift( Handle, imageindex, GetUserZoneIndex( zone ), out size ), true );
				return size;
			}
		}

		[SecuritySafeCritical]
		internal void SetAnchorZoneDrift( IMAGEINDEX imageindex, SIZE size, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorDrift( hpage, imageindex, GetUserZoneIndex( zone ), size );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal ANCHOR_REF_POINT GetAnchorZoneRefPoint( AnchorZone zone )
		{
			lock( this )
			{
				ANCHOR_REF_POINT refpoint = 0;
				CSDKException.Check( RecAPI.kRecGetAnchorRefPoint( Handle, GetUserZoneIndex( zone ), out refpoint ), true );
				return refpoint;
			}
		}

		[SecuritySafeCritical]
		internal void SetAnchorZoneRefPoint( ANCHOR_REF_POINT refpoint, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorRefPoint( hpage, GetUserZoneIndex( zone ), refpoint );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// content and type are in/out. Their values on entry go to the engine and are overwritten,
		/// and the method also returns the updated content.
		/// </summary>
		[SecuritySafeCritical]
		internal ANCHORCONTENT GetUserZoneAnchorInfo( AnchorZone zone, ref ANCHORCONTENT content, ref ANCHORTYPE type )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetAnchorInfo( Handle, GetUserZoneIndex( zone ), ref content, ref type ), true );
				return content;
			}
		}

		[SecuritySafeCritical]
		internal void SetUserZoneAnchorContent( ANCHORCONTENT content, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorContent( hpage, GetUserZoneIndex( zone ), content );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void SetUserZoneAnchorType( ANCHORTYPE type, AnchorZone zone )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecSetAnchorType( hpage, GetUserZoneIndex( zone ), type );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Needs the page's settings along with the OCR zone's current position.
		/// </summary>
		[SecuritySafeCritical]
		internal string GetOCRZoneText( OCRZone zone )
		{
			lock( this )
			{
				string text = null;
				CSDKException.Check( RecAPI.kRecGetOCRZoneText( Settings.settingID, Handle, GetOCRZoneIndex( zone ), out text ), true );
				return text;
			}
		}

		[SecuritySafeCritical]
		internal ZONEDATA GetOCRZoneData( OCRZone zone, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				ZONEDATA data;
				CSDKException.Check( RecAPI.kRecGetOCRZoneData( Handle, imageindex, out data, GetOCRZoneIndex( zone ) ), true );
				return data;
			}
		}

		/// <summary>
		/// Uses exact string comparison of each wrapper's Name under the page lock. No match gives
		/// a zero-length array.
		/// </summary>
		[SecuritySafeCritical]
		internal UserZone[] GetUserZonesByName( string name )
		{
			lock( this )
			{
				return listUserZones.FindAll( item => item.Name == name ).ToArray();
			}
		}

		/// <summary>
		/// Inserts a new input zone in the engine at index and mirrors it with a new wrapper in the
		/// managed list.
		/// </summary>
		[SecuritySafeCritical]
		internal InputZone InsertInputZone( IMAGEINDEX imageindex, ZONE zone, int index )
		{
			InputZone inputzone = null;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecInsertZone( hpage, imageindex, zone, index );
				hasocrzones = CollectOCRZones( hpage );
				// The engine receives index as given; only the managed insert is clamped. For
				// example, with 3 zones, -1 or 7 become 3 (append), while 1 inserts before the
				// wrapper now at position 1.
				if( index < 0 || index > listUserZones.Count )
				{
					index = listUserZones.Count;
				}
				// On failure inputzone stays null and the final Check throws, so the return
				// statement is reached only with a new wrapper.
				if( CSDKException.Check( err, false ) )
				{
					inputzone = new InputZone( this );
					listUserZones.Insert( index, inputzone );
				}
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneAdded( inputzone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
			return inputzone;
		}

		/// <summary>
		/// rect is passed by ref to the engine, but only the local copy can change; the caller's
		/// rectangle is not updated.
		/// </summary>
		[SecuritySafeCritical]
		internal InputZone InsertDropOutColorZone( IMAGEINDEX imageindex, RECT rect, int index )
		{
			InputZone inputzone = null;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecInsertDropOutColorZone( hpage, imageindex, ref rect, index );
				hasocrzones = CollectOCRZones( hpage );
				if( index < 0 || index > listUserZones.Count )
				{
					index = listUserZones.Count;
				}
				if( CSDKException.Check( err, false ) )
				{
					inputzone = new InputZone( this );
					listUserZones.Insert( index, inputzone );
				}
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneAdded( inputzone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
			return inputzone;
		}

		/// <summary>
		/// Same insert-and-clamp pattern as InsertInputZone, with an AnchorZone wrapper and the
		/// page's settings passed to the engine.
		/// </summary>
		[SecuritySafeCritical]
		internal AnchorZone InsertAnchorZone( ANCHORCONTENT content, ANCHORTYPE type, int index )
		{
			AnchorZone anchorzone = null;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecInsertAnchorZone( Settings.settingID, hpage, content, type, index );
				hasocrzones = CollectOCRZones( hpage );
				if( index < 0 || index > listUserZones.Count )
				{
					index = listUserZones.Count;
				}
				if( CSDKException.Check( err, false ) )
				{
					anchorzone = new AnchorZone( this );
					listUserZones.Insert( index, anchorzone );
				}
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneAdded( anchorzone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
			return anchorzone;
		}

		/// <summary>
		/// If there were no zones before and none after, CollectUserZones returns false and no user
		/// zone notice goes out.
		/// </summary>
		[SecuritySafeCritical]
		internal void DeleteAllUserZones()
		{
			bool userzoneschanged = false;
			bool ocrzoneschanged = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecDeleteAllZones( hpage );
				userzoneschanged = CollectUserZones( hpage );
				ocrzoneschanged = CollectOCRZones( hpage );
			}
			if( userzoneschanged )
			{
				FireAllUserZonesInvalid( ocrzoneschanged );
			}
			else if( ocrzoneschanged )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Only the user list is re-collected. All user zones are then invalidated without an OCR
		/// notice, whether or not the list changed.
		/// </summary>
		[SecuritySafeCritical]
		internal void CopyOCRZones()
		{
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecCopyOCRZones( hpage );
				CollectUserZones( hpage );
			}
			FireAllUserZonesInvalid( false );
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		internal void SaveOCRZones( string filename )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSaveOCRZones( Handle, filename ), true );
			}
		}

		/// <summary>
		/// Only the OCR list is re-collected afterwards, and it is announced only if it was
		/// rebuilt.
		/// </summary>
		[SecuritySafeCritical]
		public void FreeRecognitionData()
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecFreeRecognitionData( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Raised with no arguments at the end of FireImageChanged, after the zone notices.
		/// </summary>
		public event Action ImageChanged;

		/// <summary>
		/// The common tail of every image-changing operation. It marks the page dirty and
		/// re-collects both zone lists under the lock. Outside the lock it sends zone notices,
		/// tells the given Image wrapper (if any), and then raises ImageChanged.
		/// </summary>
		[SecuritySafeCritical]
		internal void FireImageChanged( Image image )
		{
			bool userzoneschanged = false;
			bool ocrzoneschanged = false;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				userzoneschanged = CollectUserZones( hpage );
				ocrzoneschanged = CollectOCRZones( hpage );
			}
			if( userzoneschanged )
			{
				FireAllUserZonesInvalid( ocrzoneschanged );
			}
			else if( ocrzoneschanged )
			{
				FireAllOCRZonesInvalid();
			}
			if( image != null )
			{
				image.FireImageChanged();
			}
			if( ImageChanged != null )
			{
				ImageChanged();
			}
		}

		/// <summary>
		/// Each access creates a new Image wrapper for the given index; nothing is cached.
		/// </summary>
		public Image this[IMAGEINDEX imageindex]
		{
			[SecuritySafeCritical]
			get
			{
				return new Image( this, imageindex );
			}
		}

		/// <summary>
		/// Dropping an image index goes through FireImageChanged, so both zone lists are
		/// re-collected afterwards.
		/// </summary>
		[SecuritySafeCritical]
		public void DropImage( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDropImg( Handle, imageindex ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// force selects the Force variant of the save; both take the same arguments and append
		/// flag.
		/// </summary>
		[SecuritySafeCritical]
		internal void SaveImgF( string filename, IMF_FORMAT format, IMAGEINDEX index, bool append, bool force )
		{
			lock( this )
			{
				if( force )
				{
					CSDKException.Check( RecAPI.kRecSaveImgForceF( Settings.settingID, filename, format, Handle, index, append ), true );
				}
				else
				{
					CSDKException.Check( RecAPI.kRecSaveImgF( Settings.settingID, filename, format, Handle, index, append ), true );
				}
			}
		}

		[SecuritySafeCritical]
		internal void SaveImgAreaF( string filename, RECT rect, IMF_FORMAT format, IMAGEINDEX index, bool append )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSaveImgAreaF( Settings.settingID, filename, format, Handle, index, rect, append ), true );
			}
		}

		/// <summary>
		/// Calls the engine's kRecRemoveLines for one image index; it sends no notice, unlike the
		/// public RemoveLines overloads.
		/// </summary>
		[SecuritySafeCritical]
		internal void RemoveLines( IMAGEINDEX index, RECT rect )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRemoveLines( Settings.settingID, Handle, index, rect ), true );
			}
		}

		[SecuritySafeCritical]
		internal void SaveImg( ImageFile file, IMF_FORMAT format, IMAGEINDEX index, bool append, bool force )
		{
			lock( this )
			{
				if( force )
				{
					CSDKException.Check( RecAPI.kRecSaveImgForce( Settings.settingID, file.himagefile, format, Handle, index, append ), true );
				}
				else
				{
					CSDKException.Check( RecAPI.kRecSaveImg( Settings.settingID, file.himagefile, format, Handle, index, append ), true );
				}
			}
		}

		[SecuritySafeCritical]
		internal void SaveImgArea( ImageFile file, RECT rect, IMF_FORMAT format, IMAGEINDEX index, bool append )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSaveImgArea( Settings.settingID, file.himagefile, format, Handle, index, rect, append ), true );
			}
		}

		/// <summary>
		/// Only queries the engine: nothing is dirtied or announced.
		/// </summary>
		[SecuritySafeCritical]
		internal bool MatchImgFileFormat( IMAGEINDEX imageindex, IMF_FORMAT format )
		{
			lock( this )
			{
				bool matches = false;
				CSDKException.Check( RecAPI.kRecMatchImgFileFormat( Settings.settingID, Handle, imageindex, format, out matches ), true );
				return matches;
			}
		}

		[SecuritySafeCritical]
		internal IMG_INFO GetImgInfo( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				IMG_INFO info;
				CSDKException.Check( RecAPI.kRecGetImgInfo( Settings.settingID, Handle, imageindex, out info ), true );
				return info;
			}
		}

		/// <summary>
		/// The four GetImgArea overloads differ only in whether a source rectangle and a target
		/// size are passed. The Bitmap and IMG_INFO come back from the engine.
		/// </summary>
		[SecuritySafeCritical]
		internal Bitmap GetImgArea( IMAGEINDEX imageindex, RECT rect, SIZE size, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgArea( Settings.settingID, Handle, imageindex, rect, size, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal Bitmap GetImgArea( IMAGEINDEX imageindex, SIZE size, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgArea( Settings.settingID, Handle, imageindex, size, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal Bitmap GetImgArea( IMAGEINDEX imageindex, RECT rect, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgArea( Settings.settingID, Handle, imageindex, rect, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal Bitmap GetImgArea( IMAGEINDEX imageindex, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgArea( Settings.settingID, Handle, imageindex, out info, out bitmap ), true );
				return bitmap;
			}
		}

		/// <summary>
		/// The Ex overloads add stretch mode, line order, RGB order, strictness and padding to the
		/// same rectangle and size choices.
		/// </summary>
		[SecuritySafeCritical]
		internal Bitmap GetImgAreaEx( IMAGEINDEX imageindex, RECT rect, SIZE size, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgAreaEx( Settings.settingID, Handle, imageindex, rect, size, stretchmode, lineorder, rgborder, strict, padding, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal Bitmap GetImgAreaEx( IMAGEINDEX imageindex, SIZE size, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgAreaEx( Settings.settingID, Handle, imageindex, size, stretchmode, lineorder, rgborder, strict, padding, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal Bitmap GetImgAreaEx( IMAGEINDEX imageindex, RECT rect, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgAreaEx( Settings.settingID, Handle, imageindex, rect, stretchmode, lineorder, rgborder, strict, padding, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal Bitmap GetImgAreaEx( IMAGEINDEX imageindex, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			lock( this )
			{
				Bitmap bitmap = null;
				CSDKException.Check( RecAPI.kRecGetImgAreaEx( Settings.settingID, Handle, imageindex, stretchmode, lineorder, rgborder, strict, padding, out info, out bitmap ), true );
				return bitmap;
			}
		}

		[SecuritySafeCritical]
		internal bool IsImgPalette( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				bool ispalette = false;
				CSDKException.Check( RecAPI.kRecIsImgPalette( Settings.settingID, Handle, imageindex, out ispalette ), true );
				return ispalette;
			}
		}

		/// <summary>
		/// The six black and white points go to the engine unchanged, and the image-changed tail
		/// runs after the lock is released.
		/// </summary>
		[SecuritySafeCritical]
		public void AutoEnhance( byte blackpointred, byte whitepointred, byte blackpointgreen, byte whitepointgreen, byte blackpointblue, byte whitepointblue )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecImgAutoEnhance( Handle, blackpointred, whitepointred, blackpointgreen, whitepointgreen, blackpointblue, whitepointblue ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		internal void DetectDropoutColorWeights( IMAGEINDEX imageindex, ref RECT rect, out int red, out int green, out int blue )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDetectDropoutColorWeights( Settings.settingID, Handle, imageindex, ref rect, out red, out green, out blue ), true );
			}
		}

		[SecuritySafeCritical]
		internal void TransformCoordinates( IMAGEINDEX imageindexdest, IMAGEINDEX imageindexsrc, POINT[] points )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecTransformCoordinates( Handle, imageindexdest, imageindexsrc, points ), true );
			}
		}

		/// <summary>
		/// Image-changing operations share one shape: the engine call runs under the lock, then
		/// FireImageChanged runs after it. If the engine call throws, no notice is sent.
		/// </summary>
		[SecuritySafeCritical]
		public void Rotate( IMG_ROTATE rotation )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRotateImg( Settings.settingID, Handle, rotation ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// The result is a new Page that owns the converted handle and shares this page's Settings
		/// instance. No image-changed notice is sent for this page.
		/// </summary>
		[SecuritySafeCritical]
		public Page ConvertToBW( IMG_CONVERSION conversion, int brightness, int threshold, IMG_RESENH resolenh )
		{
			lock( this )
			{
				IntPtr hbw = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecConvertImg2BW( Settings.settingID, Handle, conversion, brightness, threshold, resolenh, out hbw ), true );
				return new Page( hbw, Settings );
			}
		}

		/// <summary>
		/// The source is locked before destpage, both under copyLock. Only destpage is notified,
		/// since only its image changes. The notice goes out after destpage's lock is released but
		/// while this page is still locked. The other CopyTo and MergeTo overloads work the same way.
		/// </summary>
		[SecuritySafeCritical]
		public void CopyTo( RECT rect, Page destpage, RECT destrect )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecCopyImgArea( Settings.settingID, destpage.Handle, destrect, Handle, rect ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void CopyTo( RECT rect, Page destpage )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecCopyImgArea( Settings.settingID, destpage.Handle, Handle, rect ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void CopyTo( Page destpage, RECT destrect )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecCopyImgArea( Settings.settingID, destpage.Handle, destrect, Handle ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void CopyTo( Page destpage )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecCopyImgArea( Settings.settingID, destpage.Handle, Handle ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void MergeTo( RECT rect, Page destpage, RECT destrect, uint color )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecMergeImgArea( Settings.settingID, destpage.Handle, destrect, Handle, rect, color ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void MergeTo( RECT rect, Page destpage, uint color )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecMergeImgArea( Settings.settingID, destpage.Handle, Handle, rect, color ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void MergeTo( Page destpage, RECT destrect, uint color )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecMergeImgArea( Settings.settingID, destpage.Handle, destrect, Handle, color ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		[SecuritySafeCritical]
		public void MergeTo( Page destpage, uint color )
		{
			lock( copyLock )
			lock( this )
			{
				lock( destpage )
				{
					CSDKException.Check( RecAPI.kRecMergeImgArea( Settings.settingID, destpage.Handle, Handle, color ), true );
				}
				destpage.FireImageChanged( null );
			}
		}

		/// <summary>
		/// Converts the bit depth in place with the given flags, then runs the image-changed tail.
		/// </summary>
		[SecuritySafeCritical]
		public void Convert( ushort bitsperpixel, CONVIMG_FLAGS flags )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecConvertImg( Settings.settingID, Handle, bitsperpixel, flags ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Each overload returns a new Page that owns the transformed handle and shares this page's
		/// Settings instance, so later changes to one page's settings are seen by the other.
		/// </summary>
		[SecuritySafeCritical]
		internal Page TransformImg( IMAGEINDEX imageindex, RECT sourcerect, SIZE destsize, ushort bitsperpixel )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImg( Settings.settingID, Handle, imageindex, sourcerect, destsize, bitsperpixel, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		[SecuritySafeCritical]
		internal Page TransformImg( IMAGEINDEX imageindex, SIZE destsize, ushort bitsperpixel )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImg( Settings.settingID, Handle, imageindex, destsize, bitsperpixel, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		[SecuritySafeCritical]
		internal Page TransformImg( IMAGEINDEX imageindex, RECT sourcerect, ushort bitsperpixel )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImg( Settings.settingID, Handle, imageindex, sourcerect, bitsperpixel, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		[SecuritySafeCritical]
		internal Page TransformImg( IMAGEINDEX imageindex, ushort bitsperpixel )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImg( Settings.settingID, Handle, imageindex, bitsperpixel, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		/// <summary>
		/// Same ownership and shared Settings as TransformImg; these overloads take no bit depth.
		/// </summary>
		[SecuritySafeCritical]
		internal Page TransformImgPalette( IMAGEINDEX imageindex, RECT sourcerect, SIZE destsize )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImgPalette( Settings.settingID, Handle, imageindex, sourcerect, destsize, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		[SecuritySafeCritical]
		internal Page TransformImgPalette( IMAGEINDEX imageindex, SIZE destsize )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImgPalette( Settings.settingID, Handle, imageindex, destsize, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		[SecuritySafeCritical]
		internal Page TransformImgPalette( IMAGEINDEX imageindex, RECT sourcerect )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImgPalette( Settings.settingID, Handle, imageindex, sourcerect, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		[SecuritySafeCritical]
		internal Page TransformImgPalette( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				IntPtr htransform = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecTransformImgPalette( Settings.settingID, Handle, imageindex, out htransform ), true );
				return new Page( htransform, Settings );
			}
		}

		/// <summary>
		/// Each read asks the engine again; nothing is cached.
		/// </summary>
		public PREPROC_INFO PreprocessInfo
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					PREPROC_INFO info;
					CSDKException.Check( RecAPI.kRecGetPreprocessInfo( Handle, out info ), true );
					return info;
				}
			}
		}

		[SecuritySafeCritical]
		public CUT_INFO DetectBook()
		{
			lock( this )
			{
				CUT_INFO info;
				CSDKException.Check( RecAPI.kRecDetectBook( Settings.settingID, Handle, out info ), true );
				return info;
			}
		}

		/// <summary>
		/// Each half becomes a new Page that owns its handle and shares this page's Settings. The
		/// source page is not marked dirty.
		/// </summary>
		[SecuritySafeCritical]
		public void CreateBookPages( out Page page1, out Page page2, CUT_INFO info )
		{
			lock( this )
			{
				IntPtr hpage1 = IntPtr.Zero;
				IntPtr hpage2 = IntPtr.Zero;
				CSDKException.Check( RecAPI.kRecCreateBookPages( Settings.settingID, Handle, out hpage1, out hpage2, info ), true );
				page1 = new Page( hpage1, Settings );
				page2 = new Page( hpage2, Settings );
			}
		}

		/// <summary>
		/// Only reports slope and rotation; the page is not dirtied and no notice is sent.
		/// </summary>
		[SecuritySafeCritical]
		public void DetectSkew( out int slope, out IMG_ROTATE rotate )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDetectImgSkew( Settings.settingID, Handle, out slope, out rotate ), true );
			}
		}

		/// <summary>
		/// slope goes to the engine unchanged, followed by the image-changed tail.
		/// </summary>
		[SecuritySafeCritical]
		public void Deskew( int slope )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDeskewImg( Settings.settingID, Handle, slope ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Despeckle()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDespeckleImg( Settings.settingID, Handle ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Overloads with destsize pass a target size; the others leave the size to the engine. All
		/// of them end in FireImageChanged.
		/// </summary>
		[SecuritySafeCritical]
		public void PutImageArea( IMG_INFO info, byte[] bitmap, int xdest, int ydest, SIZE destsize )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecPutImgArea( Settings.settingID, info, bitmap, Handle, xdest, ydest, destsize ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void PutImageArea( IMG_INFO info, byte[] bitmap, int xdest, int ydest )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecPutImgArea( Settings.settingID, info, bitmap, Handle, xdest, ydest ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void PutImageArea( IMG_INFO info, Bitmap bitmap, int xdest, int ydest, SIZE destsize )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecPutImgArea( Settings.settingID, bitmap, Handle, xdest, ydest, destsize ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void PutImageArea( IMG_INFO info, Bitmap bitmap, int xdest, int ydest )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecPutImgArea( Settings.settingID, bitmap, Handle, xdest, ydest ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Rotated pixels come back through the out parameters. The page is not marked dirty and no
		/// notice is sent.
		/// </summary>
		[SecuritySafeCritical]
		internal void RotateImgArea( IMAGEINDEX imageindex, RECT sourcerect, IMG_ROTATE rotation, out IMG_INFO info, out byte[] bitmap )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRotateImgArea( Settings.settingID, Handle, imageindex, sourcerect, rotation, out info, out bitmap ), true );
			}
		}

		[SecuritySafeCritical]
		internal void RotateImgArea( IMAGEINDEX imageindex, IMG_ROTATE rotation, out IMG_INFO info, out byte[] bitmap )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRotateImgArea( Settings.settingID, Handle, imageindex, rotation, out info, out bitmap ), true );
			}
		}

		[SecuritySafeCritical]
		internal void RotateImgArea( IMAGEINDEX imageindex, RECT sourcerect, IMG_ROTATE rotation, out IMG_INFO info, out Bitmap bitmap )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRotateImgArea( Settings.settingID, Handle, imageindex, sourcerect, rotation, out info, out bitmap ), true );
			}
		}

		[SecuritySafeCritical]
		internal void RotateImgArea( IMAGEINDEX imageindex, IMG_ROTATE rotation, out IMG_INFO info, out Bitmap bitmap )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRotateImgArea( Settings.settingID, Handle, imageindex, rotation, out info, out bitmap ), true );
			}
		}

		[SecuritySafeCritical]
		public void InvertImageArea( RECT rect )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecInvertImgArea( Settings.settingID, Handle, rect ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void InvertImageArea()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecInvertImgArea( Settings.settingID, Handle ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Invert()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecInvertImgArea( Settings.settingID, Handle ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void ClearImageArea( RECT rect )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecClearImgArea( Settings.settingID, Handle, rect ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Clears the whole image rather than a rectangle, then runs the image-changed tail.
		/// </summary>
		[SecuritySafeCritical]
		public void Clear()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecClearImgArea( Settings.settingID, Handle ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// The matrix array and optional new size go to the engine unchanged.
		/// </summary>
		[SecuritySafeCritical]
		public void TransformByMatrix( SIZE newsize, double[] matrix )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecTransformImgByMatrix( Settings.settingID, Handle, newsize, matrix ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void TransformByMatrix( double[] matrix )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecTransformImgByMatrix( Settings.settingID, Handle, matrix ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// original and transformed point arrays go to the engine together with the optional new
		/// size.
		/// </summary>
		[SecuritySafeCritical]
		public void TransformByPoints( SIZE newsize, POINT[] original, POINT[] transformed )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecTransformImgByPoints( Settings.settingID, Handle, newsize, original, transformed ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void TransformByPoints( POINT[] original, POINT[] transformed )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecTransformImgByPoints( Settings.settingID, Handle, original, transformed ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Deskew3D()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRec3DDeskewImg( Settings.settingID, Handle ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Each read runs blank-page detection in the engine with the page's settings; nothing is
		/// cached.
		/// </summary>
		public bool IsBlank
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					bool isblank = false;
					CSDKException.Check( RecAPI.kRecDetectBlankPage( Settings.settingID, Handle, out isblank ), true );
					return isblank;
				}
			}
		}

		[SecuritySafeCritical]
		internal byte[] GetImgPalette( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				byte[] palette = null;
				CSDKException.Check( RecAPI.kRecGetImgPalette( Settings.settingID, Handle, imageindex, out palette ), true );
				return palette;
			}
		}

		/// <summary>
		/// Setting the palette goes through the image-changed tail like the other image edits.
		/// </summary>
		[SecuritySafeCritical]
		public void SetPalette( byte[] palette )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSetImgPalette( Handle, palette ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Setting a flag neither dirties the page nor sends a notice.
		/// </summary>
		public bool this[IMG_FLAGS flag]
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					bool value = false;
					CSDKException.Check( RecAPI.kRecGetImgFlags( Handle, flag, out value ), true );
					return value;
				}
			}
			[SecuritySafeCritical]
			set
			{
				lock( this )
				{
					CSDKException.Check( RecAPI.kRecSetImgFlags( Handle, flag, value ), true );
				}
			}
		}

		/// <summary>
		/// The pointer is returned exactly as the engine gives it; this class does not free it.
		/// </summary>
		public IntPtr MetaData
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					IntPtr metadata = IntPtr.Zero;
					CSDKException.Check( RecAPI.kRecGetImgMetaData( Handle, out metadata ), true );
					return metadata;
				}
			}
		}

		/// <summary>
		/// Obtains the number of frames on current image.
		/// </summary>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecGetFrameCount( HIMG, LPINT32 )</unmanaged>
		public int FrameCount
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					int count = 0;
					CSDKException.Check( RecAPI.kRecGetFrameCount( Handle, out count ), true );
					return count;
				}
			}
		}

		/// <summary>
		/// The frame's info is returned as a CELL_INFO record for the given image index.
		/// </summary>
		[SecuritySafeCritical]
		internal CELL_INFO GetFrameInfo( IMAGEINDEX imageindex, int index )
		{
			lock( this )
			{
				CELL_INFO info;
				CSDKException.Check( RecAPI.kRecGetFrameInfo( Handle, imageindex, out info, index ), true );
				return info;
			}
		}

		/// <summary>
		/// Obtains the number of rectangular lines detected on current page.
		/// </summary>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecGetLineCount( HIMG, LPINT32 )</unmanaged>
		public int LineCount
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					int count = 0;
					CSDKException.Check( RecAPI.kRecGetLineCount( Handle, out count ), true );
					return count;
				}
			}
		}

		[SecuritySafeCritical]
		internal RLINE GetLineInfo( IMAGEINDEX imageindex, int index )
		{
			lock( this )
			{
				RLINE info;
				CSDKException.Check( RecAPI.kRecGetLineInfo( Handle, imageindex, out info, index ), true );
				return info;
			}
		}

		/// <summary>
		/// Removes rectangular lines on the current page.
		/// </summary>
		/// <param name="rect">RECT structure, represents the region of page, which is to be processed.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLineRemoval( _kRecSettings, HIMG, const RECT&amp; )</unmanaged>
		[SecuritySafeCritical]
		public void RemoveLines( RECT rect )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecLineRemoval( Settings.settingID, Handle, rect ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Removes rectangular lines on the current page.
		/// </summary>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecLineRemoval( _kRecSettings, HIMG, LPRECT )</unmanaged>
		[SecuritySafeCritical]
		public void RemoveLines()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecLineRemoval( Settings.settingID, Handle ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Detects the method of image filling. This is a hint only.
		/// </summary>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecDetectFillingMethod( _kRecSettings, HIMG, LPFILLINGMETHOD )</unmanaged>
		[SecuritySafeCritical]
		public FILLINGMETHOD DetectFillingMethod()
		{
			FILLINGMETHOD method = 0;
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecDetectFillingMethod( Settings.settingID, Handle, out method ), true );
			}
			FireImageChanged( null );
			return method;
		}

		/// <summary>
		/// Sets the resolution of the image.
		/// </summary>
		/// <param name="dpi">SIZE structure that specifies the horisontal and vertical resolutions expressed in dots per inch (dpi).</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecSetImgResolution( HIMG, SIZE dpi )</unmanaged>
		[SecuritySafeCritical]
		public void SetResolution( SIZE dpi )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSetImgResolution( Handle, dpi ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Removes the red eye in the determined rectangle coordinates.
		/// </summary>
		/// <unmanaged>kRecRemoveRedEye( _kRecSettings, HIMG, const RECT&amp; )</unmanaged>
		[SecuritySafeCritical]
		public void RemoveRedEye( RECT rect )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRemoveRedEye( Handle, rect ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// The page lock is held only for the engine call, not for the time the returned pointer is
		/// in use.
		/// </summary>
		[SecuritySafeCritical]
		internal void LockBitmap( IMAGEINDEX imageindex, bool forwrite, out IMG_INFO info, out IntPtr bitmap )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecLockBitmap( Handle, imageindex, forwrite, out info, out bitmap ), true );
			}
		}

		[SecuritySafeCritical]
		internal void UnlockBitmap( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecUnlockBitmap( Handle, imageindex ), true );
			}
		}

		/// <summary>
		/// The rectangle overload limits despeckling to one area; method and level go to the engine
		/// unchanged in both overloads.
		/// </summary>
		[SecuritySafeCritical]
		public void ForceDespeckle( RECT rect, DESPECKLE_METHOD method, int level )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecForceDespeckleImg( Settings.settingID, Handle, rect, method, level ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void ForceDespeckle( DESPECKLE_METHOD method, int level )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecForceDespeckleImg( Settings.settingID, Handle, method, level ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Fill( RECT rect, uint color, FILLAREA_FLAGS flags )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecFillImgArea( Settings.settingID, Handle, rect, color, flags ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Fill( uint color, FILLAREA_FLAGS flags )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecFillImgArea( Settings.settingID, Handle, color, flags ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// The margins and flags go to the engine unchanged, followed by the image-changed tail.
		/// </summary>
		[SecuritySafeCritical]
		public void AutoCrop( int lrmargin, int tbmargin, CROP_FLAGS flags )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecAutoCropImg( Settings.settingID, Handle, lrmargin, tbmargin, flags ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Erode( ERO_DIL_TYPE type )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecImgErosion( Settings.settingID, Handle, type ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void Dilate( ERO_DIL_TYPE type )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecImgDilatation( Settings.settingID, Handle, type ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Removes the punch holes.
		/// </summary>
		/// <unmanaged>kRecRemovePunchHoles( _kRecSettings, HIMG, const RECT(*)[4] )</unmanaged>
		[SecuritySafeCritical]
		public void RemovePunchHoles( RECT[] holes )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRemovePunchHoles( Settings.settingID, Handle, holes ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Detects the punch holes in the selected rectangular region.
		/// </summary>
		/// <unmanaged>kRecDetectPunchHoles( _kRecSettings, HIMG, const RECT(*)[4], RECT(*)[4], UINT32, UINT32 )</unmanaged>
		[SecuritySafeCritical]
		public RECT[] DetectPunchHoles( RECT[] rois, uint mindiameter, uint maxdiameter )
		{
			lock( this )
			{
				RECT[] holes = null;
				CSDKException.Check( RecAPI.kRecDetectPunchHoles( Settings.settingID, Handle, rois, out holes, mindiameter, maxdiameter ), true );
				return holes;
			}
		}

		/// <summary>
		/// Detects the punch holes in the current image.
		/// </summary>
		/// <unmanaged>kRecDetectPunchHoles( _kRecSettings, HIMG, RECT(*)[4], UINT32, UINT32 )</unmanaged>
		[SecuritySafeCritical]
		public RECT[] DetectPunchHoles( uint mindiameter, uint maxdiameter )
		{
			lock( this )
			{
				RECT[] holes = null;
				CSDKException.Check( RecAPI.kRecDetectPunchHoles( Settings.settingID, Handle, out holes, mindiameter, maxdiameter ), true );
				return holes;
			}
		}

		[SecuritySafeCritical]
		public void RemoveBorders( uint maxwidth )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecRemoveBorders( Settings.settingID, Handle, maxwidth ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		public void EraseOuterObjects( RECT[] rects )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecEraseOuterObjects( Settings.settingID, Handle, rects ), true );
			}
			FireImageChanged( null );
		}

		/// <summary>
		/// Invokes the engine to see if whiteboard or non-whiteboard enhancement is to be performed on the current page.
		/// </summary>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecEnhanceWhiteboardImg( HIMG )</unmanaged>
		[SecuritySafeCritical]
		public void EnhanceWhiteboard()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecEnhanceWhiteboardImg( Handle ), true );
			}
			FireImageChanged( null );
		}

		[SecuritySafeCritical]
		internal LETTER[] GetLetters( IMAGEINDEX imageindex )
		{
			lock( this )
			{
				LETTER[] letters = null;
				CSDKException.Check( RecAPI.kRecGetLetters( Handle, imageindex, out letters ), true );
				return letters;
			}
		}

		/// <summary>
		/// Writes letters without dirtying the page or sending notices; towhere goes to the engine
		/// first.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetLetters( LETTERSTRENGTH towhere, IMAGEINDEX imageindex, LETTER[] letters )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSetLetters( towhere, Handle, imageindex, letters ), true );
			}
		}

		public uint[] LetterPalette
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					uint[] palette = null;
					CSDKException.Check( RecAPI.kRecGetLetterPalette( Handle, out palette ), true );
					return palette;
				}
			}
		}

		/// <summary>
		/// file is a raw engine file handle; imageindex, index and format go to the engine
		/// unchanged.
		/// </summary>
		[SecuritySafeCritical]
		internal void InsertImgFilePage( IMAGEINDEX imageindex, IntPtr file, int index, IMF_FORMAT format )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecInsertImgFilePage( Settings.settingID, Handle, imageindex, file, index, format ), true );
			}
		}

		[SecuritySafeCritical]
		internal void UpdateImgFilePage( IMAGEINDEX imageindex, IntPtr file, int index, IMF_FORMAT format )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecUpdateImgFilePage( Settings.settingID, Handle, imageindex, file, index, format ), true );
			}
		}

		/// <summary>
		/// The setter dirties the page before calling the engine; the getter reads the name fresh
		/// on each access.
		/// </summary>
		public string FormTemplateName
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					string name = null;
					CSDKException.Check( RecAPI.kRecGetFormTemplateName( Handle, out name ), true );
					return name;
				}
			}
			[SecuritySafeCritical]
			set
			{
				lock( this )
				{
					Dirty = true;
					CSDKException.Check( RecAPI.kRecSetFormTemplateName( Handle, value ), true );
				}
			}
		}

		/// <summary>
		/// Loads zones from a file, keeping the page's form template name unchanged across the
		/// load.
		/// </summary>
		[SecuritySafeCritical]
		public void LoadZones( string filename )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				// The name is read before the load and written back after it, so the page has the
				// same template name afterwards. The nested getter and setter locks are re-entrant
				// for this thread.
				string formTempName = FormTemplateName;
				IntPtr hpage = Handle;
				Dirty = true;
				err = RecAPI.kRecLoadZones( hpage, filename );
				// The name is restored even when the load failed, before the lists are
				// re-collected; the load error is raised only at the end.
				FormTemplateName = formTempName;
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Writes the buffer to a temporary engine file, loads zones from it, and removes it again,
		/// then re-collects and notifies as the file overload does.
		/// </summary>
		[SecuritySafeCritical]
		public void LoadZones( byte[] buffer )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				string formTempName = FormTemplateName;
				IntPtr block = IntPtr.Zero;
				IntPtr size = IntPtr.Zero;
				IntPtr fileHandle = IntPtr.Zero;
				IntPtr hpage = Handle;
				UInt32 bwritten = 0;
				// The engine file path is built from the page's hash code; for example, a hash
				// code of 12345 gives "*file12345".
				string path = string.Format( "*file{0}", GetHashCode() );
				err = Engine.kRecOpenW( path, Engine.FILEOPENFLAGS.RC_CREATE | Engine.FILEOPENFLAGS.RC_WRITE, out fileHandle );
				// Each step runs only if the previous one succeeded, so err holds the first
				// failure.
				if( CSDKException.Check( err, false ) )
				{
					err = Engine.kRecWrite( fileHandle, buffer, ( UInt32 )buffer.Length, out bwritten );
				}
				if( fileHandle != IntPtr.Zero )
				{
					// A failed write still closes the file, but the close result is then ignored
					// so that err keeps the write error.
					if( CSDKException.Check( err, false ) )
					{
						err = Engine.kRecClose( fileHandle );
					}
					else
					{
						Engine.kRecClose( fileHandle );
					}
				}
				if( CSDKException.Check( err, false ) )
				{
					err = RecAPI.kRecLoadZones( hpage, path );
				}
				// Removal is tried whenever the file was opened, so the temporary engine file does
				// not outlive the call. After an earlier error the removal result is ignored, and
				// the returned block is released with kRecFree.
				if( fileHandle != IntPtr.Zero )
				{
					if( CSDKException.Check( err, false ) )
					{
						err = Engine.kRecRemoveW( path, out block, out size );
					}
					else
					{
						Engine.kRecRemoveW( path, out block, out size );
					}
					Engine.kRecFree( block );
				}
				// Dirty, the template name and the zone lists are handled whether or not the load
				// succeeded; any error is raised after the notices.
				Dirty = true;
				FormTemplateName = formTempName;
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void SaveZones( string filename )
		{
			lock( this )
			{
				string formtemp = FormTemplateName;
				CSDKException.Check( RecAPI.kRecSaveZones( Handle, filename ), true );
				FormTemplateName = formtemp;
			}
		}

		/// <summary>
		/// Saves zones to a temporary engine file named from the hash code, then takes the file's
		/// contents back as a memory block through kRecRemoveW and copies them into a managed
		/// array.
		/// </summary>
		[SecuritySafeCritical]
		public byte[] SaveZones()
		{
			lock( this )
			{
				string formtemp = FormTemplateName;
				IntPtr block = IntPtr.Zero;
				System.IntPtr size = System.IntPtr.Zero;
				string path = string.Format( "*file{0}", GetHashCode() );
				CSDKException.Check( RecAPI.kRecSaveZones( Handle, path ), true );
				CSDKException.Check( Engine.kRecRemoveW( path, out block, out size ), true );
				// For example, a reported size of 2048 gives a 2048-byte array copied from block.
				// ToInt32 throws OverflowException on a 64-bit process for a size above
				// Int32.MaxValue.
				byte[] buffer = new byte[size.ToInt32()];
				Marshal.Copy( block, buffer, 0, size.ToInt32() );
				Engine.kRecFree( block );
				FormTemplateName = formtemp;
				return buffer;
			}
		}

		/// <summary>
		/// Collects all of the image analysis extracted during preprocessing and zoning to create a form template.
		/// </summary>
		/// <exception cref="CSDKException">An error has occurred in engine.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecCreateFormTemplate(_kRecSettings, HIMG)</unmanaged>
		[SecuritySafeCritical]
		public void CreateFormTemplate()
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				// Both lists are re-collected after the template is created; user zone
				// invalidation carries the OCR flag.
				err = RecAPI.kRecCreateFormTemplate( Settings.settingID, hpage );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// The three ApplyFormTemplate overloads differ only in the template source: a loaded
		/// template page, a file, or a match found by FindFormTemplate. Each re-collects both lists
		/// afterwards.
		/// </summary>
		[SecuritySafeCritical]
		public void ApplyFormTemplate( FormTemplatePage template )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecApplyFormTemplate( Settings.settingID, hpage, template.hformtemplatepage );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void ApplyFormTemplate( string templatefile )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecApplyFormTemplateFile( Settings.settingID, hpage, templatefile );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void ApplyFormTemplate( MatchingFormTemplate id )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecApplyFormTemplateEx( Settings.settingID, hpage, id.formtemplatematchingid );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// hPageOriForm is a raw engine image handle passed through as is; the overload below takes
		/// it from a Page.
		/// </summary>
		[SecuritySafeCritical]
		public void AdaptFormTemplate( FormTemplatePage template, IntPtr hPageOriForm )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecAdaptFormTemplate( Settings.settingID, hpage, template.hformtemplatepage, hPageOriForm );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void AdaptFormTemplate( FormTemplatePage template, Page pageOriForm )
		{
			// Reading pageOriForm.Handle locks that page only for the read, not during the
			// adaptation.
			AdaptFormTemplate( template, pageOriForm.Handle );
		}

		[SecuritySafeCritical]
		public void AdaptFormTemplate( string templatefile, string oriformfile )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecAdaptFormTemplateFile( Settings.settingID, hpage, templatefile, oriformfile );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void CheckFormTemplate()
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecCheckFormTemplate( Settings.settingID, Handle ), true );
			}
		}

		/// <summary>
		/// Matches the page against a template library and wraps the engine's results in managed
		/// objects after the lock is released.
		/// </summary>
		[SecuritySafeCritical]
		public MatchingFormTemplate FindFormTemplate( FormTemplateLibrary library, out FormTemplateCollection collection, out int confidence, out int matching )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			IntPtr hcollection = IntPtr.Zero;
			IntPtr hmatchingid = IntPtr.Zero;
			matching = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecFindFormTemplate( Settings.settingID, hpage, library.hformtemplatepages, out hcollection, out hmatchingid, out confidence, out matching );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			MatchingFormTemplate id = null;
			collection = null;
			// A MatchingFormTemplate is created only when matching is positive. The collection is
			// created whenever the engine returned a handle, and may then receive a null id.
			if( matching > 0 )
			{
				id = new MatchingFormTemplate( hmatchingid, confidence );
			}
			if( hcollection != IntPtr.Zero )
			{
				collection = new FormTemplateCollection( id, hcollection );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			// The throw flag is matching == 0, so with at least one match the error code is not
			// raised and the match is returned.
			CSDKException.Check( err, matching == 0 );
			return id;
		}

		[SecuritySafeCritical]
		public void SaveFormTemplate( string filename )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecSaveFormTemplate( Settings.settingID, Handle, filename ), true );
			}
		}

		/// <summary>
		/// Same temporary-file round trip as SaveZones(), without saving and restoring the form
		/// template name.
		/// </summary>
		[SecuritySafeCritical]
		public byte[] SaveFormTemplate()
		{
			lock( this )
			{
				IntPtr block = IntPtr.Zero;
				System.IntPtr size = System.IntPtr.Zero;
				string path = string.Format( "*file{0}", GetHashCode() );
				CSDKException.Check( RecAPI.kRecSaveFormTemplate( Settings.settingID, Handle, path ), true );
				CSDKException.Check( Engine.kRecRemoveW( path, out block, out size ), true );
				byte[] buffer = new byte[size.ToInt32()];
				Marshal.Copy( block, buffer, 0, size.ToInt32() );
				Engine.kRecFree( block );
				return buffer;
			}
		}

		[SecuritySafeCritical]
		public void Preprocess()
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				// Both lists are re-collected after preprocessing, since it may have changed the
				// zones.
				err = RecAPI.kRecPreprocessImg( Settings.settingID, hpage );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void LocateZones()
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				// Zone location replaces the engine's zones, so both lists are re-collected and
				// announced. LocateZonesEx below differs only in passing fm_mode.
				err = RecAPI.kRecLocateZones( Settings.settingID, hpage );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void LocateZonesEx( int fm_mode )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecLocateZonesEx( Settings.settingID, hpage, fm_mode );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void Recognize()
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				// Only the OCR zone list is re-collected after recognition; user zone wrappers are
				// kept.
				err = RecAPI.kRecRecognize( Settings.settingID, hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void Recognize( string filename )
		{
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecRecognize( Settings.settingID, hpage, filename );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		public LANGUAGES[] Languages
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					// A buffer with RecAPI._LAST_LANGUAGES_ slots is filled by the engine, then
					// converted to the returned LANGUAGES array.
					LANG_ENA[] langarray = new LANG_ENA[RecAPI._LAST_LANGUAGES_];
					CSDKException.Check( RecAPI.kRecGetPageLanguages( Handle, langarray ), true );
					return Objects.Languages.Convert( langarray );
				}
			}
		}

		/// <summary>
		/// FontFace, Choice and Suggestion each ask the engine for a fresh character array on every
		/// read.
		/// </summary>
		public char[] FontFace
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					char[] value = null;
					CSDKException.Check( RecAPI.kRecGetFontFaceStr( Handle, out value ), true );
					return value;
				}
			}
		}

		public char[] Choice
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					char[] value = null;
					CSDKException.Check( RecAPI.kRecGetChoiceStr( Handle, out value ), true );
					return value;
				}
			}
		}

		public char[] Suggestion
		{
			[SecuritySafeCritical]
			get
			{
				lock( this )
				{
					char[] value = null;
					CSDKException.Check( RecAPI.kRecGetSuggestionStr( Handle, out value ), true );
					return value;
				}
			}
		}

		[SecuritySafeCritical]
		public void Convert2DTXT( string filename )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecConvert2DTXT( Settings.settingID, Handle, filename ), true );
			}
		}

		/// <summary>
		/// The internal overload names the image index to convert; the public one leaves it to the
		/// engine.
		/// </summary>
		[SecuritySafeCritical]
		internal void Convert2DTXT( string filename, IMAGEINDEX imageindex )
		{
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecConvert2DTXTEx( Settings.settingID, Handle, imageindex, filename ), true );
			}
		}

		/// <summary>
		/// order goes to the engine unchanged. Afterwards the user list is rebuilt unless it was
		/// empty before and after, so existing wrappers are replaced.
		/// </summary>
		[SecuritySafeCritical]
		public void SetZoneOrder( int[] order )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecSetZoneOrder( hpage, order );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public string GetTemplateAttribute( string key )
		{
			lock( this )
			{
				string value = null;
				CSDKException.Check( RecAPI.kRecGetTemplateAttribute( Handle, key, out value ), true );
				return value;
			}
		}

		/// <summary>
		/// Always returns null after the engine call; the page is marked dirty first.
		/// </summary>
		[SecuritySafeCritical]
		public string SetTemplateAttribute( string key, string value )
		{
			lock( this )
			{
				Dirty = true;
				CSDKException.Check( RecAPI.kRecSetTemplateAttribute( Handle, key, value ), true );
				return null;
			}
		}

		/// <summary>
		/// Same key-by-key walk as GetUserZoneAttributes, over the page's template attributes.
		/// </summary>
		[SecuritySafeCritical]
		public Dictionary<string, string> GetTemplateAttributes()
		{
			lock( this )
			{
				Dictionary<string, string> values = new Dictionary<string, string>();

				string curkey = null;

				string nextkey = null;
				string nextvalue = null;

				IntPtr hpage = this.Handle;
				var err = RecAPI.kRecGetNextTemplateAttribute( hpage, curkey, out nextkey, out nextvalue );
				// Here each step's error is checked in the loop condition, so a failing step
				// throws before its key is used.
				while( CSDKException.Check( err, true ) && !string.IsNullOrEmpty( nextkey ) )
				{
					curkey = nextkey;
					nextkey = null;

					values.Add( curkey, nextvalue );

					err = RecAPI.kRecGetNextTemplateAttribute( hpage, curkey, out nextkey, out nextvalue );
				}
				return values;
			}
		}

		/// <summary>
		/// fromPage and the image index go to the engine with the output file name. Both lists are
		/// re-collected afterwards.
		/// </summary>
		[SecuritySafeCritical]
		internal void MakeSearchable( string filename, IMAGEINDEX imageindex, int fromPage )
		{
			bool hasuserzones = false;
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				IntPtr hpage = this.Handle;
				Dirty = true;
				err = RecAPI.kRecMakePagesSearchable( Settings.settingID, filename, fromPage, hpage, imageindex );
				hasuserzones = CollectUserZones( hpage );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( hasuserzones )
			{
				FireAllUserZonesInvalid( hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		[SecuritySafeCritical]
		public void DecompressDataStream()
		{
			// These two DataStream calls go straight to the engine and send no notices.
			CSDKException.Check( RecAPI.kRecDecompressImgDataStream( Settings.settingID, Handle ), true );
		}

		[SecuritySafeCritical]
		public void FreeDataStream()
		{
			CSDKException.Check( RecAPI.kRecFreeImgDataStream( Settings.settingID, Handle ), true );
		}

		/// <summary>
		/// Clears the FTE state of a specified zone.
		/// </summary>
		/// <param name="zone">A UserZone.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecClearUserZoneFTEState(HIMG, INT32)</unmanaged>
		[SecuritySafeCritical]
		internal void ClearUserZoneFTEState( UserZone zone )
		{
			// Same pattern as SetUserZoneName: the error is captured, OCR zones are re-collected,
			// notices go out after the lock, and the error is raised last.
			bool hasocrzones = false;
			RECERR err = 0;
			lock( this )
			{
				Dirty = true;
				IntPtr hpage = this.Handle;
				err = RecAPI.kRecClearUserZoneFTEState( Handle, GetUserZoneIndex( zone ) );
				hasocrzones = CollectOCRZones( hpage );
			}
			if( CSDKException.Check( err, false ) )
			{
				FireUserZoneChanged( zone, hasocrzones );
			}
			else if( hasocrzones )
			{
				FireAllOCRZonesInvalid();
			}
			CSDKException.Check( err, true );
		}

		/// <summary>
		/// Gets the FTE state of the specified zone.
		/// </summary>
		/// <param name="zone">A UserZone.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecGetUserZoneFTEState(HIMG, INT32, PFTE_ZONE_STATE)</unmanaged>
		[SecuritySafeCritical]
		internal FTE_ZONE_STATE GetUserZoneFTEState( UserZone zone )
		{
			// state starts as uninitialized and is overwritten by the engine; a failed call throws
			// before it is returned.
			FTE_ZONE_STATE state = FTE_ZONE_STATE.uninitialized;
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetUserZoneFTEState( Handle, GetUserZoneIndex( zone ), out state ), true );
			}
			return state;
		}

		/// <summary>
		/// Obtains the FTE state of a specified zone.
		/// </summary>
		/// <param name="zone">An OCRZone.</param>
		/// <exception cref="CSDKException">An error has occurred in the CSDK library.</exception>
		/// <exception cref="CSDKException">An error has in Component One library.</exception>
		/// <unmanaged>kRecGetOCRZoneFTEState(HIMG, INT32, PFTE_ZONE_STATE)</unmanaged>
		[SecuritySafeCritical]
		internal FTE_ZONE_STATE GetOCRZoneFTEState( OCRZone zone )
		{
			FTE_ZONE_STATE state = FTE_ZONE_STATE.uninitialized;
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetOCRZoneFTEState( Handle, GetOCRZoneIndex( zone ), out state ), true );
			}
			return state;
		}

		[SecuritySafeCritical]
		internal FORMRECOGNITIONSTATE GetOCRZoneFormRecognitionState( OCRZone zone, out int nummodchar, out string datarulename )
		{
			// The three overloads ask the engine for less output in turn: state with
			// modified-character count and data rule name, state with count, and state alone.
			FORMRECOGNITIONSTATE state = FORMRECOGNITIONSTATE.FORMRECOGNITIONSTATE_NOTREADABLE;
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetOCRZoneFormRecognitionState( Handle, GetOCRZoneIndex( zone ), out state, out nummodchar, out datarulename ), true );
			}
			return state;
		}

		[SecuritySafeCritical]
		internal FORMRECOGNITIONSTATE GetOCRZoneFormRecognitionState( OCRZone zone, out int nummodchar )
		{
			FORMRECOGNITIONSTATE state = FORMRECOGNITIONSTATE.FORMRECOGNITIONSTATE_NOTREADABLE;
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetOCRZoneFormRecognitionState( Handle, GetOCRZoneIndex( zone ), out state, out nummodchar ), true );
			}
			return state;
		}

		[SecuritySafeCritical]
		internal FORMRECOGNITIONSTATE GetOCRZoneFormRecognitionState( OCRZone zone )
		{
			FORMRECOGNITIONSTATE state = FORMRECOGNITIONSTATE.FORMRECOGNITIONSTATE_NOTREADABLE;
			lock( this )
			{
				CSDKException.Check( RecAPI.kRecGetOCRZoneFormRecognitionState( Handle, GetOCRZoneIndex( zone ), out state ), true );
			}
			return state;
		}
	}
}
