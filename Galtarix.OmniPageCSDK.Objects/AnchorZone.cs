/*
 * Exposes the anchor settings of a user zone: flags, text, regular expression, reference point,
 * per-image drift, and anchor content and type. The class keeps no fields of its own. Each member
 * hands the call to a method of the inherited page, passes this zone so the page can find it, and
 * returns what that method gives.
 */
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A user zone whose anchor content is other than ANCHORCONTENT_INT64: an anchor that other
	/// zones are placed by.
	/// </summary>
	public class AnchorZone : UserZone
	{
		/// <summary>
		/// Internal, so anchor zones are created by the object layer rather than by callers; the
		/// page goes to the UserZone base without any check here.
		/// </summary>
		[SecuritySafeCritical]
		internal AnchorZone( Page page )
			: base( page )
		{
		}

		/// <summary>
		/// Reads or writes one ANCHORFLAG at a time, and each access is a separate call to the
		/// page.
		/// </summary>
		public bool this[ANCHORFLAG flag]
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetAnchorZoneFlag( flag, this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetAnchorZoneFlag( flag, value, this );
			}
		}

		[SecuritySafeCritical]
		public void Update( IMAGEINDEX imageindex, RECT rect )
		{
			page.UpdateAnchorZone( imageindex, rect, this );
		}

		public string Text
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetAnchorZoneText( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetAnchorZoneText( value, this );
			}
		}

		public string RegExp
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetAnchorZoneRegExp( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetAnchorZoneRegExp( value, this );
			}
		}

		/// <summary>
		/// Drift takes an IMAGEINDEX, so it is read and set for one image at a time.
		/// </summary>
		[SecuritySafeCritical]
		public SIZE GetDrift( IMAGEINDEX imageindex )
		{
			return page.GetAnchorZoneDrift( imageindex, this );
		}

		[SecuritySafeCritical]
		public void SetDrift( IMAGEINDEX imageindex, SIZE size )
		{
			page.SetAnchorZoneDrift( imageindex, size, this );
		}

		public ANCHOR_REF_POINT RefPoint
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetAnchorZoneRefPoint( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetAnchorZoneRefPoint( value, this );
			}
		}

		/// <summary>
		/// Returns the page's result and also passes content and type by ref, so the page may both
		/// read them and write back into them.
		/// </summary>
		[SecuritySafeCritical]
		public ANCHORCONTENT GetAnchorInfo( ref ANCHORCONTENT content, ref ANCHORTYPE type )
		{
			return page.GetUserZoneAnchorInfo( this, ref content, ref type );
		}

		[SecuritySafeCritical]
		public void SetAnchorContent( ANCHORCONTENT content )
		{
			page.SetUserZoneAnchorContent( content, this );
		}

		[SecuritySafeCritical]
		public void SetAnchorType( ANCHORTYPE type )
		{
			page.SetUserZoneAnchorType( type, this );
		}
	}
}
