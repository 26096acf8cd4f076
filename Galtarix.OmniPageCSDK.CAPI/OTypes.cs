using System;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
	/// <summary>
	/// Code page information.
	/// </summary>
	/// <remarks>No additional remarks.</remarks>
	public struct CodePageInfo
	{
		/// <summary>
		/// A string describing the code page.
		/// </summary>
		public string description;
		/// <summary>
		/// The code page type.
		/// </summary>
		public OUTCODEPAGETYPE type;
	}

	/// <summary>
	/// Error status.
	/// </summary>
	/// <remarks>The structure that holds the last error information.
	/// It is used by the <see cref="Galtarix.OmniPageCSDK.CAPI.Info.CAPIGetLastError"/> function, which retrieves it.</remarks>
	public struct Error
	{
		/// <summary>
		/// The error code.
		/// </summary>
		public RECERR code;
		/// <summary>
		/// Extended error information returned from the engine.
		/// </summary>
		public int extendedCode;
		/// <summary>
		/// Error description.
		/// </summary>
		public string description;
	}

	/// <summary>
	/// Recognition error status.
	/// </summary>
	/// <remarks>The structure that holds the last Recognition error information. It is used by the <see cref="Galtarix.OmniPageCSDK.CAPI.Main.CHandleImageFile"/>, <see cref="Galtarix.OmniPageCSDK.CAPI.Main.CHandleImage"/>, <see cref="Galtarix.OmniPageCSDK.CAPI.Main.CContinueOCR"/>, and <see cref="Galtarix.OmniPageCSDK.CAPI.Main.CProcessZones"/> recognition functions, which retrieve it.</remarks>
	public struct ErrorInfo
	{
		/// <summary>
		/// The error code.
		/// </summary>
		public RECERR code;
		/// <summary>
		/// Additional recognition and image cleanup error information.
		/// </summary>
		public RETCODEINFO info;
		/// <summary>
		/// Symbolic value returned by the engine.
		/// </summary>
		public string symbolic;
	}

	/// <summary>
	/// Embedded user dictionary information.
	/// </summary>
	/// <remarks>No additional remarks.</remarks>
	public struct UserDictionaryInfo
	{
		/// <summary>
		/// The user dictionary filename (including the path).
		/// </summary>
		public string fileName;
		/// <summary>
		/// Deprecated member.
		/// </summary>
		[ Obsolete( "Deprecated field" ) ]
		public string defaultSection;
	};
}
