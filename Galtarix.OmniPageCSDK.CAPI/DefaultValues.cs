using System;

namespace Galtarix.OmniPageCSDK.CAPI
{
    /// <summary>
    /// This is a class that allows the application user to retrieve one or more 
    /// default values for any OmniPage Capture SDK setting. 
    /// </summary>
    /// 
    /// <remarks>
    /// Frequently, application users need to know a particular Settings default 
    /// value and its attributes (e.g., minimum, maximum, etc.). Since the default 
    /// values for Settings are stored in the Settings class instance, and the 
    /// attributes are stored in the DSSCDK.dll file, the DefaultValues class provides 
    /// a convenient way to retrieve both.
    /// </remarks>
    /// 
    public sealed class DefaultValues
    {
        /// <summary>
        /// Maps a setting's native type to the matching typed default getter and boxes the result
        /// as object. Callers must unbox to the exact type the getter returns, so a new STSTYPES
        /// member needs a case here or it falls to the exception.
        /// </summary>
        internal static object GetDefaultValue(IntPtr settingHandle,
                                               ArgTypes.STSTYPES settingType)
        {
            // STS_I2 and STS_I4 share the integer getter, so a 16-bit setting also comes back as
            // the same boxed type as a 32-bit one, not as a short.
            switch (settingType)
            {
                case ArgTypes.STSTYPES.STS_I2:
                case ArgTypes.STSTYPES.STS_I4:
                    return Settings.GetIntegerDefault(settingHandle);
                case ArgTypes.STSTYPES.STS_BOOL:
                    return Settings.GetBoolDefault(settingHandle);
                case ArgTypes.STSTYPES.STS_R8:
                    return Settings.GetDoubleDefault(settingHandle);
                case ArgTypes.STSTYPES.STS_STR:
                    return Settings.GetStringDefault(settingHandle);
                case ArgTypes.STSTYPES.STS_STRW:
                    return Settings.GetUnicodeStringDefault(settingHandle);
                // The extended bool array type is read with the same getter as the plain one.
                case ArgTypes.STSTYPES.STS_BOOLARR:
                case ArgTypes.STSTYPES.STS_BOOLARREXT:
                    return Settings.GetBoolArrayDefault(settingHandle);
                case ArgTypes.STSTYPES.STS_R8ARR:
                    return Settings.GetDoubleArrayDefault(settingHandle);
                case ArgTypes.STSTYPES.STS_I2ARR:
                case ArgTypes.STSTYPES.STS_I4ARR:
                    return Settings.GetIntegerArrayDefault(settingHandle);
                // Any type without a case, including a type that may be added later, throws
                // SettingTypeException carrying the enum name rather than returning null.
                default:
                    throw new SettingTypeException(settingType.ToString());

            }
        }

        /// <summary>
        /// Element-level counterpart of GetDefaultValue. Only array types are accepted, so asking
        /// for an element of a scalar or string setting throws SettingTypeException. The index is
        /// passed through unchecked, and range handling is left to the Settings getters.
        /// </summary>
        internal static object GetDefaultArrayValue(IntPtr settingHandle,
                                                    ArgTypes.STSTYPES settingType,
                                                    int index)
        {
            // The groupings must stay in step with GetDefaultValue so that the whole-array and
            // single-element lookups agree on each type.
            switch (settingType)
            {
                case ArgTypes.STSTYPES.STS_I2ARR:
                case ArgTypes.STSTYPES.STS_I4ARR:
                    return Settings.GetIntegerArrayElementDefault(settingHandle, index);
                case ArgTypes.STSTYPES.STS_BOOLARR:
                case ArgTypes.STSTYPES.STS_BOOLARREXT:
                    return Settings.GetBoolArrayElementDefault(settingHandle, index);
                case ArgTypes.STSTYPES.STS_R8ARR:
                    return Settings.GetDoubleArrayElementDefault(settingHandle, index);
                default:
                    throw new SettingTypeException(settingType.ToString());
            }
        }

        /// <summary>
        /// This indexer property returns the default value of a certain
        /// Settings instance, given the Setting instance.
        /// </summary>
        public object this[Setting setting]
        {
            get
            {
                // Delegates to the Setting object, so this indexer never touches a handle or the
                // type switch in this class.
                return setting.Default;
            }
        }

        /// <summary>
        /// This indexer property returns the default value of a certain
        /// element of the array setting specified, given the Setting instance
        /// and the element index.
        /// </summary>
        public object this[Setting setting, int index]
        {
            get
            {
                // The index is passed as given; bounds and type checks belong to
                // Setting.GetElementDefault.
                return setting.GetElementDefault(index);
            }
        }

        /// <summary>
        /// This indexer property returns the default value of a certain
        /// Settings instance, given the Setting name.
        /// </summary>
        public object this[string settingName]
        {
            get
            {
                // The handle is resolved by name first, and the type is then read from that
                // handle, so an unknown name fails in this lookup before any type dispatch.
                IntPtr settingHandle = Settings.GetStrictSettingHandle(settingName);
                ArgTypes.STSTYPES settingType = Settings.GetSettingType(settingHandle);
                return GetDefaultValue(settingHandle, settingType);
            }
        }

        /// <summary>
        /// This indexer property returns the default value of a certain
        /// element of the array setting specified, given the Setting name and 
        /// the element index.
        /// </summary>
        public object this[string settingName, int index]
        {
            get
            {
                // Same name-to-handle-to-type order as the single-value indexer, then an element
                // lookup that throws for non-array types.
                IntPtr settingHandle = Settings.GetStrictSettingHandle(settingName);
                ArgTypes.STSTYPES settingType = Settings.GetSettingType(settingHandle);
                return GetDefaultArrayValue(settingHandle, settingType, index);
            }
        }

        /// <summary>
        /// This indexer property returns the default value of a certain
        /// Settings instance, given the Setting handle.
        /// </summary>
        public object this[IntPtr settingHandle]
        {
            get
            {
                // The caller's handle is used as is, with no name lookup, so its validity depends
                // entirely on where it came from.
                ArgTypes.STSTYPES settingType = Settings.GetSettingType(settingHandle);
                return GetDefaultValue(settingHandle, settingType);
            }
        }

        /// <summary>
        /// This indexer property returns the default value of a certain
        /// element of the array setting specified, given the Setting handle 
        /// and the element index.
        /// </summary>
        public object this[IntPtr settingHandle, int index]
        {
            get
            {
                // The type is read from the handle before dispatch; a scalar handle with an index
                // throws SettingTypeException.
                ArgTypes.STSTYPES settingType = Settings.GetSettingType(settingHandle);
                return GetDefaultArrayValue(settingHandle, settingType, index);
            }
        }

        /// <summary>
        /// This property returns the default OCR timeout value.
        /// </summary>
        public uint TimeOut
        {
            get
            {
                // Every typed property below reads a fixed slot of Settings.handles or
                // Settings.handlesPlus. Its meaning rests on the position of that slot, so
                // reordering either table silently changes what each property returns. The integer
                // default is cast to uint without a range check, so a negative value wraps around.
                return (uint)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.TimeOut]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether or not special 
        /// processing is to be applied to detect tables without lines.
        /// </summary>
        public bool NonGriddedTableDetection
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.NonGriddedTableDetection]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether or not hard
        /// image areas should be formatted as a single column.
        /// When set to true, overrides even the Columns Setting with value 
        /// “1”. When false, the value of the Columns Setting is used for formatting.
        /// </summary>
        public bool ForceSingleColumn
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.ForceSingleColumn]);
            }
        }

        /// <summary>
        /// This property returns the default value of the page description.
        /// </summary>
        public ArgTypes.PAGEDESCRIPTION PageDescription
        {
            get
            {
                // Integer defaults are cast straight to the enum. A value with no matching named
                // member is still returned as that enum.
                return (ArgTypes.PAGEDESCRIPTION)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.PageDescription]);
            }
        }

        /// <summary>
        /// This property returns the default value of resolution adaptation 
        /// allowing for faster OCR processing.
        /// </summary>
        public bool ImageDownsample
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.ImageDownsample]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether or not the 
        /// current image should be saved and made accessible to the user
        /// after OCR is complete.
        /// </summary>
        public bool PreserveOriginalImage
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.PreserveOriginalImage]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether or not the 
        /// input image needs to be upscaled
        /// before sending it to the recognition process.
        /// </summary>
        public bool FaxCorrection
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.FaxCorrection]);
            }
        }

        /// <summary>
        /// This property returns the default thumbnail image parameters. 
        /// Definitions include image size in pixels and the number of bits 
        /// per pixel determining color depth.
        /// </summary>
        public ArgTypes.IMG_INFO ThumbnailImageInfo
        {
            get
            {
                // Three separate defaults are combined into one struct: bits per pixel from slot
                // 7, width from slot 8 and height from slot 9. Any other IMG_INFO fields keep
                // their zero-initialized values.
                ArgTypes.IMG_INFO imgInfo = new ArgTypes.IMG_INFO();
                // Narrowing to ushort keeps only the low 16 bits, so a value of 65536 would read
                // as 0.
                imgInfo.BitsPerPixel = (ushort)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ThumbnailImageInfoBPP]);
                imgInfo.Size.cx = Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ThumbnailImageInfoX]);
                imgInfo.Size.cy = Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ThumbnailImageInfoY]);
                return imgInfo;
            }
        }

        /// <summary>
        /// This property returns the default thumbnail background color.
        /// </summary>
        public uint ThumbnailColor
        {
            get
            {
                return (uint)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ThumbnailColor]);
            }
        }

        /// <summary>
        /// This property returns the default conversion mode for images during 
        /// binarization. This mode defines what types of images are converted 
        /// and what type of preprocessing is run on each image.
        /// </summary>
        public ArgTypes.IMG_CONVERSION BinarizationMode
        {
            get
            {
                return (ArgTypes.IMG_CONVERSION)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.BinarizationMode]);
            }
        }

        /// <summary>
        /// This property returns the default image brightness threshold for 
        /// binarization.
        /// </summary>
        public int Brightness
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.Brightness]);
            }
        }

        /// <summary>
        /// This property returns the default image threshold for binarization 
        /// filters.
        /// </summary>
        public int Threshold
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.Threshold]);
            }
        }

        /// <summary>
        /// This property returns the default inversion mode for inverting text 
        /// lines.
        /// </summary>
        public ArgTypes.IMG_INVERT InversionMode
        {
            get
            {
                return (ArgTypes.IMG_INVERT)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.InversionMode]);
            }
        }

        /// <summary>
        /// This property returns the default deskew mode for fixing text skew.
        /// </summary>
        public ArgTypes.IMG_DESKEW DeskewMode
        {
            get
            {
                return (ArgTypes.IMG_DESKEW)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DeskewMode]);
            }
        }

        /// <summary>
        /// This property returns the default tolerance within which the
        /// deskew functions will automatically correct for skewed images.
        /// </summary>
        public int Slope
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.Slope]);
            }
        }

        /// <summary>
        /// This property returns the default rotation mode for rotating images.
        /// </summary>
        public ArgTypes.IMG_ROTATE RotationMode
        {
            get
            {
                return (ArgTypes.IMG_ROTATE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.RotationMode]);
            }
        }

        /// <summary>
        /// This property returns the default image row line alignment order.
        /// </summary>
        public ArgTypes.IMG_LINEORDER LineOrder
        {
            get
            {
                return (ArgTypes.IMG_LINEORDER)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.LineOrder]);
            }
        }

        /// <summary>
        /// This property returns the default method for padding the border of 
        /// an image.
        /// </summary>
        public ArgTypes.IMG_PADDING Padding
        {
            get
            {
                return (ArgTypes.IMG_PADDING)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.Padding]);
            }
        }

        /// <summary>
        /// This property returns the default RGB component sequence order.
        /// </summary>
        public ArgTypes.IMG_RGBORDER RGBOrder
        {
            get
            {
                return (ArgTypes.IMG_RGBORDER)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.RGBOrder]);
            }
        }

        /// <summary>
        /// This property returns the default stretch mode for image size changes.
        /// </summary>
        public ArgTypes.IMG_STRETCHMODE StretchMode
        {
            get
            {
                return (ArgTypes.IMG_STRETCHMODE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.StretchMode]);
            }
        }

        /// <summary>
        /// This property returns the default resolution enhancement mode.
        /// </summary>
        public ArgTypes.IMG_RESENH ResolutionEnhancementMode
        {
            get
            {
                return (ArgTypes.IMG_RESENH)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ResolutionEnhancementMode]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether automatic 
        /// despeckling is to be done on images or not.
        /// </summary>
        public bool Despeckle
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.Despeckle]);
            }
        }

        /// <summary>
        /// This property returns the default conversion mode for image 
        /// conversions during decomposition
        /// </summary>
        public ArgTypes.IMG_CONVERSION ConversionMode
        {
            get
            {
                return (ArgTypes.IMG_CONVERSION)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ConversionMode]);
            }
        }

        /// <summary>
        /// This property returns the default image decomposition mode for image
        /// processing while automatic formatting.
        /// </summary>
        public ArgTypes.IMG_DECOMP DecompositionMode
        {
            get
            {
                return (ArgTypes.IMG_DECOMP)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DecompositionMode]);
            }
        }

        /// <summary>
        /// This property returns the default Default Recognition Module.
        /// </summary>
        public ArgTypes.RECOGNITIONMODULE DefaultRecognitionModule
        {
            get
            {
                return (ArgTypes.RECOGNITIONMODULE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DefaultRecognitionModule]);
            }
        }

        /// <summary>
        /// This property returns the default Default Character Filter.
        /// </summary>
        public ArgTypes.CHR_FILTER DefaultFilter
        {
            get
            {
                // The slots are not in declaration order; this property reads 45 while its
                // neighbours read 26 and 46.
                return (ArgTypes.CHR_FILTER)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DefaultFilter]);
            }
        }

        /// <summary>
        /// This property returns the default Training File name for the particular 
        /// character filter.
        /// </summary>
        public string TrainingFileName
        {
            get
            {
                return Settings.GetStringDefault(Settings.handles[(int)Settings.Handles.TrainingFileName]);
            }
        }

        /// <summary>
        /// This property returns the default weights of the red, green and blue
        /// RGBComponents when converting from a color image into a binary or
        /// grayscale image.
        /// </summary>
        public RGBWeights DropoutColorWeights
        {
            get
            {
                // The constructor arguments are in red, green, blue order and read slots 27, 28
                // and 29.
                RGBWeights weights = new RGBWeights(Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DropoutColorRed]),
                                                    Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DropoutColorGreen]),
                                                    Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DropoutColorBlue]));
                return weights;
            }
        }

        /// <summary>
        /// This property returns the default trade-off between speed and quality
        /// of recognition.
        /// </summary>
        public ArgTypes.RMTRADEOFF TradeOff
        {
            get
            {
                return (ArgTypes.RMTRADEOFF)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.RMTradeOff]);
            }
        }

        /// <summary>
        /// This property returns the default value of the 'filling method'
        /// method for rejected/missing characters.
        /// </summary>
        public ArgTypes.FILLINGMETHOD DefaultFillingMethod
        {
            get
            {
                return (ArgTypes.FILLINGMETHOD)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DefaultFillingMethod]);
            }
        }

        /// <summary>
        /// This property returns the Default value of whether the PDF export
        /// module is to generate tags for TingedImages or not.
        /// </summary>
        public bool PdfTagInfo
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.PDFTagInfo]);
            }
        }

        /// <summary>
        /// This property returns the default of the setting dictating what document color 
        /// should be restored after recognition.
        /// </summary>
        public ArgTypes.RETAINCOLOR RetainColor
        {
            get
            {
                return (ArgTypes.RETAINCOLOR)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.RetainColor]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether marks are to be 
        /// shown as filled or as outlines.
        /// </summary>
        public bool OMRFill
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.OMRFill]);
            }
        }

        /// <summary>
        /// This property returns the default frame shape for OMR marks of the 
        /// checkbox OMR Type.
        /// </summary>
        public ArgTypes.OMR_FRAME OMRFrame
        {
            get
            {
                return (ArgTypes.OMR_FRAME)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.OMRFrame]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether marks are to be 
        /// shown as dark on light or light on dark.
        /// </summary>
        public ArgTypes.OMR_SENSE OMRSense
        {
            get
            {
                return (ArgTypes.OMR_SENSE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.OMRSense]);
            }
        }

        /// <summary>
        /// This property returns the default value of the style of handprint 
        /// to be processed.
        /// </summary>
        public ArgTypes.HNR_STYLE HNRStyle
        {
            get
            {
                return (ArgTypes.HNR_STYLE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.HNRStyle]);
            }
        }

        /// <summary>
        /// This property returns the default values of horizontal spacing 
        /// between boxes, width of boxes, and vertical spacing between boxes.
        /// </summary>
        public ArgTypes.HNR_BOXDATA HNRBoxData
        {
            get
            {
                // The slots go 37, 39, 38 here. Slots 39 and 38 are swapped relative to the order
                // of the constructor parameters, so swapping them back would put the values into
                // the wrong fields.
                ArgTypes.HNR_BOXDATA boxData = new ArgTypes.HNR_BOXDATA(Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.HNRBoxHeight]),
                                                                        Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.HNRBoxWidth]),
                                                                        Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.HNRBoxSpace]));
                return boxData;
            }
        }

        /// <summary>
        /// This property returns the Default value of whether spaces within 
        /// certain areas are to be recognized.
        /// </summary>
        public bool HNRSpaceInclusion
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.HNRSpaces]);
            }
        }

        /// <summary>
        /// This property returns the default value of JPEG quality used by JPEG encoder (JPGEncodingQuality)
        /// </summary>
        public int JPGQuality
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.JPGQuality]);
            }
        }

        /// <summary>
        /// This property returns the default value of JPEG gray quality multiplier (JPGGrayQualityMultiplier)
        /// </summary>
        public double JPGGrayQualityMult
        {
            get
            {
                return Settings.GetDoubleDefault(Settings.handles[(int)Settings.Handles.JPGGrayQualityMult]);
            }
        }

        /// <summary>
        /// This property returns the default value of JPEG 2000 quality mode flag (JP2KQualityModeFlag)
        /// </summary>
        public bool JP2KQualityModeIsSlopeThrBased
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.JP2KQualityModeIsSlopeThrBased]);
            }
        }

        /// <summary>
        /// This property returns the default value of flag indicating that JP2K alternative configuration mechanism is used (JP2KAlternativeCfgFlag)
        /// </summary>
        public bool JP2KAlternativeCfg
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.JP2KAlternativeCfg]);
            }
        }

        /// <summary>
        /// This property returns the default value of minimum quality threshold for color JPEG 2000 (JP2KColorQualityThrMin)
        /// </summary>
        public int JP2KColorSlopeThrMin
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.JP2KColorSlopeThrMin]);
            }
        }

        /// <summary>
        /// This property returns the default value of maximum quality threshold for color JPEG 2000 (JP2KColorQualityThrMax)
        /// </summary>
        public int JP2KColorSlopeThrMax
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.JP2KColorSlopeThrMax]);
            }
        }

        /// <summary>
        /// This property returns the default value of minimum quality threshold for grayscale JPEG 2000 (JP2KGrayQualityThrMin)
        /// </summary>
        public int JP2KGraySlopeThrMin
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.JP2KGraySlopeThrMin]);
            }
        }

        /// <summary>
        /// This property returns the default value of maximum quality threshold for grayscale JPEG 2000 (JP2KGrayQualityThrMax)
        /// </summary>
        public int JP2KGraySlopeThrMax
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.JP2KGraySlopeThrMax]);
            }
        }

        /// <summary>
        /// This property returns the default value of the flags for JPEG encoding.
        /// The flags are a sum of the following constants:
        /// 
        ///     JPG_FLAG_FORCEBASE  = 1   // creates regular JPEG (instead of PROGRESSIVE)
        ///     JPG_FLAG_OPTIMIZE   = 2   // optimizes Huffman tables (smaller files but slower execution)
        ///     JPG_FLAG_SMOOTH     = 4   // creates a smooth image (minor changes in color)
        ///     JPG_FLAG_SMOOTH2    = 8   // better smoothing than JPG_FLAG_SMOOTH
        /// </summary>
        public ArgTypes.JPG_CODING_FLAGS JPGCodingFlags
        {
            get
            {
                // The flags default is cast to the enum as a bit sum. For example, FORCEBASE plus
                // OPTIMIZE reads as 3.
                return (ArgTypes.JPG_CODING_FLAGS)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.JPGCodingFlags]);
            }
        }

        /// <summary>
        /// This property returns the default value of WMP (TIFF + JPEG) encoding quality (WMPQuality)
        /// </summary>
        public int WMPQuality
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.WMPQuality]);
            }
        }

        /// <summary>
        /// This property returns the default recognition mode value for PDF with hidden text
        /// </summary>
        public ArgTypes.PDF_REC_MODE PDFRecognitionMode
        {
            get
            {
                return (ArgTypes.PDF_REC_MODE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.PDFRecognitonMode]);
            }
        }

        /// <summary>
        /// This property returns the default processing mode for Direct PDF to PDF with hidden text conversion
        /// </summary>
        public ArgTypes.PDF_PROC_MODE PDFProcessingMode
        {
            get
            {
                return (ArgTypes.PDF_PROC_MODE)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.PDFProcessingMode]);
            }
        }

        /// <summary>
        /// This property returns the default encryption mode for PDF with hidden text
        /// </summary>
        public ArgTypes.IMF_PDFENCRYPTION PDFEncryption
        {
            get
            {
                return (ArgTypes.IMF_PDFENCRYPTION)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.ImfPDFEncryption]);
            }
        }

        /// <summary>
        /// This property returns the default bitmap quality when converting scanned B&amp;W document to PDF
        /// </summary>
        public ArgTypes.IMF_IMAGEQUALITY DTxtPDFBWImageQuality
        {
            get
            {
                return (ArgTypes.IMF_IMAGEQUALITY)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DTxtPDFBWQuality]);
            }
        }

        /// <summary>
        /// This property returns the default color bitmap quality when converting scanned document to PDF
        /// </summary>
        public ArgTypes.IMF_IMAGEQUALITY DTxtPDFColorImageQuality
        {
            get
            {
                return (ArgTypes.IMF_IMAGEQUALITY)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DTxtPDFColorQuality]);
            }
        }

        /// <summary>
        /// This property returns the default value of MRC compression level for PDF
        /// </summary>
        public ArgTypes.IMF_MRCLEVEL DTxtMRCLevel
        {
            get
            {
                return (ArgTypes.IMF_MRCLEVEL)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DTxtMRCLevel]);
            }
        }

        /// <summary>
        /// This property returns the default Acrobat compatibility level - enforces or suppresses PDF 1.5 features
        /// </summary>
        public ArgTypes.IMF_PDFCOMPATIBILITY PDFCompatibility
        {
            get
            {
                return (ArgTypes.IMF_PDFCOMPATIBILITY)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.PDFCompatibility]);
            }
        }

        /// <summary>
        /// This property returns the default extraction Mode
        /// </summary>
        public ArgTypes.DocFormatter_Mode DocFormatterMode
        {
            get
            {
                // The handlesPlus table is indexed separately from handles, so index 3 here does
                // not refer to handles[3].
                return (ArgTypes.DocFormatter_Mode)Settings.GetIntegerDefault(Settings.handlesPlus[(int)Settings.HandlesPlus.DocFormatterMode]);
            }
        }

        /// <summary>
        /// This property returns the default array of local values indicating 
        /// which types of barcodes are to be recognized.
        /// </summary>
        public bool[] BarTypes
        {
            get
            {
                return Settings.GetBoolArrayDefault(Settings.handles[(int)Settings.Handles.BarTypes]);
            }
        }

        /// <summary>
        /// This property returns the default value of the User Interface language.
        /// </summary>
        public string UILanguage
        {
            get
            {
                return Settings.GetStringDefault(Settings.handles[(int)Settings.Handles.UILanguage]);
            }
        }

        /// <summary>
        /// This property returns the default OCR Thread Count
        /// </summary>
        public int OCRThreadCount
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.OCRThreadCount]);
            }
        }

        /// <summary>
        /// This property returns the default OUTPUTLEVEL setting
        /// </summary>
        public ArgTypes.OUTPUTLEVEL OutputLevel
        {
            get
            {
                return (ArgTypes.OUTPUTLEVEL)Settings.GetIntegerDefault(Settings.handlesPlus[(int)Settings.HandlesPlus.OutputLevel]);
            }
        }

        /// <summary>
        /// This property returns the value of the default HPAG Save Flags.
        /// </summary>
        public ArgTypes.HPAGESaveFlags HPAGESaveFlags
        {
            get
            {
                return (ArgTypes.HPAGESaveFlags)Settings.GetIntegerDefault(Settings.handlesPlus[(int)Settings.HandlesPlus.HPAGESaveFlags]);
            }
        }

        /// <summary>
        /// This property returns the default array of boolean values
        /// indicating which languages are enabled for OCR.
        /// </summary>
        public bool[] Languages
        {
            get
            {
                return Settings.GetBoolArrayDefault(Settings.handles[(int)Settings.Handles.Languages]);
            }
        }

        /// <summary>
        /// This property returns the default string (in semicolon form) of enabled OCR languages.
        /// </summary>
        public string LanguagesPlus
        {
            get
            {
                return Settings.GetUnicodeStringDefault(Settings.handles[(int)Settings.Handles.LanguagesPlus]);
            }
        }

        /// <summary>
        /// This property returns the default string of values listing character filter ranges.
        /// </summary>
        public string FilterPlus
        {
            get
            {
                return Settings.GetUnicodeStringDefault(Settings.handles[(int)Settings.Handles.FilterPlus]);
            }
        }

        /// <summary>
        /// This property returns the default Value of the DTXT output format.
        /// </summary>
        public ArgTypes.DTXTOUTPUTFORMATS DTXTFormat
        {
            get
            {
                return (ArgTypes.DTXTOUTPUTFORMATS)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.DTXTFormat]);
            }
        }

        /// <summary>
        /// This property returns the default symbol that is substituted for all 
        /// suspicious characters in formatted output.
        /// </summary>
        public char RejectedSymbol
        {
            get
            {
                // Only the low 16 bits of the integer default survive the char cast.
                return (char)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.RejectedSymbol]);
            }
        }

        /// <summary>
        /// This property returns the default Missing character
        /// substitution symbol.
        /// </summary>
        public char MissingSymbol
        {
            get
            {
                // Like RejectedSymbol, only the low 16 bits of the integer default are kept.
                return (char)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.MissingSymbol]);
            }
        }

        /// <summary>
        /// This property returns the default value of whether or not 
        /// automatic spell is to be done.
        /// </summary>
        public bool Spell
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)Settings.Handles.Spell]);
            }
        }

        /// <summary>
        /// This property returns the default Spell language.
        /// </summary>
        public ArgTypes.LANGUAGES SpellLanguage
        {
            get
            {
                // The integer default is read as a LANGUAGES enum value, which is a separate
                // representation from the bool array used by Languages.
                return (ArgTypes.LANGUAGES)Settings.GetIntegerDefault(Settings.handles[(int)Settings.Handles.SpellLanguage]);
            }
        }

        /// <summary>
        /// This property returns the default value of the Output Format setting.
        /// This can be a single format (i.e. "HPAGE"), or a list (i.e. "HPAGE,TEXT,RTF").
        /// </summary>
        public string OutputFormat
        {
            get
            {
                // The default is returned as a raw string. A list such as "HPAGE,TEXT,RTF" is not
                // split into separate entries.
                return Settings.GetStringDefault(Settings.handlesPlus[(int)Settings.HandlesPlus.TextFormat]);
            }
        }
    }
}
