namespace Galtarix.OmniPageCSDK.Objects
{
    using Galtarix.OmniPageCSDK;
    using Galtarix.OmniPageCSDK.ArgTypes;
    using Galtarix.OmniPageCSDK.CAPI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Security;
    using System.Xml.Linq;

    /// <summary>
    /// A Document class in the Document Conversion project.
    /// </summary>
    public class DCClass
    {
        /// <summary>
        /// Handle to document class
        /// </summary>
        internal nint hClass = IntPtr.Zero;
        /// <summary>
        /// Constructor for DCClass.
        /// </summary>
        /// <param name="handle">Class Handle</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal DCClass(nint handle)
        {
            // The handle is not owned here: this class has no Dispose or finalizer, so nothing
            // frees it when the wrapper goes away.
            this.hClass = handle;
        }

        /// <summary>
        /// Overloads == operator.
        /// </summary>
        /// <param name="c1">First class</param>
        /// <param name="c2">Second class</param>
        /// <returns>true if they are equal, otherwise false</returns>
        public static bool operator ==(DCClass c1, DCClass c2)
        {
            // Equality is by native handle, so two wrappers made for the same class handle compare
            // equal with == even though they are different objects.
            if (object.ReferenceEquals(c1, c2))
            {
                return true;
            }

            // One side is null and the other is not; the case where both are null was already
            // handled by ReferenceEquals above.
            if (object.ReferenceEquals(c1, null) || object.ReferenceEquals(c2, null))
            {
                return false;
            }

            return c1.hClass == c2.hClass;
        }

        /// <summary>
        /// Overloads != operator.
        /// </summary>
        /// <param name="c1">First class</param>
        /// <param name="c2">Second class</param>
        /// <returns>Returns true if they are not equal otherwise false</returns>
        public static bool operator !=(DCClass c1, DCClass c2)
        {
            return !(c1 == c2);
        }

        /// <summary>
        /// Overloads Equals method.
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>Returns true if equals otherwise false</returns>
        public override bool Equals(object obj)
        {
            // As ==, by native handle, so two wrappers of the same class are equal here too.
            return this == obj as DCClass;
        }

        /// <summary>
        /// Returns hash code.
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // The hash is the handle's, so wrappers of the same class are the same key in a
            // Dictionary or HashSet.
            return hClass.GetHashCode();
        }

        /// <summary>
        /// Gets or sets the name of the document class.
        /// </summary>
        public string Name
        {
            [SecuritySafeCritical]
            get
            {
                string name;
                CSDKException.Check(RecAPI.kRecGetDCClassName(this.hClass, out name), true);
                return name;
            }
            [SecuritySafeCritical]
            set
            {
                CSDKException.Check(RecAPI.kRecSetDCClassName(this.hClass, value), true);
            }
        }

        /// <summary>
        /// Gets the folder of the document class.
        /// </summary>
        public string Folder
        {
            [SecuritySafeCritical]
            get
            {
                string folder;
                CSDKException.Check(RecAPI.kRecGetDCClassFolder(this.hClass, out folder), true);
                return folder;
            }
        }

        /// <summary>
        /// Gets the attributes of the document class.
        /// </summary>
        public Dictionary<string, string> Attributes
        {
            [SecuritySafeCritical]
            get
            {
                // A new dictionary is built on every get, so changing it does not change the
                // class; use SetAttribute for that.
                Dictionary<string, string> attribs = new Dictionary<string, string>();
                string key = null;
                string prevkey = null;
                string value = null;
                // The enumeration is keyed by the previous key: a null key asks for the first
                // attribute, and each later call passes the key just read.
                RecAPI.kRecGetNextDCClassAttribute(this.hClass, prevkey, out key, out value);
                // The walk ends at the first null or empty key. Dictionary.Add throws
                // ArgumentException if the same key comes back twice.
                while (!string.IsNullOrEmpty(key))
                {
                    attribs.Add(key, value);
                    prevkey = key;
                    // The key is reset before the next call so that the loop condition tests only
                    // what this call returns.
                    key = null;
                    RecAPI.kRecGetNextDCClassAttribute(this.hClass, prevkey, out key, out value);
                }

                return attribs;
            }
        }
        /// <summary>
        /// Sets the attribute to a document class.
        /// </summary>
        /// <param name="key">Key name</param>
        /// <param name="value">Value</param>
        [SecuritySafeCritical]
        public void SetAttribute(string key, string value)
        {
            CSDKException.Check(RecAPI.kRecSetDCClassAttribute(this.hClass, key, value), true);

        }

        /// <summary>
        /// Gets the attribute for the given key name.
        /// </summary>
        /// <param name="key">Attribute name</param>
        /// <returns>Attribute value</returns>
        [SecuritySafeCritical]
        public string GetAttribute(string key)
        {
            string value = string.Empty;
            CSDKException.Check(RecAPI.kRecGetDCClassAttribute(this.hClass, key, out value), true);
            return value;
        }

        /// <summary>
        /// Gets or sets when the document class is hidden.
        /// </summary>
        public bool IsHidden
        {
            [SecuritySafeCritical]
            get
            {
                bool retval = false;
                CSDKException.Check(RecAPI.kRecIsDCClassHidden(this.hClass, out retval), true);
                return retval;
            }
            [SecuritySafeCritical]
            set
            {
                RECERR err = 0;
                // Hiding and unhiding are two separate native calls, and both results go through
                // the same Check.
                if (value == false)
                {
                    err = RecAPI.kRecUnhideDCClass(this.hClass);
                }
                else
                {
                    err = RecAPI.kRecHideDCClass(this.hClass);
                }

                CSDKException.Check(err, true);
            }
        }

        /// <summary>
        /// Gets all the documents of the document class.
        /// </summary>
        public List<DCDocument> Documents
        {
            [SecuritySafeCritical]
            get
            {
                // Each get walks the chain again and returns new DCDocument wrappers, so repeated
                // reads do not give the same objects.
                List<DCDocument> docs = new List<DCDocument>();
                nint hdoc = IntPtr.Zero;
                RecAPI.kRecGetFirstDCDocument(this.hClass, out hdoc);
                while (hdoc != IntPtr.Zero)
                {
                    docs.Add(new DCDocument(hdoc));
                    nint prevdoc = hdoc;
                    // Each next document is found from the previous handle. A zero handle ends the
                    // walk, and a class with no documents gives an empty list.
                    RecAPI.kRecGetNextDCDocument(prevdoc, out hdoc);
                }

                return docs;
            }
        }
        /// <summary>
        /// Deletes the given document.
        /// </summary>
        /// <param name="document">Document</param>
        [SecuritySafeCritical]
        public void DeleteDocument(DCDocument document)
        {
            CSDKException.Check(RecAPI.kRecDeleteDCDocument(document.hDocument), true);
        }

        /// <summary>
        /// Gets the n-grams for the given language.
        /// </summary>
        /// <param name="lang">Language</param>
        /// <returns>n-grams</returns>
        [SecuritySafeCritical]
        public List<DCClassNGram> GetNGrams(LANGUAGES lang)
        {
            string xml = string.Empty;
            // Check runs outside the try, so a native failure still throws. Only parsing problems
            // are swallowed below.
            CSDKException.Check(RecAPI.kRecGetDCClassNGrams(this.hClass, lang, out xml), true);
            try
            {
                XElement doc = DCProject.GetWordXElement(xml);
                List<DCClassNGram> results = new List<DCClassNGram>();
                // Every child node is cast to XElement. A text or comment node, a missing
                // attribute or a bad number throws, and the catch then returns an empty list
                // instead of a partial one.
                foreach (XElement item in doc.Nodes())
                {
                    DCClassNGram result = new DCClassNGram()
                    {
                        Words = item.Attribute("words").Value,
                        Value = item.Attribute("value").Value,
                        Weight = (DCNGramWeight)int.Parse(item.Attribute("weight").Value),
                        GroupId = int.Parse(item.Attribute("groupId").Value),
                        Left = long.Parse(item.Attribute("bbox_left").Value),
                        Top = long.Parse(item.Attribute("bbox_top").Value),
                        Right = long.Parse(item.Attribute("bbox_right").Value),
                        Bottom = long.Parse(item.Attribute("bbox_bottom").Value),
                        DriftCX = long.Parse(item.Attribute("drift_cx").Value),
                        DriftCY = long.Parse(item.Attribute("drift_cy").Value)
                    };

                    results.Add(result);
                }

                return results;
            }
            catch
            {
                // The caller cannot tell a parse failure from a class that has no n-grams for this
                // language.
                return new List<DCClassNGram>();
            }
        }

        /// <summary>
        /// Clears the N-grams for the given language.
        /// </summary>
        /// <param name="lang">Language</param>
        [SecuritySafeCritical]
        public void ClearNGram(LANGUAGES lang)
        {
            CSDKException.Check(RecAPI.kRecClearDCClassNGrams(this.hClass, lang), true);
        }

        /// <summary>
        /// Sets n-grams for the given language.
        /// </summary>
        /// <param name="lang">Language</param>
        /// <param name="list">N-grams list</param>
        [SecuritySafeCritical]
        public void SetNGrams(LANGUAGES lang, List<DCClassNGram> list)
        {
            // The element and attribute names must match the ones GetNGrams reads, so that a list
            // can be written and read back. A null list throws in Select, and a null Words or
            // Value throws in the XAttribute constructor.
            XElement root = new XElement("ClassNgrams", list.Select(i =>
            new XElement("ClassNgram",
            new XAttribute("value", i.Value),
            new XAttribute("words", i.Words),
            new XAttribute("weight", (int)i.Weight),
            new XAttribute("groupId", i.GroupId),
            new XAttribute("bbox_left", i.Left),
            new XAttribute("bbox_top", i.Top),
            new XAttribute("bbox_right", i.Right),
            new XAttribute("bbox_bottom", i.Bottom),
            new XAttribute("drift_cx", i.DriftCX),
            new XAttribute("drift_cy", i.DriftCY))));

            string xml = DCProject.GetInnerXml(root);
            CSDKException.Check(RecAPI.kRecSetDCClassNGrams(this.hClass, lang, xml), true);
        }

        /// <summary>
        /// Gets warnings found in a document class.
        /// </summary>
        public string Warnings
        {
            [SecuritySafeCritical]
            get
            {
                string warnings = string.Empty;
                CSDKException.Check(RecAPI.kRecGetDCClassWarnings(this.hClass, out warnings), true);
                return warnings;
            }
        }
    }
}
