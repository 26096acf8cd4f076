using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;

namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// Represents the bar types (barcode) options of the Optical Character Recognition settings of OPServer API.
    /// </summary>
    /// <seealso cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_ENA"/>
    /// <seealso cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_TYPE"/>
    /// <seealso cref="Galtarix.OmniPageCSDK.Objects.Settings"/>
    public class BarTypes
    {
        /// <summary>
        /// Converts <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_ENA"/> array to <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_TYPE"/> array. Useful for convenient
        /// handling of native methods that use <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_ENA"/> parameters. 
        /// </summary>
        /// <param name="barena">The <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_ENA"/> array to convert.</param>
        /// <returns>Converted <paramref name="barena"/> array.</returns>
        [SecuritySafeCritical]
        internal static BAR_TYPE[] Convert(BAR_ENA[] barena)
        {
            // Builds the list of enabled types, indexing the enable array by the numeric value of
            // each bar type, so position c maps to (BAR_TYPE)c. An all-disabled array yields an
            // empty result, and the input must hold at least 41 entries or indexing throws.
            System.Collections.Generic.List<BAR_TYPE> list = new System.Collections.Generic.List<BAR_TYPE>();
            // The bound of 41 must match the size of the enable arrays passed to and from the
            // native calls; changing one without the other drops types or reads past the array.
            for (int c = 0; c < RecAPI.BAR_UNKNOWN; c++)   //define 41 bartypes
                if (barena[c] == BAR_ENA.Enabled)
                    list.Add((BAR_TYPE)c);
            // The result is in ascending type order, whatever order the types were enabled in.
            return list.ToArray();
        }
        /// <summary>
        /// Converts <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_TYPE"/> array to <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_ENA"/> array. Useful for convenient
        /// handling of native methods that use <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_TYPE"/> parameters. 
        /// </summary>
        /// <param name="bartypes">The <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_TYPE"/> array to convert.</param>
        /// <returns>Converted <paramref name="bartypes"/> array.</returns>
        [SecuritySafeCritical]
        internal static BAR_ENA[] Convert(BAR_TYPE[] bartypes)
        {
            // Every entry starts at the enum default, so only the listed types end up marked
            // enabled. A type listed twice is simply marked twice, and a type whose value is 41 or
            // above throws on indexing.
            BAR_ENA[] ret = new BAR_ENA[RecAPI.BAR_UNKNOWN];
            foreach (BAR_TYPE b in bartypes)
                ret[(int)b] = BAR_ENA.Enabled;
            return ret;
        }
        /// <summary>
        /// Kept as a field so the property setter below can replace null before it is stored.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SettingCollection settings;
        /// <summary>
        /// Initializes a new instance of the <see cref="BarTypes"/> class.
        /// </summary>
        /// <param name="settings">The Settings object to associate with the new instance. Can be null.</param>
        [SecuritySafeCritical]
        public BarTypes(SettingCollection settings = null) { Settings = settings; }
        /// <summary>
        /// Gets or sets Settings object that is associated to this instance. If null, uses <see cref="Galtarix.OmniPageCSDK.Objects.SettingCollection.Global"/> instance.
        /// </summary>
        /// <value>The Settings object that is associated to this instance.</value>
        public SettingCollection Settings
        {
            [SecuritySafeCritical] get { return settings; }
            // A null value is replaced with SettingCollection.Global rather than stored, so
            // Settings never returns null and every native call below has a setting ID to use.
            [SecuritySafeCritical] set { settings = value == null ? SettingCollection.Global : value; }
        }
        /// <summary>
        /// Gets automatic current bar-code types.
        /// </summary>
        /// <value>
        /// An array including all bar-codes of type <see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_TYPE"/>, currently retrieved automatically (READ ONLY).
        /// </value>
        /// <remarks>
        /// This array contains only the bar-code types currently retrieved by full-page OCR, if recognition is performed with the current settings.
        /// The values may change dynamically, when the OCR settings are changed.
        /// <para/>In page zone OCR, any bar-code type outside areas marked as text zones are always retrieved, if they are included in this array.
        /// </remarks>
        /// <seealso cref="Current"/> property.
        public BAR_TYPE[] Auto
        {
            [SecuritySafeCritical]
            get
            {
                BAR_ENA[] barenas = null;
                // The native call fills the enable array, and the second Check argument is true
                // here, unlike in CheckCompatibility. Convert runs only after Check has returned.
                CSDKException.Check(RecAPI.kRecGetAutoBarTypes(Settings.settingID, out barenas), true);
                // Reduces the per-type enable flags to just the enabled types, which may be an
                // empty array.
                return Convert(barenas);
            }
        }
        /// <summary>
        /// Gets or sets the desired bar-code types.
        /// </summary>
        /// <value>
        /// An array including all bar-codes retrieved by full-page OCR.
        /// </value>
        /// <remarks>
        /// The property contains only the bar-code types to be retrieved by full-page OCR.
        /// In page zone OCR, any bar code type outside areas marked as text zones are always retrieved, if they are included in this array.
        /// <para/>You can also use this function for finding specific bar-code types in certain areas - disable other types. For example, if you are looking for a
        /// UPC-A code in an area, you can limit the bar-code type list to UPC family by enabling the 7 bar-codes UPC-A, UPC-B, UPC-D, UPC-E, UPC2, UPC5, and UPCS,
        /// and leaving all others disabled.
        /// </remarks>
        public BAR_TYPE[] Current
        {
            [SecuritySafeCritical]
            get
            {
                BAR_ENA[] barenas = null;
                // Reads the desired types for this instance's settings, not the automatically
                // derived ones returned by Auto.
                CSDKException.Check(RecAPI.kRecGetBarTypes(Settings.settingID, out barenas), true);
                return Convert(barenas);
            }
            [SecuritySafeCritical]
            set
            {
                // Only the types in the assigned array are enabled and all others are disabled, so
                // assigning an empty array turns every type off.
                CSDKException.Check(RecAPI.kRecSetBarTypes(Settings.settingID, Convert(value)), true);
            }
        }
        /// <summary>
        /// Gets the official name of a bar-code type.
        /// </summary>
        /// <param name="type">The desired bar-code type.</param>
        /// <returns>A string containing the name of the type.</returns>
        [SecuritySafeCritical]
        public static string GetName(BAR_TYPE type)
        {
            string name = null;
            // Static, so the name does not depend on any Settings instance.
            CSDKException.Check(RecAPI.kRecGetBarTypeName(type, out name), true);
            return name;
        }
        /// <summary>
        /// Gets information about a bar-code type.
        /// </summary>
        /// <param name="type">The desired bar-code type.</param>
        /// <returns><see cref="Galtarix.OmniPageCSDK.ArgTypes.BAR_INFO"/> that derives the information related to bar-code type.</returns>
        [SecuritySafeCritical]
        public static BAR_INFO GetBarInfo(BAR_TYPE type)
        {
            BAR_INFO info;
            // Static, so the result does not depend on any Settings instance.
            CSDKException.Check(RecAPI.kRecGetBarInfo(type, out info), true);
            return info;
        }
        /// <summary>
        /// Checks whether or not the desired bar-code types are compatible with the OCR languages.
        /// </summary>
        /// <param name="check">An array of bar types that will be checked.</param>
        /// <returns>True if bar types are compatible, false otherwise.</returns>
        /// <remarks>This function is useful when changing the OCR language after setting any bar-code types.</remarks>
        [SecuritySafeCritical]
        public bool CheckCompatibility(BAR_TYPE[] check)
        {
            // Passing null for both the result and the previous arrays asks only for the status
            // code, with no change report.
            RECERR ok = RecAPI.kRecCheckBarTypes(Settings.settingID, Convert(check), null, null);
            // With false as the second argument, Check may let a non-OK code through instead of
            // throwing, so the code can be returned as a compatibility result.
            CSDKException.Check(ok, false);
            // Any code that Check lets through other than OK counts as incompatible.
            return ok == RECERR.OK;
        }
        /// <summary>
        /// Extended version of <see cref="CheckCompatibility(BAR_TYPE[])"/> method, which allows for retrieving <paramref name="result"/>.
        /// If <paramref name="previous"/> is not null, any value changes from <paramref name="previous"/> are recorded into <paramref name="result"/>.
        /// </summary>
        /// <param name="check">An array of bar types that will be checked.</param>
        /// <param name="result">An array that will be populated with changes, or empty, if no change occurred.</param>
        /// <param name="previous">Optional previously known values of bar types that are compared against.</param>
        /// <returns>True if bar types are compatible, false otherwise.</returns>
        /// <remarks>This method works like <see cref="CheckCompatibility(BAR_TYPE[])"/>.</remarks>
        [SecuritySafeCritical]
        public bool CheckCompatibility(BAR_TYPE[] check, out BAR_TYPE[] result, BAR_TYPE[] previous  = null)
        {
            // The result buffer is sized to the same 41 entries that Convert expects, so the
            // native call can mark changed types in it.
            BAR_ENA[] r = new BAR_ENA[RecAPI.BAR_UNKNOWN];
            RECERR ok = RecAPI.kRecCheckBarTypes(Settings.settingID, Convert(check), r, previous == null ? null : Convert(previous));
            // The result is converted before the status is checked, so the out parameter is
            // assigned even when Check then throws.
            result = Convert(r);
            CSDKException.Check(ok, false);
            return ok == RECERR.OK;
        }
    }
}
