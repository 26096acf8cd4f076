using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace Galtarix.OmniPageCSDK.Objects {
    /// <summary>
    /// Represents a Data Capture Project. This project enables you to train OmniPage SDK how to classify certain type of document.
    /// </summary>
    public class DCProject : IDisposable {
        /// <summary>
        /// Gets or sets the system object which is used to initialize Data Capture Project.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SettingCollection settings;

        private int trainingConfidence;
        private bool isCaching;

        /// <summary>
        /// Gets the setting id of the project.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int sid => settings?.settingID ?? 0;

        internal IntPtr hProject = IntPtr.Zero;

        /// <summary>
        /// Creates a Data Capture Project from given file.
        /// </summary>
        /// <param name="projectFile">The path of project file.</param>
        /// <param name="flags">The flags to create the project.</param>
        /// <param name="settings">The system object to be used in project initialization.</param>
        [System.Security.SecuritySafeCritical]
        public DCProject(string projectFile, uint flags, SettingCollection settings = null) {
            // Settings must be assigned before the native create call, because sid reads the
            // settings field. The setter replaces null with a new collection, so sid is that
            // collection's id.
            Settings = settings;
            CSDKException.Check(RecAPI.kRecCreateDCProject(sid, projectFile, flags, out hProject), true);
        }
        [System.Security.SecuritySafeCritical]
        internal DCProject(IntPtr handle, SettingCollection settings = null) {
            // Wraps a handle that was already opened. This constructor makes no native call.
            hProject = handle;
            Settings = settings;
        }

        /// <summary>
        /// Returns the English name of the given language.
        /// </summary>
        /// <param name="langID">The language to convert.</param>
        /// <returns>The English name of the language, or the given identifier if it is not a known language.</returns>
        [System.Security.SecuritySafeCritical]
        public static string GetUILanguage(string langID) //language identifier in ISO style
        {
            string UILanguage = langID;

            // Enum.TryParse is case-sensitive here and also accepts numeric strings. Any input
            // that does not parse is returned unchanged.
            if(Enum.TryParse<LANGUAGES>(langID, out var lang))
                UILanguage = CAPI.Settings.LanguageInfo(lang).EnglishName;

            return UILanguage;
        }

        /// <summary>
        /// Evaluates the predicted class and the target class with given criteria.
        /// </summary>
        /// <param name="projectType">The project to be used in comparison.</param>
        /// <param name="hDCPredictedClass">The class that has been predicted with the project.</param>
        [System.Security.SecuritySafeCritical]
        public static void EvalDCMatchInfo(DCProjectType projectType, DCClass hDCPredictedClass, int confidenceLevel, DCClass hDCTargetClass, int confidenceThr, out DCMatchDecision DCMatchDecision, out DCClass DCSelectedClass) {
            DCMatchDecision = DCMatchDecision.DCMD_UNDEFINED;
            DCSelectedClass = null;
            int iDCMatchDecision;
            IntPtr hclass;

            // A null class is passed to the library as a zero handle.
            CSDKException.Check(RecAPI.kRecEvalDCMatchInfo((int)projectType, hDCPredictedClass == null ? IntPtr.Zero : hDCPredictedClass.hClass, confidenceLevel, hDCTargetClass == null ? IntPtr.Zero : hDCTargetClass.hClass, confidenceThr, out iDCMatchDecision, out hclass));

            try {
                DCMatchDecision = (DCMatchDecision)iDCMatchDecision;
            }
            catch { }
            DCSelectedClass = new DCClass(hclass);
        }

        /// <summary>
        /// Reads an existing project file.
        /// </summary>
        /// <param name="projectFile">XCP file name.</param>
        /// <param name="flags">Open flags.</param>
        [System.Security.SecuritySafeCritical]
        public static DCProject Open(string projectFile, uint flags, SettingCollection settings = null) {
            IntPtr hProject = IntPtr.Zero;

            // Without settings, the project is opened with setting id 0. The constructor then
            // stores a new collection for later calls.
            CSDKException.Check(RecAPI.kRecOpenDCProject(settings == null ? 0 : settings.settingID, projectFile, out hProject));

            return new DCProject(hProject, settings);
        }

        /// <summary>
        /// Returns the distinct, sorted list of lower case file extensions supported for the given image formats.
        /// </summary>
        /// <param name="format">The image formats to be retrieved.</param>
        /// <returns>List of suggested extensions.</returns>
        [System.Security.SecuritySafeCritical]
        public static List<string> GetSupportedExtension(IMF_FORMAT format) {
            string extensions;

            CSDKException.Check(RecAPI.kRecGetImgFileExtensions(format, out extensions));

            List<string> result = new List<string>();

            // Trimming the outer separators first keeps a leading or trailing ';' from producing
            // an empty entry. For example, " tif;TIFF;jpg; " becomes "tif;TIFF;jpg", which yields
            // tif, tiff, jpg and returns jpg, tif, tiff after Distinct and Sort.
            extensions = extensions.Trim().Trim(';');

            var exts = extensions.Split(';');
            foreach(var ext in exts)
                result.Add(ext.Trim().ToLower());

            // The extensions are lowercased before Distinct, so entries that differ only in case
            // collapse into one. Sort then gives a stable order no matter how the library listed
            // them.
            result = result.Distinct().ToList();
            result.Sort();

            return result;
        }

        /// <summary>
        /// Gets the list of suggested file extensions. 
        /// </summary> 
        /// <returns>List of suggested extensions.</returns>
        [System.Security.SecuritySafeCritical]
        public static List<string> GetSupportedExtension() {
            return GetSupportedExtension((IMF_FORMAT)46);
        }

        /// <summary>
        /// Saves the changes in project file.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public void Save() {
            CSDKException.Check(RecAPI.kRecSaveDCProject(sid, hProject));
        }

        /// <summary>
        /// Exports the project.
        /// </summary>
        /// <param name="exportFile">File to use in exporting.</param>
        [System.Security.SecuritySafeCritical]
        public void Export(string exportFile) {
            CSDKException.Check(RecAPI.kRecExportDCProject(sid, hProject, exportFile));
        }

        /// <summary>
        /// Gets the value indicating whether the project has been changed after the last save.
        /// </summary> 
        [System.Security.SecuritySafeCritical]
        public bool IsChanged() {
            bool changed = false;
            CSDKException.Check(RecAPI.kRecIsDCProjectChanged(hProject, out changed));

            return changed;
        }

        /// <summary>
        /// Gets the value indicating whether project is ready to use in classification.
        /// </summary> 
        [System.Security.SecuritySafeCritical]
        public bool IsTrained() {
            bool trained = false;
            CSDKException.Check(RecAPI.kRecIsDCProjectTrained(hProject, out trained));

            return trained;
        }

        /// <summary>
        /// Gets the training confidence of the project.
        /// </summary>
        public int TrainingConfidence {
            [System.Security.SecuritySafeCritical]
            get {
                return trainingConfidence;
            }
            [System.Security.SecuritySafeCritical]
            private set {
                trainingConfidence = value;
            }
        }

        /// <summary>
        /// Trains the project to use in classification.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public void Train() {
            RECERR err = RecAPI.kRecTrainDCProject(sid, hProject, out trainingConfidence);

            CSDKException.Check(err);

            CSDKException.Check(err);
        }

        /// <summary>
        /// Calculates the recommended confidence level of the trained project using the given weights.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public int CalculateBestConfidence(double wMisClassified, double wFalseNegative, double wFalsePositive) {
            int confidence = -1;

            // Checking first means an untrained project fails with InvalidOperationException
            // instead of a library error code.
            if(!IsTrained())
                throw new InvalidOperationException("Project is not trained.");

            CSDKException.Check(RecAPI.kRecCalculateBestDCConfidence(settings.settingID, hProject, wMisClassified, wFalseNegative, wFalsePositive, out confidence));

            return confidence;
        }

        /// <summary>
        /// Gets or sets the confidence threshold of the project.
        /// </summary>
        public int ConfidenceThreshold {
            [System.Security.SecuritySafeCritical]
            get {
                // Each read and write goes to the library; no threshold is stored in this object.
                int confidence = 0;
                CSDKException.Check(RecAPI.kRecGetDCConfidenceThreshold(hProject, out confidence));
                return confidence;
            }
            [System.Security.SecuritySafeCritical]
            set {
                CSDKException.Check(RecAPI.kRecSetDCConfidenceThreshold(hProject, value));
            }
        }

        /// <summary>
        /// Returns the text processor result of the given page.
        /// </summary>
        /// <param name="fileName">The document file name.</param>
        /// <param name="page">Page number.</param>
        /// <param name="phase">Text processor phase.</param>
        [System.Security.SecuritySafeCritical]
        public string ProcessedText(string fileName, int page, DCTextProcessorPhase phase) {
            string processedtext = string.Empty;

            CSDKException.Check(RecAPI.kRecGetDCTextProcessorResult(hProject, fileName, page, (int)phase, out processedtext));

            return processedtext;
        }

        /// <summary>
        /// Sets a progress monitor callback function.
        /// </summary>
        /// <param name="cb">The callback function to call.</param>
        public void SetProgCB(PROGMON_CB cb) {
            // The callback is registered against the setting id, not the project handle.
            CSDKException.Check(RecAPI.kRecSetCBProgMon(sid, cb));
        }

        /// <summary>
        /// Gets the list of matching document classes for the given page for the given project.
        /// </summary>
        /// <param name="page">Page to classify.</param>
        /// <param name="bestClass">Class that the given page has been matched.</param>
        /// <param name="confidence">Confidence of the classification.</param>
        /// <param name="isConfident">Whether the classification of the given page is reliable.</param>
        [System.Security.SecuritySafeCritical]
        public List<DCMatch> ClassifyPage(Page page, out DCClass bestClass, out uint confidence, out bool isConfident) {
            CLASSIFY_INFO[] vector;
            IntPtr hDCClass = IntPtr.Zero;
            // Locking on the Page makes classification calls on the same Page instance through
            // this method wait for each other while the native call uses its handle.
            lock (page) {
                CSDKException.Check(RecAPI.kRecClassifyPage(sid, hProject, page.Handle, out hDCClass, out confidence, out vector, out isConfident));
            }
            // A zero handle means the library picked no best class. It is reported as null rather
            // than as a wrapper around a zero handle.
            if(hDCClass == IntPtr.Zero)
                bestClass = null;
            else
                bestClass = new DCClass(hDCClass);
            var result = new List<DCMatch>();
            // Each CLASSIFY_INFO entry becomes one DCMatch in library order, with its class handle
            // wrapped in a new DCClass.
            foreach(var item in vector ?? new CLASSIFY_INFO[0]) {
                var match = new DCMatch() {
                    Class = new DCClass(item.classhandle),
                    Confidence = (uint)item.confidency
                };
                result.Add(match);
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the classifer to be used in the project.
        /// </summary>
        public DOCCLASSIFIER Classifiers {
            [System.Security.SecuritySafeCritical]
            get {
                int lType;
                CSDKException.Check(RecAPI.kRecGetDCClassifier(hProject, out lType));
                return (DOCCLASSIFIER)lType;
            }
            [System.Security.SecuritySafeCritical]
            set {
                CSDKException.Check(RecAPI.kRecSetDCClassifier(hProject, (int)value));
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the project data is kept in memory to be used more than once.
        /// </summary>
        public bool IsCaching {
            [System.Security.SecuritySafeCritical]
            get {
                return isCaching;
            }
            [System.Security.SecuritySafeCritical]
            set {
                // The native cache mode is set only when the value changes. The getter returns the
                // last value the library took through this property, starting at false, and never
                // asks the library.
                if(isCaching != value) {
                    CSDKException.Check(RecAPI.kRecSetDCCacheMode(hProject, value ? 1 : 0));
                    isCaching = value;
                }
            }
        }

        /// <summary>
        /// This method takes a text and classifies it on all document classes in the project.
        /// </summary>
        /// <param name="pText">The text to be classified.</param>
        /// <param name="bestClass">Best class that the text is matched against.</param>
        /// <param name="confidence">Confidence of the classification.</param>
        /// <param name="isClassified">Is the text classified enough to trust its process.</param>
        [System.Security.SecuritySafeCritical]
        public List<DCMatch> ClassifyText(string pText, out DCClass bestClass, out uint confidence, out bool isClassified) {
            CLASSIFY_INFO[] cla;
            IntPtr hDCClass = IntPtr.Zero;
            confidence = 0;
            CSDKException.Check(RecAPI.kRecClassifyText(sid, hProject, pText, out hDCClass, out confidence, out cla, out isClassified));
            // Same rule as ClassifyPage: a zero best-class handle is returned as null.
            if(hDCClass == IntPtr.Zero)
                bestClass = null;
            else
                bestClass = new DCClass(hDCClass);
            var result = new List<DCMatch>();
            foreach(var item in cla ?? new CLASSIFY_INFO[0]) {
                var match = new DCMatch() {
                    Class = new DCClass(item.classhandle),
                    Confidence = (uint)item.confidency
                };
                result.Add(match);
            }
            return result;
        }

        /// <summary>
        /// This method classifies the given page of a document file on all document classes in the project.
        /// </summary>
        /// <param name="fileName">Document file name.</param>
        /// <param name="nPage">Page of the document.</param>
        /// <param name="bestClass">Best class that the document is matched against.</param>
        /// <param name="confidence">Confidence of the classification.</param>
        /// <param name="isConfident">Is the document classified enough to trust its process.</param>
        [System.Security.SecuritySafeCritical]
        public List<DCMatch> ClassifyDocument(string fileName, int nPage, out DCClass bestClass, out uint confidence, out bool isConfident) {
            CLASSIFY_INFO[] cla;
            IntPtr hDCClass = IntPtr.Zero;

            confidence = 0;
            CSDKException.Check(RecAPI.kRecClassifyDocument(sid, hProject, fileName, nPage, out hDCClass, out confidence, out cla, out isConfident));

            // Same rule as ClassifyPage: a zero best-class handle is returned as null.
            if(hDCClass == IntPtr.Zero)
                bestClass = null;
            else
                bestClass = new DCClass(hDCClass);

            var result = new List<DCMatch>();
            foreach(var item in cla ?? new CLASSIFY_INFO[0]) {
                var match = new DCMatch() {
                    Class = new DCClass(item.classhandle),
                    Confidence = (uint)item.confidency
                };

                result.Add(match);
            }

            return result;
        }

        /// <summary>
        /// Gets the name of the log file for the test document.
        /// </summary>
        /// <param name="fileName">The test document file name.</param>
        /// <param name="page">Page number to be logged</param>
        [System.Security.SecuritySafeCritical]
        public string GetLogForTestDoc(string fileName, int page) {
            string logFileName = string.Empty;

            CSDKException.Check(RecAPI.kRecGetDCLogFileName(hProject, fileName, page, out logFileName));

            return logFileName;
        }

        /// <summary>
        /// Gets or sets the setting collection of the project class.
        /// </summary>
        public SettingCollection Settings {
            [System.Security.SecuritySafeCritical]
            get {
                return settings;
            }
            [System.Security.SecuritySafeCritical]
            set {
                // After this, settings is never null, which is why sid's fallback to 0 and the
                // direct settings.settingID access in CalculateBestConfidence both see a real
                // collection once a constructor has run.
                settings = value ?? new SettingCollection();
            }
        }

        [System.Security.SecuritySafeCritical]
        public List<DCMetaWord> GetMetaWords(LANGUAGES lang) {
            string list = string.Empty;

            CSDKException.Check(RecAPI.kRecGetDCMetaWords(hProject, lang, out list));

            // Only parsing is guarded. An error code from the native get call still throws, but
            // malformed XML, a missing value or pattern attribute, or any non-element child node
            // (the cast fails) turns the whole result into an empty list.
            try {
                var xmel = DCProject.GetWordXElement(list);

                var result = new List<DCMetaWord>();

                foreach(var item in xmel.Nodes()) {
                    result.Add(new DCMetaWord() {
                        Value = ((XElement)item).Attribute("value").Value,
                        Pattern = ((XElement)item).Attribute("pattern").Value
                    });
                }

                return result;
            }
            catch {
                return new List<DCMetaWord>();
            }
        }

        [System.Security.SecuritySafeCritical]
        public void ClearMetaWords(LANGUAGES lang) {
            CSDKException.Check(RecAPI.kRecClearDCMetaWords(hProject, lang));
        }

        [System.Security.SecuritySafeCritical]
        public void SetMetaWords(LANGUAGES lang, List<DCMetaWord> list) {
            // This builds a MetaWords root with one MetaWord element per item. GetInnerXml then
            // removes the root, so the library receives only the concatenated MetaWord elements. A
            // null Value or Pattern throws ArgumentNullException from XAttribute before any native
            // call is made.
            string xml = DCProject.GetInnerXml(new XElement("MetaWords", list.Select(i => new XElement("MetaWord", new XAttribute("value", i.Value), new XAttribute("pattern", i.Pattern)))));

            CSDKException.Check(RecAPI.kRecSetDCMetaWords(hProject, lang, xml));
        }

        [System.Security.SecuritySafeCritical]
        public List<DCStopWord> GetStopWords(LANGUAGES lang) {
            string list = string.Empty;

            CSDKException.Check(RecAPI.kRecGetDCStopWords(hProject, lang, out list));

            // Same rule as GetMetaWords: library errors throw, while any parse failure, missing
            // value attribute or non-element child gives an empty list.
            try {
                var xmel = DCProject.GetWordXElement(list);

                var result = new List<DCStopWord>();

                foreach(var item in xmel.Nodes()) {
                    result.Add(new DCStopWord() {
                        Word = ((XElement)item).Attribute("value").Value
                    });
                }

                return result;
            }
            catch {
                return new List<DCStopWord>();
            }
        }

        [System.Security.SecuritySafeCritical]
        public void ClearStopWords(LANGUAGES lang) {
            CSDKException.Check(RecAPI.kRecClearDCStopWords(hProject, lang));
        }

        [System.Security.SecuritySafeCritical]
        public void SetStopWords(LANGUAGES lang, List<DCStopWord> list) {
            // Same shape as SetMetaWords: the library receives the StopWord elements without their
            // StopWords root. A null Word throws before the native call.
            string xml = DCProject.GetInnerXml(new XElement("StopWords", list.Select(i => new XElement("StopWord", new XAttribute("value", i.Word)))));

            CSDKException.Check(RecAPI.kRecSetDCStopWords(hProject, lang, xml));
        }

        internal static XElement GetWordXElement(string xml) {
            // XElement.Parse needs exactly one root element, so the string returned by the library,
            // the elements without their root as they were set, is wrapped in one. A string that
            // still does not parse throws XmlException, which the callers catch.
            return XElement.Parse("<root>" + xml + "</root>");
        }

        internal static string GetInnerXml(XElement xElement) {
            System.Xml.XmlReader reader = xElement.CreateReader();
            // MoveToContent places the reader on the root element, so ReadInnerXml returns only
            // its children. An element with no children gives an empty string.
            reader.MoveToContent();
            return reader.ReadInnerXml();
        }

        /// <summary>
        /// Gets the list of all classes in the project.
        /// </summary>
        public List<DCClass> Classes {
            // Classes is rebuilt on every read, so the list does not track later AddClass or
            // DeleteClass calls.
            [System.Security.SecuritySafeCritical]
            get {
                List<DCClass> result = new List<DCClass>();
                IntPtr hDCClass = IntPtr.Zero;

                CSDKException.Check(RecAPI.kRecGetFirstDCClass(hProject, out hDCClass));

                // Classes form a chain walked from the first handle until the library returns a
                // zero handle. An empty project gives an empty list, and each read builds new
                // wrappers.
                while(hDCClass != IntPtr.Zero) {
                    result.Add(new DCClass(hDCClass));
                    CSDKException.Check(RecAPI.kRecGetNextDCClass(hDCClass, out hDCClass));
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the Alien class of the project.
        /// </summary>
        public DCClass AlienClass {
            [System.Security.SecuritySafeCritical]
            get {
                IntPtr hDCClass = IntPtr.Zero;
                CSDKException.Check(RecAPI.kRecGetDCAlienClassHandle(hProject, out hDCClass));
                return new DCClass(hDCClass);
            }
        }

        /// <summary>
        /// Adds a new class to the project.
        /// </summary>
        /// <param name="className">Name of the class to add.</param>
        [System.Security.SecuritySafeCritical]
        public DCClass AddClass(string className) {
            IntPtr hDCClass = IntPtr.Zero;
            CSDKException.Check(RecAPI.kRecAddDCClass(hProject, className, out hDCClass));
            return new DCClass(hDCClass);
        }

        /// <summary>
        /// Deletes a class from the project.
        /// </summary>
        /// <param name="dcClass">Class to delete.</param>
        [System.Security.SecuritySafeCritical]
        public void DeleteClass(DCClass dcClass) {
            CSDKException.Check(RecAPI.kRecDeleteDCClass(dcClass.hClass));
        }

        /// <summary>
        /// Adds a Document to a DCClass in DCProject.
        /// </summary>
        /// <param name="toClass">The class which it is aimed to add the document.</param>
        /// <param name="fileName">The file document.</param>
        /// <param name="page">The page number of the file document.</param>
        [System.Security.SecuritySafeCritical]
        public DCDocument AddDocument(DCClass toClass, string fileName, int page) {
            IntPtr hDCDocument = IntPtr.Zero;
            CSDKException.Check(RecAPI.kRecAddDCDocument(sid, toClass.hClass, fileName, page, out hDCDocument));
            return new DCDocument(hDCDocument);
        }

        /// <summary>
        /// Moves the given document to the specified class.
        /// </summary>
        /// <param name="document">The document which is aimed to move.</param>
        /// <param name="toClass">The class to move given document.</param>
        [System.Security.SecuritySafeCritical]
        public void MoveDocument(DCDocument document, DCClass toClass) {
            CSDKException.Check(RecAPI.kRecMoveDCDocument(document.hDocument, toClass.hClass));
        }

        /// <summary>
        /// Create a page of a project-bounded document.
        /// </summary>
        /// <param name="document">Document to create a page containing it.</param>
        [System.Security.SecuritySafeCritical]
        public Page CreatePage(DCDocument document) {
            IntPtr hPage = IntPtr.Zero;

            RECERR err = RecAPI.kRecLoadDCImg(sid, document.hDocument, out hPage);
            CSDKException.Check(err);
            Page pPage = Page.CreatePage(hPage, settings);
            CSDKException.Check(err);

            return pPage;
        }

        /// <summary>
        /// Gets the warning string associated with project.
        /// </summary>
        public string Warnings {
            [System.Security.SecuritySafeCritical]
            get {
                string result = string.Empty;
                CSDKException.Check(RecAPI.kRecGetDCProjectWarnings(hProject, out result));
                return result;
            }
        }

        /// <summary>
        /// Releases all the resources used by the project.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public void Dispose() {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to release, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all the resources used.
        /// </summary>
        /// <param name="disposing">Indicates whether the call is explicitly called by user.</param>
        [System.Security.SecuritySafeCritical]
        protected virtual void Dispose(bool disposing) {
            // Zeroing the handle after closing makes a second Dispose, or the finalizer after
            // Dispose, skip the native close. Both Dispose paths run the same code.
            if(hProject != IntPtr.Zero)
                RecAPI.kRecCloseDCProject(hProject);
            hProject = IntPtr.Zero;
        }

        /// <summary>
        /// Finalizer of the class.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        ~DCProject() {
            Dispose(false);
        }
    }
}
