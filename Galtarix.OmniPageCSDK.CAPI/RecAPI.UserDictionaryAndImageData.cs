using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
    /// <summary>
    /// RecAPI provides OmniPage's recognition functionality, including image
    /// processing, recognition, OCR management and storing data in file or database.
    /// </summary>
    public sealed partial class RecAPI
    {
        /// <summary>
        /// kRecGetNextSectionUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetNextSectionUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetNextSectionUD(int sid, StringBuilder pSection, int buflen);
        /// <summary>
        /// Retrieves the name of the next sub-section in the user word-dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pSection">section name found [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        [Obsolete("Deprecated method", false)]
        public static RECERR kRecGetNextSectionUD(int sid, out string pSection)
        {
            StringBuilder p_Section = new StringBuilder(MAXSECTNAMELEN);
            // The native side takes the buffer size in bytes. Each UTF-16 character is 2 bytes, so
            // a capacity of 16 characters is passed as 32.
            RECERR errcode = _kRecGetNextSectionUD(sid, p_Section, p_Section.Capacity * 2);
            pSection = p_Section.ToString();
            return errcode;
        }

        /// <summary>
        /// Retrieves all sub-sections in the user word-dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="sectionnames">section names found [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecGetAllSectionsUD(int sid, out string[] sectionnames)
        {
            List<string> tmpSectionNames = new List<string>();
            string tmpSectionName;
            sectionnames = null;

            // The first section must be fetched before any "next" call, because that starts the
            // engine's enumeration. If it fails, for example on an empty dictionary, that code is
            // returned and the array stays null.
            RECERR errcode = kRecGetFirstSectionUD(sid, out tmpSectionName);
            if (errcode != RECERR.REC_OK)
                return errcode;
            else
                tmpSectionNames.Add(tmpSectionName);

            // The first section has already been added, so the loop only asks for the following
            // ones. The first failed or end-of-list result stops it.
            do
            {
                errcode = kRecGetNextSectionUD(sid, out tmpSectionName);
                if (errcode == RECERR.REC_OK)
                    tmpSectionNames.Add(tmpSectionName);
            } while ((errcode == RECERR.REC_OK));
            // Iteration ends when the engine returns this code, which is turned into success. Any
            // other failure is returned with sectionnames still null, so a partial list never
            // reaches the caller.
            if (RECERR.RECERR_UDEndOfList == errcode)  // end of section doesnt need to be reported to app.
                errcode = RECERR.REC_OK;
            else
                return errcode;

            sectionnames = tmpSectionNames.ToArray();
            return errcode;
        }

        /// <summary>
        /// kRecGetFirstItemUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFirstItemUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFirstItemUD(int sid, string pSection, StringBuilder pUDitem, int buflen, out uint pitemattrib);
        /// <summary>
        /// kRecGetFirstItemUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFirstItemUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFirstItemUD(int sid, IntPtr pSection, StringBuilder pUDitem, int buflen, out uint pitemattrib);
        /// <summary>
        /// Retrieves the first item with the named section of the user word-dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pSection">section name [in] </param>
        /// <param name="pUDitem">retrieved item [out] </param>
        /// <param name="pitemattrib">attribute of the item retrieved [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        [Obsolete("Deprecated method", false)]
        public static RECERR kRecGetFirstItemUD(int sid, string pSection, out string pUDitem, out uint pitemattrib)
        {
            StringBuilder p_UDitem = new StringBuilder(MAXUDITEMLEN);
            // The size is given in bytes, twice the character capacity, as for the other UTF-16
            // buffers here.
            RECERR errcode = _kRecGetFirstItemUD(sid, pSection, p_UDitem, p_UDitem.Capacity * 2, out pitemattrib);
            pUDitem = p_UDitem.ToString();
            return errcode;
        }

        /// <summary>
        /// Retrieves first item of the user word-dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pUDitem">retrieved item [out] </param>
        /// <param name="pitemattrib">attribute of the item retrieved [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecGetFirstItemUD(int sid, out string pUDitem, out uint pitemattrib)
        {
            StringBuilder p_UDitem = new StringBuilder(MAXUDITEMLEN);
            // IntPtr.Zero in place of a section name starts the enumeration without naming a
            // section.
            RECERR errcode = _kRecGetFirstItemUD(sid, IntPtr.Zero, p_UDitem, p_UDitem.Capacity * 2, out pitemattrib);
            pUDitem = p_UDitem.ToString();
            return errcode;
        }

        /// <summary>
        /// kRecGetNextItemUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetNextItemUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetNextItemUD(int sid, StringBuilder pUDitem, int buflen, out uint pitemattrib);
        /// <summary>
        /// Retrieves the next item of the user word-dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pUDitem">retrieved item [out] </param>
        /// <param name="pitemattrib">attribute of the item retrieved [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecGetNextItemUD(int sid, out string pUDitem, out uint pitemattrib)
        {
            StringBuilder p_UDitem = new StringBuilder(MAXUDITEMLEN);
            // This continues the enumeration started by kRecGetFirstItemUD on the same sid. The
            // byte size is twice the character capacity.
            RECERR errcode = _kRecGetNextItemUD(sid, p_UDitem, p_UDitem.Capacity * 2, out pitemattrib);
            pUDitem = p_UDitem.ToString();
            return errcode;
        }

        static RECERR kRecGetAllItemsUDInternal(int sid, string section, out string[] itemnames,
            out uint[] itemattribs, bool noSection)
        {
            List<string> tmpItemNames = new List<string>();
            List<uint> tmpItemAttribs = new List<uint>();
            string tmpItemName;
            uint tmpItemAttrib;
            itemnames = null;
            itemattribs = null;

            RECERR errcode = 0;
            if (noSection)
                errcode = kRecGetFirstItemUD(sid, out tmpItemName, out tmpItemAttrib);
            else
                errcode = kRecGetFirstItemUD(sid, section, out tmpItemName, out tmpItemAttrib);

            // If the first item fails, both out arrays stay null.
            if (errcode != RECERR.REC_OK)
                return errcode;
            else
            {
                tmpItemNames.Add(tmpItemName);
                tmpItemAttribs.Add(tmpItemAttrib);
            }

            do
            {
                errcode = kRecGetNextItemUD(sid, out tmpItemName, out tmpItemAttrib);
                if (errcode == RECERR.REC_OK)
                {
                    tmpItemNames.Add(tmpItemName);
                    tmpItemAttribs.Add(tmpItemAttrib);
                }
            } while ((errcode == RECERR.REC_OK));
            // This code is treated as the end of the items, the same way as in
            // kRecGetAllSectionsUD. Only then are both arrays filled. They have equal lengths, and
            // index i of one matches index i of the other.
            if (RECERR.RECERR_UDEndOfList == errcode)
                errcode = RECERR.REC_OK;
            else
                return errcode;

            itemnames = tmpItemNames.ToArray();
            itemattribs = tmpItemAttribs.ToArray();
            return errcode;
        }

        /// <summary>
        /// Retrieves all items in a named sub-section of the user word-dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="section">Section Name</param>
        /// <param name="itemnames">list of item names</param>
        /// <param name="itemattribs">list matching attribs for items</param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecGetAllItemsUD(int sid, string section, out string[] itemnames,
            out uint[] itemattribs)
        {
            return kRecGetAllItemsUDInternal(sid, section, out itemnames, out itemattribs, false);
        }

        /// <summary>
        /// Retrieves all items  of the user word-dictionary (see kRecGetItemCount too)
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="itemnames">list of item names</param>
        /// <param name="itemattribs">list matching attribs for items</param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecGetAllItemsUD(int sid, out string[] itemnames,
            out uint[] itemattribs)
        {
            return kRecGetAllItemsUDInternal(sid, null, out itemnames, out itemattribs, true);
        }

        /// <summary>
        /// kRecAddItemUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecAddItemUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecAddItemUD(int sid, IntPtr pSection, string pUDitem, uint itemattrib);
        /// <summary>
        /// Adds the entry into the iMAGEnEERUserDic.bin.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pUDitem">item to be added [in] </param>
        /// <param name="itemattrib">attribute of the item [in] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecAddItemUD(int sid, string pUDitem, uint itemattrib)
        {
            // IntPtr.Zero is passed where a section name would go, so no section is named for the
            // item.
            return _kRecAddItemUD(sid, IntPtr.Zero, pUDitem, itemattrib);
        }

        /// <summary>
        /// kRecAddListUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecAddListUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecAddListUDKeep(int sid, string filename, IntPtr section);
        /// <summary>
        /// kRecAddListUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecAddListUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecAddListUD(int sid, string filename, string section);
        /// <summary>
        /// Adds back the contents of the user word 
        /// list file into the UD.
        /// </summary>
        public static RECERR kRecAddListUD(int sid, string filename, string section, bool keepSection)
        {
            // With keepSection set, the value -1 is passed in place of a section name. Otherwise
            // the given section name is passed.
            if (keepSection)
                return _kRecAddListUDKeep(sid, filename, (IntPtr)(-1));
            else
                return _kRecAddListUD(sid, filename, section);
        }

        /// <summary>
        /// kRecDeleteItemUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecDeleteItemUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecDeleteItemUD(int sid, IntPtr pSection, string pUDitem, uint itemattrib);
        /// <summary>
        /// Delete item from the user word dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pUDitem">item to be removed [in] </param>
        /// <param name="itemattrib">attribute of item [in] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecDeleteItemUD(int sid, string pUDitem, uint itemattrib)
        {
            // No section name is given, as in kRecAddItemUD. Both the item text and its attribute
            // are passed to the engine.
            return _kRecDeleteItemUD(sid, IntPtr.Zero, pUDitem, itemattrib);
        }

        /// <summary>
        /// kRecGetSection wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetSection", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetSection(int sid, int nSectIndex, [Out] StringBuilder pSectName, int buflen);
        /// <summary>
        /// Gets the section whose index is specified in UD dictionary.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="nSectIndex">index of section [in] </param>
        /// <param name="pSectName">section name found [out] </param>
        /// <returns>RECERR</returns>
        ///
        [Obsolete("Deprecated method", false)]
        public static RECERR kRecGetSection(int sid, Int32 nSectIndex, out string pSectName)
        {
            RECERR ret;
            StringBuilder p_SectName = new StringBuilder(MAXSECTNAMELEN);
            ret = _kRecGetSection(sid, nSectIndex, p_SectName, p_SectName.Capacity);
            pSectName = p_SectName.ToString();
            return ret;
        }

        /// <summary>
        /// Retrieve the total number of words in the UD (VERSION >= 10.2 only).
        /// This is faster than iterating over the UD.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pItemCount">item count for the UD [out]</param>
        public static RECERR kRecGetItemCount(int sid, out UIntPtr pItemCount)
        {
            // This delegates to the overload with 0 as its second argument.
            return kRecGetItemCount(sid, 0u, out pItemCount);
        }

        /// <summary>
        /// kRecGetSectItem wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetSectItem", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetSectItem(int sid, uint nSectIndex, uint nItemIndex, StringBuilder pItem, int buflen, out uint pFlag);
        /// <summary>
        /// Retrieves the section name and the items within a section.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="nSectIndex">index of section [in] </param>
        /// <param name="nItemIndex">index of index [in] </param>
        /// <param name="pItem">item found [out] </param>
        /// <param name="pFlag">flag [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        [Obsolete("Deprecated method", false)]
        public static RECERR kRecGetSectItem(int sid, uint nSectIndex, uint nItemIndex, out string pItem, out uint pFlag)
        {
            StringBuilder p_Item = new StringBuilder(MAXUDITEMLEN);
            // The byte size is twice the character capacity.
            RECERR errcode = _kRecGetSectItem(sid, nSectIndex, nItemIndex, p_Item, p_Item.Capacity * 2, out pFlag);
            pItem = p_Item.ToString();
            return errcode;
        }

        /// <summary>
        /// kRecGetSectionContentW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetSectionContentW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetSectionContentW(int sid, string section, out IntPtr pString, out uint pAttrib);
        /// <summary>
        /// Get the contents of the user word list for a specified section.
        /// </summary>
        public static RECERR kRecGetSectionContent(int sid, string section, out string pString, out uint pAttrib)
        {
            // The engine allocates the returned string. It is copied into a managed string first
            // and only then released with _kRecFree, so the pointer is never read after it has
            // been freed.
            IntPtr p_String;
            RECERR errcode = _kRecGetSectionContentW(sid, section, out p_String, out pAttrib);
            pString = Marshal.PtrToStringUni(p_String);
            _kRecFree(p_String);
            return errcode;
        }

        /// <summary>
        /// kRecFreeImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFreeImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecFreeImg(IntPtr hPage);
        /// <summary>
        /// Releases a previously retrieved image. []
        /// </summary>
        /// <param name="hPage">hPage of image reference [in] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecFreeImg(IntPtr hPage)
        {
            // remove any kept callbacks
            Dictionary<CHECKWORD_CB.CallBackDelegate, bool> kept;
            // The callbacks kept for this page are dropped before the handle is freed, so no
            // delegates stay registered under a handle that is no longer valid. A page with no
            // kept callbacks is simply skipped.
            checkWordCallBacks.TryRemove(hPage, out kept);

            return _kRecFreeImg(hPage);
        }

        /// <summary>
        /// kRecTransformCoordinates wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformCoordinates", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformCoordinates(IntPtr hPage, IMAGEINDEX iiDst, IMAGEINDEX iiSrc, int nPoints, [In, Out] POINT[] pPoint);
        /// <summary>
        /// Transforms points from one coordinate system to another coordinate system in an input image.
        /// </summary>
        /// <param name="hPage">page handle [in] </param>
        /// <param name="iiDst">destination image place [in] </param>
        /// <param name="iiSrc">Source image index [in] </param>
        /// <param name="pPoint">An array of points to be transformed [in,out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformCoordinates(IntPtr hPage, IMAGEINDEX iiDst, IMAGEINDEX iiSrc, POINT[] pPoint)
        {
            // The point count comes from the array itself, so the engine transforms every element
            // in place. A null array throws before any native call.
            return _kRecTransformCoordinates(hPage, iiDst, iiSrc, pPoint.Length, pPoint);
        }

        /// <summary>
        /// kRecTransformImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);
        /// <summary>
        /// kRecTransformImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);
        /// <summary>
        /// kRecTransformImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);
        /// <summary>
        /// kRecTransformImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);
        /// <summary>
        /// Transforms image/zone from input image to the base image defined by source rectangle coordinates and destination image dimension. []
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pSrcRect">source rectangle to be transformed [in] </param>
        /// <param name="pDstSize">The dimensions of final transformed image [in] </param>
        /// <param name="BitsPerPixel">bitdepth of transformed image [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect, SIZE pDstSize, ushort BitsPerPixel, out IntPtr phPageOut)
        {
            // The structures are passed by ref. The overloads below pass IntPtr.Zero to leave out
            // the rectangle, the size, or both.
            return _kRecTransformImg(sid, hPage, iiImg, ref pSrcRect, ref pDstSize, BitsPerPixel, out phPageOut);
        }

        /// <summary>
        /// Transforms the whole source image to a base image with the given destination image dimensions.
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pDstSize">The dimensions of final transformed image [in] </param>
        /// <param name="BitsPerPixel">bitdepth of transformed image [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, SIZE pDstSize, ushort BitsPerPixel, out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, IntPtr.Zero, ref pDstSize, BitsPerPixel, out phPageOut);
        }

        /// <summary>
        /// Transforms image/zone from input image to the base image defined by source rectangle coordinates and keeps the dimensions as same as source. 
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pSrcRect">source rectangle to be transformed [in] </param>
        /// <param name="BitsPerPixel">bitdepth of transformed image [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect, ushort BitsPerPixel, out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, ref pSrcRect, IntPtr.Zero, BitsPerPixel, out phPageOut);
        }

        /// <summary>
        /// Transforms whole source image to a base image keeping the same dimensions.
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="BitsPerPixel">bitdepth of transformed image [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ushort BitsPerPixel, out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, IntPtr.Zero, IntPtr.Zero, BitsPerPixel, out phPageOut);
        }

        /// <summary>
        /// kRecTransformImgPalette wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, out IntPtr phPageOut);
        /// <summary>
        /// kRecTransformImgPalette wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, out IntPtr phPageOut);
        /// <summary>
        /// kRecTransformImgPalette wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, out IntPtr phPageOut);
        /// <summary>
        /// kRecTransformImgPalette wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, out IntPtr phPageOut);
        /// <summary>
        /// Transforms a zone from the source image to image referred as palette with/without rectangle given. []
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pSrcRect">source rectangle to be transformed [in] </param>
        /// <param name="pDstSize">The dimensions of final transformed image [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect, SIZE pDstSize, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, ref pSrcRect, ref pDstSize, out phPageOut);
        }

        /// <summary>
        /// Transforms the whole source image to image referred as palette with the given destination image dimensions.
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pDstSize">The dimensions of final transformed image [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, SIZE pDstSize, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, IntPtr.Zero, ref pDstSize, out phPageOut);
        }

        /// <summary>
        /// Transforms a zone from the source image to image referred as palette keeping the dimensions as same as source. 
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pSrcRect">source rectangle to be transformed [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, ref pSrcRect, IntPtr.Zero, out phPageOut);
        }

        /// <summary>
        /// Transforms whole source image to image referred as palette keeping the same dimensions.
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="phPageOut">handle to transformed page [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, IntPtr.Zero, IntPtr.Zero, out phPageOut);
        }

        /// <summary>
        /// kRecDetectBook wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecDetectBook", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecDetectBook(int sid, IntPtr hPage, [In, Out] CUT_INFO info);
        /// <summary>
        /// Finds the area to remove for a book or magazine page.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPage">Image handle [in] </param>
        /// <param name="info">cut info information [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        ///
        public static RECERR kRecDetectBook(int sid, IntPtr hPage, out CUT_INFO info)
        {
            // The structure is created here and given to the native call, which fills it.
            info = new CUT_INFO();
            return _kRecDetectBook(sid, hPage, info);
        }

        /// <summary>
        /// kRecPutImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecPutImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, byte[] pBitmap, IntPtr hPage, int xDst, int yDst, ref SIZE pDstSize);
        /// <summary>
        /// kRecPutImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecPutImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, byte[] pBitmap, IntPtr hPage, int xDst, int yDst, IntPtr pDstSize);
        /// <summary>
        /// kRecPutImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecPutImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, IntPtr pBitmap, IntPtr hPage, int xDst, int yDst, ref SIZE pDstSize);
        /// <summary>
        /// kRecPutImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecPutImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, IntPtr pBitmap, IntPtr hPage, int xDst, int yDst, IntPtr pDstSize);
        /// <summary>
        /// Processes an input bitmap/scan image for further processing. This function also transforms from one coordinate system to another.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pImg">Specifies the information about the image like bytes per pixel etc.</param>
        /// <param name="pBitmap">source image captured [in] </param>
        /// <param name="hPage">Handle to destination image [out] </param>
        /// <param name="xDst">x -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="yDst">y -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="pDstSize">Structure of SIZE specifying the size of destination image [in] </param>
        public static RECERR kRecPutImgArea(int sid, IMG_INFO pImg, byte[] pBitmap, IntPtr hPage, int xDst, int yDst, SIZE pDstSize)
        {
            return _kRecPutImgArea(sid, pImg, pBitmap, hPage, xDst, yDst, ref pDstSize);
        }

        /// <summary>
        /// Processes an input bitmap/scan image for further processing. This function also transforms from one coordinate system to another.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pImg">Specifies the information about the image like bytes per pixel etc.</param>
        /// <param name="pBitmap">source image captured [in] </param>
        /// <param name="hPage">Handle to destination image [out] </param>
        /// <param name="xDst">x -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="yDst">y -coordinate in destination image where you want to start writing the bitmap [in] </param>
        public static RECERR kRecPutImgArea(int sid, IMG_INFO pImg, byte[] pBitmap, IntPtr hPage, int xDst, int yDst)
        {
            return _kRecPutImgArea(sid, pImg, pBitmap, hPage, xDst, yDst, IntPtr.Zero);
        }

        /// <summary>
        /// Converts a .NET bitmap into a OmniPage Bitmap and calls kRecPutImgArea.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pBitmap">Source .NET bitmap captured [in] </param>
        /// <param name="hPage">Handle to destination image [out] </param>
        /// <param name="xDst">x -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="yDst">y -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="hasSize">whether pDstSize is used [in] </param>
        /// <param name="pDstSize">Structure of SIZE specifying the size of destination image [in] </param>
        private static RECERR kRecPutImgArea(int sid, System.Drawing.Bitmap pBitmap, IntPtr hPage, int xDst, int yDst, bool hasSize, SIZE pDstSize)
        {
            // The bits stay locked in their native pixel format, so Scan0 and Stride describe
            // GDI+'s own memory layout. The engine reads directly from that memory, so it must
            // stay locked until the call returns, and the finally block only releases it after
            // that.
            System.Drawing.Imaging.BitmapData bd = pBitmap.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0),
                pBitmap.Size), ImageLockMode.ReadOnly, pBitmap.PixelFormat);
            try
            {
                // Scan0 points into the locked GDI+ memory and is only valid until UnlockBits.
                IntPtr ptrdata = bd.Scan0;
                IMG_INFO pImg = new IMG_INFO();
                pImg.DummyS = IntPtr.Zero;
                // The stride is passed through unchanged. GDI+ rows are 4-byte aligned; for
                // example, a 1-bit row 100 pixels wide uses 13 bytes of data padded to 16, which
                // matches the PAD_DWORDBOUNDARY set below.
                pImg.BytesPerLine = (UInt32)bd.Stride;
                if (pBitmap.PixelFormat == PixelFormat.Format1bppIndexed)
                {
                    pImg.BitsPerPixel = (ushort)(1);
                }
                else if (pBitmap.PixelFormat == PixelFormat.Format4bppIndexed)
                {
                    pImg.BitsPerPixel = (ushort)(4);
                }
                else if (pBitmap.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    pImg.BitsPerPixel = (ushort)(8);
                }
                else if (pBitmap.PixelFormat == PixelFormat.Format24bppRgb)
                {
                    pImg.BitsPerPixel = (ushort)(24);
                }
                else if (pBitmap.PixelFormat == PixelFormat.Format32bppArgb)
                {
                    pImg.BitsPerPixel = (ushort)(32);
                }
                else
                {
                    // Any pixel format other than the five listed is rejected before any engine
                    // call. The finally block still unlocks the bitmap.
                    return RECERR.RECERR_UnsupportedPixelFormat;
                }

                // if it's not a bw image, we may need to specify a palette 
                if (pImg.BitsPerPixel == 1 || pImg.BitsPerPixel == 24 || pImg.BitsPerPixel == 32)
                    pImg.IsPalette = false;
                else if (pImg.BitsPerPixel == 4)
                    pImg.IsPalette = true;
                else   // 8bpp image
                {
                    ColorPalette palette = pBitmap.Palette;
                    // A missing palette or one with a size other than 256 is sent as a non-palette
                    // 8-bit image, which the engine takes as grayscale.
                    if (palette == null || palette.Entries.Length != 256)
                        pImg.IsPalette = false;  // should not happen. Was grayscale since no palette was found
                    else if (palette != null && (palette.Entries.Length == 256))
                    {
                        pImg.IsPalette = false; // assume grayscale until we find otherwise
                        for (int i = 0; i < palette.Entries.Length; i++)
                        {
                            Color col = palette.Entries[i];
                            // check for grayscale, since that is allowed
                            if (col.R != i || col.G != i || col.B != i)
                            {
                                pImg.IsPalette = true;
                                break;
                            }
                        }
                    }
                }

                pImg.Size = new SIZE();
                pImg.Size.cx = pBitmap.Width;
                pImg.Size.cy = pBitmap.Height;

                pImg.DPI = new SIZE();
                // The resolution is truncated to an integer, so 299.9 dpi becomes 299.
                pImg.DPI.cx = (int)pBitmap.HorizontalResolution;
                pImg.DPI.cy = (int)pBitmap.VerticalResolution;

                // A derived settings collection carries the GDI+-compatible image format, so the
                // caller's sid is left unchanged. The collection is deleted right after the call,
                // whatever that call returns.
                int newsettings = kRecCreateSettingsCollection(sid);
                kRecSetImgFormat(newsettings, IMG_LINEORDER.TOP_DOWN, IMG_PADDING.PAD_DWORDBOUNDARY, IMG_RGBORDER.COLOR_BGR);

                // hasSize chooses between passing the size by ref and passing IntPtr.Zero when no
                // size is given.
                RECERR err = (hasSize) ? _kRecPutImgArea(newsettings, pImg, ptrdata, hPage, xDst, yDst, ref pDstSize) :
                    _kRecPutImgArea(newsettings, pImg, ptrdata, hPage, xDst, yDst, IntPtr.Zero);
                kRecDeleteSettingsCollection(newsettings);

                return err;
            }
            finally
            {
                pBitmap.UnlockBits(bd);
            }
        }

        /// <summary>
        /// Coarse interface to kRecPutImgArea, converts a .NET bitmap into a OmniPage Bitmap.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pBitmap">Source .NET bitmap captured [in] </param>
        /// <param name="hPage">Handle to destination image [out] </param>
        /// <param name="xDst">x -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="yDst">y -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="pDstSize">Structure of SIZE specifying the size of destination image [in] </param>
        public static RECERR kRecPutImgArea(int sid, System.Drawing.Bitmap pBitmap, IntPtr hPage, int xDst, int yDst, SIZE pDstSize)
        {
            // This always passes the given size.
            return kRecPutImgArea(sid, pBitmap, hPage, xDst, yDst, true, pDstSize);
        }

        /// <summary>
        /// Coarse interface to kRecPutImgArea, converts a .NET bitmap into a OmniPage Bitmap.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="pBitmap">Source .NET bitmap captured [in] </param>
        /// <param name="hPage">Handle to destination image [out] </param>
        /// <param name="xDst">x -coordinate in destination image where you want to start writing the bitmap [in] </param>
        /// <param name="yDst">y -coordinate in destination image where you want to start writing the bitmap [in] </param>
        public static RECERR kRecPutImgArea(int sid, System.Drawing.Bitmap pBitmap, IntPtr hPage, int xDst, int yDst)
        {
            // The zero SIZE is never sent, because hasSize is false and IntPtr.Zero is passed
            // instead.
            return kRecPutImgArea(sid, pBitmap, hPage, xDst, yDst, false, new SIZE());
        }

        /// <summary>
        /// kRecGetImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, [In, Out] IMG_INFO pImg, out IntPtr pBitmap);
        /// <summary>
        /// kRecGetImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, [In, Out] IMG_INFO pImg, out IntPtr pBitmap);
        /// <summary>
        /// kRecGetImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, [In, Out] IMG_INFO pImg, out IntPtr pBitmap);
        /// <summary>
        /// kRecGetImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, [In, Out] IMG_INFO pImg, out IntPtr pBitmap);
        /// <summary>
        /// Converts an OmniPage Bitmap into a .NET bitmap.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Handle to source image [out] </param>
        /// <param name="iiImg">Source image place </param>
        /// <param name="pSrcRect">Structure of RECT specifying the rectangle to process [in] </param>
        /// <param name="pDstSize">Structure of SIZE specifying the size of bitmap that is returned [in] </param>
        /// <param name="pImg">Specifies the information about the image like bytes per pixel etc.</param>
        /// <param name="pBitmap">Destination .NET bitmap [in,out] </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, RECT pSrcRect, SIZE pDstSize, out IMG_INFO pImg, out byte[] pBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr byteArray;
            RECERR errcode = _kRecGetImgArea(sid, hPageIn, iiImg, ref pSrcRect, ref pDstSize, pImg, out byteArray);
            // A failed call gives no buffer: nothing is copied or freed, and pBitmap is null.
            if (byteArray == IntPtr.Zero)
            {
                pBitmap = null;
                return errcode;
            }
            // The copy length is derived from the IMG_INFO the engine filled: BytesPerLine times
            // the number of rows. For example, 1000 × 800 gives 800,000 bytes.
            int bufferSize =  (int)(pImg.BytesPerLine * pImg.Size.cy);
            pBitmap = new byte[bufferSize];
            // The data is copied into a managed array before the native buffer is freed, so the
            // returned bytes stay valid after _kRecFree.
            Marshal.Copy(byteArray, pBitmap, 0, bufferSize);
            _kRecFree(byteArray);
            return errcode;
        }

        /// <summary>
        /// Converts an OmniPage Bitmap into a .NET bitmap.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Handle to source image [out] </param>
        /// <param name="iiImg">Source image place </param>
        /// <param name="pDstSize">Structure of SIZE specifying the size of bitmap that is returned [in] </param>
        /// <param name="pImg">Specifies the information about the image like bytes per pixel etc.</param>
        /// <param name="pBitmap">Destination .NET bitmap [in,out] </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, SIZE pDstSize, out IMG_INFO pImg, out byte[] pBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr byteArray;
            RECERR errcode = _kRecGetImgArea(sid, hPageIn, iiImg, IntPtr.Zero, ref pDstSize, pImg, out byteArray);
            if (byteArray == IntPtr.Zero)
            {
                pBitmap = null;
                return errcode;
            }
            int bufferSize =  (int)(pImg.BytesPerLine * pImg.Size.cy);
            pBitmap = new byte[bufferSize];
            Marshal.Copy(byteArray, pBitmap, 0, bufferSize);
            _kRecFree(byteArray);
            return errcode;
        }

        /// <summary>
        /// Converts an OmniPage Bitmap into a .NET bitmap.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Handle to source image [out] </param>
        /// <param name="iiImg">Source image place </param>
        /// <param name="pSrcRect">Structure of RECT specifying the rectangle to process [in] </param>
        /// <param name="pImg">Specifies the information about the image like bytes per pixel etc.</param>
        /// <param name="pBitmap">Destination .NET bitmap [in,out] </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, RECT pSrcRect, out IMG_INFO pImg, out byte[] pBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr byteArray;
            RECERR errcode = _kRecGetImgArea(sid, hPageIn, iiImg, ref pSrcRect, IntPtr.Zero, pImg, out byteArray);
            if (byteArray == IntPtr.Zero)
            {
                pBitmap = null;
                return errcode;
            }
            int bufferSize =  (int)(pImg.BytesPerLine * pImg.Size.cy);
            pBitmap = new byte[bufferSize];
            Marshal.Copy(byteArray, pBitmap, 0, bufferSize);
            _kRecFree(byteArray);
            return errcode;
        }

        /// <summary>
        /// Converts an OmniPage Bitmap into a .NET bitmap.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Handle to source image [out] </param>
        /// <param name="iiImg">Source image place </param>
        /// <param name="pImg">Specifies the information about the image like bytes per pixel etc.</param>
        /// <param name="pBitmap">Destination .NET bitmap [in,out] </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, out IMG_INFO pImg, out byte[] pBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr byteArray;
            RECERR errcode = _kRecGetImgArea(sid, hPageIn, iiImg, IntPtr.Zero, IntPtr.Zero, pImg, out byteArray);
            if (byteArray == IntPtr.Zero)
            {
                pBitmap = null;
                return errcode;
            }
            int bufferSize =  (int)(pImg.BytesPerLine * pImg.Size.cy);
            pBitmap = new byte[bufferSize];
            Marshal.Copy(byteArray, pBitmap, 0, bufferSize);
            _kRecFree(byteArray);
            return errcode;
        }

        private static RECERR ConvertImg2Bitmap(int sid, IntPtr hPage, IMAGEINDEX iiImg, IMG_INFO pImg, IntPtr byteArray, out Bitmap bmp)
        {
            RECERR errcode = RECERR.REC_OK;
            PixelFormat format;
            int formatIndex = 0; // 1 palette, 2 greyscale, 3 4bpp palette, 4 bw
            // The mapping is as follows. A palette is valid only with 4 or 8 bits. Without a
            // palette, 1, 8, 24 and 32 bits are accepted. Every other combination returns an error
            // with bmp set to null.
            if (pImg.IsPalette)
            {
                if (pImg.BitsPerPixel == 4)
                {
                    format = PixelFormat.Format4bppIndexed;
                    formatIndex = 3;
                }
                else if (pImg.BitsPerPixel == 8)
                {
                    format = PixelFormat.Format8bppIndexed;
                    formatIndex = 1;
                }
                else
                {
                    errcode = RECERR.RECERR_UnsupportedBitsPerPixel;
                    bmp = null;
                    return errcode;
                }
            }
            else
            {
                if (pImg.BitsPerPixel == 1)
                {
                    format = PixelFormat.Format1bppIndexed;
                    formatIndex = 4;
                }
                else if (pImg.BitsPerPixel == 8)
                {
                    format = PixelFormat.Format8bppIndexed;
                    formatIndex = 2;
                }
                else if (pImg.BitsPerPixel == 24)
                    format = PixelFormat.Format24bppRgb;
                else if (pImg.BitsPerPixel == 32)
                    format = PixelFormat.Format32bppArgb;
                else
                {
                    errcode = RECERR.RECERR_UnsupportedBitsPerPixel;
                    bmp = null;
                    return errcode;
                }
            }

            // The new Bitmap has the engine image's width, height and mapped pixel format. The raw
            // rows are then copied in with the same stride, BytesPerLine.
            bmp = new Bitmap(pImg.Size.cx, pImg.Size.cy, format);
            BitmapData bd = new BitmapData();
            bd.Scan0 = byteArray;
            bd.Height = pImg.Size.cy;
            bd.Width = pImg.Size.cx;
            bd.Stride = (int)pImg.BytesPerLine;
            BitmapData bd2 = bmp.LockBits(new Rectangle(0, 0, pImg.Size.cx, pImg.Size.cy), ImageLockMode.WriteOnly, format, bd);
            try
            {
                // Exactly BytesPerLine * height bytes are copied. For example, a stride of 2480
                // bytes over 3508 rows copies 8,699,840 bytes.
                MoveMemory(bd2.Scan0, byteArray, (int)(pImg.BytesPerLine * pImg.Size.cy));
            }
            finally
            {
                bmp.UnlockBits(bd2);
            }

            // The DPI reported by the engine is carried into the Bitmap so that its physical size
            // is kept.
            bmp.SetResolution(pImg.DPI.cx, pImg.DPI.cy);

            // formatIndex is 0 only for 24-bit and 32-bit images, which have no palette to fill.
            if (formatIndex != 0)
            {
                // Bitmap.Palette returns a copy, so the entries are edited on that copy and then
                // written back with the assignment below. Without that assignment the changes
                // would be lost.
                ColorPalette bmpPalette = bmp.Palette;
                // Palette entries are read from the engine three bytes at a time, in R, G, B
                // order. For example, entry 2 uses bytes 6, 7 and 8.
                if (formatIndex == 1)  // native palette processing, grab the destpalette
                {
                    byte[] natPalette;
                    errcode = kRecGetImgPalette(sid, hPage, iiImg, out natPalette);

                    for (int i = 0; i < 256; i++)
                        bmpPalette.Entries[i] = Color.FromArgb(natPalette[i * 3], natPalette[i * 3 + 1], natPalette[i * 3 + 2]);
                }
                else if (formatIndex == 2)  // greyscale
                {
                    int c = 0;
                    for (int i = 0; i < 256; i++)
                    {
                        c = i; // lsb
                        bmpPalette.Entries[i] = Color.FromArgb(c, c, c);
                    }
                }
                else if (formatIndex == 3)  // 4bpp palette
                {
                    byte[] natPalette;
                    errcode = kRecGetImgPalette(sid, hPage, iiImg, out natPalette);

                    for (int i = 0; i < 16; i++)
                        bmpPalette.Entries[i] = Color.FromArgb(natPalette[i * 3], natPalette[i * 3 + 1], natPalette[i * 3 + 2]);

                }
                else  // 1bpp
                {
                    // For 1-bit images, index 0 is white and index 1 is black.
                    bmpPalette.Entries[0] = Color.White;
                    bmpPalette.Entries[1] = Color.Black;
                }

                bmp.Palette = bmpPalette;
            }

            return errcode;
        }

        private static RECERR GetImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg, bool hasRect, RECT pSrcRect, bool hasSize,
            SIZE pDstSize, out IMG_INFO pImg, out Bitmap bmp)
        {
            // the formatting needs to be in a known state, we change it temporarily if needed
            IMG_LINEORDER LineOrder;
            IMG_PADDING Padding;
            IMG_RGBORDER RGBOrder;
            RECERR formatErr = kRecGetImgFormat(sid, out LineOrder, out Padding, out RGBOrder);

            bool createdSettings = false;
            int newsid = sid;
            // The conversion below copies rows straight into a GDI+ bitmap, so the engine must
            // produce top-down rows padded to 4-byte boundaries with blue-green-red byte order,
            // which is the GDI+ layout. If the caller's settings already match, they are used as
            // they are; otherwise a derived collection is changed, leaving the caller's sid
            // untouched.
            if (!(LineOrder == IMG_LINEORDER.TOP_DOWN && Padding == IMG_PADDING.PAD_DWORDBOUNDARY &&
                RGBOrder == IMG_RGBORDER.COLOR_BGR))
            {
                newsid = kRecCreateSettingsCollection(sid);
                createdSettings = true;
                kRecSetImgFormat(newsid, IMG_LINEORDER.TOP_DOWN, IMG_PADDING.PAD_DWORDBOUNDARY, IMG_RGBORDER.COLOR_BGR);
            }
            
            RECERR areaErr; IntPtr imgBuffer;
            pImg = new IMG_INFO();
            // The single & evaluates both flags; on bools this gives the same result as &&. The
            // four branches choose between passing a structure by ref and passing IntPtr.Zero,
            // which the native side treats as "not given".
            if (hasRect & hasSize)
                areaErr = _kRecGetImgArea(newsid, hPage, iiImg, ref pSrcRect, ref pDstSize, pImg, out imgBuffer);
            else if (hasRect)
                areaErr = _kRecGetImgArea(newsid, hPage, iiImg, ref pSrcRect, IntPtr.Zero, pImg, out imgBuffer);
            else if (hasSize)
                areaErr =_kRecGetImgArea(newsid, hPage, iiImg, IntPtr.Zero, ref pDstSize, pImg, out imgBuffer);
            else
                areaErr = _kRecGetImgArea(newsid, hPage, iiImg, IntPtr.Zero, IntPtr.Zero, pImg, out imgBuffer);

            // now we have a BMP buffer with the required info we can (possibly) delete our settings setid
            RECERR convertErr = ConvertImg2Bitmap(newsid, hPage, iiImg, pImg, imgBuffer, out bmp);
            // The native buffer is released only after ConvertImg2Bitmap has copied it into the
            // Bitmap. Freeing it earlier would leave the copy reading released memory.
            _kRecFree(imgBuffer);
            // The temporary settings collection is deleted only after conversion, because
            // ConvertImg2Bitmap reads the palette through newsid. It is deleted only when this
            // method created it, so the caller's sid is never removed.
            if (createdSettings)
            {
                kRecDeleteSettingsCollection(newsid);
            }

            // This order is important: the first error encountered is returned.
            RECERR errcode = RECERR.REC_OK;
            // Each step runs even if an earlier one failed, but only the first failure is
            // reported. For example, a failed format query hides a later conversion error.
            if (formatErr != RECERR.REC_OK)
                errcode = formatErr;
            if (errcode == RECERR.REC_OK)
                errcode = areaErr;
            if (errcode == RECERR.REC_OK)
                errcode = convertErr;
            return errcode;
        }

        /// <summary>
        /// Processes an input image and returns the output image to to the application in .NET Bitmap object.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Source image handle [in] </param>
        /// <param name="iiImg">Source image place [in] </param>
        /// <param name="pSrcRect">RECT Specifies the rectangular zone in source image to be transformed. A null rectangle implies entire page </param>
        /// <param name="pDstSize">SIZE specifies the dimension of output image. A size with cx = cy = 0 means the image will be same size as input image.</param>
        /// <param name="pImg">Specifies the information about the resulting image.</param>
        /// <param name="bmp">resulting image as Bitmap object. </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, RECT pSrcRect, SIZE pDstSize, out IMG_INFO pImg, out Bitmap bmp)
        {
            return GetImgArea(sid, hPageIn, iiImg, true, pSrcRect, true, pDstSize, out pImg, out bmp);
        }

        /// <summary>
        /// Processes an input image and returns the output image to to the application in .NET Bitmap object.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Source image handle [in] </param>
        /// <param name="iiImg">Source image place [in] </param>
        /// <param name="pDstSize">SIZE specifies the dimension of output image. A size with cx = cy = 0 means the image will be same size as input image.</param>
        /// <param name="pImg">Specifies the information about the resulting image.</param>
        /// <param name="bmp">resulting image as Bitmap object. </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, SIZE pDstSize, out IMG_INFO pImg, out Bitmap bmp)
        {
            // The RECT value is ignored because hasRect is false, so the whole image is used.
            return GetImgArea(sid, hPageIn, iiImg, false, new RECT(), true, pDstSize, out pImg, out bmp);
        }

        /// <summary>
        /// Processes an input image and returns the output image to to the application in .NET Bitmap object.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Source image handle [in] </param>
        /// <param name="iiImg">Source image place [in] </param>
        /// <param name="pSrcRect">RECT Specifies the rectangular zone in source image to be transformed. A null rectangle implies entire page </param>
        /// <param name="pImg">Specifies the information about the resulting image.</param>
        /// <param name="bmp">resulting image as Bitmap object. </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, RECT pSrcRect, out IMG_INFO pImg, out Bitmap bmp)
        {
            // The SIZE value is ignored because hasSize is false, so the output size follows the
            // source.
            return GetImgArea(sid, hPageIn, iiImg, true, pSrcRect, false, new SIZE(), out pImg, out bmp);
        }

        /// <summary>
        /// Processes an input image and returns the output image to to the application in .NET Bitmap object.
        /// </summary>
        /// <param name="sid">Engine settings [in] </param>
        /// <param name="hPageIn">Source image handle [in] </param>
        /// <param name="iiImg">Source image place [in] </param>
        /// <param name="pImg">Specifies the information about the resulting image.</param>
        /// <param name="bmp">resulting image as Bitmap object. </param>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, out IMG_INFO pImg, out Bitmap bmp)
        {
            // Both the rectangle and the size are left out, so the whole image is returned at its
            // source size.
            return GetImgArea(sid, hPageIn, iiImg, false, new RECT(), false, new SIZE(), out pImg, out bmp);
        }

        /// <summary>
        /// kRecStartReadImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecStartReadImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecStartReadImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, IMG_ROTATE imgRotation, out ushort pBytes);
        /// <summary>
        /// kRecStartReadImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecStartReadImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecStartReadImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pRect, IMG_ROTATE imgRotation, out ushort pBytes);
        /// <summary>
        /// Provides a quick way of getting image information and starts reading an image into a buffer in memory. []
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="pRect">rectangle of image [in] </param>
        /// <param name="imgRotation">image rotation info [in] </param>
        /// <param name="pBytes">bytes read [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        [Obsolete("Insecure for managed code. Use the more advanced kRecGetImgArea function.")]
        public static RECERR kRecStartReadImg(
             int sid,
             IntPtr hPage,
            IMAGEINDEX iiImg,
            RECT pRect,
            IMG_ROTATE imgRotation,
            out System.UInt16 pBytes)
        {
            return _kRecStartReadImg(sid, hPage, iiImg, ref pRect, imgRotation, out pBytes);
        }

        /// <summary>
        /// Provides a quick way of getting image information and starts reading an image into a buffer.
        /// </summary>
        /// <param name="sid">enginne settings [in] </param>
        /// <param name="hPage">Input page handle [in] </param>
        /// <param name="iiImg">Image index [in] </param>
        /// <param name="imgRotation">image rotation info [in] </param>
        /// <param name="pBytes">bytes read [out] </param>
        /// <returns>enumeration refering to error codes. </returns>
        [Obsolete("Insecure for managed code. Use the more advanced kRecGetImgArea function.")]
        public static RECERR kRecStartReadImg(
            int sid,
            IntPtr hPage,
            IMAGEINDEX iiImg,
            IMG_ROTATE imgRotation,
            out System.UInt16 pBytes)
        {
            return _kRecStartReadImg(sid, hPage, iiImg, IntPtr.Zero, imgRotation, out pBytes);
        }
    }
}
