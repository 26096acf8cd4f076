using System.Collections;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;
using System.Text;

namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// Represents the code page options of the Optical Character Recognition settings of OPServer API.
    /// </summary>
    public class CodePages : IEnumerable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SettingCollection settings;
        /// <summary>
        /// Initializes a new instance of the <see cref="CodePages"/> class.
        /// </summary>
        /// <param name="settings">The Settings object to associate with the new instance. Can be null.</param>
        [SecuritySafeCritical]
        public CodePages(SettingCollection settings = null) { Settings = settings; }
        /// <summary>
        /// Gets or sets Settings object that is associated to this instance. If null, uses <see cref="Galtarix.OmniPageCSDK.Objects.SettingCollection.Global"/> instance.
        /// </summary>
        /// <value>The Settings object that is associated to this instance.</value>
        public SettingCollection Settings
        {
            [SecuritySafeCritical] get { return settings; }
            // As in BarTypes, null is replaced with SettingCollection.Global, so Settings never
            // returns null.
            [SecuritySafeCritical] set { settings = value == null ? SettingCollection.Global : value; }
        }
        /// <summary>
        /// The Current code-page in OCR settings.
        /// </summary>
        public string Current
        {
            [SecuritySafeCritical]
            get
            {
                string codepage = null;
                // Returns the name of the code page set for this instance's settings, which the
                // conversion methods below also use.
                CSDKException.Check(RecAPI.kRecGetCodePage(Settings.settingID, out codepage), true);
                return codepage;
            }
            [SecuritySafeCritical]
            set
            {
                // The new code page applies to the settings behind this instance, so later
                // conversions and CheckCodePage through it use it.
                CSDKException.Check(RecAPI.kRecSetCodePage(Settings.settingID, value), true);
            }
        }
        /// <summary>
        /// Reports back an overview of a code page, such as its type.
        /// </summary>
        /// <param name="codepagename">The name of the desired code-page.</param>
        /// <param name="description">A brief description of the selected code page.</param>
        /// <param name="type">A parameter for indicating the type of output wanted from this page
        /// (see <see cref="Galtarix.OmniPageCSDK.ArgTypes.OUTCODEPAGETYPE"/> for a list of valid types).</param>
        /// <remarks>
        /// Since the description arrives in strings that are encoded with the current code page, the description may not be properly displayed unless the
        /// current code page is the one being used. If you want to correctly show the description of a non-current code page, first make that code page
        /// the current one.
        /// </remarks>
        [SecuritySafeCritical]
        public static void GetCodePageInfo(string codepagename, out string description, out OUTCODEPAGETYPE type)
        {
            // Static, so it takes no Settings instance. The description text is encoded in the
            // current code page, so it may not display properly for other pages.
            CSDKException.Check(RecAPI.kRecGetCodePageInfo(codepagename, out description, out type), true);
        }
        /// <summary>
        /// Checks the current code page against current OCR settings.
        /// </summary>
        /// <param name="missingchars">A string containing the characters that are invalid (i.e. missing from the code page).</param>
        /// <remarks>
        /// OCR languages and bar-code types must be able to retrieve their valid character sets from the selected code page.
        /// <c>CheckCodePage</c> checks the current code page against the current languages and bar-code types selected, and indicates
        /// whether or not the code page is valid for the current situation. It also outputs the list of all invalid characters.
        /// </remarks>
        [SecuritySafeCritical]
        public void CheckCodePage(out string missingchars)
        {
            // The native call writes into the builder. An empty result means no characters were
            // reported missing.
            StringBuilder str = new StringBuilder();
            CSDKException.Check(RecAPI.kRecCheckCodePage(Settings.settingID, str), true);
            // The out value is set only if Check did not throw first.
            missingchars = str.ToString();
        }
        /// <summary>
        /// Enumerates <see cref="Galtarix.OmniPageCSDK.Objects.CodePages.CodePageNames"/>.
        /// </summary>
        /// <returns>Enumerator for string array of all the available code pages in OmniPage.</returns>
        [SecuritySafeCritical]
        public IEnumerator GetEnumerator() { return CodePageNames.GetEnumerator(); }
        /// <summary>
        /// An array of strings containing the names of all available code pages in <see cref="Galtarix.OmniPageCSDK.Objects.CodePages"/>.
        /// </summary>
        public static string[] CodePageNames
        {
            // Every call asks the native API again, so enumerating through GetEnumerator gets a
            // fresh array each time.
            [SecuritySafeCritical]
            get
            {
                string[] names = null;
                CSDKException.Check(RecAPI.kRecGetAllCodePages(out names), true);
                return names;
            }
        }
        /// <summary>
        /// Converts a character in current code page to its Unicode equivalent.
        /// </summary>
        /// <param name="chars">An array of bytes containing a character or group of characters encoded in the current code page.</param>
        /// <param name="bufflen">The number of bytes in <paramref name="chars"/>.</param>
        /// <param name="unicode">The equivalent output Unicode token.</param>
        /// <remarks>
        /// The input to this function is a number of bytes that must comprise a valid character or group of characters in the current code page.
        /// In other words, for each token, the corresponding token in unicode must exist.
        /// <para/>What this function actually does is convert a token of some size (from 1 to 4 bytes) to a 2-byte unicode value.
        /// For code pages whose tokens are 1 byte in size, the two functions that convert characters do the same thing (i.e. they let you convert
        /// the value of a .chT character to its unicode equivalent and vice versa). However, if for example we are dealing with a 2-byte code page,
        /// then <see cref="Galtarix.OmniPageCSDK.Objects.CodePages.ConvertCodePageToUnicode"/> lets you pass two bytes (i.e. <paramref name="bufflen"/>=2) and get back a single
        /// unicode value, while <see cref="Galtarix.OmniPageCSDK.Objects.CodePages.ConvertUnicodeToCodePage"/> will let you pass the equivalent unicode token and get back the two bytes.
        /// </remarks>
        [SecuritySafeCritical]
        public void ConvertCodePageToUnicode(byte[] chars, ref nuint bufflen, out char unicode)
        {
            // bufflen is passed by reference, so the native call may change it; it should be read
            // again after the call rather than assumed unchanged.
            CSDKException.Check(RecAPI.kRecConvertCodePage2Unicode(Settings.settingID, chars, ref bufflen, out unicode), true);
        }

        /// <summary>
        /// Converts a character in Unicode to its equivalent in current code page.
        /// </summary>
        /// <param name="unicode">The unicode character to convert.</param>
        /// <param name="chars">An array of bytes containing the equivalent character code for <paramref name="unicode"/> in current code page.</param>
        /// <remarks>
        /// The input to this function is an Unicode token that must be existent in the current code page. In other words, the desired character after conversion
        /// must exist in the current code page.
        /// <para/>What this function actually does is convert an Unicode token (two bytes in size) to a token of some size (from 1 to 4 bytes).
        /// For code pages whose tokens are 1 byte in size, the two functions that convert characters do the same thing (i.e. they let you convert
        /// the value of a .chT character to its unicode equivalent and vice versa). However, if, for example
        /// we are dealing with a 2-byte code page, then <see cref="Galtarix.OmniPageCSDK.Objects.CodePages.ConvertUnicodeToCodePage"/> will let you pass the equivalent
        /// unicode token and get back the two bytes, while <see cref="Galtarix.OmniPageCSDK.Objects.CodePages.ConvertCodePageToUnicode"/>
        /// lets you pass two bytes and get back a single unicode value.
        /// </remarks>
        [SecuritySafeCritical]
        public void ConvertUnicodeToCodePage(char unicode, out byte[] chars)
        {
            // The length of the output array gives the token size in the current code page; the
            // remarks give a range of 1 to 4 bytes.
            CSDKException.Check(RecAPI.kRecConvertUnicode2CodePage(Settings.settingID, unicode, out chars), true);

        }
    }
}
