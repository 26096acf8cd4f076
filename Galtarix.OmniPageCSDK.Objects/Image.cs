/*
 * Gives one image of a page an object of its own. An instance stores only the owning Page and an
 * IMAGEINDEX. Every member calls the matching Page method with that index added, so reads, saves,
 * transforms and bitmap locks all act on the page's image at that index. The wrapper caches
 * nothing, and each read goes back to the page. RemoveLines is the one member here that reports a
 * change, through the page's FireImageChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// One image of a Page, chosen by IMAGEINDEX; page[imageindex] returns a new wrapper on each
	/// access. Each member hands the call on to the page with this image's index.
	/// </summary>
	public class Image
	{
		/// <summary>
		/// Set once by the constructor and not changed here; like imageindex, it is hidden from
		/// debugger views and IntelliSense.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal Page page;
		/// <summary>
		/// The image of the page that every forwarded call names.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal IMAGEINDEX imageindex;

		/// <summary>
		/// Nothing checks that page is non-null or that the page has an image at imageindex; a bad
		/// value shows up only when a member forwards a call.
		/// </summary>
		[SecuritySafeCritical]
		internal Image( Page page, IMAGEINDEX imageindex )
		{
			this.page = page;
			this.imageindex = imageindex;
		}

		/// <summary>
		/// Raised by Page.FireImageChanged when this wrapper changed the image, before the page's
		/// own ImageChanged.
		/// </summary>
		public event Action ImageChanged;

		[SecuritySafeCritical]
		internal void FireImageChanged()
		{
			// Subscribers are called only when at least one is registered, so a wrapper nobody
			// listens to raises nothing.
			if( ImageChanged != null )
			{
				ImageChanged();
			}
		}

		/// <summary>
		/// The page's back end raises no event for this edit, so this wrapper announces it itself.
		/// </summary>
		[SecuritySafeCritical]
		public void RemoveLines( RECT rect )
		{
			// The edit comes first and the notice second, so handlers see the image with its lines
			// already removed; if the removal throws, no event is raised.
			page.RemoveLines( imageindex, rect );
			page.FireImageChanged( this );
		}

		[SecuritySafeCritical]
		public void Save( string filename, IMF_FORMAT format, bool append, bool force )
		{
			// The Page methods take imageindex in differing positions, here after the format, so a
			// new forward must follow the Page signature rather than this one.
			page.SaveImgF( filename, format, imageindex, append, force );
		}

		[SecuritySafeCritical]
		public void Save( ImageFile file, IMF_FORMAT format, bool append, bool force )
		{
			page.SaveImg( file, format, imageindex, append, force );
		}

		[SecuritySafeCritical]
		public void SaveArea( string filename, RECT rect, IMF_FORMAT format, bool append )
		{
			page.SaveImgAreaF( filename, rect, format, imageindex, append );
		}

		[SecuritySafeCritical]
		public void SaveArea( ImageFile file, RECT rect, IMF_FORMAT format, bool append )
		{
			page.SaveImgArea( file, rect, format, imageindex, append );
		}

		[SecuritySafeCritical]
		public bool MatchFileFormat( IMF_FORMAT format )
		{
			return page.MatchImgFileFormat( imageindex, format );
		}

		public IMG_INFO Info
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetImgInfo( imageindex );
			}
		}

		[SecuritySafeCritical]
		public Bitmap GetArea( RECT rect, SIZE size, out IMG_INFO info )
		{
			// The three shorter overloads drop rect, size or both and call the Page overload of
			// the same shape, which decides what a missing argument means.
			return page.GetImgArea( imageindex, rect, size, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetArea( SIZE size, out IMG_INFO info )
		{
			return page.GetImgArea( imageindex, size, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetArea( RECT rect, out IMG_INFO info )
		{
			return page.GetImgArea( imageindex, rect, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetArea( out IMG_INFO info )
		{
			return page.GetImgArea( imageindex, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetAreaEx( RECT rect, SIZE size, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			// GetAreaEx follows the same overload pattern as GetArea; stretch mode, line and RGB
			// order, strictness and padding are passed through unchanged.
			return page.GetImgAreaEx( imageindex, rect, size, stretchmode, lineorder, rgborder, strict, padding, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetAreaEx( SIZE size, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			return page.GetImgAreaEx( imageindex, size, stretchmode, lineorder, rgborder, strict, padding, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetAreaEx( RECT rect, IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			return page.GetImgAreaEx( imageindex, rect, stretchmode, lineorder, rgborder, strict, padding, out info );
		}

		[SecuritySafeCritical]
		public Bitmap GetAreaEx( IMG_STRETCHMODE stretchmode, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, bool strict, IMG_PADDING padding, out IMG_INFO info )
		{
			return page.GetImgAreaEx( imageindex, stretchmode, lineorder, rgborder, strict, padding, out info );
		}

		public bool IsPalette
		{
			[SecuritySafeCritical]
			get
			{
				return page.IsImgPalette( imageindex );
			}
		}

		public byte[] Palette
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetImgPalette( imageindex );
			}
		}

		[SecuritySafeCritical]
		public void DetectDropoutColorWeights( ref RECT rect, out int red, out int green, out int blue )
		{
			// rect is passed by ref, so the page may change the caller's rectangle; the three
			// weights come back as out values.
			page.DetectDropoutColorWeights( imageindex, ref rect, out red, out green, out blue );
		}

		/// <summary>
		/// Transforms points given on this image to the coordinates of the image at imageindexdest, in
		/// place.
		/// </summary>
		[SecuritySafeCritical]
		public void TransformCoordinates( IMAGEINDEX imageindexdest, POINT[] points )
		{
			// Page.TransformCoordinates takes the destination index before the source, so this
			// image's index is passed second; swapping them would map the points the other way.
			page.TransformCoordinates( imageindexdest, imageindex, points );
		}

		/// <summary>
		/// The transform and rotate methods leave this image unchanged. A transform returns a new Page
		/// that owns the result and shares the page's Settings instance.
		/// </summary>
		[SecuritySafeCritical]
		public Page Transform( RECT sourcerect, SIZE destsize, ushort bitsperpixel )
		{
			// Each Transform overload leaves out sourcerect, destsize or both and relies on the
			// Page overload of the same shape; bitsperpixel is passed on unchanged.
			return page.TransformImg( imageindex, sourcerect, destsize, bitsperpixel );
		}

		[SecuritySafeCritical]
		public Page Transform( SIZE destsize, ushort bitsperpixel )
		{
			return page.TransformImg( imageindex, destsize, bitsperpixel );
		}

		[SecuritySafeCritical]
		public Page Transform( RECT sourcerect, ushort bitsperpixel )
		{
			return page.TransformImg( imageindex, sourcerect, bitsperpixel );
		}

		[SecuritySafeCritical]
		public Page Transform( ushort bitsperpixel )
		{
			return page.TransformImg( imageindex, bitsperpixel );
		}

		[SecuritySafeCritical]
		public Page TransformPalette( RECT sourcerect, SIZE destsize )
		{
			// TransformPalette has the same four shapes, without a bit depth.
			return page.TransformImgPalette( imageindex, sourcerect, destsize );
		}

		[SecuritySafeCritical]
		public Page TransformPalette( SIZE destsize )
		{
			return page.TransformImgPalette( imageindex, destsize );
		}

		[SecuritySafeCritical]
		public Page TransformPalette( RECT sourcerect )
		{
			return page.TransformImgPalette( imageindex, sourcerect );
		}

		[SecuritySafeCritical]
		public Page TransformPalette()
		{
			return page.TransformImgPalette( imageindex );
		}

		[SecuritySafeCritical]
		public void RotateArea( RECT sourcerect, IMG_ROTATE rotation, out IMG_INFO info, out byte[] bitmap )
		{
			// These two overloads return the rotated area as raw bytes and the next two as a
			// Bitmap; each pair comes with and without sourcerect.
			page.RotateImgArea( imageindex, sourcerect, rotation, out info, out bitmap );
		}

		[SecuritySafeCritical]
		public void RotateArea( IMG_ROTATE rotation, out IMG_INFO info, out byte[] bitmap )
		{
			page.RotateImgArea( imageindex, rotation, out info, out bitmap );
		}

		[SecuritySafeCritical]
		public void RotateArea( RECT sourcerect, IMG_ROTATE rotation, out IMG_INFO info, out Bitmap bitmap )
		{
			page.RotateImgArea( imageindex, sourcerect, rotation, out info, out bitmap );
		}

		[SecuritySafeCritical]
		public void RotateArea( IMG_ROTATE rotation, out IMG_INFO info, out Bitmap bitmap )
		{
			page.RotateImgArea( imageindex, rotation, out info, out bitmap );
		}

		[SecuritySafeCritical]
		public CELL_INFO GetFrameInfo( int index )
		{
			return page.GetFrameInfo( imageindex, index );
		}

		[SecuritySafeCritical]
		public RLINE GetLineInfo( int index )
		{
			return page.GetLineInfo( imageindex, index );
		}

		/// <summary>
		/// Pair each call with UnlockBitmap; the page lock does not span the two.
		/// </summary>
		[SecuritySafeCritical]
		public void LockBitmap( bool forwrite, out IMG_INFO info, out IntPtr bitmap )
		{
			// The lock is requested per image index, and UnlockBitmap passes only that index, so
			// the release goes to the same image this wrapper names.
			page.LockBitmap( imageindex, forwrite, out info, out bitmap );
		}

		[SecuritySafeCritical]
		public void UnlockBitmap()
		{
			page.UnlockBitmap( imageindex );
		}

		[SecuritySafeCritical]
		public LETTER[] GetLetters()
		{
			return page.GetLetters( imageindex );
		}

		[SecuritySafeCritical]
		public void SetLetters( LETTERSTRENGTH towhere, LETTER[] letters )
		{
			// towhere comes first, before this image's index, matching the order of SetLetters on
			// the page.
			page.SetLetters( towhere, imageindex, letters );
		}

		[SecuritySafeCritical]
		public void Convert2DTXT( string filename )
		{
			page.Convert2DTXT( filename, imageindex );
		}

		[SecuritySafeCritical]
		public void MakeSearchable( string filename, int fromPage )
		{
			// As in Convert2DTXT, the image index follows the file name.
			page.MakeSearchable( filename, imageindex, fromPage );
		}
	}
}
