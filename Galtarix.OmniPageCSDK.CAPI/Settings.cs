using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;
namespace Galtarix.OmniPageCSDK.CAPI
{
    /// <summary>
    /// A Setting collection.
    ///
    /// A setting collection must be initalized before image recognition.
    /// </summary>
    public sealed class Settings : IDisposable
    {
        /// <summary>
        /// Is the underlying setting collection valid.
        /// </summary>
        private bool valid;

        /// <summary>
        /// The session ID (the reference to the underlying handle).
        /// </summary>
        private Int32 sessionID;

        #region Statics

        /// <summary>
        /// The base settings collection.
        /// </summary>
        private static Galtarix.OmniPageCSDK.CAPI.Settings baseSettings = new Galtarix.OmniPageCSDK.CAPI.Settings();

        /// <summary>
        /// The interface to the settings collection in an externally accessable form.
        /// (This mostly flattens the old kRecSetting* functions into a syntax based
        /// directly on the name of the settings.).
        /// </summary>
        private static Galtarix.OmniPageCSDK.CAPI.DefaultValues defaultValueTable = new Galtarix.OmniPageCSDK.CAPI.DefaultValues();

        /// <summary>
        /// Get the valid flag.
        /// </summary>
        public bool Valid
        {
            [SecuritySafeCritical]
            get
            {
                // Unlike SID, reading this never throws, so it is the way to test a wrapper before
                // use.
                return valid;
            }
        }

        /// <summary>
        /// Get the Session-ID.
        /// </summary>
        public int SID
        {
            [SecuritySafeCritical]
            get
            {
                // Every instance method that talks to the engine reads the ID through this getter.
                // After Dispose or Invalidate, those methods fail here with
                // ObjectDisposedException before any native call is made.
                if (!valid)
                {
                    throw new ObjectDisposedException("Invalid settings collection exception");
                }
                return sessionID;
            }
        }

        /// <summary>
        /// Get the Base Settings Collection.
        /// </summary>
        public static Galtarix.OmniPageCSDK.CAPI.Settings Base
        {
            [SecuritySafeCritical]
            get
            {
                // This is the same object for the life of the process, with ID 0. Dispose does
                // nothing on it. Invalidate, however, would make SID throw for every later user,
                // and nothing in this class sets it valid again.
                return baseSettings;
            }
        }

        /// <summary>
        /// Get the Default Value Table.
        /// </summary>
        public static Galtarix.OmniPageCSDK.CAPI.DefaultValues Default
        {
            [SecuritySafeCritical]
            get
            {
                // This is a single shared instance for the whole process, so all callers read the
                // same table.
                return defaultValueTable;
            }
        }
        #endregion

        #region Constructors/Destructor/IDisposable

        /// <summary>
        /// Create a new settings collection by copying an existing one.
        /// </summary>
        /// <param name="settings">Original settings collection.</param>
        [SecuritySafeCritical]
        public Settings(Galtarix.OmniPageCSDK.CAPI.Settings settings)
        {
            // The source must still be valid. Its ID is read from the field and not through SID,
            // so this check is what gives the ObjectDisposedException. A null source throws
            // NullReferenceException on this line.
            if(!settings.valid)
            {
                throw new ObjectDisposedException("Invalid settings collection exception");
            }

            // The engine makes a new collection from the source collection and returns its ID. A
            // return of -1 means no new collection could be made.
            sessionID = RecAPI.kRecCreateSettingsCollection(settings.sessionID);
            if (sessionID == -1)
            {
                throw new NoMoreSettingCollectionException();
            }
            // The flag is set only after a good ID has been received. A failed constructor
            // therefore leaves valid false, and the finalizer of that half-built object deletes
            // nothing.
            valid = true;
        }

        /// <summary>
        /// Create a new Settings collection by copying the current one.
        /// </summary>
        /// <returns>The new settings collection.</returns>
        [SecuritySafeCritical]
        public Settings Create()
        {
            // The new object owns its own native collection and must be disposed separately from
            // this one.
            return new Settings(this);
        }

        /// <summary>
        /// Create the Base Settings Collection.
        /// Do not call this directly.
        /// </summary>
        [SecuritySafeCritical]
        private Settings()
        {
            // ID 0 is kept for the base collection. Dispose skips that ID, so this object never
            // deletes its collection.
            sessionID = 0;
            valid = true;
        }

        /// <summary>
        /// Create an existing settings collection object.
        /// </summary>
        /// <param name="sid">The session ID of the new collection.</param>
        [SecuritySafeCritical]
        private Settings(Int32 sid)
        {
            // The given ID is taken as it is and marked valid, without any call to the engine.
            // Disposing this wrapper deletes that collection unless the ID is 0.
            sessionID = sid;
            valid = true;
        }

        /// <summary>
        /// Create an settings collection.
        /// </summary>
        /// <param name="sid">The session ID of the new collection.</param>
        /// <returns>The settings collection with the underlying session ID.</returns>
        [SecuritySafeCritical]
        public static Settings Assign(Int32 sid)
        {
            // Each call builds a new wrapper. Two calls with the same ID give two objects that
            // compare equal with ==, and both of them own the collection for Dispose.
            return new Settings(sid);
        }
        #endregion

        #region Static Settings wrapper functions
        #region Setting
        /// <summary>
        /// Delete a setting in the Base Settings Collection.
        /// </summary>
        /// <param name="settingHandle">Handle to the setting beeing deleted.</param>
        /// <param name="wholeSubtree">If true, delete the entire subtree, don't remove just the node referenced by the handle.</param>
        [SecuritySafeCritical]
        public static void DeleteSetting(IntPtr settingHandle, bool wholeSubtree)
        {
            RECERR rc;
            if (wholeSubtree)
            {
                // No collection ID is passed. The handle alone decides what is deleted.
                rc = RecAPI.kRecSettingDeleteSubtree(settingHandle);

            }
            else
            {
                rc = RecAPI.kRecSettingDelete(settingHandle);
            }
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Delete a setting in the Base Settings Collection.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        [SecuritySafeCritical]
        public static void DeleteSetting(string name)
        {
            // An unknown name throws NoSettingException. This overload always deletes only the
            // node, never its subtree.
            RECERR rc = RecAPI.kRecSettingDelete(GetStrictSettingHandle(name));
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Delete a setting in the Base Settings Collection.
        /// </summary>
        /// <param name="setting">A Handle to the setting.</param>
        [SecuritySafeCritical]
        public static void DeleteSetting(Galtarix.OmniPageCSDK.CAPI.Setting setting)
        {
            // This deletes only the node held by the Setting object, not its children.
            RECERR rc = RecAPI.kRecSettingDelete(setting.Handle);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Delete a setting and its sub-settings.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="wholeSubtree">If true, delete the entire subtree, don't remove just the node referenced by the handle.</param>
        [SecuritySafeCritical]
        public static void DeleteSetting(string name, bool wholeSubtree)
        {
            // The name is resolved before the choice of delete, so an unknown name throws
            // whichever mode is asked for.
            IntPtr settingHandle = GetStrictSettingHandle(name);
            RECERR rc;
            if (wholeSubtree)
            {
                rc = RecAPI.kRecSettingDeleteSubtree(settingHandle);

            }
            else
            {
                rc = RecAPI.kRecSettingDelete(settingHandle);
            }
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Delete a setting and its sub-settings.
        /// </summary>
        /// <param name="setting">setting The setting object.</param>
        /// <param name="wholeSubtree">If true, delete the entire subtree, don't remove just the node referenced by the handle.</param>
        [SecuritySafeCritical]
        public static void DeleteSetting(Galtarix.OmniPageCSDK.CAPI.Setting setting, bool wholeSubtree)
        {
            RECERR rc;
            if (wholeSubtree)
            {
                rc = RecAPI.kRecSettingDeleteSubtree(setting.Handle);

            }
            else
            {
                rc = RecAPI.kRecSettingDelete(setting.Handle);
            }
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }
        #endregion
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases resources and thereby the settings collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // If Dispose(true) throws, this line is not reached and the finalizer still runs
            // later. It does nothing then, because valid was already cleared before the native
            // call.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Explicit dispose pattern for base class (muy importante!).
        /// </summary>
        /// <param name="disposing"></param>
        [SecuritySafeCritical]
        private void Dispose(bool disposing)
        {
            // This function can be called multiple times at any given time.
            // Setting the field "valid" to false is not save since this
            // should be an atomic operation which is not true anymore
            // for .NET as such...
            if (valid && sessionID != 0)
            {
                // The flag is cleared before the native delete. If that delete fails and throws,
                // the object already counts as disposed, so a later Dispose call or the finalizer
                // will not try to delete the same collection again. The base collection has ID 0,
                // so the condition above keeps it from ever reaching this line.
                valid = false;

                // Both Dispose() and the finalizer come here, so whichever runs first with a live,
                // non-base ID does the delete. After that the flag is false and the other path
                // does nothing. Only Dispose() reports a failed delete: an exception thrown on the
                // finalizer thread would end the process.
                RECERR rc = RecAPI.kRecDeleteSettingsCollection(sessionID);
                if (rc != RECERR.RECERR_OK && disposing)
                {
                    throw new SettingException(rc);
                }
            }
        }
        #endregion

        /// <summary>
        /// Destructor.
        /// </summary>
        ~Settings()
        {
            Dispose(false);
        }

        #region Copying and setting defaults

        /// <summary>
        /// Copy values of a subtree of settings to another settings collection.
        /// </summary>
        /// <param name="src">Source settings collection.</param>
        /// <param name="dst">Target settings collection.</param>
        /// <param name="handle">The handle to the setting.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public static void Copy(IntPtr handle, int srcSID, int dstSID, bool wholeSubtree)
        {
            // The handle names the setting, and the two IDs choose which collection is read and
            // which is written. With wholeSubtree false, only the node itself is copied.
            RECERR rc = RecAPI.kRecSettingCopyValues(handle, srcSID, dstSID, wholeSubtree);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Copy values of a subtree of settings to another settings collection.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="src">Source settings collection.</param>
        /// <param name="dst">Target settings collection.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public static void Copy(string name, Settings src, Settings dst, bool wholeSubtree)
        {
            // Arguments are evaluated left to right. An unknown name throws NoSettingException
            // before either collection is checked. After that, a disposed src and then a disposed
            // dst throw ObjectDisposedException, still before the engine is called.
            Copy(GetStrictSettingHandle(name), src.SID, dst.SID, wholeSubtree);
        }

        /// <summary>
        /// Copy values of a subtree of settings to another settings collection.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="src">Source settings collection.</param>
        /// <param name="dst">Target settings collection.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public static void Copy(Setting setting, Settings src, Settings dst, bool wholeSubtree)
        {
            Copy(setting.Handle, src.SID, dst.SID, wholeSubtree);
        }

        /// <summary>
        /// Copy a setting to another settings collection.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="src">Source settings collection.</param>
        /// <param name="dst">Target settings collection.</param>
        [SecuritySafeCritical]
        public static void Copy(string name, Settings src, Settings dst)
        {
            // This copies just the named node, not its children.
            Copy(GetStrictSettingHandle(name), src.SID, dst.SID, false);
        }

        /// <summary>
        /// Copy a setting to another settings collection.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="src">Source settings collection.</param>
        /// <param name="dst">Target settings collection.</param>
        [SecuritySafeCritical]
        public static void Copy(Setting setting, Settings src, Settings dst)
        {
            Copy(setting.Handle, src.SID, dst.SID, false);
        }

        /// <summary>
        /// Copy a setting to another settings collection.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="dst">Target settings collection.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public void CopyTo(string name, Settings dst, bool wholeSubtree)
        {
            // This collection is the source. SID is read after the name lookup, so an unknown name
            // is reported before a disposed object.
            Copy(GetStrictSettingHandle(name), SID, dst.SID, wholeSubtree);
        }

        /// <summary>
        /// Copy a setting to another settings collection.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="dst">Target settings collection.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public void CopyTo(Setting setting, Settings dst, bool wholeSubtree)
        {
            Copy(setting.Handle, SID, dst.SID, wholeSubtree);
        }

        /// <summary>
        /// Copy a setting from another settings collection.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="src">Source settings collection.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public void CopyFrom(string name, Settings src, bool wholeSubtree)
        {
            // This collection is the destination of the copy.
            Copy(GetStrictSettingHandle(name), src.SID, SID, wholeSubtree);
        }

        /// <summary>
        /// Copy a setting from another settings collection.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="src">Source settings collection.</param>
        /// <param name="wholeSubtree">Specify if the whole subtree or only the node referenced by the handle</param>
        [SecuritySafeCritical]
        public void CopyFrom(Setting setting, Settings src, bool wholeSubtree)
        {
            Copy(setting.Handle, src.SID, SID, wholeSubtree);
        }

        /// <summary>
        /// Set single settings of a subtree to their default value.
        /// </summary>
        /// <param name="sid">The SID of the collection.</param>
        /// <param name="handle">Handle of the setting.</param>
        /// <param name="wholeSubtree"> if true, set all child settings to default.</param>
        [SecuritySafeCritical]
        public static void SetToDefault(Int32 sid, IntPtr handle, bool wholeSubtree)
        {
            // Only values in the collection sid are reset. Other collections keep their values.
            RECERR rc = RecAPI.kRecSettingSetToDefault(sid, handle, wholeSubtree);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set single settings of a subtree to their default value.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="wholeSubtree"> if true, set all child settings to default.</param>
        [SecuritySafeCritical]
        public void SetToDefault(string name, bool wholeSubtree)
        {
            // SID is evaluated before the name lookup, so a disposed object throws
            // ObjectDisposedException even when the name is also unknown. Copy checks in the
            // opposite order.
            SetToDefault(SID, GetStrictSettingHandle(name), wholeSubtree);
        }

        /// <summary>
        /// Set single settings of a subtree to their default value.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="wholeSubtree"> if true, set all child settings to default.</param>
        [SecuritySafeCritical]
        public void SetToDefault(Setting setting, bool wholeSubtree)
        {
            SetToDefault(SID, setting.Handle, wholeSubtree);
        }

        /// <summary>
        /// Set single setting to their default value.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        [SecuritySafeCritical]
        public void SetToDefault(string name)
        {
            SetToDefault(SID, GetStrictSettingHandle(name), false);
        }

        /// <summary>
        /// Set single setting to their default value.
        /// </summary>
        /// <param name="setting">The setting.</param>
        [SecuritySafeCritical]
        public void SetToDefault(Setting setting)
        {
            SetToDefault(SID, setting.Handle, false);
        }

        /// <summary>
        ///  Set all Recognition Core settings to their default values.
        /// </summary>
        [SecuritySafeCritical]
        public void SetKernelToDefault()
        {
            // Every recognition setting in this collection goes back to its default. Other
            // collections are left alone.
            RECERR rc = RecAPI.kRecSetDefaults(SID);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set all scanner settings to their default values.
        /// </summary>
        [SecuritySafeCritical]
        public void ScannerSetToDefault()
        {
            // Only the scanner settings of this collection are reset.
            RECERR rc = RecAPI.kRecSetScanDefaults(SID);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }
        #endregion

        #region Load/Save
        /// <summary>
        /// Load a setting file from disk into a settings collection.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        [SecuritySafeCritical]
        public void Load(string fileName)
        {
            // The file's values go into this collection only. A disposed object throws before the
            // file is touched.
            RECERR rc = RecAPI.kRecSettingLoad(SID, fileName);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="sid">Session ID of the settings.</param>
        /// <param name="settingHandle">The setting to save.</param>
        /// <param name="saveAll">If true, also save all child settings.</param>
        /// <param name="append">
        /// If true, up to RECOGNITION.SETTINGS.DEFAULT.FILE_LENGTH setting
        /// will be appended to an already existing file. In this case, all changes made in the file
        /// on disk since it was loaded will overwritten by the changes in memory.
        /// </param>
        [SecuritySafeCritical]
        public static void Save(string fileName, Int32 sid, IntPtr settingHandle, bool saveAll, bool append)
        {
            // This static form takes the raw ID, so it gives no ObjectDisposedException. An ID
            // that no longer exists is left to the engine to report.
            RECERR rc = RecAPI.kRecSettingSave(sid,settingHandle, fileName, saveAll, append);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="name">The name of the setting to save.</param>
        /// <param name="saveAll">If true, also save all child settings.</param>
        /// <param name="append">
        /// If true, up to RECOGNITION.SETTINGS.DEFAULT.FILE_LENGTH setting
        /// will be appended to an already existing file. In this case, all changes made in the file
        /// on disk since it was loaded will overwritten by the changes in memory.
        /// </param>
        [SecuritySafeCritical]
        public void Save(string fileName, string name, bool saveAll, bool append)
        {
            // SID is evaluated before the name lookup, as in SetToDefault.
            RECERR rc = RecAPI.kRecSettingSave(SID, GetStrictSettingHandle(name), fileName, saveAll, append);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="setting">The setting to save.</param>
        /// <param name="saveAll">If true, also save all child settings.</param>
        /// <param name="append">
        /// If true, up to RECOGNITION.SETTINGS.DEFAULT.FILE_LENGTH setting
        /// will be appended to an already existing file. In this case, all changes made in the file
        /// on disk since it was loaded will overwritten by the changes in memory.
        /// </param>
        [SecuritySafeCritical]
        public void Save(string fileName, Setting setting, bool saveAll, bool append)
        {
            RECERR rc = RecAPI.kRecSettingSave(SID, setting.Handle, fileName, saveAll, append);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="settingName">The name of the setting to save.</param>
        /// <param name="saveAll">If true, also save all child settings.</param>
        [SecuritySafeCritical]
        public void Save(string fileName, string settingName, bool saveAll)
        {
            // append is always false here, so existing file contents are not kept.
            RECERR rc = RecAPI.kRecSettingSave(SID, GetStrictSettingHandle(settingName), fileName, saveAll, false);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="setting">The setting to save.</param>
        /// <param name="saveAll">If true, also save all child settings.</param>
        [SecuritySafeCritical]
        public void Save(string fileName, Setting setting, bool saveAll)
        {
            RECERR rc = RecAPI.kRecSettingSave(SID, setting.Handle, fileName, saveAll, false);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="settingName">The name of the setting to save.</param>
        [SecuritySafeCritical]
        public void Save(string fileName, string settingName)
        {
            // This saves only the named node, because saveAll and append are both false.
            RECERR rc = RecAPI.kRecSettingSave(SID, GetStrictSettingHandle(settingName), fileName, false, false);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="setting">The setting to save.</param>
        [SecuritySafeCritical]
        public void Save(string fileName, Setting setting)
        {
            RECERR rc = RecAPI.kRecSettingSave(SID, setting.Handle, fileName, false, false);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Saves a setting file to disk.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        [SecuritySafeCritical]
        public void Save(string fileName)
        {
            // IntPtr.Zero goes where a setting handle belongs. It is the same value the handle
            // lookups use for the top of the tree.
            RECERR rc = RecAPI.kRecSettingSave(SID, IntPtr.Zero, fileName, false, false);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }
        #endregion

        /// <summary>
        /// Transfer scan-relevant options to ScanLib's input.
        /// Applies settings from kRecSetting to the scan settings.
        /// Reset any parameter of the scaner like resolution,
        /// size, brightness, ... (see kRecSetScan)
        /// </summary>
        [SecuritySafeCritical]
        public void ScannerSetBySettings()
        {
            // This copies values from this collection into the scanner's parameters. Settings
            // changed afterwards do not reach the scanner until it is called again.
            RECERR rc = RecAPI.kRecSetScanParamsBySettings(SID);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        #region Clone/Original

        /// <summary>
        /// Clone a setting.
        /// </summary>
        /// <param name="settingHandle">Handle to the setting to clone.</param>
        /// <param name="newName">Name of the new setting.</param>
        [SecuritySafeCritical]
        public static void Clone(IntPtr settingHandle, string newName)
        {
            // A new setting is created under newName from the given handle. No collection ID is
            // involved.
            RECERR rc = RecAPI.kRecSettingClone(settingHandle, newName);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Clone a setting.
        /// </summary>
        /// <param name="oldName">Name of the setting to clone.</param>
        /// <param name="newName">Name of the new setting.</param>
        [SecuritySafeCritical]
        public static void Clone(string oldName, string newName)
        {
            RECERR rc = RecAPI.kRecSettingClone(GetStrictSettingHandle(oldName), newName);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Clone a setting.
        /// </summary>
        /// <param name="setting">The setting to clone.</param>
        /// <param name="newName">Name of the new setting.</param>
        [SecuritySafeCritical]
        public static void Clone(Setting setting, string newName)
        {
            RECERR rc = RecAPI.kRecSettingClone(setting.Handle, newName);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the original setting of a cloned setting.
        /// (Gets the original if the handle was created with Clone).
        /// </summary>
        /// <param name="cloneSettingHandle">Handle to the clone setting.</param>
        /// <returns>Handle to the original setting.</returns>
        [SecuritySafeCritical]
        public static string GetOriginal(IntPtr cloneSettingHandle)
        {
            IntPtr orig;
            // The origin comes back as a handle and is turned into a name by a second native call,
            // so callers get a name, not a handle.
            RECERR rc = RecAPI.kRecSettingGetCloneOrigin(cloneSettingHandle, out orig);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return GetSettingName(orig);
        }

        /// <summary>
        /// Get the name of the original setting of the cloned setting.
        /// (Gets the original if the handle was created with Clone).
        /// </summary>
        /// <param name="cloneName">The name of the clone setting.</param>
        /// <returns>Name to the original setting.</returns>
        [SecuritySafeCritical]
        public static string GetOriginal(string cloneName)
        {
            IntPtr orig;
            // The strict lookup runs first, so an unknown clone name throws NoSettingException
            // before the origin is asked for.
            RECERR rc = RecAPI.kRecSettingGetCloneOrigin(GetStrictSettingHandle(cloneName), out orig);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return GetSettingName(orig);
        }

        /// <summary>
        /// Get the name of the original setting of the cloned setting.
        /// (Gets the original if the handle was created with Clone).
        /// </summary>
        /// <param name="cloneSetting">The clone setting.</param>
        /// <returns>Name of the original setting.</returns>
        [SecuritySafeCritical]
        public static string GetOriginal(Setting cloneSetting)
        {
            IntPtr orig;
            RECERR rc = RecAPI.kRecSettingGetCloneOrigin(cloneSetting.Handle, out orig);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return GetSettingName(orig);
        }
        #endregion Clone/Original

        #region IsMultiSetting helper
        /// <summary>
        /// Indicates whether two settings collections are the same.
        /// </summary>
        /// <param name="left">Left settings collection.</param>
        /// <param name="right">Right settings collection.</param>
        /// <returns>true if the settings collections are equal.</returns>
        [SecuritySafeCritical]
        public static bool operator ==(Settings left, Settings right)
        {
            // The same reference is always equal, even when it is invalid, because this test comes
            // before the valid check.
            if ((object)left == (object)right)
            {
                return true;
            }
            // A Settings compared with null is false. Two nulls were already handled by the
            // reference test above.
            if ((object)left == null || (object)right == null)
            {
                return false;
            }
            // Different objects are equal only while both are valid and hold the same ID. A
            // disposed or invalidated wrapper is unequal to every other object, including another
            // wrapper with the same ID. For example, Assign(5) == Assign(5) is true until one side
            // is invalidated.
            return left.sessionID == right.sessionID && left.valid && right.valid;
        }

        /// <summary>
        /// Indicates whether two settings collections are different.
        /// </summary>
        /// <param name="left">Left settings collection.</param>
        /// <param name="right">Right settings collection.</param>
        /// <returns>true if collections are different.</returns>
        [SecuritySafeCritical]
        public static bool operator !=(Settings left, Settings right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Indicate whether the current object is equal to another object.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns> true if the current object is equal to the other parameter.</returns>
        public override bool Equals(object obj)
        {
            // The is test fails for null and for other types, so Equals(null) returns false
            // without reaching the operator.
            return obj is Settings && this == (Settings)obj;
        }

        /// <summary>
        /// Indicates whether this collection is equal to another collection.
        /// </summary>
        /// <param name="other">A collection to compare with this collection.</param>
        /// <returns>true if the current collection is equal to the other collection.</returns>
        public bool Equals(Settings other)
        {
            return this == other;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // The ID is read from the field, so this never throws after Dispose. Objects that
            // compare equal always share an ID and therefore hash alike. The hash stays the same
            // after invalidation, even though equality changes.
            return sessionID;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // This reads the fields directly, so it also works on a disposed object. Such an
            // object shows its old ID together with Valid = False.
            return string.Format("Settings SID = {0}, Valid = {1}", sessionID, valid);
        }
        #endregion

        #region Setting
        #region Handle
        /// <summary>
        /// Get the Setting Handle of the setting with the given name.
        /// The name should not include the root ("Kernel.", "Engine.", "APIPlus.", "Formatter.").
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Handle of the setting.</returns>
        [SecuritySafeCritical]
        public static IntPtr GetSettingHandle(string settingName)
        {
            IntPtr retVal;
            bool hasSetting;

            // IntPtr.Zero as the root makes the name resolve from the top of the setting tree. The
            // hasSetting result is dropped, so a missing name is not reported here; the caller
            // gets whatever handle the engine wrote.
            RECERR rc = RecAPI.kRecSettingGetHandle(IntPtr.Zero, settingName, out retVal, out hasSetting);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get the Setting Handle of the setting with the given name relative to the current settings collection.
        /// The name should not include the root ("Kernel.", "Engine.", "APIPlus.", "Formatter.").
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="hasSetting">Out: true is the settings collection actually has the setting.</param>
        /// <returns>Handle of the setting.</returns>
        [SecuritySafeCritical]
        public static IntPtr GetSettingHandle(string settingName, out bool hasSetting)
        {
            IntPtr retVal;

            RECERR rc = RecAPI.kRecSettingGetHandle(IntPtr.Zero, settingName, out retVal, out hasSetting);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get the Setting Handle of the setting with the given name in the base settings collection and
        /// throw an exception if the setting does not exist.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Handle of the setting.</returns>
        [SecuritySafeCritical]
        internal static IntPtr GetStrictSettingHandle(string settingName)
        {
            IntPtr retVal;
            bool hasSetting;

            RECERR rc = RecAPI.kRecSettingGetHandle(IntPtr.Zero, settingName, out retVal, out hasSetting);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            // A lookup can succeed and still report that no such setting exists. Every by-name
            // method in this class goes through here, so an unknown name throws NoSettingException
            // instead of passing an unusable handle to the engine.
            if (!hasSetting)
            {
                throw new NoSettingException();
            }
            return retVal;
        }

        /// <summary>
        /// Get the Setting Handle of the setting with the given name (relative to the current settings collection).
        /// </summary>
        /// <param name="rootHandle">Root handle of the subtree where the desired node lies.</param>
        /// <param name="settingName">Name of the setting</param>
        /// <returns>Handle of the setting.</returns>
        [SecuritySafeCritical]
        public static IntPtr GetSettingHandle(IntPtr rootHandle, string settingName)
        {
            IntPtr retVal;
            bool hasSetting;

            // settingName is resolved below rootHandle. Pass IntPtr.Zero to search from the top of
            // the tree, as the name-only overloads do.
            RECERR rc = RecAPI.kRecSettingGetHandle(rootHandle, settingName, out retVal, out hasSetting);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get the Setting Handle of the setting with the given name (relative to the current settings collection).
        /// </summary>
        /// <param name="rootHandle">Root handle of the subtree where the desired node lives.</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="hasSetting">Out: true is the settings collection actually has the setting.</param>
        /// <returns>Handle of the setting.</returns>
        [SecuritySafeCritical]
        public static IntPtr GetSettingHandle(IntPtr rootHandle, string settingName, out bool hasSetting)
        {
            IntPtr retVal;
            RECERR rc = RecAPI.kRecSettingGetHandle(rootHandle, settingName, out retVal, out hasSetting);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }
        #endregion Handle

        /// <summary>
        /// Get the relative name of the named particular setting in the settings collection
        /// (the one thats handle is has been given as argument of this function).
        /// If you have a specific setting handle which may or may not cloned,
        /// you can determine the name of the parent setting with this function.
        /// </summary>
        /// <param name="settingHandle">Setting handle.</param>
        /// <returns>Setting name.</returns>
        [SecuritySafeCritical]
        public static string GetSettingName(IntPtr settingHandle)
        {
            string retVal;
            RECERR rc = RecAPI.kRecSettingGetName(settingHandle, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get the type of a setting by its handle.
        /// </summary>
        /// <param name="settingHandle">Handle to the setting</param>
        /// <returns>Type of the setting.</returns>
        [SecuritySafeCritical]
        public static STSTYPES GetSettingType(IntPtr settingHandle)
        {
            STSTYPES retVal;
            RECERR rc = RecAPI.kRecSettingGetType(settingHandle, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get the type of a setting by its name.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>The type ot the setting.</returns>
        [SecuritySafeCritical]
        public static STSTYPES GetSettingType(string settingName)
        {
            STSTYPES retVal;
            RECERR rc = RecAPI.kRecSettingGetType(GetStrictSettingHandle(settingName), out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get the type of a setting from a setting object.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>The type of the setting.</returns>
        [SecuritySafeCritical]
        public static STSTYPES GetSettingType(Setting setting)
        {
            // This returns the type held by the Setting object without asking the engine.
            return setting.SettingType;
        }

        /// <summary>
        /// Checks if the given handle is a valid setting.
        /// </summary>
        /// <param name="settingHandle">The setting Handle.</param>
        /// <returns>True if the setting is valid.</returns>
        [SecuritySafeCritical]
        public static bool IsSetting(IntPtr settingHandle)
        {
            bool retVal;
            RECERR rc = RecAPI.kRecSettingHasSetting(settingHandle, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Checks if the setting value with the given name is a valid setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>True if the setting is valid.</returns>
        [SecuritySafeCritical]
        public static bool IsSetting(string settingName)
        {
            bool retVal;
            // This goes through the strict lookup, so an unknown name throws NoSettingException
            // and does not return false.
            RECERR rc = RecAPI.kRecSettingHasSetting(GetStrictSettingHandle(settingName), out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Checks if the given setting object is a valid setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>True if the setting is valid.</returns>
        [SecuritySafeCritical]
        public static bool IsSetting(Setting setting)
        {
            bool retVal;
            RECERR rc = RecAPI.kRecSettingHasSetting(setting.Handle, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Returns true if all of the given flags are set for a given setting.
        /// </summary>
        /// <param name="settingHandle">Handle to the setting.</param>
        /// <param name="flag">The flag(s).</param>
        /// <returns>True if the flags are set for the given setting.</returns>
        [SecuritySafeCritical]
        public static bool IsFlagSet(IntPtr settingHandle, STSFLAGS whichFlags)
        {
            bool retVal;
            RECERR rc = RecAPI.kRecSettingIsFlagSet(settingHandle, whichFlags, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Returns true if all of the given flags are set for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="flag">The flag(s).</param>
        /// <returns>True if the flags are set for the given setting.</returns>
        [SecuritySafeCritical]
        public static bool IsFlagSet(string settingName, STSFLAGS whichFlags)
        {
            bool retVal;
            // The strict lookup runs first, so an unknown name throws before any flag is read.
            RECERR rc = RecAPI.kRecSettingIsFlagSet(GetStrictSettingHandle(settingName), whichFlags, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Returns true if all of the given flags are set for a given setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="flag">The flag(s).</param>
        /// <returns>True if the flags are set for the given setting.</returns>
        [SecuritySafeCritical]
        public static bool IsFlagSet(Setting setting, STSFLAGS whichFlags)
        {
            bool retVal;
            RECERR rc = RecAPI.kRecSettingIsFlagSet(setting.Handle, whichFlags, out retVal);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return retVal;
        }

        /// <summary>
        /// Get handles to the sub-settings of a setting.
        /// </summary>
        /// <param name="settingHandle">Handle to the setting.</param>
        /// <returns>An array with the handles of the sub-settings.</returns>
        [SecuritySafeCritical]
        public static IntPtr[] GetChildren(IntPtr settingHandle)
        {
            List<IntPtr> children = new List<IntPtr>();
            // Passing IntPtr.Zero as the previous child asks for the first child. Each later call
            // passes the child just returned, to get the one after it.
            IntPtr child = IntPtr.Zero;
            while (true)
            {
                IntPtr newChild;
                RECERR rc = RecAPI.kRecSettingGetNextChild(settingHandle, child, out newChild);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }

                // A returned IntPtr.Zero marks the end of the children. A setting with no children
                // gives an empty array.
                if (newChild == IntPtr.Zero)
                {
                    break;
                }
                children.Add(newChild);
                child = newChild;
            }
            return children.ToArray();
        }

        /// <summary>
        /// Get names of the sub-settings of a setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>An array with the names of the sub-settings.</returns>
        [SecuritySafeCritical]
        public static string[] GetChildren(string settingName)
        {
            List<string> children = new List<string>();
            IntPtr setting = GetStrictSettingHandle(settingName);
            IntPtr child = IntPtr.Zero;
            while (true)
            {
                IntPtr newChild;
                RECERR rc = RecAPI.kRecSettingGetNextChild(setting, child, out newChild);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }

                if (newChild == IntPtr.Zero)
                {
                    break;
                }
                // Each name costs one more native call. A failure on any child throws and discards
                // the names collected so far.
                children.Add(GetSettingName(newChild));
                child = newChild;
            }
            return children.ToArray();
        }

        /// <summary>
        /// Get the sub-settings of a setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>An array with the sub-settings.</returns>
        [SecuritySafeCritical]
        public static Setting[] GetChildren(Setting setting)
        {
            List<Setting> children = new List<Setting>();
            IntPtr settingHandle = setting.Handle;
            IntPtr child = IntPtr.Zero;
            while (true)
            {
                IntPtr newChild;
                RECERR rc = RecAPI.kRecSettingGetNextChild(settingHandle, child, out newChild);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }

                if (newChild == IntPtr.Zero)
                {
                    break;
                }
                // GetSetting reads each child's type, so this walk makes one type lookup per
                // child.
                children.Add(GetSetting(newChild));
                child = newChild;
            }
            return children.ToArray();
        }

        /// <summary>
        /// Gets name of a symbolic constant to indicate the value of an
        /// enum's element.
        /// </summary>
        /// <param name="settingHandle">Handle to the setting.</param>
        /// <returns>The string value representing the symbolic constant.</returns>
        [SecuritySafeCritical]
        public string GetSymbolic(IntPtr settingHandle)
        {
            String symbolic;
            // The value is read from this collection, so the symbol reflects this collection's
            // current value and may differ between collections.
            RECERR rc = RecAPI.kRecSettingGetSymbolic(SID, settingHandle, out symbolic);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return symbolic;
        }

        /// <summary>
        /// Gets name of a symbolic constant to indicate the value of an
        /// enum's element.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>The string value representing the symbolic constant.</returns>
        [SecuritySafeCritical]
        public string GetSymbolic(string settingName)
        {
            return GetSymbolic(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Gets name of a symbolic constant to indicate the value of an
        /// enum's element.
        /// </summary>
        /// <param name="setting">Setting object.</param>
        /// <returns>The string value representing the symbolic constant.</returns>
        [SecuritySafeCritical]
        public string GetSymbolic(Setting setting)
        {
            return GetSymbolic(setting.Handle);
        }

        /// <summary>
        /// Gets the type/value pairs for an enum.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>An array of id, value pairs (id tells the value of the symbol).</returns>
        [SecuritySafeCritical]
        public static SEnumTypeElement[] GetEnumValues(IntPtr settingHandle)
        {
            int num;
            RECERR rc = RecAPI.kRecSettingGetNumberOfEnumElements(settingHandle, out num);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            // The array has one element per enum entry. When num is 0 the result is empty and the
            // loop does not run.
            SEnumTypeElement[] ret = new SEnumTypeElement[num];

            for (int i = 0; i < num; ++i)
            {
                // The id and the value are written straight into the fields of the array element,
                // in index order from 0 to num - 1.
                rc = RecAPI.kRecSettingGetEnumElement(settingHandle, i, out ret[i].id, out ret[i].val);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the type/value pairs for an enum.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>An array of id, value pairs (id tells the value of the symbol).</returns>
        [SecuritySafeCritical]
        public static SEnumTypeElement[] GetEnumValues(string settingName)
        {
            return GetEnumValues(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Gets the type/value pairs for an enum.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>An array of id, value pairs (id tells the value of the symbol).</returns>
        [SecuritySafeCritical]
        public static SEnumTypeElement[] GetEnumValues(Setting setting)
        {
            return GetEnumValues(setting.Handle);
        }

        /// <summary>
        /// Set a single array-setting at a specific index  to default.
        /// </summary>
        /// <param name="settingHandle">Handle to a setting.</param>
        /// <param name="index">Specific index.</param>
        /// <returns>An error if the setting is not of array type or the index is 0.
        /// Index is a 0-based value.</returns>
        [SecuritySafeCritical]
        public void SetArrayElementToDefault(IntPtr settingHandle, int index)
        {
            // Only the entry at the 0-based index in this collection is reset. Other entries and
            // other collections are left alone.
            RECERR rc = RecAPI.kRecSettingSetArrayToDefaultAt(SID, settingHandle, index);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a single array-setting at a specific index  to default.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="index">Specific index.</param>
        /// <returns>An error if the setting is not of array type or the index is 0.
        /// Index is a 0-based value.</returns>
        [SecuritySafeCritical]
        public void SetArrayElementToDefault(string settingName, int index)
        {
            RECERR rc = RecAPI.kRecSettingSetArrayToDefaultAt(SID, GetStrictSettingHandle(settingName), index);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a single array-setting at a specific index  to default.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Specific index.</param>
        /// <returns>An error if the setting is not of array type or the index is 0.
        /// Index is a 0-based value.</returns>
        [SecuritySafeCritical]
        public void SetArrayElementToDefault(Setting setting, int index)
        {
            RECERR rc = RecAPI.kRecSettingSetArrayToDefaultAt(SID, setting.Handle, index);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the length of an array-setting.
        /// </summary>
        /// <param name="settingHandle">Handle to a setting.</param>
        /// <returns>length of the setting.</returns>
        [SecuritySafeCritical]
        public static int GetArrayLength(IntPtr settingHandle)
        {
            int len;
            // No collection ID is passed, so the length comes from the setting itself.
            // SetIntegerArray and SetBoolArray compare input against this same value.
            RECERR rc = RecAPI.kRecSettingGetSizeOfArray(settingHandle, out len);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return len;
        }

        /// <summary>
        /// Get the length of an array-setting.
        /// </summary>
        /// <param name="settingHandle">Name of the setting.</param>
        /// <returns>length of the setting.</returns>
        [SecuritySafeCritical]
        public static int GetArrayLength(string settingName)
        {
            int len;
            RECERR rc = RecAPI.kRecSettingGetSizeOfArray(GetStrictSettingHandle(settingName), out len);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return len;
        }

        /// <summary>
        /// Get the length of an array-setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>length of the setting.</returns>
        [SecuritySafeCritical]
        public static int GetArrayLength(Setting setting)
        {
            int len;
            RECERR rc = RecAPI.kRecSettingGetSizeOfArray(setting.Handle, out len);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return len;
        }

        /// <summary>
        /// Get the setting object for a particular setting handle. Only call if you
        /// do not know the type of the setting.
        /// </summary>
        /// <param name="settingHandle">Handle.</param>
        /// <returns>Setting object.</returns>
        [SecuritySafeCritical]
        public static Galtarix.OmniPageCSDK.CAPI.Setting GetSetting(IntPtr settingHandle)
        {
            // The type is read once and stored in the returned object. The typed overloads that
            // take a Setting later trust this stored type.
            STSTYPES type = GetSettingType(settingHandle);
            return new Setting(settingHandle, type);
        }

        /// <summary>
        /// Get the setting object for a particular setting name.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Setting object.</returns>
        [SecuritySafeCritical]
        public static Galtarix.OmniPageCSDK.CAPI.Setting GetSetting(string settingName)
        {
            // The strict lookup makes an unknown name throw NoSettingException before the type is
            // read.
            IntPtr handle = GetStrictSettingHandle(settingName);
            STSTYPES type = GetSettingType(handle);
            return new Setting(handle, type);
        }

        /// <summary>
        /// Invalidate to the current settings collection.
        /// </summary>
        [SecuritySafeCritical]
        public void Invalidate()
        {
            // This only clears the flag. The native collection is not deleted here. Dispose checks
            // valid first, so neither a later Dispose nor the finalizer will delete it either.
            // From now on SID, and every instance method that goes through it, throws
            // ObjectDisposedException.
            valid = false;
        }
        #endregion

        #region Int
        /// <summary>
        /// Set a setting to an integer/enum value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetInteger(IntPtr settingHandle, Int32 value)
        {
            // This path has no type check. Int, enum and bool settings can all be written here,
            // and any refusal from the engine comes back as a SettingException.
            RECERR rc = RecAPI.kRecSettingSetInt(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a bool value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBool(IntPtr settingHandle, bool value)
        {
            // A bool is stored through the integer call as 1 or 0.
            RECERR rc = RecAPI.kRecSettingSetInt(SID, settingHandle, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to an integer/enum value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetInteger(string settingName, Int32 value)
        {
            // An unknown name throws NoSettingException before the engine is asked to write.
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingSetInt(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a bool value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBool(string settingName, bool value)
        {
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingSetInt(SID, settingHandle, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to an integer value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetInteger(Setting setting, Int32 value)
        {
            // Only STSTYPES_INT passes this check. An enum setting given as a Setting object
            // throws SettingTypeException here, while the handle and name overloads let it
            // through.
            if (setting.SettingType != STSTYPES.STSTYPES_INT)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetInt(SID, setting.Handle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a bool value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBool(Setting setting, bool value)
        {
            // Only STSTYPES_BOOL passes this check. A bool stored in an int setting has to go
            // through the handle or name overloads.
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetInt(SID, setting.Handle, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the value of an integer/enum setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public int GetInteger(IntPtr settingHandle)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetInt(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a bool setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool GetBool(IntPtr settingHandle)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetInt(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            // Any nonzero stored value reads as true, so a stored 2 gives true.
            return val != 0;
        }

        /// <summary>
        /// Get the value of an integer/enum setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public int GetInteger(string settingName)
        {
            int val;
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingGetInt(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a bool setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool GetBool(string settingName)
        {
            int val;
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingGetInt(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return val != 0;
        }

        /// <summary>
        /// Get the value of an integer setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public int GetInteger(Setting setting)
        {
            // As with SetInteger(Setting), only plain int settings pass. Enum values must be read
            // through the handle or name overloads.
            if (setting.SettingType != STSTYPES.STSTYPES_INT)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int).ToString());
            }
            int val;
            RECERR rc = RecAPI.kRecSettingGetInt(SID, setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a bool setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool GetBool(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetInt(SID, setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return val != 0;
        }

        /// <summary>
        /// Get the default value of an integer/enum setting.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static int GetIntegerDefault(IntPtr settingHandle)
        {
            int val;
            // This is static because defaults belong to the setting and not to a collection, so no
            // ID is passed.
            RECERR rc = RecAPI.kRecSettingGetIntDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of an bool setting.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool GetBoolDefault(IntPtr settingHandle)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            // Any nonzero default reads as true.
            return val != 0;
        }

        /// <summary>
        /// Get the default value of an integer/enum setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static int GetIntegerDefault(string settingName)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntDefault(GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of an bool setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool GetBoolDefault(string settingName)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntDefault(GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Get the default value of an integer setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static int GetIntegerDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntDefault(setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of an bool setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool GetBoolDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntDefault(setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        #region Creation
        /// <summary>
        /// Create an enum setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="elements">Valid values.</param>
        /// <returns>A setting object for the newly created setting</returns>
        [SecuritySafeCritical]
        public static Setting CreateEnum(Setting root, string settingName, STSFLAGS flags, int defaultValue, SEnumTypeElement [] elements)
        {
            IntPtr handle;
            // An enum is created through the integer creator with STSTYPES_ENUM and its list of
            // valid elements.
            RECERR rc = RecAPI.kRecSettingCreateInt(out handle, STSTYPES.STSTYPES_ENUM, root.Handle, settingName, flags, defaultValue, elements);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create an enum setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="elements">Valid values.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateEnum(string settingName, STSFLAGS flags, int defaultValue, SEnumTypeElement[] elements)
        {
            IntPtr handle;
            // IntPtr.Zero as the parent resolves settingName from the top of the tree instead of
            // below a given setting.
            RECERR rc = RecAPI.kRecSettingCreateInt(out handle, STSTYPES.STSTYPES_ENUM, IntPtr.Zero, settingName, flags, defaultValue, elements);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create an integer setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateInteger(Setting root, string settingName, STSFLAGS flags, int defaultValue)
        {
            IntPtr handle;
            // Plain integers have no element list, so null is passed.
            RECERR rc = RecAPI.kRecSettingCreateInt(out handle, STSTYPES.STSTYPES_INT, root.Handle, settingName, flags, defaultValue, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create an integer setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateInteger(string settingName, STSFLAGS flags, int defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateInt(out handle, STSTYPES.STSTYPES_INT, IntPtr.Zero, settingName, flags, defaultValue, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a bool setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateBool(Setting root, string settingName, STSFLAGS flags, bool defaultValue)
        {
            IntPtr handle;
            // The bool default is sent as 1 or 0.
            RECERR rc = RecAPI.kRecSettingCreateInt(out handle, STSTYPES.STSTYPES_BOOL, root.Handle, settingName, flags, defaultValue ? 1 : 0, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a bool setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateBool(string settingName, STSFLAGS flags, bool defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateInt(out handle, STSTYPES.STSTYPES_BOOL, IntPtr.Zero, settingName, flags, defaultValue ? 1 : 0, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        #endregion Creation
        #endregion Int

        #region Double
        /// <summary>
        /// Set a setting to a double value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDouble(IntPtr settingHandle, double value)
        {
            RECERR rc = RecAPI.kRecSettingSetDouble(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a double value.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDouble(string settingName, double value)
        {
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingSetDouble(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a double value.
        /// </summary>
        /// <param name="settingHandle">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDouble(Setting setting, double value)
        {
            // Only STSTYPES_DOUBLE passes. An int setting cannot be written with a double through
            // this overload.
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetDouble(SID, setting.Handle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the value of a double setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public double GetDouble(IntPtr settingHandle)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDouble(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a double setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public double GetDouble(string settingName)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDouble(SID, GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a double setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public double GetDouble(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
            }

            double val;
            RECERR rc = RecAPI.kRecSettingGetDouble(SID, setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a double setting.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static double GetDoubleDefault(IntPtr settingHandle)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a double setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static double GetDoubleDefault(string settingName)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleDefault(GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a double setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static double GetDoubleDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
            }

            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleDefault(setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        #region Creation
        /// <summary>
        /// Create a double setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateDouble(Setting root, string settingName, STSFLAGS flags, double defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateDouble(out handle, root.Handle, settingName, flags, defaultValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a double setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateDouble(string settingName, STSFLAGS flags, double defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateDouble(out handle, IntPtr.Zero, settingName, flags, defaultValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        #endregion Creation

        #endregion

        #region String
        /// <summary>
        /// Set a setting to a string value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetString(IntPtr settingHandle, String value)
        {
            // The handle path has no type check. Whether a non-string setting accepts the text is
            // left to the engine.
            RECERR rc = RecAPI.kRecSettingSetString(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a string value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetString(string settingName, String value)
        {
            RECERR rc = RecAPI.kRecSettingSetString(SID, GetStrictSettingHandle(settingName), value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a string value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetString(Setting setting, string value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_STRING)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetString(SID, setting.Handle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the value of a string setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public string GetString(IntPtr settingHandle)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetString(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a string setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public string GetString(string settingName)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetString(SID, GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a string setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public string GetString(Setting setting)
        {
            // Only STSTYPES_STRING passes. A Unicode string setting must be read with
            // GetUnicodeString.
            if (setting.SettingType != STSTYPES.STSTYPES_STRING)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
            }

            string val;
            RECERR rc = RecAPI.kRecSettingGetString(SID, setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val;
        }

        /// <summary>
        /// Get the default value of a string setting.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static string GetStringDefault(IntPtr settingHandle)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetStringDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a string setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static string GetStringDefault(string settingName)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetStringDefault(GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a string setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static string GetStringDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_STRING)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
            }

            string val;
            RECERR rc = RecAPI.kRecSettingGetStringDefault(setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        #region Creation
        /// <summary>
        /// Create a string setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateString(Setting root, string settingName, STSFLAGS flags, string defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateString(out handle, root.Handle, settingName, flags, defaultValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a string setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateString(string settingName, STSFLAGS flags, string defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateString(out handle, IntPtr.Zero, settingName, flags, defaultValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        #endregion Creation

        #endregion

        #region UString
        /// <summary>
        /// Set a setting to a unistring value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetUnicodeString(IntPtr settingHandle, string value)
        {
            // The handle path has no type check. Whether the setting takes a Unicode string is
            // left to the engine.
            RECERR rc = RecAPI.kRecSettingSetUString(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a unistring value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetUnicodeString(string settingName, string value)
        {
            RECERR rc = RecAPI.kRecSettingSetUString(SID, GetStrictSettingHandle(settingName), value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a unistring value.
        /// </summary>
        /// <param name="setting">The value to set.</param>
        [SecuritySafeCritical]
        public void SetUnicodeString(Setting setting, string value)
        {
            // Only STSTYPES_USTRING passes. A plain STSTYPES_STRING setting must use SetString,
            // even though both take a .NET string.
            if (setting.SettingType != STSTYPES.STSTYPES_USTRING)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
            }
            
            RECERR rc = RecAPI.kRecSettingSetUString(SID, setting.Handle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the value of a unistring setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public string GetUnicodeString(IntPtr settingHandle)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetUString(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a unistring setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public string GetUnicodeString(string settingName)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetUString(SID, GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a unistring setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public string GetUnicodeString(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_USTRING)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
            }

            string val;
            RECERR rc = RecAPI.kRecSettingGetUString(SID, setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a unistring setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static string GetUnicodeStringDefault(IntPtr settingHandle)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetUStringDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a unistring setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static string GetUnicodeStringDefault(string settingName)
        {
            string val;
            RECERR rc = RecAPI.kRecSettingGetUStringDefault(GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a unistring setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static string GetUnicodeStringDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_USTRING)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
            }

            string val;
            RECERR rc = RecAPI.kRecSettingGetUStringDefault(setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        #region Creation
        /// <summary>
        /// Create a unistring setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateUnicodeString(Setting root, string settingName, STSFLAGS flags, string defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateUString(out handle, root.Handle, settingName, flags, defaultValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a unistring setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateUnicodeString(string settingName, STSFLAGS flags, string defaultValue)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateUString(out handle, IntPtr.Zero, settingName, flags, defaultValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        #endregion Creation

        #endregion

        #region IntArray #########################################################################
        /// <summary>
        /// Set a setting to an intarray value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetIntegerArray(IntPtr settingHandle, int [] value)
        {
            int len;
            // The setting's own length is read first, so that an array of the wrong size is
            // refused before anything is written.
            RECERR rc = RecAPI.kRecSettingGetSizeOfArray(settingHandle, out len);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            // The caller's array must match the setting's length exactly. For example, a setting
            // of length 41 given 40 values throws IncorrectArrayLengthException, and the stored
            // value stays as it was.
            if (len != value.Length)
            {
                throw new IncorrectArrayLengthException();
            }

            rc = RecAPI.kRecSettingSetIntArray(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a boolarray value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBoolArray(IntPtr settingHandle, bool [] value)
        {
            int len;
            // This applies the same length rule as SetIntegerArray. It is checked before the bools
            // are converted.
            RECERR rc = RecAPI.kRecSettingGetSizeOfArray(settingHandle, out len);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            if (len != value.Length)
            {
                throw new IncorrectArrayLengthException();
            }

            // The engine stores bools as ints, so each entry becomes 1 or 0. For example, {true,
            // false, true} is sent as {1, 0, 1}.
            int [] newval = new int [len];
            for (int i = 0; i < len; ++i)
            {
                newval[i] = value[i] ? 1 : 0;
            }
            rc = RecAPI.kRecSettingSetIntArray(SID, settingHandle, newval);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a set value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetSet(IntPtr settingHandle, bool [] value)
        {
            // Sets share the bool-array storage, so the same length check and the same 0/1
            // conversion apply.
            SetBoolArray(settingHandle, value);
        }

        /// <summary>
        /// Set a setting to an intarray value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetIntegerArray(string settingName, int [] value)
        {
            // The strict lookup runs first. The length check in the handle overload follows.
            SetIntegerArray(GetStrictSettingHandle(settingName), value);
        }

        /// <summary>
        /// Set a setting to a boolarray value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBoolArray(string settingName, bool [] value)
        {
            SetBoolArray(GetStrictSettingHandle(settingName), value);
        }

        /// <summary>
        /// Set a setting to a set value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetSet(string settingName, bool [] value)
        {
            // A set is written exactly like a bool array, so the same length check and 0/1
            // conversion apply.
            SetBoolArray(GetStrictSettingHandle(settingName), value);
        }

        /// <summary>
        /// Set a setting to an intarray value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetIntegerArray(Setting setting, int [] value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int []).ToString());
            }
            // Only int arrays pass the type check. Enum arrays are written through the handle or
            // name overloads.
            SetIntegerArray(setting.Handle, value);
        }

        /// <summary>
        /// Set a setting to a boolarray value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBoolArray(Setting setting, bool [] value)
        {
            // Sets are accepted here as well, because both kinds are stored as int arrays of 0 and
            // 1.
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            SetBoolArray(setting.Handle, value);
        }

        /// <summary>
        /// Set a setting to a boolarray value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetSet(Setting setting, bool [] value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            SetBoolArray(setting.Handle, value);
        }

        /// <summary>
        /// Set a particular location of an array setting to the specified integer value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetIntegerArrayElement(IntPtr settingHandle, int index, Int32 value)
        {
            // The index is 0-based and the value is written as given. Range and type checks are
            // left to the engine.
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, settingHandle, index, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an array setting to the specified bool value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBoolArrayElement(IntPtr settingHandle, int index, bool value)
        {
            // The bool is sent as 1 or 0 into the int-array entry.
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, settingHandle, index, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an set setting to the specified bool value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetSetElement(IntPtr settingHandle, int index, bool value)
        {
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, settingHandle, index, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an array setting to the specified integer value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetIntegerArrayElement(string settingName, int index, Int32 value)
        {
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, GetStrictSettingHandle(settingName), index, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an array setting to the specified bool value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBoolArrayElement(string settingName, int index, bool value)
        {
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, GetStrictSettingHandle(settingName), index, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an set setting to the specified bool value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetSetElement(string settingName, int index, bool value)
        {
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, GetStrictSettingHandle(settingName), index, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an array setting to the specified integer value.
        /// </summary>
        /// <param name="settingHandle">The setting object.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetIntegerArrayElement(Setting setting, int index, int value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int []).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, setting.Handle, index, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an array setting to the specified bool value.
        /// </summary>
        /// <param name="settingHandle">The setting object.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetBoolArrayElement(Setting setting, int index, bool value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            // Bool-array and set settings both pass, and the value is stored as 1 or 0.
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, setting.Handle, index, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of an set setting to the specified bool value.
        /// </summary>
        /// <param name="settingHandle">The setting object.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetSetElement(Setting setting, int index, bool value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetIntArrayAt(SID, setting.Handle, index, value ? 1 : 0);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the value of an int array setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public int [] GetIntegerArray(IntPtr settingHandle)
        {
            int [] val;
            RECERR rc = RecAPI.kRecSettingGetIntArray(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a bool array setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool [] GetBoolArray(IntPtr settingHandle)
        {
            int [] val;
            RECERR rc = RecAPI.kRecSettingGetIntArray(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            // Any nonzero entry becomes true, so {0, 2, 1} reads as {false, true, true}.
            bool[] retVal = new bool[val.Length];
            for (int i = 0; i < val.Length; ++i)
            {
                retVal[i] = val[i] != 0;
            }

            return retVal;
        }

        /// <summary>
        /// Get the value of a set setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool [] GetSet(IntPtr settingHandle)
        {
            // A set reads exactly like a bool array, including the nonzero-to-true rule.
            return GetBoolArray(settingHandle);
        }

        /// <summary>
        /// Get the value of an int array setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public int [] GetIntegerArray(string settingName)
        {
            return GetIntegerArray(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the value of a bool array setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool [] GetBoolArray(string settingName)
        {
            return GetBoolArray(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the value of a set setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool [] GetSet(string settingName)
        {
            return GetBoolArray(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the value of an int array setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public int [] GetIntegerArray(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int []).ToString());
            }
            // Only int arrays pass the type check. Enum arrays are read through the handle or name
            // overloads.
            return GetIntegerArray(setting.Handle);
        }

        /// <summary>
        /// Get the value of a bool array setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool [] GetBoolArray(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            // Both bool-array and set settings pass, because they share storage.
            return GetBoolArray(setting.Handle);
        }

        /// <summary>
        /// Get the value of a set setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public bool [] GetSet(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            return GetBoolArray(setting.Handle);
        }

        /// <summary>
        /// Read individual value from an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public int GetIntegerArrayElement(IntPtr settingHandle, int index)
        {
            int val;
            // The index is 0-based. An index outside the array is left to the engine to report as
            // a SettingException.
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public bool GetBoolArrayElement(IntPtr settingHandle, int index)
        {
            int val;
            // Any nonzero entry reads as true.
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Read individual value from a set setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public bool GetSetElement(IntPtr settingHandle, int index)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Read individual value from an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public int GetIntegerArrayElement(string settingName, int index)
        {
            int val;
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public bool GetBoolArrayElement(string settingName, int index)
        {
            int val;
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Read individual value from a set setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public bool GetSetElement(string settingName, int index)
        {
            int val;
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Read individual value from an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public int GetIntegerArrayElement(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int []).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public bool GetBoolArrayElement(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Read individual value from a set setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public bool GetSetElement(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayAt(SID, setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val != 0;
        }

        /// <summary>
        /// Get the default value of an int array setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static int [] GetIntegerArrayDefault(IntPtr settingHandle)
        {
            int [] val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a bool array setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool [] GetBoolArrayDefault(IntPtr settingHandle)
        {
            int [] val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            // Any nonzero default entry becomes true.
            bool[] retVal = new bool[val.Length];
            for (int i = 0; i < val.Length; ++i)
            {
                retVal[i] = val[i] != 0;
            }

            return retVal;
        }

        /// <summary>
        /// Get the default value of a set setting.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool [] GetSetDefault(IntPtr settingHandle)
        {
            int [] val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            bool[] retVal = new bool[val.Length];
            for (int i = 0; i < val.Length; ++i)
            {
                retVal[i] = val[i] != 0;
            }

            return retVal;
        }

        /// <summary>
        /// Get the default value of an int array setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static int [] GetIntegerArrayDefault(string settingName)
        {
            return GetIntegerArrayDefault(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the default value of a bool array setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool [] GetBoolArrayDefault(string settingName)
        {
            return GetBoolArrayDefault(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the default value of a set setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool [] GetSetDefault(string settingName)
        {
            // This is the same call as GetBoolArrayDefault, because sets and bool arrays share
            // storage.
            return GetBoolArrayDefault(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the default value of an int array setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static int [] GetIntegerArrayDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int []).ToString());
            }
            // Only int arrays pass the type check, as in GetIntegerArray.
            return GetIntegerArrayDefault(setting.Handle);
        }

        /// <summary>
        /// Get the default value of a bool array setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool [] GetBoolArrayDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            // Both bool-array and set settings pass, because they share storage.
            return GetBoolArrayDefault(setting.Handle);
        }

        /// <summary>
        /// Get the default value of a set setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static bool [] GetSetDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }
            return GetBoolArrayDefault(setting.Handle);
        }

        /// <summary>
        /// Read individual default value for an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static int GetIntegerArrayElementDefault(IntPtr settingHandle, int index)
        {
            int val;
            // This is static because element defaults belong to the setting, so no collection ID
            // is involved.
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val;
        }

        /// <summary>
        /// Read individual default value for an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static bool GetBoolArrayElementDefault(IntPtr settingHandle, int index)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            // Any nonzero default entry reads as true.
            return val != 0;
        }

        /// <summary>
        /// Read individual default value for a set setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static bool GetSetElementDefault(IntPtr settingHandle, int index)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val != 0;
        }

        /// <summary>
        /// Read individual default value for an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static int GetIntegerArrayElementDefault(string settingName, int index)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(GetStrictSettingHandle(settingName), index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val;
        }

        /// <summary>
        /// Read individual default value for an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static bool GetBoolArrayElementDefault(string settingName, int index)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(GetStrictSettingHandle(settingName), index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val != 0;
        }

        /// <summary>
        /// Read individual default value for a set setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static bool GetSetElementDefault(string settingName, int index)
        {
            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(GetStrictSettingHandle(settingName), index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val != 0;
        }

        /// <summary>
        /// Read individual default value for an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static int GetIntegerArrayElementDefault(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_INT_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(int []).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val;
        }

        /// <summary>
        /// Read individual default value for an array setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static bool GetBoolArrayElementDefault(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val != 0;
        }

        /// <summary>
        /// Read individual default value for a set setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static bool GetSetElementDefault(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_BOOL_ARRAY && setting.SettingType != STSTYPES.STSTYPES_SET)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool []).ToString());
            }

            int val;
            RECERR rc = RecAPI.kRecSettingGetIntArrayDefaultAt(setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);

            }

            return val != 0;
        }

        #region Creation
        /// <summary>
        /// Create a new integer array setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateIntegerArray(Setting root, string settingName, STSFLAGS flags, Int32 [] defaultValues)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_INT_ARRAY, root.Handle, settingName, flags, defaultValues, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a new integer array setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateIntegerArray(string settingName, STSFLAGS flags, Int32 [] defaultValues)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_INT_ARRAY, IntPtr.Zero, settingName, flags, defaultValues, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a bool array setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateBoolArray(Setting root, string settingName, STSFLAGS flags, bool [] defaultValues)
        {
            IntPtr handle;
            // No separate length is passed, so defaultValues is the only input that can set the
            // size of the new array. Each bool is sent as 1 or 0.
            int [] values = new int [defaultValues.Length];
            for (int i = 0; i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i] ? 1 : 0;
            }
            
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_BOOL_ARRAY, root.Handle, settingName, flags, values, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a set setting.
        /// </summary>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <param name="elements">Valid values.</param>
        /// <returns></returns>
        [SecuritySafeCritical]
        public static Setting CreateSet(Setting root, string settingName, STSFLAGS flags, bool [] defaultValues, SEnumTypeElement [] elements)
        {
            IntPtr handle;
            int [] values = new int [defaultValues.Length];
            for (int i = 0; i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i] ? 1 : 0;
            }
            
            // A set uses the same int-array creator, with STSTYPES_SET and an element list for its
            // entries.
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_SET, root.Handle, settingName, flags, values, elements);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a new set setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <param name="elements">Valid values.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateSet(string settingName, STSFLAGS flags, bool [] defaultValues, SEnumTypeElement [] elements)
        {
            IntPtr handle;
            int [] values = new int [defaultValues.Length];
            for (int i = 0; i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i] ? 1 : 0;
            }
            
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_SET, IntPtr.Zero, settingName, flags, values, elements);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a new bool array setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateBoolArray(string settingName, STSFLAGS flags, bool [] defaultValues)
        {
            IntPtr handle;
            int [] values = new int [defaultValues.Length];
            for (int i = 0; i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i] ? 1 : 0;
            }
            
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_BOOL_ARRAY, IntPtr.Zero, settingName, flags, values, null);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a new integer array setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateEnumArray(Setting root, string settingName, STSFLAGS flags, Int32 [] defaultValues, SEnumTypeElement [] elements)
        {
            IntPtr handle;
            // An enum array uses the int-array creator with STSTYPES_ENUM_ARRAY and its element
            // list.
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_ENUM_ARRAY, root.Handle, settingName, flags, defaultValues, elements);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        
        /// <summary>
        /// Create a new integer array setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateEnumArray(string settingName, STSFLAGS flags, Int32 [] defaultValues, SEnumTypeElement [] elements)
        {
            IntPtr handle;
            RECERR rc = RecAPI.kRecSettingCreateIntArray(out handle, STSTYPES.STSTYPES_ENUM_ARRAY, IntPtr.Zero, settingName, flags, defaultValues, elements);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        #endregion Creation
        #endregion IntArray


        #region DoubleArray ######################################################################
        /// <summary>
        /// Set a setting to a doublearray value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDoubleArray(IntPtr settingHandle, double [] value)
        {
            // No length comparison is made before this call, unlike SetIntegerArray and
            // SetBoolArray, so the engine alone judges the array's size.
            RECERR rc = RecAPI.kRecSettingSetDoubleArray(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a doublearray value.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDoubleArray(string settingName, double [] value)
        {
            IntPtr settingHandle = GetStrictSettingHandle(settingName);
            RECERR rc = RecAPI.kRecSettingSetDoubleArray(SID, settingHandle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a setting to a doublearray value.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDoubleArray(Setting setting, double [] value)
        {
            // Only double-array settings pass the type check.
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetDoubleArray(SID, setting.Handle, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of a doublearray setting to the specified double value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDoubleArrayElement(IntPtr settingHandle, int index, double value)
        {
            // The index is 0-based. Range checks are left to the engine.
            RECERR rc = RecAPI.kRecSettingSetDoubleArrayAt(SID, settingHandle, index, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of a doublearray setting to the specified double value.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDoubleArrayElement(string settingName, int index, double value)
        {
            RECERR rc = RecAPI.kRecSettingSetDoubleArrayAt(SID, GetStrictSettingHandle(settingName), index, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Set a particular location of a doublearray setting to the specified double value.
        /// </summary>
        /// <param name="settingHandle">The setting object.</param>
        /// <param name="index">Index at which the value is to be set.</param>
        /// <param name="value">The value to set.</param>
        [SecuritySafeCritical]
        public void SetDoubleArrayElement(Setting setting, int index, double value)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double []).ToString());
            }
            RECERR rc = RecAPI.kRecSettingSetDoubleArrayAt(SID, setting.Handle, index, value);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
        }

        /// <summary>
        /// Get the value of a doublearray setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public double [] GetDoubleArray(IntPtr settingHandle)
        {
            double [] val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArray(SID, settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the value of a doublearray setting.
        /// </summary>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public double [] GetDoubleArray(string settingName)
        {
            // The strict lookup runs first, then this collection's values are read.
            return GetDoubleArray(GetStrictSettingHandle(settingName));
        }

        /// <summary>
        /// Get the value of a doublearray setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public double [] GetDoubleArray(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double []).ToString());
            }
            double [] val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArray(SID, setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from a doublearray setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public double GetDoubleArrayElement(IntPtr settingHandle, int index)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayAt(SID, settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from a doublearray setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public double GetDoubleArrayElement(string settingName, int index)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayAt(SID, GetStrictSettingHandle(settingName), index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from a doublearray setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public double GetDoubleArrayElement(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double []).ToString());
            }

            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayAt(SID, setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a doublearray setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static double [] GetDoubleArrayDefault(IntPtr settingHandle)
        {
            double [] val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayDefault(settingHandle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a doublearray setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static double [] GetDoubleArrayDefault(string settingName)
        {
            double [] val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayDefault(GetStrictSettingHandle(settingName), out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Get the default value of a doublearray setting.
        /// </summary>
        /// <param name="setting">The setting object.</param>
        /// <returns>Value of the setting.</returns>
        [SecuritySafeCritical]
        public static double [] GetDoubleArrayDefault(Setting setting)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double []).ToString());
            }

            double [] val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayDefault(setting.Handle, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual default value from a doublearray setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static double GetDoubleArrayElementDefault(IntPtr settingHandle, int index)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayDefaultAt(settingHandle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual default value from a doublearray setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="settingName">The name of the setting.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static double GetDoubleArrayElementDefault(string settingName, int index)
        {
            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayDefaultAt(GetStrictSettingHandle(settingName), index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        /// <summary>
        /// Read individual value from a doublearray setting at a particular location.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="setting">The setting object.</param>
        /// <param name="index">Index of the setting.</param>
        /// <returns>Value of the setting at the given location.</returns>
        [SecuritySafeCritical]
        public static double GetDoubleArrayElementDefault(Setting setting, int index)
        {
            if (setting.SettingType != STSTYPES.STSTYPES_DOUBLE_ARRAY)
            {
                throw new SettingTypeException(setting.SettingType.ToString(), typeof(double []).ToString());
            }

            double val;
            RECERR rc = RecAPI.kRecSettingGetDoubleArrayDefaultAt(setting.Handle, index, out val);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }

            return val;
        }

        #region Creation
        /// <summary>
        /// Create a new double array setting.
        /// </summary>
        /// <param name="sid">Session ID of the settings collection.</param>
        /// <param name="root">Parent setting.</param>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateDoubleArray(Setting root, string settingName, STSFLAGS flags, double [] defaultValues)
        {
            IntPtr handle;
            // No separate length is passed, so defaultValues is the only input that can size the
            // new array.
            RECERR rc = RecAPI.kRecSettingCreateDoubleArray(out handle, root.Handle, settingName, flags, defaultValues);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }

        /// <summary>
        /// Create a new double array setting.
        /// </summary>
        /// <param name="settingName">Enum name.</param>
        /// <param name="flags">Flags.</param>
        /// <param name="defaultValues">Default value(s) for the setting array.</param>
        /// <returns>A setting object for the newly created setting.</returns>
        [SecuritySafeCritical]
        public static Setting CreateDoubleArray(string settingName, STSFLAGS flags, double [] defaultValues)
        {
            IntPtr handle;
            // IntPtr.Zero as the parent resolves settingName from the top of the tree.
            RECERR rc = RecAPI.kRecSettingCreateDoubleArray(out handle, IntPtr.Zero, settingName, flags, defaultValues);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return new Setting(handle);
        }
        #endregion Creation
        #endregion DoubleArray

        #region Generic methods
        /// <summary>
        /// Set the value of the setting without performing any checks.
        /// Bool values are translated to 1 and 0.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="type">Type of the setting.</param>
        /// <param name="value">Value.</param>
        [SecuritySafeCritical]
        internal void SetValue(IntPtr settingHandle, STSTYPES type, object value)
        {
            // The typed setter is chosen from the setting's declared type, not from the type of
            // the value. The value is converted where a rule below exists. A value with no rule
            // for that type throws SettingTypeException naming both types, and nothing is written.
            switch (type)
            {
                case STSTYPES.STSTYPES_BOOL:
                    if (value is bool)
                    {
                        SetBool(settingHandle, (bool)value);
                    }
                    else if (value is int || value.GetType().IsEnum)
                    {
                        // Unboxing as int works for an int and for an enum whose underlying type
                        // is int. An enum with another underlying type throws InvalidCastException
                        // here. Any nonzero number sets true.
                        SetBool(settingHandle, ((int)value) != 0);
                    }
                    else if (value is double)
                    {
                        // Any double other than zero sets true, so 0.5 gives true and -0.0 gives
                        // false.
                        SetBool(settingHandle, ((double)value) != 0.0);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_INT:
                case STSTYPES.STSTYPES_ENUM:
                    if (value is int || value.GetType().IsEnum)
                    {
                        SetInteger(settingHandle, (int)value);
                    }
                    else if (value is bool)
                    {
                        SetInteger(settingHandle, ((bool)value) ? 1 : 0);
                    }
                    else if (value is double)
                    {
                        // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                        // NaN, or a value outside the int range, gives an unspecified int in an
                        // unchecked context.
                        SetInteger(settingHandle, (int)(double)value);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_DOUBLE:
                    if (value is double)
                    {
                        SetDouble(settingHandle, (double)value);
                    }
                    else if (value is int || value.GetType().IsEnum)
                    {
                        // The int widens to double exactly. An enum must have an int underlying
                        // type for this unboxing to succeed.
                        SetDouble(settingHandle, (int)value);
                    }
                    else if (value is bool)
                    {
                        SetDouble(settingHandle, ((bool)value) ? 1.0 : 0.0);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                // String and Unicode string settings accept only a .NET string. Numbers and bools
                // are not turned into text and throw SettingTypeException.
                case STSTYPES.STSTYPES_STRING:
                    if (value is string)
                    {
                        SetString(settingHandle, (string)value);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_USTRING:
                    if (value is string)
                    {
                        SetUnicodeString(settingHandle, (string)value);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_INT_ARRAY:
                case STSTYPES.STSTYPES_ENUM_ARRAY:
                    // An enum array can be cast to int[] because the runtime treats an array of an
                    // int-based enum as an int array. An enum array with another underlying type
                    // throws InvalidCastException. The length check inside SetIntegerArray still
                    // applies.
                    if (value is int [] || (value.GetType().IsArray && value.GetType().GetElementType().IsEnum))
                    {
                        SetIntegerArray(settingHandle, (int [])value);
                    }
                    else if (value is bool [])
                    {
                        bool [] bvals = (bool [])value;
                        int [] ivals = new int [bvals.Length];
                        for (int i = 0; i < ivals.Length; ++i)
                        {
                            // Each bool becomes 1 or 0, so {true, false} is sent as {1, 0}.
                            ivals[i] = bvals[i] ? 1 : 0;
                        }
                        SetIntegerArray(settingHandle, ivals);
                    }
                    else if (value is double [])
                    {
                        double [] dvals = (double [])value;
                        int [] ivals = new int [dvals.Length];
                        for (int i = 0; i < ivals.Length; ++i)
                        {
                            // Each double is truncated toward zero, so {1.9, -1.9} becomes {1,
                            // -1}.
                            ivals[i] = (int)dvals[i];
                        }
                        SetIntegerArray(settingHandle, ivals);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_BOOL_ARRAY:
                case STSTYPES.STSTYPES_SET:
                    if (value is bool [])
                    {
                        SetBoolArray(settingHandle, (bool [])value);
                    }
                    else if (value is int [] || (value.GetType().IsArray && value.GetType().GetElementType().IsEnum))
                    {
                        // Int and enum arrays go to the setting without being mapped to 0 and 1,
                        // so an entry of 2 is stored as 2.
                        SetIntegerArray(settingHandle, (int [])value);
                    }
                    else if (value is double [])
                    {
                        double [] dvals = (double [])value;
                        int [] ivals = new int [dvals.Length];
                        for (int i = 0; i < ivals.Length; ++i)
                        {
                            // Nonzero doubles become 1 and zero becomes 0, so {0.0, 0.3} is sent
                            // as {0, 1}.
                            ivals[i] = (dvals[i] != 0.0) ? 1 : 0;
                        }
                        SetIntegerArray(settingHandle, ivals);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_DOUBLE_ARRAY:
                    if (value is double [])
                    {
                        SetDoubleArray(settingHandle, (double [])value);
                    }
                    else if (value is int [] || (value.GetType().IsArray && value.GetType().GetElementType().IsEnum))
                    {
                        int [] ivals = (int [])value;
                        double [] dvals = new double [ivals.Length];
                        for (int i = 0; i < dvals.Length; ++i)
                        {
                            // Each int widens to double exactly, so {1, 2} becomes {1.0, 2.0}.
                            dvals[i] = ivals[i];
                        }
                        SetDoubleArray(settingHandle, dvals);
                    }
                    else if (value is bool [])
                    {
                        bool [] bvals = (bool [])value;
                        double [] dvals = new double [bvals.Length];
                        for (int i = 0; i < dvals.Length; ++i)
                        {
                            // Each bool becomes 1.0 or 0.0.
                            dvals[i] = bvals[i] ? 1.0 : 0.0;
                        }
                        SetDoubleArray(settingHandle, dvals);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                default:
                    // Any declared type without a case above is refused, including values the enum
                    // might gain later.
                    throw new SettingTypeException(type.ToString());
            }
        }
        /// <summary>
        /// This reads a value of the declared type through the matching typed getter. Enum and
        /// enum-array settings come back as a boxed int and int[], not as typed enums. Bool-array
        /// and set settings come back as bool[].
        /// </summary>
        [SecuritySafeCritical]
        internal object GetValue(IntPtr handle, STSTYPES type)
        {
            switch(type)
            {
                case STSTYPES.STSTYPES_BOOL:
                    return GetBool(handle);
                case STSTYPES.STSTYPES_INT:
                case STSTYPES.STSTYPES_ENUM:
                    return GetInteger(handle);
                case STSTYPES.STSTYPES_DOUBLE:
                    return GetDouble(handle);
                case STSTYPES.STSTYPES_STRING:
                    return GetString(handle);
                case STSTYPES.STSTYPES_USTRING:
                    return GetUnicodeString(handle);
                case STSTYPES.STSTYPES_INT_ARRAY:
                case STSTYPES.STSTYPES_ENUM_ARRAY:
                    return GetIntegerArray(handle);
                case STSTYPES.STSTYPES_BOOL_ARRAY:
                case STSTYPES.STSTYPES_SET:
                    return GetBoolArray(handle);
                case STSTYPES.STSTYPES_DOUBLE_ARRAY:
                    return GetDoubleArray(handle);
                default:
                    throw new SettingTypeException(type.ToString());
            }
        }

        /// <summary>
        /// Sets the value of the array element setting without performing any checks.
        /// Bool values are translated to 1 and 0.
        /// </summary>
        /// <param name="settingHandle">Handle of the setting.</param>
        /// <param name="type">Type of the setting.</param>
        /// <param name="value">Value.</param>
        [SecuritySafeCritical]
        internal void SetArrayElementValue(STSTYPES type, IntPtr handle, object value, int index)
        {
            // Only array kinds are handled here. A scalar setting type throws
            // SettingTypeException. A single entry at index is converted by the same rules
            // SetValue uses for whole values.
            switch (type)
            {
                case STSTYPES.STSTYPES_INT_ARRAY:
                case STSTYPES.STSTYPES_ENUM_ARRAY:
                    if (value is int || value.GetType().IsEnum)
                    {
                        SetIntegerArrayElement(handle, index, (int)value);
                    }
                    else if (value is bool)
                    {
                        SetIntegerArrayElement(handle, index, ((bool)value) ? 1 : 0);
                    }
                    else if (value is double)
                    {
                        // The value is truncated toward zero, so 3.7 is written as 3 and -3.7 as
                        // -3.
                        SetIntegerArrayElement(handle, index, (int)(double)value);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_BOOL_ARRAY:
                case STSTYPES.STSTYPES_SET:
                    if (value is bool)
                    {
                        SetBoolArrayElement(handle, index, (bool)value);
                    }
                    else if (value is int || value.GetType().IsEnum)
                    {
                        // Any nonzero int or int-based enum sets the entry to true.
                        SetBoolArrayElement(handle, index, ((int)value) != 0);
                    }
                    else if (value is double)
                    {
                        SetBoolArrayElement(handle, index, ((double)value) != 0.0);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                case STSTYPES.STSTYPES_DOUBLE_ARRAY:
                    if (value is double)
                    {
                        SetDoubleArrayElement(handle, index, (double)value);
                    }
                    else if (value is int || value.GetType().IsEnum)
                    {
                        SetDoubleArrayElement(handle, index, (int)value);
                    }
                    else if (value is bool)
                    {
                        SetDoubleArrayElement(handle, index, ((bool)value) ? 1.0 : 0.0);
                    }
                    else
                    {
                        throw new SettingTypeException(type.ToString(), value.GetType().ToString());
                    }
                    break;
                default:
                    throw new SettingTypeException(type.ToString());
            }
        }
        /// <summary>
        /// This is the element counterpart of GetValue, for array kinds only. Scalar types throw
        /// SettingTypeException.
        /// </summary>
        [SecuritySafeCritical]
        internal object GetArrayElementValue(STSTYPES type, IntPtr handle, int index)
        {
            switch (type)
            {
                case STSTYPES.STSTYPES_INT_ARRAY:
                case STSTYPES.STSTYPES_ENUM_ARRAY:
                    return GetIntegerArrayElement(handle, index);
                case STSTYPES.STSTYPES_BOOL_ARRAY:
                case STSTYPES.STSTYPES_SET:
                    return GetBoolArrayElement(handle, index);
                case STSTYPES.STSTYPES_DOUBLE_ARRAY:
                    return GetDoubleArrayElement(handle, index);
                default:
                    throw new SettingTypeException(type.ToString());
            }
        }
        #endregion Arbitrary type access

        #region Indexers
        /// <summary>
        /// Get or set the value of the given setting. Will translate booleans to
        /// 1 and 0, doubles to ints, ints to strings and vice versa in a sensible
        /// manner.
        /// </summary>
        public object this [IntPtr settingHandle]
        {
            [SecuritySafeCritical]
            get
            {
                // The setting type is looked up on every get and set, which costs one extra native
                // call. The Setting-object indexer below uses the type already stored in the
                // object.
                STSTYPES type = GetSettingType(settingHandle);
                return GetValue(settingHandle, type);
            }
            [SecuritySafeCritical]
            set
            {
                STSTYPES type = GetSettingType(settingHandle);
                SetValue(settingHandle, type, value);
            }
        }

        /// <summary>
        /// Get or set the value of the given setting. Will translate booleans to
        /// 1 and 0, doubles to ints, ints to strings and vice versa in a sensible
        /// manner.
        /// </summary>
        public object this[string settingName]
        {
            [SecuritySafeCritical]
            get
            {
                // An unknown name throws NoSettingException before the type lookup or any read.
                IntPtr settingHandle = GetStrictSettingHandle(settingName);
                STSTYPES type = GetSettingType(settingHandle);
                return GetValue(settingHandle, type);
            }
            [SecuritySafeCritical]
            set
            {
                IntPtr settingHandle = GetStrictSettingHandle(settingName);
                STSTYPES type = GetSettingType(settingHandle);
                SetValue(settingHandle, type, value);
            }
        }

        /// <summary>
        /// Get or set the value of the given setting. Will translate booleans to
        /// 1 and 0, doubles to ints, ints to strings and vice versa in a sensible
        /// manner.
        /// </summary>
        public object this[Setting setting]
        {
            [SecuritySafeCritical]
            get
            {
                // This trusts the type stored in the Setting object and does not ask the engine
                // again.
                return GetValue(setting.Handle, setting.SettingType);
            }
            [SecuritySafeCritical]
            set
            {
                SetValue(setting.Handle, setting.SettingType, value);
            }
        }

        /// <summary>
        /// Get or set the specified array element of the given setting. Will translate booleans to
        /// 1 and 0, doubles to ints,  ints to strings and vice versa in a sensible
        /// manner.
        /// </summary>
        public object this [IntPtr settingHandle, int index]
        {
            [SecuritySafeCritical]
            get
            {
                STSTYPES type = GetSettingType(settingHandle);
                return GetArrayElementValue(type, settingHandle, index);
            }
            [SecuritySafeCritical]
            set
            {
                STSTYPES type = GetSettingType(settingHandle);
                SetArrayElementValue(type, settingHandle, value, index);
            }
        }

        /// <summary>
        /// Get or set the specified array element of the given setting. Will translate booleans to
        /// 1 and 0, doubles to ints,  ints to strings and vice versa in a sensible
        /// manner.
        /// </summary>
        public object this[string settingName, int index]
        {
            [SecuritySafeCritical]
            get
            {
                IntPtr settingHandle = GetStrictSettingHandle(settingName);
                STSTYPES type = GetSettingType(settingHandle);
                return GetArrayElementValue(type, settingHandle, index);
            }
            [SecuritySafeCritical]
            set
            {
                IntPtr settingHandle = GetStrictSettingHandle(settingName);
                STSTYPES type = GetSettingType(settingHandle);
                SetArrayElementValue(type, settingHandle, value, index);
            }
        }

        /// <summary>
        /// Get or set the specified array element of the given setting. Will translate booleans to
        /// 1 and 0, doubles to ints,  ints to strings and vice versa in a sensible
        /// manner.
        /// </summary>
        public object this[Setting setting, int index]
        {
            [SecuritySafeCritical]
            get
            {
                return GetArrayElementValue(setting.SettingType, setting.Handle, index);
            }
            [SecuritySafeCritical]
            set
            {
                SetArrayElementValue(setting.SettingType, setting.Handle, value, index);
            }
        }
        #endregion Indexers

        #region Settings
        /// <summary>
        /// Each member's numeric value is its index into both settingNames and handles. This list
        /// and settingNames must therefore keep the same order and the same length (72 entries
        /// each). Adding a member in one place and not the other shifts every later property onto
        /// the wrong setting name, with no error at compile time or at run time.
        /// </summary>
        internal enum Handles
        {
            TimeOut,
            NonGriddedTableDetection,
            ForceSingleColumn,
            PageDescription,
            ImageDownsample,
            PreserveOriginalImage,
            FaxCorrection,
            ThumbnailImageInfoBPP,
            ThumbnailImageInfoX,
            ThumbnailImageInfoY,
            ThumbnailColor,
            /// <summary>
            /// By position, BinarizationMode maps to "Kernel.Img.Binarization.SecondaryMode".
            /// ConversionMode, further down at index 24, maps to
            /// "Kernel.Img.Binarization.PrimaryMode".
            /// </summary>
            BinarizationMode,
            Brightness,
            Threshold,
            InversionMode,
            DeskewMode,
            Slope,
            RotationMode,
            LineOrder,
            Padding,
            RGBOrder,
            StretchMode,
            ResolutionEnhancementMode,
            Despeckle,
            ConversionMode,
            DecompositionMode,
            DefaultRecognitionModule,
            DropoutColorRed,
            DropoutColorGreen,
            DropoutColorBlue,
            RMTradeOff,
            DefaultFillingMethod,
            RetainColor,
            OMRFill,
            OMRFrame,
            OMRSense,
            /// <summary>
            /// By position, HNRStyle maps to "Kernel.Ocr.HNR.Database". The three box entries that
            /// follow map to box_height, box_space and box_width, in that order.
            /// </summary>
            HNRStyle,
            HNRBoxHeight,
            HNRBoxSpace,
            HNRBoxWidth,
            HNRSpaces,
            JPGQuality,
            BarTypes,
            UILanguage,
            PDFTagInfo,
            DefaultFilter,
            TrainingFileName,
            Languages,
            LanguagesPlus,
            FilterPlus,
            DTXTFormat,
            RejectedSymbol,
            MissingSymbol,
            Spell,
            SpellLanguage,
            JPGGrayQualityMult,
            JP2KQualityModeIsSlopeThrBased,
            JP2KAlternativeCfg,
            JP2KColorSlopeThrMin,
            JP2KColorSlopeThrMax,
            JP2KGraySlopeThrMin,
            JP2KGraySlopeThrMax,
            JPGCodingFlags,
            OCRThreadCount,
            WMPQuality,
            PDFRecognitonMode,
            PDFProcessingMode,
            ImfPDFEncryption,
            DTxtPDFBWQuality,
            DTxtPDFColorQuality,
            DTxtMRCLevel,
            PDFCompatibility,
        }

        /// <summary>
        /// The same positional rule applies between this list, settingNamesPlus and handlesPlus.
        /// OutputLevel is index 0, TextFormat is 1, HPAGESaveFlags is 2 and DocFormatterMode is 3.
        /// </summary>
        internal enum HandlesPlus
        {
            OutputLevel,
            TextFormat,
            HPAGESaveFlags,
            DocFormatterMode,
        }

        /// <summary>
        /// Array of setting names.
        /// </summary>
        internal static readonly string[] settingNames =
        {
            "Kernel.TimeOut",
            "Kernel.Decomp.EnableNonGrid",
            "Kernel.Decomp.ForceSingleColumn",
            "Kernel.Decomp.PageDesc",
            "Kernel.Img.ViewDownsample",
            "Kernel.Img.KeepOriginalImage",
            "Kernel.Img.FaxCorrectionEnabled",
            "Kernel.Img.Thumbnail.BitsPerPixel",
            "Kernel.Img.Thumbnail.Size.X",
            "Kernel.Img.Thumbnail.Size.Y",
            "Kernel.Img.Thumbnail.Color",
            "Kernel.Img.Binarization.SecondaryMode",
            "Kernel.Img.Binarization.Brightness",
            "Kernel.Img.Binarization.Threshold",
            "Kernel.Img.Invert",
            "Kernel.Img.Deskew.Mode",
            "Kernel.Img.Deskew.Slope",
            "Kernel.Img.Rotation",
            "Kernel.Img.LineOrder",
            "Kernel.Img.Padding",
            "Kernel.Img.RGBOrder",
            "Kernel.Img.StretchMode",
            "Kernel.Img.ResolutionEnhancement",
            "Kernel.Img.DespeckleMode",
            "Kernel.Img.Binarization.PrimaryMode",
            "Kernel.Decomp.Method",
            "Kernel.OcrMgr.DefaultRecognitionModule",
            "Kernel.Img.DropoutColor.Red",
            "Kernel.Img.DropoutColor.Green",
            "Kernel.Img.DropoutColor.Blue",
            "Kernel.OcrMgr.TradeOff",
            "Kernel.OcrMgr.DefaultFillingMethod",
            "Kernel.OcrMgr.RetainColor",
            "Kernel.Ocr.OMR.Fill",
            "Kernel.Ocr.OMR.Frame",
            "Kernel.Ocr.OMR.Sense",
            "Kernel.Ocr.HNR.Database",
            "Kernel.Ocr.HNR.box_height",
            "Kernel.Ocr.HNR.box_space",
            "Kernel.Ocr.HNR.box_width",
            "Kernel.Ocr.HNR.Spaces",
            "Kernel.Imf.JPG.Quality",
            "Kernel.OcrMgr.BarTypes",             // (Array !!)
            "Global.UILanguage",
            "Kernel.Imf.PDF.UseTagInfo",
            "Kernel.Chr.DefaultFilter",
            "Kernel.OcrMgr.Training.FileName",
            "Kernel.Languages",
            "Kernel.Chr.LanguagesPlus",
            "Kernel.Chr.FilterPlus",
            "Kernel.DTXT.DirectTxtFormat",
            "Kernel.Chr.Rejected",
            "Kernel.Chr.Missing",
            "Kernel.OcrMgr.Spell.SpellEnabled",
            "Kernel.OcrMgr.Spell.SpellLang",
            "Kernel.Imf.JPG.GrayQualityMult",
            "Kernel.Imf.JP2K.QualityModeIsSlopeThrBased",
            "Kernel.Imf.JP2K.AlternativeCfg",
            "Kernel.Imf.JP2K.ColorSlopeThrMin",
            "Kernel.Imf.JP2K.ColorSlopeThrMax",
            "Kernel.Imf.JP2K.GraySlopeThrMin",
            "Kernel.Imf.JP2K.GraySlopeThrMax",
            "Kernel.Imf.JPG.JPGCodingFlags",
            "Kernel.RPP.RecThreadCount",
            "Kernel.Imf.WMP.Quality",
            "Kernel.OcrMgr.PDF.RecognitionMode",
            "Kernel.OcrMgr.PDF.ProcessingMode",
            "Kernel.Imf.PDF.PDFSecurity.Type",
            "Kernel.DTxt.PDF.BWQuality",
            "Kernel.DTxt.PDF.ColorQuality",
            "Kernel.DTxt.PDF.UseMRC",
            "Kernel.Imf.PDF.Compatibility",
        };

        /// <summary>
        /// Array of setting names.
        /// </summary>
        internal static readonly string[] settingNamesPlus =
        {
            "APIPlus.Output.OutputLevel",         // output level
            "APIPlus.Output.TextFormat",          // output format
            "APIPlus.HPAGE.SaveFlags",            // HPAGE save options
            "Formatter.df.mode",                  // DocFormatter mode
        };

        /// <summary>
        /// Array of the settings handles.
        /// </summary>
        internal static IntPtr[] handles = null;
        /// <summary>
        /// This stays null until InitHandlesPlus runs. OutputLevel, HPAGESaveFlags, OutputFormat
        /// and DocFormatterMode index it directly, so before that call they throw
        /// NullReferenceException.
        /// </summary>
        internal static IntPtr[] handlesPlus = null;

        /// <summary>
        /// Prefetch all the setting handles into an array for future use.
        /// The setting names must lead to a setting in the base settings collection.
        /// If a setting does not exist IntPtr.Zero is returned instead of a valid handle.
        /// </summary>
        [SecuritySafeCritical]
        internal static void InitHandles()
        {
            // This runs only once. Later calls see a non-null array and return at once, even if
            // some names failed to resolve the first time, so a slot that stayed empty is never
            // looked up again.
            if (handles == null)
            {
                handles = new IntPtr[settingNames.Length];
                for(int i = 0; i < settingNames.Length; i++)
                {
                    try
                    {
                        // If the lookup of one name throws SettingException, that slot keeps its
                        // default IntPtr.Zero and the loop goes on with the next name. Properties
                        // that use such a slot then hand IntPtr.Zero to the engine, and the
                        // engine's answer decides what happens.
                        handles[i] = Settings.GetStrictSettingHandle(settingNames[i]);
                    }
                    catch (SettingException)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// This does the same one-time fill as InitHandles, but for the names in settingNamesPlus.
        /// The properties that read handlesPlus need this call; InitHandles alone does not fill it.
        /// </summary>
        [SecuritySafeCritical]
        internal static void InitHandlesPlus()
        {
            if (handlesPlus == null)
            {
                handlesPlus = new IntPtr[settingNamesPlus.Length];
                for (int i = 0; i < settingNamesPlus.Length; i++)
                {
                    try
                    {
                        handlesPlus[i] = Settings.GetStrictSettingHandle(settingNamesPlus[i]);
                    }
                    catch (SettingException)
                    {
                    }
                }
            }
        }
        #endregion Settings


        #region Specific member of setting collections
        /// <summary>
        /// Get/set timeout per page [ms] in kernel doing recognition (0: none).
        /// </summary>
        public uint TimeOut
        {
            // Like every property that indexes handles, this needs InitHandles to have run first.
            // Before that, handles is null and the access throws NullReferenceException.
            [SecuritySafeCritical]
            set
            {
                // In the default unchecked context the uint is reinterpreted as an int. For
                // example, 3000000000 is stored as -1294967296. The getter casts it back to
                // 3000000000, so every uint value survives the round trip.
                SetInteger(handles[(int)Handles.TimeOut], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (uint)GetInteger(handles[(int)Handles.TimeOut]);
            }
        }

        /// <summary>
        /// Get/set zoning to be performed in non-gridlike structures (true: enable).
        /// </summary>
        public bool NonGriddedTableDetection
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.NonGriddedTableDetection], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.NonGriddedTableDetection]);
            }
        }

        /// <summary>
        /// Get/set union of blocks of neighbored tables (true: force one column).
        /// </summary>
        public bool ForceSingleColumn
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.ForceSingleColumn], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.ForceSingleColumn]);
            }
        }

        /// <summary>
        /// Get/set zoning and structural interpretation of documents.
        /// </summary>
        public PAGEDESCRIPTION PageDescription
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.PageDescription], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                // Any stored int is cast to the enum, including values the enum does not name.
                return (PAGEDESCRIPTION)GetInteger(handles[(int)Handles.PageDescription]);
            }
        }

        /// <summary>
        /// Get/set representatives image, resized to 100 dpi (true: original, view resolution).
        /// </summary>
        public bool ImageDownsample
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.ImageDownsample], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.ImageDownsample]);
            }
        }

        /// <summary>
        /// Get/set how to handle unprocessed image data after recognition (true: original image).
        /// </summary>
        public bool PreserveOriginalImage
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.PreserveOriginalImage], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.PreserveOriginalImage]);
            }
        }

        /// <summary>
        /// Get/set interpretation of 'modified facsimile' image level (true: perform fax correction).
        /// </summary>
        public bool FaxCorrection
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.FaxCorrection], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.FaxCorrection]);
            }
        }

        /// <summary>
        /// Get/set 'thumbnail' image info.
        /// </summary>
        public IMG_INFO ThumbnailImageInfo
        {
            [SecuritySafeCritical]
            set
            {
                // The three parts are written by separate calls. If a later call fails, the
                // earlier parts are already changed in this collection.
                SetInteger(handles[(int)Handles.ThumbnailImageInfoBPP], value.BitsPerPixel);
                SetInteger(handles[(int)Handles.ThumbnailImageInfoX], value.Size.cx);
                SetInteger(handles[(int)Handles.ThumbnailImageInfoY], value.Size.cy);

            }
            [SecuritySafeCritical]
            get
            {
                IMG_INFO retVal = new IMG_INFO();
                // The stored value is truncated to 16 bits, so a stored 65537 reads back as 1.
                retVal.BitsPerPixel = (UInt16)GetInteger(handles[(int)Handles.ThumbnailImageInfoBPP]);
                retVal.Size.cx = GetInteger(handles[(int)Handles.ThumbnailImageInfoX]);
                retVal.Size.cy = GetInteger(handles[(int)Handles.ThumbnailImageInfoY]);
                return retVal;
            }
        }

        /// <summary>
        /// Get/set 'color of background of thumbnails'.
        /// </summary>
        public uint ThumbnailColor
        {
            [SecuritySafeCritical]
            set
            {
                // This uses the same unchecked uint-to-int reinterpretation as TimeOut. For
                // example, 0xFFFFFFFF is stored as -1 and reads back as 0xFFFFFFFF.
                SetInteger(handles[(int)Handles.ThumbnailColor], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (uint)GetInteger(handles[(int)Handles.ThumbnailColor]);
            }
        }

        /// <summary>
        /// Get/set conversion of recognition-weighted color/gray up to bitonal image.
        /// </summary>
        public IMG_CONVERSION BinarizationMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.BinarizationMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_CONVERSION)GetInteger(handles[(int)Handles.BinarizationMode]);
            }
        }

        /// <summary>
        /// Get/set brightness parameter used for dropout (0: automatic).
        /// </summary>
        public int Brightness
        {
            [SecuritySafeCritical]
            set
            {
                // The value goes to the engine as it is. The range rules in the summary are not
                // enforced by this property.
                SetInteger(handles[(int)Handles.Brightness], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.Brightness]);
            }
        }

        /// <summary>
        /// Get/set 'brightness' [0-255] of the highest histogram class to be identified as bitonal black (0: automatic).
        /// </summary>
        public int Threshold
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.Threshold], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.Threshold]);
            }
        }

        /// <summary>
        /// Get/set inversion during conversion.
        /// </summary>
        public IMG_INVERT InversionMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.InversionMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_INVERT)GetInteger(handles[(int)Handles.InversionMode]);
            }
        }

        /// <summary>
        /// Get/set de-skewing.
        /// </summary>
        public IMG_DESKEW DeskewMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DeskewMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_DESKEW)GetInteger(handles[(int)Handles.DeskewMode]);
            }
        }

        /// <summary>
        /// Get/set 'slope' [1/1000] up to which automatic de-skewing is applied (50: automatic).
        /// Value of zero prevents Automatic de-skewing from happening.
        /// </summary>
        public int Slope
        {
            [SecuritySafeCritical]
            set
            {
                // The value goes to the engine unchanged, including 0 and negative numbers.
                SetInteger(handles[(int)Handles.Slope], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.Slope]);
            }
        }

        /// <summary>
        /// Get/set image de-rotation.
        /// </summary>
        public IMG_ROTATE RotationMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.RotationMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_ROTATE)GetInteger(handles[(int)Handles.RotationMode]);
            }
        }

        /// <summary>
        /// Get/set 'line order' of non delta-packed images.
        /// </summary>
        public IMG_LINEORDER LineOrder
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.LineOrder], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_LINEORDER)GetInteger(handles[(int)Handles.LineOrder]);
            }
        }

        /// <summary>
        /// Get/set padding bits/bytes at end of scan-lines of internal/external images.
        /// </summary>
        public IMG_PADDING Padding
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.Padding], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_PADDING)GetInteger(handles[(int)Handles.Padding]);
            }
        }

        /// <summary>
        /// Get/set ordering of pixels in 24 bit color images.
        /// </summary>
        public IMG_RGBORDER RGBOrder
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.RGBOrder], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_RGBORDER)GetInteger(handles[(int)Handles.RGBOrder]);
            }
        }

        /// <summary>
        /// Get/set image stretching.
        /// </summary>
        public IMG_STRETCHMODE StretchMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.StretchMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_STRETCHMODE)GetInteger(handles[(int)Handles.StretchMode]);
            }
        }

        /// <summary>
        /// Get/set resolution enhancement.
        /// </summary>
        public IMG_RESENH ResolutionEnhancementMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.ResolutionEnhancementMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_RESENH)GetInteger(handles[(int)Handles.ResolutionEnhancementMode]);
            }
        }

        /// <summary>
        /// Get/set elimination of salt & pepper noise (wherever it can be distinguished from characters).
        /// </summary>
        public bool Despeckle
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.Despeckle], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.Despeckle]);
            }
        }

        /// <summary>
        /// Get/set decomposition of the image into text blocks images.
        /// </summary>
        public IMG_CONVERSION ConversionMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.ConversionMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_CONVERSION)GetInteger(handles[(int)Handles.ConversionMode]);
            }
        }

        /// <summary>
        /// Get/set kind of decomposition to be applied during layout analysis.
        /// </summary>
        public IMG_DECOMP DecompositionMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DecompositionMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMG_DECOMP)GetInteger(handles[(int)Handles.DecompositionMode]);
            }
        }

        /// <summary>
        /// Get/set default recognition module.
        /// </summary>
        public RECOGNITIONMODULE DefaultRecognitionModule
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DefaultRecognitionModule], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (RECOGNITIONMODULE)GetInteger(handles[(int)Handles.DefaultRecognitionModule]);
            }
        }

        /// <summary>
        /// Get/set default filter used for pseudo-sensitive filtering.
        /// </summary>
        public CHR_FILTER DefaultFilter
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DefaultFilter], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (CHR_FILTER)GetInteger(handles[(int)Handles.DefaultFilter]);
            }
        }

        /// <summary>
        /// Get/set file name of additional training data.
        /// </summary>
        public string TrainingFileName
        {
            [SecuritySafeCritical]
            set
            {
                SetString(handles[(int)Handles.TrainingFileName], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetString(handles[(int)Handles.TrainingFileName]);
            }
        }

        /// <summary>
        /// Get/set weights to charactrize a dropout-color.
        /// </summary>
        public RGBWeights DropoutColorWeights
        {
            [SecuritySafeCritical]
            set
            {
                // These are three separate writes. A failure on green or blue leaves red already
                // changed.
                SetInteger(handles[(int)Handles.DropoutColorRed], value.red);
                SetInteger(handles[(int)Handles.DropoutColorGreen], value.green);
                SetInteger(handles[(int)Handles.DropoutColorBlue], value.blue);
            }
            [SecuritySafeCritical]
            get
            {
                // The reads run red, then green, then blue. The first failing read throws, and no
                // RGBWeights is built.
                return new RGBWeights(
                    GetInteger(handles[(int)Handles.DropoutColorRed]),
                    GetInteger(handles[(int)Handles.DropoutColorGreen]),
                    GetInteger(handles[(int)Handles.DropoutColorBlue]));
            }
        }

        /// <summary>
        /// Get/set enhancement factor (-1: speed, 0: balanced, 1: accuracy)
        /// to be applied to engine's accuracy data.
        /// </summary>
        public RMTRADEOFF TradeOff
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.RMTradeOff], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (RMTRADEOFF)GetInteger(handles[(int)Handles.RMTradeOff]);
            }
        }

        /// <summary>
        /// Get/set default filling method.
        /// </summary>
        public FILLINGMETHOD DefaultFillingMethod
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DefaultFillingMethod], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (FILLINGMETHOD)GetInteger(handles[(int)Handles.DefaultFillingMethod]);
            }
        }

        /// <summary>
        /// Get/set tagging of information provided in PDF search.
        /// </summary>
        public bool PdfTagInfo
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.PDFTagInfo], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.PDFTagInfo]);
            }
        }

        /// <summary>
        /// Get/set recyling between dropout and outline data.
        /// </summary>
        public RETAINCOLOR RetainColor
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.RetainColor], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (RETAINCOLOR)GetInteger(handles[(int)Handles.RetainColor]);
            }
        }

        /// <summary>
        /// Get/set optional interpretation of poorly exposed faxes (true = support search for characters
        /// in poorly exposed faxes).
        /// </summary>
        public bool MORFax
        {
            [SecuritySafeCritical]
            set
            {
                // MORFax uses its own engine call and does not go through the handle table, so it
                // does not depend on InitHandles.
                RECERR rc = RecAPI.kRecSetMorFaxed(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
            [SecuritySafeCritical]
            get
            {
                bool ret;
                RECERR rc = RecAPI.kRecGetMorFaxed(SID, out ret);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return ret;
            }
        }

        /// <summary>
        /// Get/set filling of OMR frames (true: detect, false: neglect).
        /// </summary>
        public bool OMRFill
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.OMRFill], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.OMRFill]);
            }
        }

        /// <summary>
        /// Get/set kind of OMR frame.
        /// </summary>
        public OMR_FRAME OMRFrame
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.OMRFrame], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (OMR_FRAME)GetInteger(handles[(int)Handles.OMRFrame]);
            }
        }

        /// <summary>
        /// Get/set 'reflectance factor' to be calibrated up to the scanned paper.
        /// </summary>
        public OMR_SENSE OMRSense
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.OMRSense], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (OMR_SENSE)GetInteger(handles[(int)Handles.OMRSense]);
            }
        }

        /// <summary>
        /// Get/set enforcement of ICR mode.
        /// </summary>
        public HNR_STYLE HNRStyle
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.HNRStyle], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (HNR_STYLE)GetInteger(handles[(int)Handles.HNRStyle]);
            }

        }

        /// <summary>
        /// Get/set enforcement of boxes.
        /// </summary>
        public HNR_BOXDATA HNRBoxData
        {
            [SecuritySafeCritical]
            set
            {
                // These are three separate writes in the order height, width, space. A failure
                // part way leaves the earlier values changed.
                SetInteger(handles[(int)Handles.HNRBoxHeight], value.box_height);
                SetInteger(handles[(int)Handles.HNRBoxWidth], value.box_width);
                SetInteger(handles[(int)Handles.HNRBoxSpace], value.box_space);
            }
            [SecuritySafeCritical]
            get
            {
                return new HNR_BOXDATA(GetInteger(handles[(int)Handles.HNRBoxHeight]),
                                        GetInteger(handles[(int)Handles.HNRBoxWidth]),
                                        GetInteger(handles[(int)Handles.HNRBoxSpace]));
            }
        }

        /// <summary>
        /// Get/set global flag enabling/disabling inclusion of spaces ' ' and tabs "\t". When disabled,
        /// spaces and tabs must be indicated by categories within the training data.
        /// </summary>
        public bool HNRSpaceInclusion
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.HNRSpaces], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.HNRSpaces]);
            }
        }

        /// <summary>
        /// Get/set quality factor applied for general image writing (0: best quality, 255: most compressed).
        /// </summary>
        public int JPGQuality
        {
            [SecuritySafeCritical]
            set
            {
                // The value goes to the engine as it is. Values outside the range in the summary
                // are left to the engine.
                SetInteger(handles[(int)Handles.JPGQuality], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.JPGQuality]);
            }
        }

        /// <summary>
        /// Get/set bar code types to searched for.
        /// </summary>
        public bool[] BarTypes
        {
            [SecuritySafeCritical]
            set
            {
                // This goes through SetBoolArray, so the array must match the setting's length
                // exactly. SetBarTypes builds a correctly sized array.
                SetBoolArray(handles[(int)Handles.BarTypes], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBoolArray(handles[(int)Handles.BarTypes]);
            }
        }
        
        /// <summary>
        /// This replaces the whole bar-code selection: types not listed are switched off, not left
        /// as they were.
        /// </summary>
        [SecuritySafeCritical]
        private void SetBarTypesInternal(IEnumerable<BAR_TYPE> barTypes)
        {
            // There is one slot per bar-code type. Each BAR_TYPE's numeric value is used as the
            // index, so a value outside 0 to 40 throws IndexOutOfRangeException before anything is
            // written.
            bool[] newarray = new bool[RecAPI.BAR_UNKNOWN];
            // A null or empty list turns every type off. A duplicate just sets the same slot
            // again.
            if (barTypes != null)
            {
                foreach (BAR_TYPE barType in barTypes)
                {
                    newarray[(int)barType] = true;
                }
            }
            // The BarTypes setter compares these 41 slots with the setting's own length and throws
            // IncorrectArrayLengthException if they differ.
            BarTypes = newarray;
        }

        /// <summary>
        /// Called with no arguments, this gets an empty array, which turns every bar-code type off.
        /// </summary>
        [SecuritySafeCritical]
        public void SetBarTypes(params BAR_TYPE[] barTypes)
        {
            SetBarTypesInternal(barTypes);
        }

        [SecuritySafeCritical]
        public void SetBarTypes(IEnumerable<BAR_TYPE> barTypes)
        {
            SetBarTypesInternal(barTypes);
        }


        /// <summary>
        /// Get/set (static) language used for language dependent communication
        /// tasks like text editing in the Verifier (upto RECLIB 10).
        /// </summary>
        public static string UILanguage
        {
            [SecuritySafeCritical]
            set
            {
                // This is static: it always reads and writes the base collection, whichever
                // instance the caller holds.
                Base.SetString(handles[(int)Handles.UILanguage], value);
            }
            [SecuritySafeCritical]
            get
            {
                return Base.GetString(handles[(int)Handles.UILanguage]);
            }
        }

        /// <summary>
        /// Get/set number of parallel threads in OCR (OmniPage Professional V 15 or higher and 7-core CPU, for example).
        /// </summary>
        public int OCRThreadCount
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.OCRThreadCount], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.OCRThreadCount]);
            }
        }

        /// <summary>
        /// Get/set HPAGE output level.
        /// </summary>
        public OUTPUTLEVEL OutputLevel
        {
            [SecuritySafeCritical]
            set
            {
                // This uses handlesPlus, so InitHandlesPlus must have run.
                SetInteger(handlesPlus[(int)HandlesPlus.OutputLevel], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (OUTPUTLEVEL)GetInteger(handlesPlus[(int)HandlesPlus.OutputLevel]);
            }
        }

        /// <summary>
        /// Get/set HPAGE save flags.
        /// </summary>
        public HPAGESaveFlags HPAGESaveFlags
        {
            [SecuritySafeCritical]
            set
            {
                // This uses handlesPlus, so InitHandlesPlus must have run. The flags enum is
                // stored as its int value.
                SetInteger(handlesPlus[(int)HandlesPlus.HPAGESaveFlags], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (HPAGESaveFlags)GetInteger(handlesPlus[(int)HandlesPlus.HPAGESaveFlags]);
            }
        }

        /// <summary>
        /// Get information about the serial number of the System.
        /// </summary>
        public static string SerialNumber
        {
            [SecuritySafeCritical]
            get
            {
                string snr;
                RECERR rc = RecAPI.kRecGetSerialNumber(out snr);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return snr;
            }
        }

        /// <summary>
        /// Get information about the version of the recognition libraries.
        /// </summary>
        public static int Version
        {
            [SecuritySafeCritical]
            get
            {
                // No error check is made here; the engine's value is returned as it is.
                return RecAPI.kRecGetVersion();
            }
        }

        /// <summary>
        /// Get/set all languages with their built-in recognition capabilites to be accepted by recognition.
        /// </summary>
        public bool[] Languages
        {
            [SecuritySafeCritical]
            set
            {
                // This goes through SetBoolArray, so the array must match the setting's length
                // exactly. SetLanguages builds an array of 127.
                SetBoolArray(handles[(int)Handles.Languages], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBoolArray(handles[(int)Handles.Languages]);
            }
        }

        /// <summary>
        /// This replaces the whole language selection, by the same rules as the bar types.
        /// </summary>
        [SecuritySafeCritical]
        private void SetLanguagesInternal(IEnumerable<LANGUAGES> langs)
        {
            // There is one slot per language. A LANGUAGES value outside 0 to 126 throws
            // IndexOutOfRangeException before anything is written. The Languages setter then
            // requires the setting's length to be 127.
            bool[] newarray = new bool[RecAPI._LAST_LANGUAGES_];
            if (langs != null)
            {
                foreach (LANGUAGES lang in langs)
                {
                    newarray[(int)lang] = true;
                }
            }
            Languages = newarray;
        }

        /// <summary>
        /// Called with no arguments, this switches every language off.
        /// </summary>
        [SecuritySafeCritical]
        public void SetLanguages(params LANGUAGES[] langs)
        {
            SetLanguagesInternal(langs);
        }

        [SecuritySafeCritical]
        private void SetLanguages(IEnumerable<LANGUAGES> langs)
        {
            SetLanguagesInternal(langs);
        }

        /// <summary>
        /// Get/set all languages by their name with their built-in recognition capabilites to be accepted by recognition.
        /// </summary>
        public string LanguagesPlus
        {
            [SecuritySafeCritical]
            set
            {
                // This is written through the Unicode string call, so the target setting has to be
                // of Unicode string type.
                SetUnicodeString(handles[(int)Handles.LanguagesPlus], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetUnicodeString(handles[(int)Handles.LanguagesPlus]);
            }
        }

        /// <summary>
        /// Get/set filter identifiers (in the order of their priority) used for pseudo-sensitive filtering.
        /// </summary>
        public string FilterPlus
        {
            [SecuritySafeCritical]
            set
            {
                SetUnicodeString(handles[(int)Handles.FilterPlus], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetUnicodeString(handles[(int)Handles.FilterPlus]);
            }
        }
        
        /// <summary>
        /// Get/set how direct text output should be formatted.
        /// </summary>
        public DTXTOUTPUTFORMATS DTXTFormat
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DTXTFormat], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (DTXTOUTPUTFORMATS)GetInteger(handles[(int)Handles.DTXTFormat]);
            }
        }

        /// <summary>
        /// Get Information about conversion.
        /// </summary>
        public STATISTIC Statistics
        {
            [SecuritySafeCritical]
            get
            {
                STATISTIC st;
                // Statistics are read per collection, through this collection's ID.
                RECERR rc = RecAPI.kRecGetStatistics(SID, out st);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return st;
            }
        }

        /// <summary>
        /// Get/set symbol position of a rejected character.
        /// </summary>
        public char RejectedSymbol
        {
            [SecuritySafeCritical]
            set
            {
                // The char widens to its UTF-16 code, so '?' is stored as 63.
                SetInteger(handles[(int)Handles.RejectedSymbol], value);
            }
            [SecuritySafeCritical]
            get
            {
                // The stored int is cut to 16 bits. A stored 65601 would read back as 'A' (65).
                return (char)GetInteger(handles[(int)Handles.RejectedSymbol]);
            }
        }

        /// <summary>
        /// Get/set symbol position of a missing character.
        /// </summary>
        public char MissingSymbol
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.MissingSymbol], value);
            }
            [SecuritySafeCritical]
            get
            {
                return (char)GetInteger(handles[(int)Handles.MissingSymbol]);
            }
        }

        /// <summary>
        /// Get/set the actual code page.
        /// </summary>
        public string CodePage
        {
            [SecuritySafeCritical]
            set
            {
                // The code page has its own engine calls and does not use the handle table.
                RECERR rc = RecAPI.kRecSetCodePage(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
            [SecuritySafeCritical]
            get
            {
                String cp;
                RECERR rc = RecAPI.kRecGetCodePage(SID, out cp);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return cp;
            }
        }

        /// <summary>
        /// Get/set spell checking / word suggesting.
        /// </summary>
        public bool Spell
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.Spell], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.Spell]);
            }
        }

        /// <summary>
        /// Get/set language of spell checking / word suggestion.
        /// </summary>
        public LANGUAGES SpellLanguage
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.SpellLanguage], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                // The stored int is cast to LANGUAGES without checking that it names a language.
                return (LANGUAGES)GetInteger(handles[(int)Handles.SpellLanguage]);
            }
        }

        /// <summary>
        /// Get/set paths/names of word lists to be activated for spell checking/suggestions.
        /// The words in the list are supposed to appear from left-to-right in a horizontal
        /// writing/layout or from top-to-bottom in a vertical layout but not be mixed-up in any way.
        /// </summary>
        public string[] VerticalDictionaries
        {
            [SecuritySafeCritical]
            set
            {
                RECERR rc = RecAPI.kRecSetVerticalDictionaries(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
            [SecuritySafeCritical]
            get
            {
                string[] wordLists;
                RECERR rc = RecAPI.kRecGetVerticalDictionaries(SID, out wordLists);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return wordLists;
            }
        }

        /// <summary>
        /// Get number of paths/names of word lists to be activated for spell checking/suggestions.
        /// The words in the list are supposed to appear from left-to-right in a horizontal
        /// writing/layout or from top-to-bottom in a vertical layout but not be mixed-up in any way.
        /// </summary>
        public int VerticalDictionariesCount
        {
            [SecuritySafeCritical]
            get
            {
                int num;
                // This uses the overload that returns only the count of word lists, not the lists
                // themselves.
                RECERR rc = RecAPI.kRecGetVerticalDictionaries(SID, out num);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return num;
            }
        }

        /// <summary>
        /// Get user dictionary state.
        /// </summary>
        public bool UDState
        {
            [SecuritySafeCritical]
            get
            {
                bool state;
                RECERR rc = RecAPI.kRecGetUDState(SID, out state);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return state;
            }
        }

        /// <summary>
        /// Get KRECMODULEINFO list.
        /// </summary>
        public static KRECMODULEINFO [] ModulesInfo
        {
            [SecuritySafeCritical]
            get
            {
                KRECMODULEINFO[] modInfo;
                RECERR rc = RecAPI.kRecGetModulesInfo(out modInfo);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return modInfo;
            }
        }

        /// <summary>
        /// Get the list of codepages (all available).
        /// </summary>
        public static string[] AllCodePages
        {
            [SecuritySafeCritical]
            get
            {
                string[] codePageName;
                RECERR rc = RecAPI.kRecGetAllCodePages(out codePageName);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return codePageName;
            }
        }

        /// <summary>
        /// Get the list of spell languages.
        /// </summary>
        public static LANGUAGES[] AllSpellLanguages
        {
            [SecuritySafeCritical]
            get
            {
                LANGUAGES[] langs;
                RECERR rc = RecAPI.kRecGetAllSpellLanguages(out langs);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return langs;
            }
        }

        /// <summary>
        /// Get/set output format.
        /// </summary>
        public string OutputFormat
        {
            [SecuritySafeCritical]
            set
            {
                // This uses handlesPlus, so InitHandlesPlus must have run. InitHandles alone
                // leaves this index null.
                SetString(handlesPlus[(int)HandlesPlus.TextFormat], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetString(handlesPlus[(int)HandlesPlus.TextFormat]);
            }
        }

        /// <summary>
        /// Get the list of all available output formats.
        /// </summary>
        public static string[] AllOutputFormats
        {
            [SecuritySafeCritical]
            get
            {
                string[] formatName;
                RECERR rc = RecAPIPlus.RecGetAllOutputFormats(out formatName);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return formatName;
            }
        }

        /// <summary>
        /// Set/get progress callback function .
        /// </summary>
        public PROGMON_CB ProgressMonitor
        {
            [SecuritySafeCritical]
            set
            {
                // The callback is registered for this collection's ID only. There is no getter, so
                // the current callback cannot be read back through this class.
                RECERR rc = RecAPI.kRecSetCBProgMon(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Initialization SettingError.
        /// Get information about the last error in a RECERR.
        /// </summary>
        /// <param name="info">The object describing the error.</param>
        /// <returns>An error code.</returns>
        public static Error LastError
        {
            [SecuritySafeCritical]
            get
            {
                Error retVal = new Error();
                // This does not throw. The engine's return value becomes the error code, and the
                // extended code and description are filled in beside it.
                retVal.code = RecAPI.kRecGetLastError(out retVal.extendedCode, out retVal.description);
                return retVal;
            }
        }

        /// <summary>
        /// Initialization SettingError.
        /// Gets information about the last error.
        /// </summary>
        /// <returns>An error code.</returns>
        public static RECERR LastErrorCode
        {
            [SecuritySafeCritical]
            get
            {
                // This returns the last error code as it is, without raising an exception.
                return RecAPI.kRecGetLastError();
            }
        }
        /// <summary>
        /// Gets filename and default section of the user dictionary.
        /// </summary>
        public UserDictionaryInfo UserDictionary
        {
            [SecuritySafeCritical]
            get
            {
                UserDictionaryInfo retVal = new UserDictionaryInfo();
                RECERR rc = RecAPI.kRecGetUserDictionary(SID, out retVal.fileName, out retVal.defaultSection);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets the list of names of all the available scanners.
        /// All the names gotten from this list can be set to the currently used scanner.
        /// </summary>
        public static string[] AllScanners
        {
            [SecuritySafeCritical]
            get
             {
                 string[] retVal;

                 // This is static and needs no collection. Scanners, below, asks through this
                 // collection's ID instead.
                 RECERR rc = RecAPI.kRecGetAllScanners(out retVal);
                 if (rc != RECERR.RECERR_OK)
                 {
                     throw new SettingException(rc);
                 }
                 return retVal;
             }
        }
        /// <summary>
        /// Gets the list of names of all the scanners provided by installed scanner drivers.
        /// All the names gotten from this list can be set to the currently used scanner.
        /// </summary>
        public string[] Scanners
        {
            [SecuritySafeCritical]
            get
            {
                string[] retVal;

                RECERR rc = RecAPI.kRecGetScanners(SID, out retVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets for an RECERR code the hex + decimal representation and the symbolic constant.
        /// </summary>
        /// <param name="rc">RECERR code.</param>
        /// <returns>A string describing the error, symbolically, decimal and hexadecimal.</returns>
        [SecuritySafeCritical]
        public static ErrorInfo ErrorInfo(RECERR rc)
        {
            ErrorInfo returnValue = new ErrorInfo();
            returnValue.code = rc;
            // The engine's return value becomes info, and the symbolic name comes back through the
            // out parameter. There is no error check, so this never throws a SettingException.
            returnValue.info = RecAPI.kRecGetErrorInfo(rc, out returnValue.symbolic);
            return returnValue;
        }

        /// <summary>
        /// Gets the name corresponding to a bar code type.
        /// </summary>
        /// <param name="bar">Bar code type.</param>
        /// <returns>Bar code name.</returns>
        [SecuritySafeCritical]
        public static string BarTypeName(BAR_TYPE bar)
        {
            string returnValue;
            RECERR rc = RecAPI.kRecGetBarTypeName(bar, out returnValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return returnValue;
        }

        /// <summary>
        /// Checks if the file format is a multipage image file format.
        /// </summary>
        /// <param name="format">IMF_FORMAT</param>
        /// <returns>whether the file format is multipage image file format.</returns>
        [SecuritySafeCritical]
        public static bool IsMultipageFileFormat(IMF_FORMAT format)
        {
            bool returnValue;
            RECERR rc = RecAPI.kRecIsMultipageImgFileFormat(format, out returnValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return returnValue;
        }

        /// <summary>
        /// Gets name and kind of language.
        /// </summary>
        /// <param name="language">Language.</param>
        /// <returns>LanguageInfo.</returns>
        [SecuritySafeCritical]
        public static LANGUAGE_INFO LanguageInfo(LANGUAGES language)
        {
            LANGUAGE_INFO returnValue;
            RECERR rc = RecAPI.kRecGetLanguageInfo(language, out returnValue);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return returnValue;
        }

        /// <summary>
        /// Gets string description and type of codepage.
        /// </summary>
        /// <param name="codePage">Codepage.</param>
        /// <returns>The CodePageInfo.</returns>
        [SecuritySafeCritical]
        public static CodePageInfo CodePageInfo(string codePage)
        {
            CodePageInfo returnValue = new CodePageInfo();
            RECERR rc = RecAPI.kRecGetCodePageInfo(codePage, out returnValue.description, out returnValue.type);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return returnValue;
        }

        #region Scanner
        /// <summary>
        /// Gets the name of currently used scanner.
        /// You can get the list of available scanners using the AllScanners function of this class.
        /// </summary>
        public string Scanner
        {
            [SecuritySafeCritical]
            get
            {
                string retVal;
                RECERR rc = RecAPI.kRecGetScanner(SID, out retVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets the manufacturer of the currently used scanner.
        /// </summary>
        public string ScannerManufacturer
        {
            [SecuritySafeCritical]
            get
            {
                string retVal;
                RECERR rc = RecAPI.kRecGetScannerManufacturer(SID, out retVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets the model of the currently used scanner.
        /// </summary>
        public string ScannerModel
        {
            [SecuritySafeCritical]
            get
            {
                string retVal;
                RECERR rc = RecAPI.kRecGetScannerModel(SID, out retVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets the version of the currently used scanner.
        /// </summary>
        public string ScannerVersion
        {
            [SecuritySafeCritical]
            get
            {
                string retVal;
                RECERR rc = RecAPI.kRecGetScannerVersion(SID, out retVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets supported modes for the start scanning operation.
        /// </summary>
        public RSDST ScannerStartModeCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDST modes;
                RECERR rc = RecAPI.kRecGetScanStartModeCapa(SID, out modes);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return modes;
            }
        }

        /// <summary>
        /// Gets/sets the start scanning mode.
        /// </summary>
        public RSDST ScannerStartMode
        {
            [SecuritySafeCritical]
            get
            {
                RSDST startMode;
                RECERR rc = RecAPI.kRecGetScanStartMode(SID, out startMode);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return startMode;
            }
            [SecuritySafeCritical]
            set
            {
                // The mode is passed as it is. Modes outside the scanner's capabilities are
                // reported by the engine.
                RECERR rc = RecAPI.kRecSetScanStartMode(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets supported modes for the paper source operation.
        /// </summary>
        public RSDPS ScannerPaperSourceCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDPS modes;
                RECERR rc = RecAPI.kRecGetScanPaperSourceCapa(SID, out modes);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return modes;
            }
        }

        /// <summary>
        /// Gets/sets the paper source mode.
        /// </summary>
        public RSDPS ScannerPaperSource
        {
            [SecuritySafeCritical]
            get
            {
                RSDPS paperSource;
                RECERR rc = RecAPI.kRecGetScanPaperSource(SID, out paperSource);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return paperSource;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR rc = RecAPI.kRecSetScanPaperSource(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets duplex capabilities of the scanner.
        /// </summary>
        public RSDDX ScannerDuplexCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDDX modes;
                RECERR rc = RecAPI.kRecGetScanDuplexCapa(SID, out modes);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return modes;
            }
        }

        /// <summary>
        /// Gets/sets the duplex mode.
        /// </summary>
        public RSDDX ScannerDuplex
        {
            [SecuritySafeCritical]
            get
            {
                RSDDX mode;
                RECERR rc = RecAPI.kRecGetScanDuplex(SID, out mode);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return mode;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR rc = RecAPI.kRecSetScanDuplex(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets a list of supported resolution modes.
        /// </summary>
        public RSDRS ScannerResolutionCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDRS res;
                RECERR rc = RecAPI.kRecGetScanResolutionCapa(SID, out res);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return res;
            }
        }

        /// <summary>
        /// Gets/sets the selected resolution mode.
        /// </summary>
        public uint ScannerResolution
        {
            [SecuritySafeCritical]
            get
            {
                uint res;
                RECERR rc = RecAPI.kRecGetScanResolution(SID, out res);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return res;
            }
            [SecuritySafeCritical]
            set
            {
                // The resolution is passed as it is. Unsupported values come back as a
                // SettingException.
                RECERR rc = RecAPI.kRecSetScanResolution(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets the size capabilities for the scanner.
        /// </summary>
        public SIZE ScannerSize
        {
            [SecuritySafeCritical]
            get
            {
                SIZE size;
                RECERR rc = RecAPI.kRecGetScannerSize(SID, out size);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return size;
            }
        }

        /// <summary>
        /// Gets the capabilities of the flatbed unit.
        /// </summary>
        public SIZE ScannerFlatbedSize
        {
            [SecuritySafeCritical]
            get
            {
                SIZE size;
                RECERR rc = RecAPI.kRecGetScannerFlatbedSize(SID, out size);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return size;
            }
        }
        
        /// <summary>
        /// Gets the capabilities of the ADF unit.
        /// </summary>
        public SIZE ScannerADFSize
        {
            [SecuritySafeCritical]
            get
            {
                SIZE size;
                RECERR rc = RecAPI.kRecGetScannerADFSize(SID, out size);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return size;
            }
        }

        /// <summary>
        /// Gets the capabilities of the transparency unit.
        /// </summary>
        public SIZE ScannerTransparencySize
        {
            [SecuritySafeCritical]
            get
            {
                SIZE size;
                RECERR rc = RecAPI.kRecGetScannerTransparencySize(SID, out size);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return size;
            }
        }
        
        /// <summary>
        /// Gets/sets the paper size.
        /// When setting the paper size explicitly, the size must be supported by the underlying capabilities.
        /// If the size is not supported IRC_SCN_PAPERSIZE_NOTSUPPORTED is returned.
        /// By default the paper size is set to RSDPP.RSDPP_AUTO, because it is the most common cases that the scanned
        /// paper has the right size. In this case no error should happen.
        /// </summary>
        public SIZE ScannerPaperSize
        {
            [SecuritySafeCritical]
            get
            {
                SIZE size;
                RECERR rc = RecAPI.kRecGetScanPaperSize(SID, out size);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return size;
            }
            [SecuritySafeCritical]
            set
            {
                // The size is passed to the engine as given. A size outside what the scanner
                // supports comes back as a SettingException.
                RECERR rc = RecAPI.kRecSetScanPaperSize(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Gets/sets a rectangular region, the scan area or window.
        /// By default the scan area/window is set to RSDPP.RSDPP_AUTO.
        /// </summary>
        public RECT ScannerArea
        {
            [SecuritySafeCritical]
            get
            {
                RECT area;
                RECERR rc = RecAPI.kRecGetScanArea(SID, out area);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return area;
            }
            [SecuritySafeCritical]
            set
            {
                // The area goes to the engine unchanged. An area outside the scanner's limits is
                // reported by the engine.
                RECERR rc = RecAPI.kRecSetScanArea(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets the orientation capabilities for the scanner.
        /// </summary>
        public RSDOR ScannerOrientationCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDOR orientation;
                RECERR rc = RecAPI.kRecGetScanOrientationCapa(SID, out orientation);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return orientation;
            }
        }

        /// <summary>
        /// Gets/sets the scanner orientation mode.
        /// </summary>
        public RSDOR ScannerOrientation
        {
            [SecuritySafeCritical]
            get
            {
                RSDOR orientation;
                RECERR rc = RecAPI.kRecGetScanOrientation(SID, out orientation);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return orientation;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR rc = RecAPI.kRecSetScanOrientation(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets a flag that indicates if the scanner supports automatic brightness adjustment.
        /// </summary>
        public bool ScannerAutoBrightnessCapability
        {
            [SecuritySafeCritical]
            get
            {
                bool capa;
                RECERR rc = RecAPI.kRecGetScanAutoBrightnessCapa(SID, out capa);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return capa;
            }
        }
        
        /// <summary>
        /// Gets the range of the brightness value.
        /// </summary>
        public uint ScannerBrightnessMaxValue
        {
            [SecuritySafeCritical]
            get
            {
                uint maxVal;
                RECERR rc = RecAPI.kRecGetScanBrightnessMaxVal(SID, out maxVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return maxVal;
            }
        }

        /// <summary>
        /// Gets the default brightness value.
        /// </summary>
        public uint ScannerBrightnessDefaultValue
        {
            [SecuritySafeCritical]
            get
            {
                uint defVal;
                RECERR rc = RecAPI.kRecGetScanBrightnessDefVal(SID, out defVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return defVal;
            }
        }
        
        /// <summary>
        /// Gets/sets the current brightness.
        /// </summary>
        public uint ScannerBrightnessValue
        {
            [SecuritySafeCritical]
            get
            {
                uint val;
                RECERR rc = RecAPI.kRecGetScanBrightnessVal(SID, out val);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return val;
            }
            [SecuritySafeCritical]
            set
            {
                // The raw value goes to the engine. The valid range is given by
                // ScannerBrightnessMaxValue.
                RECERR rc = RecAPI.kRecSetScanBrightnessVal(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Gets/sets the brightness in percent.
        /// </summary>
        public uint ScannerBrightnessPercentage
        {
            [SecuritySafeCritical]
            get
            {
                uint percent;
                RECERR rc = RecAPI.kRecGetScanBrightness(SID, out percent);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return percent;
            }
            [SecuritySafeCritical]
            set
            {
                // This sets brightness as a percentage, separately from the raw value above.
                RECERR rc = RecAPI.kRecSetScanBrightness(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Gets the range of the contrast value.
        /// </summary>
        public uint ScannerContrastMaxValue
        {
            [SecuritySafeCritical]
            get
            {
                uint maxVal;
                RECERR rc = RecAPI.kRecGetScanContrastMaxVal(SID, out maxVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return maxVal;
            }
        }
        
        /// <summary>
        /// Gets the default contrast value.
        /// </summary>
        public uint ScannerContrastDefaultValue
        {
            [SecuritySafeCritical]
            get
            {
                uint defVal;
                RECERR rc = RecAPI.kRecGetScanContrastDefVal(SID, out defVal);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return defVal;
            }
        }
        
        /// <summary>
        /// Gets/sets the current contrast.
        /// </summary>
        public uint ScannerContrastValue
        {
            [SecuritySafeCritical]
            get
            {
                uint val;
                RECERR rc = RecAPI.kRecGetScanContrastVal(SID, out val);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return val;
            }
            [SecuritySafeCritical]
            set
            {
                // The raw value goes to the engine. The valid range is given by
                // ScannerContrastMaxValue.
                RECERR rc = RecAPI.kRecSetScanContrastVal(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets/sets the contrast in percent.
        /// </summary>
        public uint ScannerContrastPercentage
        {
            [SecuritySafeCritical]
            get
            {
                uint percent;
                RECERR rc = RecAPI.kRecGetScanContrast(SID, out percent);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return percent;
            }
            [SecuritySafeCritical]
            set
            {
                // This sets contrast as a percentage, separately from the raw value above.
                RECERR rc = RecAPI.kRecSetScanContrast(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets a list of supported image types.
        /// </summary>
        public RSDII ScannerBitsPerSampleCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDII modes;
                RECERR rc = RecAPI.kRecGetScanBitsPerSampleCapa(SID, out modes);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return modes;
            }
        }
        
        /// <summary>
        /// Gets/sets the image type.
        /// </summary>
        public RSDII ScannerBitsPerSample
        {
            [SecuritySafeCritical]
            get
            {
                RSDII mode;
                RECERR rc = RecAPI.kRecGetScanBitsPerSample(SID, out mode);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return mode;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR rc = RecAPI.kRecSetScanBitsPerSample(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Gets a list of supported dropout colors.
        /// </summary>
        public RSDLC ScannerDropoutCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDLC capa;
                RECERR rc = RecAPI.kRecGetScanDropoutCapa(SID, out capa);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return capa;
            }
        }

        /// <summary>
        /// Gets/sets the dropout color.
        /// </summary>
        public RSDLC ScannerDropout
        {
            [SecuritySafeCritical]
            get
            {
                RSDLC color;
                RECERR rc = RecAPI.kRecGetScanDropout(SID, out color);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return color;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR rc = RecAPI.kRecSetScanDropout(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Gets the adjustment capabilities.
        /// </summary>
        public RSDAD ScannerAdjustCapability
        {
            [SecuritySafeCritical]
            get
            {
                RSDAD capa;
                RECERR rc = RecAPI.kRecGetScanAdjustCapa(SID, out capa);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return capa;
            }
        }
        
        /// <summary>
        /// Gets the ADF mode.
        /// </summary>
        public RSDAS ScannerADF
        {
            [SecuritySafeCritical]
            get
            {
                RSDAS adf;
                RECERR rc = RecAPI.kRecGetScanADF(SID, out adf);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return adf;
            }
        }

        /// <summary>
        /// Gets/Sets if errors should be ignored.
        /// </summary>
        public bool ScannerIgnoreErrors
        {
            [SecuritySafeCritical]
            get
            {
                bool ignore;
                RECERR rc = RecAPI.kRecGetScanErrorMode(SID, out ignore);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return ignore;
            }
            [SecuritySafeCritical]
            set
            {
                // The flag goes straight to the engine for this collection only.
                RECERR rc = RecAPI.kRecSetScanErrorMode(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the parameter setting source.
        /// </summary>
        public bool ScannerParamSource
        {
            [SecuritySafeCritical]
            get
            {
                bool src;
                RECERR rc = RecAPI.kRecGetScanParamSource(SID, out src);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return src;
            }
            [SecuritySafeCritical]
            set
            {
                // The flag goes straight to the engine for this collection.
                RECERR rc = RecAPI.kRecSetScanParamSource(SID, value);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }

        /// <summary>
        /// Checks if a paper size is supported by the scanner.
        /// </summary>
        /// <param name="paper">The paper size in RSDPP.</param>
        /// <param name="portrait">Whether the paper is in portrait or landscape mode.</param>
        /// <param name="paperSource">The paper source in RSPDS.</param>
        /// <returns>Whether the paper size is supported.</returns>
        [SecuritySafeCritical]
        public bool ScannerIsPaperSizeSupported(RSDPP paper, bool portrait, RSDPS paperSource)
        {
            bool sup;
            // This asks about a paper size for the current scanner of this collection, for the
            // given orientation and paper source.
            RECERR rc = RecAPI.kRecIsScanPaperSizeSupported(SID, paper, portrait, paperSource, out sup);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return sup;
        }

        /// <summary>
        /// Gets the RSPDP size.
        /// </summary>
        /// <param name="paper">The RSPDP size.</param>
        /// <returns>The size that corresponds to the standard paper size.</returns>
        [SecuritySafeCritical]
        public SIZE ScannerStandardPaperSize(RSDPP paper)
        {
            SIZE size;
            // No collection ID is passed, so the standard size does not depend on the current
            // scanner.
            RECERR rc = RecAPI.kRecGetScanStandardPaperSize(paper, out size);
            if (rc != RECERR.RECERR_OK)
            {
                throw new SettingException(rc);
            }
            return size;
        }
        
        /// <summary>
        /// Gets/Sets the currently used scanner.
        /// You can get a list of available scanners using the module AllScanners.
        /// The setter will throw an exception if the scanner name does not exist in the list.
        /// </summary>
        public string ScannerSelected
        {
            [SecuritySafeCritical]
            get
            {
                string ret;
                RECERR rc = RecAPI.kRecGetScannerSelected(SID, out ret);
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return ret;
            }
            [SecuritySafeCritical]
            set
            {
                bool notAvailable;
                RECERR rc = RecAPI.kRecSetScannerSelected(SID, value, out notAvailable);
                // The not-available flag is checked before the return code. An unknown scanner
                // name therefore gives ScannerNotAvailable even if the code also reports an error.
                if(notAvailable)
                {
                    throw new ScannerNotAvailable();
                }
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
            }
        }
        
        /// <summary>
        /// Checks if the connection to the currently in use scanner can be established without errors.
        /// </summary>
        /// <param name="fReady">Whether the library can find the library and establish a connection.</param>
        /// Of course, other errors may occur later!
        public bool ScannerIsInterfaceReady
        {
            [SecuritySafeCritical]
            get
            {
                RECERR rc = RecAPI.kRecCheckScannerInterface(SID);
                // This one return code is reported as false. Any other failure throws
                // SettingException, and success gives true.
                if (rc == RECERR.RCSCANNER_INTERFACE_NOTREADY)
                {
                    return false;
                }
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return true;
            }
        }

        /// <summary>
        /// Checks if the connection to the currently in use scanner can be established without errors.
        /// </summary>
        /// <param name="fReady">Whether the scanner is ready (needs some time after it has been opened).</param>
        /// Of course, other errors may occur later!
        public bool ScannerIsReady
        {
            [SecuritySafeCritical]
            get
            {
                RECERR rc = RecAPI.kRecCheckScannerReady(SID);
                // This one return code is reported as false. Any other failure throws
                // SettingException, and success gives true.
                if (rc == RECERR.RCSCANNER_NOTREADY)
                {
                    return false;
                }
                if (rc != RECERR.RECERR_OK)
                {
                    throw new SettingException(rc);
                }
                return true;
            }
        }
        #endregion Scanner

        /// <summary>
        /// JPEG gray image quality mult, more precise quality control for gray images.
        /// This is a setting that is not a valid file setting.
        /// </summary>
        public double JPGGrayQualityMult
        {
            [SecuritySafeCritical]
            set
            {
                // Only SetDouble is called, so the target setting must be a double setting.
                SetDouble(handles[(int)Handles.JPGGrayQualityMult], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetDouble(handles[(int)Handles.JPGGrayQualityMult]);
            }
        }

        /// <summary>
        /// JP2K quality mode.
        /// True indicates: mode based on slope threshold, the more the better.
        /// </summary>
        public bool JP2KQualityModeIsSlopeThrBased
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.JP2KQualityModeIsSlopeThrBased], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.JP2KQualityModeIsSlopeThrBased]);
            }
        }

        /// <summary>
        /// JP2K alternative configuration.
        /// </summary>
        public bool JP2KAlternativeCfg
        {
            [SecuritySafeCritical]
            set
            {
                SetBool(handles[(int)Handles.JP2KAlternativeCfg], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetBool(handles[(int)Handles.JP2KAlternativeCfg]);
            }
        }

        /// <summary>
        /// JP2K color image slope threshold min.
        /// </summary>
        public int JP2KColorSlopeThrMin
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.JP2KColorSlopeThrMin], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.JP2KColorSlopeThrMin]);
            }
        }
        
        /// <summary>
        /// JP2K color image slope threshold max.
        /// </summary>
        public int JP2KColorSlopeThrMax
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.JP2KColorSlopeThrMax], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.JP2KColorSlopeThrMax]);
            }
        }
        /// <summary>
        /// JP2K gray image slope threshold min.
        /// </summary>
        public int JP2KGraySlopeThrMin
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.JP2KGraySlopeThrMin], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.JP2KGraySlopeThrMin]);
            }

        }
        /// <summary>
        /// JP2K gray image slope threshold max.
        /// </summary>
        public int JP2KGraySlopeThrMax
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.JP2KGraySlopeThrMax], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.JP2KGraySlopeThrMax]);
            }
        }
        /// <summary>
        /// JPEG coding flags.
        /// </summary>
        public JPG_CODING_FLAGS JPGCodingFlags
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.JPGCodingFlags], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (JPG_CODING_FLAGS)GetInteger(handles[(int)Handles.JPGCodingFlags]);
            }
        }
        /// <summary>
        /// Compression quality for WMP JPEG encoding.
        /// </summary>
        public int WMPQuality
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.WMPQuality], value);
            }
            [SecuritySafeCritical]
            get
            {
                return GetInteger(handles[(int)Handles.WMPQuality]);
            }
        }

        /// <summary>
        /// The method how to perform and output recognition results while processing PDF files.
        /// </summary>
        public PDF_REC_MODE PDFRecognitionMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.PDFRecognitonMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (PDF_REC_MODE)GetInteger(handles[(int)Handles.PDFRecognitonMode]);
            }
        }

        /// <summary>
        /// Gets and sets the work mode. Results are the same.
        /// Gives the user an opportunity to deside how to wok with big PDF documents.
        /// </summary>
        public PDF_PROC_MODE PDFProcessingMode
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.PDFProcessingMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (PDF_PROC_MODE)GetInteger(handles[(int)Handles.PDFProcessingMode]);
            }
        }

        /// <summary>
        ///  Text PDF encryption settings.
        /// </summary>
        public IMF_PDFENCRYPTION PDFEncryption
        {
            [SecuritySafeCritical]
            set
            {
                // The enum is stored through its int value, and the getter casts the stored int
                // back to the same enum type.
                SetInteger(handles[(int)Handles.ImfPDFEncryption], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMF_PDFENCRYPTION)GetInteger(handles[(int)Handles.ImfPDFEncryption]);
            }
        }

        /// <summary>
        /// Types of PDF document supported for saving of recognition results.
        /// </summary>
        public IMF_IMAGEQUALITY DTxtPDFBWImageQuality
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DTxtPDFBWQuality], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMF_IMAGEQUALITY)GetInteger(handles[(int)Handles.DTxtPDFBWQuality]);
            }
        }

        /// <summary>
        /// Types of PDF document supported for saving of recognition results.
        /// </summary>
        public IMF_IMAGEQUALITY DTxtPDFColorImageQuality
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DTxtPDFColorQuality], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMF_IMAGEQUALITY)GetInteger(handles[(int)Handles.DTxtPDFColorQuality]);
            }
        }

        /// <summary>
        /// Setting of level of MRC accuracy.
        /// </summary>
        public IMF_MRCLEVEL DTxtMRCLevel
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.DTxtMRCLevel], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMF_MRCLEVEL)GetInteger(handles[(int)Handles.DTxtMRCLevel]);
            }
        }

        /// <summary>
        /// Setting of PDF compatibility.
        /// </summary>
        public IMF_PDFCOMPATIBILITY PDFCompatibility
        {
            [SecuritySafeCritical]
            set
            {
                SetInteger(handles[(int)Handles.PDFCompatibility], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (IMF_PDFCOMPATIBILITY)GetInteger(handles[(int)Handles.PDFCompatibility]);
            }
        }
        /// <summary>
        /// Gets/sets DocFormatter output mode.
        /// </summary>
        public DocFormatter_Mode DocFormatterMode
        {
            [SecuritySafeCritical]
            set
            {
                // This uses handlesPlus, so InitHandlesPlus must have run.
                SetInteger(handlesPlus[(int)HandlesPlus.DocFormatterMode], (int)value);
            }
            [SecuritySafeCritical]
            get
            {
                return (DocFormatter_Mode)GetInteger(handlesPlus[(int)HandlesPlus.DocFormatterMode]);
            }
        }
        #endregion Specific member of setting collections
    }
}
