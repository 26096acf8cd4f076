using System;
using System.Security;
using Galtarix.OmniPageCSDK.ArgTypes;
namespace Galtarix.OmniPageCSDK.CAPI
{
    /// <summary>
    /// A setting: its handle together with its type.
    /// </summary>
    public sealed class Setting
    {
        /// <summary>
        /// The handle of the setting.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// The type of the setting, read once when the object is made.
        /// </summary>
        private STSTYPES settingType;

        /// <summary>
        /// Create a setting object for a handle, reading its type from the engine.
        /// </summary>
        /// <param name="handle">Handle of the setting.</param>
        [SecuritySafeCritical]
        public Setting(IntPtr handle)
            : this(handle, Settings.GetSettingType(handle))
        {
        }

        /// <summary>
        /// Create a setting object for a handle whose type is already known.
        /// </summary>
        /// <param name="handle">Handle of the setting.</param>
        /// <param name="type">Type of the setting.</param>
        public Setting(IntPtr handle, STSTYPES type)
        {
            this.handle = handle;
            this.settingType = type;
        }

        /// <summary>
        /// Get the handle of the setting.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return handle;
            }
        }

        /// <summary>
        /// Get the type of the setting.
        /// </summary>
        public STSTYPES SettingType
        {
            get
            {
                return settingType;
            }
        }

        /// <summary>
        /// Get the default value of the setting, boxed as the type its getter returns.
        /// </summary>
        public object Default
        {
            [SecuritySafeCritical]
            get
            {
                return DefaultValues.GetDefaultValue(handle, settingType);
            }
        }

        /// <summary>
        /// Get the default value of one element of an array setting.
        /// </summary>
        /// <param name="index">The element index.</param>
        /// <returns>The default value of the element.</returns>
        [SecuritySafeCritical]
        public object GetElementDefault(int index)
        {
            return DefaultValues.GetDefaultArrayValue(handle, settingType, index);
        }
    }
}
