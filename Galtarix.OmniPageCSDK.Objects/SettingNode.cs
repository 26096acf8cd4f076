using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;

namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// a node you can use for reading/writing settings in
    /// a setting collection. It represents a particular
    /// setting in the setting collection, and can be
    /// replaced in place at any time by doing SettingProvider["somesetting"]
    /// </summary>
    public class SettingNode : IEnumerable
    {
        /// <summary>
        /// the id of the setting collection this node belongs to
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int settingID;

        /// <summary>
        /// the name relative to the parent node of this setting node
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string name = "";

        /// <summary>
        /// creates an empty node which is currently pointed at no setting
        /// </summary>
        [SecuritySafeCritical]
        internal SettingNode()
        {
        }

        /// <summary>
        /// initializes a setting node given a valid pointer to a setting
        /// </summary>
        /// <param name="hsetting">the setting handle</param>
        /// <param name="sid">the settingid</param>
        [SecuritySafeCritical]
		internal SettingNode(IntPtr hsetting,int sid)
        {
            // Only the name the engine reports and the collection id are kept, not the handle.
            // Every later access resolves the handle again through SettingHandle, so a node
            // follows whatever setting currently has that name.
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out name), true);

            // do not retain this handle.
            settingID = sid;
        }

        /// <summary>
        /// creates a new int setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalue">the default value for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,int defvalue)
        {
            IntPtr hsetting = IntPtr.Zero;
            CSDKException.Check(RecAPI.kRecSettingCreateInt(out hsetting,STSTYPES.kSTSIntType,parent.SettingHandle,name,flags,defvalue,null),true);
            // The stored name is the one the engine reports for the new handle, not the name
            // passed in. SettingHandle later looks up the setting by this stored name.
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new bool setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalue">the default value for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,bool defvalue)
        {
            IntPtr hsetting = IntPtr.Zero;
            // A bool setting is created as an int setting of bool type. true is stored as 1 and
            // false as 0.
            CSDKException.Check(RecAPI.kRecSettingCreateInt(out hsetting,STSTYPES.kSTSBoolType,parent.SettingHandle,name,flags,defvalue ? 1 : 0,null),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);
            
            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new float setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalue">the default value for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,double defvalue)
        {
            IntPtr hsetting = IntPtr.Zero;
            CSDKException.Check(RecAPI.kRecSettingCreateDouble(out hsetting,parent.SettingHandle,name,flags,defvalue),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new string setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalue">the default value for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,string defvalue,bool unicode=true)
        {
            IntPtr hsetting = IntPtr.Zero;
            // unicode picks whether the engine stores a wide string or a narrow string.
            // StringValue later chooses the matching accessor from the setting's Type.
            if (unicode)
            {
                CSDKException.Check(RecAPI.kRecSettingCreateUString(out hsetting, parent.SettingHandle, name, flags, defvalue), true);
            }
            else
            {
                CSDKException.Check(RecAPI.kRecSettingCreateString(out hsetting, parent.SettingHandle, name, flags, defvalue), true);
            }
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new enum setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalue">the default value for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,Enum defvalue)
        {
            IntPtr hsetting = IntPtr.Zero;

            // construct the enum structures
            System.Array values = Enum.GetValues(defvalue.GetType());
            // One table entry is built for every member of the enum type, not only for the
            // default. The entry value comes from Convert.ToInt32 and the entry id comes from the
            // member's ToString. A member whose value does not fit in an int makes Convert.ToInt32
            // throw before the setting is created.
            SEnumTypeElement[] enumvalues = new SEnumTypeElement[values.Length];
            for(int i  = 0;i<values.Length;i++)
            {
                var val = values.GetValue(i);
                enumvalues[i].val = Convert.ToInt32(val);
                enumvalues[i].id = val.ToString();
            }

            // The default is passed as its integer value and must be one of the values in the
            // table built above.
            CSDKException.Check(RecAPI.kRecSettingCreateInt(out hsetting,STSTYPES.kSTSOptionType,parent.SettingHandle,name,flags,Convert.ToInt32(defvalue),enumvalues),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new array of int setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalues">the default values for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,int[] defvalues)
        {
            IntPtr hsetting = IntPtr.Zero;
            CSDKException.Check(RecAPI.kRecSettingCreateIntArray(out hsetting,STSTYPES.kSTSIntArrayType,parent.SettingHandle,name,flags,defvalues,null),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new array of bool setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalues">the default values for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,bool[] defvalues)
        {
            IntPtr hsetting = IntPtr.Zero;
            // Bools go to the engine as an int array: true becomes 1 and false becomes 0.
            CSDKException.Check(RecAPI.kRecSettingCreateIntArray(out hsetting,STSTYPES.kSTSBoolArrayType,parent.SettingHandle,name,flags,System.Array.ConvertAll(defvalues,Convert.ToInt32),null),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new array of float setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalues">the default values for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,double[] defvalues)
        {
            IntPtr hsetting = IntPtr.Zero;
            CSDKException.Check(RecAPI.kRecSettingCreateDoubleArray(out hsetting,parent.SettingHandle,name,flags,defvalues),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// creates a new array of enum setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="defvalues">the default values for the new node</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,Enum[] defvalues)
        {
            IntPtr hsetting = IntPtr.Zero;

            // construct the enum structures
            System.Array allvalues = Enum.GetValues(defvalues[0].GetType());
            // The table is built from the type of the first element only. An empty defvalues array
            // throws before anything is created. Elements of other enum types are passed by their
            // numeric value alone.
            SEnumTypeElement[] enumvalues = new SEnumTypeElement[allvalues.Length];
            for(int i  = 0;i<allvalues.Length;i++)
            {
                var val = allvalues.GetValue(i);
                enumvalues[i].val = Convert.ToInt32(val);
                enumvalues[i].id = val.ToString();
            }

            // Each default element becomes its integer value, in the same order as the array.
            CSDKException.Check(RecAPI.kRecSettingCreateIntArray(out hsetting,STSTYPES.kSTSOptionArrayType,parent.SettingHandle,name,flags,System.Array.ConvertAll(defvalues,Convert.ToInt32),enumvalues),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }
        /// <summary>
        /// creates a new set of bool setting
        /// </summary>
        /// <param name="parent">the parent under which to create this setting</param>
        /// <param name="name">the name of the setting to create</param>
        /// <param name="flags">the flags for the new node</param>
        /// <param name="type">the type of the new set</param>
        /// <param name="defvalues">the default values of the new bool set</param>
        [SecuritySafeCritical]
        public SettingNode(SettingNode parent,string name,STSFLAGS flags,System.Type type,bool[] defvalues)
        {
            IntPtr hsetting = IntPtr.Zero;

            // construct the enum structures
            System.Array values = Enum.GetValues(type);
            // The table entries come from the given enum type, and the defaults are one bool per
            // position. Each position is addressed by the integer value of an enum member, as the
            // SetOfBool indexer does.
            SEnumTypeElement[] enumvalues = new SEnumTypeElement[values.Length];
            for(int i  = 0;i<values.Length;i++)
            {
                var val = values.GetValue(i);
                enumvalues[i].val = Convert.ToInt32(val);
                enumvalues[i].id = val.ToString();
            }

            // true is stored as 1 and false as 0. For example, { true, false, true } is sent as {
            // 1, 0, 1 }.
            CSDKException.Check(RecAPI.kRecSettingCreateIntArray(out hsetting,STSTYPES.kSTSSetOptionArrayType,parent.SettingHandle,name,flags,System.Array.ConvertAll(defvalues,Convert.ToInt32),enumvalues),true);
            CSDKException.Check(RecAPI.kRecSettingGetName(hsetting, out this.name), true);

            // overtake the id of the parent
            settingID = parent.settingID;
        }

        /// <summary>
        /// gets the current handle to the setting this node is actually pointing to
        /// </summary>
        internal IntPtr SettingHandle
        {
            [SecuritySafeCritical]
            get
            {
                IntPtr hsetting = IntPtr.Zero;
                // The handle is looked up by name on every access and is never cached. If another
                // setting has replaced this one under the same name, the node reaches the new one.
                // Each property read or write therefore costs an extra engine lookup.
                CSDKException.Check(RecAPI.kRecSettingGetHandle(name,out hsetting), true);

                return hsetting;
            }
        }

        /// <summary>
        /// gets the flags for this node
        /// </summary>
        public STSFLAGS Flags
        {
            [SecuritySafeCritical]
            get
            {
                STSFLAGS r = (STSFLAGS)0;

                // The handle is resolved once, outside the loop, so all flag queries go to the
                // same setting.
                IntPtr hsetting = SettingHandle;
                // Every defined STSFLAGS value is queried one at a time, and the result is the OR
                // of those the engine reports as set. If none are set, the result is zero.
                foreach(STSFLAGS f in Enum.GetValues(typeof(STSFLAGS)))
                {
                    bool issetted = false;
                    CSDKException.Check(RecAPI.kRecSettingIsFlagSet(hsetting,f,out issetted),true);

                    if (issetted)
                        r |= f;
                }
                return r;
            }
        }

        /// <summary>
        /// determines whether this setting is actually available in the settings collection
        /// without throwing an exception
        /// </summary>
        public bool HasSetting
        {
            [SecuritySafeCritical]
            get
            {
                bool r = false;
                CSDKException.Check(RecAPI.kRecSettingHasSetting(SettingHandle,out r),true);
                return r;
            }
        }

        /// <summary>
        /// gets the type of the setting this node is currently pointing to
        /// </summary>
        public STSTYPES Type
        {
            [SecuritySafeCritical]
            get
            {
                STSTYPES r = (STSTYPES)0;
                CSDKException.Check(RecAPI.kRecSettingGetType(SettingHandle,out r),true);
                return r;
            }
        }

        /// <summary>
        /// gets the name of this node
        /// </summary>
        public string Name
        {
            [SecuritySafeCritical]
            get
            {
                string r = null;
                CSDKException.Check(RecAPI.kRecSettingGetName(SettingHandle,out r),true);
                return r;
            }
        }

        /// <summary>
        /// saves this node into a file
        /// </summary>
        /// <param name="filename">the filename in which to save it</param>
        /// <param name="saveall">determines whether all settings should be saved (true) or just non-default once (false).</param>
        /// <param name="append">determines whether to truncate the file or to append to it</param>
        [SecuritySafeCritical]
        public void Save(string filename,bool saveall,bool append)
        {
            CSDKException.Check(RecAPI.kRecSettingSave(settingID, SettingHandle,filename,saveall,append),true);
        }

        /// <summary>
        /// gets a list of all direct childs of this node
        /// </summary>
        internal List<SettingNode> Nodes
        {
            [SecuritySafeCritical]
            get
            {
                List<SettingNode> result = new List<SettingNode>();

                IntPtr hchild = IntPtr.Zero;
                IntPtr hself = SettingHandle;
                CSDKException.Check(RecAPI.kRecSettingGetFirstChild(hself,out hchild),true);
                // Iteration ends when the engine returns a zero handle. A node without children
                // gives an empty list.
                while (hchild!=IntPtr.Zero)
                {
                    // reset the handle
                    IntPtr hnextchild = IntPtr.Zero;

                    // create the object
					result.Add(new SettingNode(hchild,settingID));

                    // descent
                    CSDKException.Check(RecAPI.kRecSettingGetNextChild(hself,hchild,out hnextchild),true);
                    // The next child is found relative to the one just visited. This is why hchild
                    // is only replaced after the call.
                    hchild = hnextchild;
                }
                // The list is a snapshot. Children added or deleted later are not reflected in it.
                return result;
            }
        }

        /// <summary>
        /// makes it possible to do a foreach over this node, which will iterate all direct childs of this node
        /// </summary>
        /// <returns></returns>
        [SecuritySafeCritical]
        public IEnumerator GetEnumerator()
        {
            // Enumeration runs over the snapshot taken by Nodes at this moment, not over the live
            // tree.
            return Nodes.GetEnumerator();
        }

        /// <summary>
        /// gets a node relative to this node (you can instanciate a node this way, you need
        /// no reference to a SettingProvider
        /// </summary>
        /// <param name="name">the relative name to the setting (don't set any leading point for the name)</param>
        public SettingNode this[string name]
        {
            [SecuritySafeCritical]
            get
            {
                IntPtr hsetting = IntPtr.Zero;
                // The lookup starts from this node's handle, so name is relative to this node. The
                // returned node shares this node's collection id.
                CSDKException.Check(RecAPI.kRecSettingGetHandle(SettingHandle,name,out hsetting),true);
                return new SettingNode(hsetting, settingID);
            }
        }

        /// <summary>
        /// gets the "parent" of this setting "node".. this is ofcourse a tree-less and implicitly created abstraction
        /// instead we simply get the setting this one cloned, and return this as a setting node, but for the
        /// rest you may read this as node
        /// </summary>
        public SettingNode CloneOrigin
        {
            [SecuritySafeCritical]
            get
            {
                IntPtr hsetting = IntPtr.Zero;
                CSDKException.Check(RecAPI.kRecSettingGetCloneOrigin(SettingHandle,out hsetting),true);
                // The origin node is given this node's collection id.
                return new SettingNode(hsetting, settingID);
            }
        }

        /// <summary>
        /// makes a clone of this node setting
        /// </summary>
        /// <param name="name">the name of the cloned setting</param>
        [SecuritySafeCritical]
        public void Clone(string name)
        {
            CSDKException.Check(RecAPI.kRecSettingClone(SettingHandle,name),true);
        }

        /// <summary>
        /// deletes this node from the collection
        /// </summary>
        /// <param name="wholesubtree">deletes the node either with all its childs and clone, or it just
        /// deletes this node while the childs attach themselves to the upper, making a smooth deletion technique</param>
        [SecuritySafeCritical]
        public void Delete(bool wholesubtree)
        {
            // true removes the node together with everything below it. false calls the single-node
            // delete instead.
            if (wholesubtree)
                CSDKException.Check(RecAPI.kRecSettingDeleteSubtree(SettingHandle),true);
            else
                CSDKException.Check(RecAPI.kRecSettingDelete(SettingHandle),true);
        }

        /// <summary>
        /// copies the values (all childs) of a node into a new setting collection
        /// </summary>
        /// <param name="collectionto">the collection to copy the node contents into (by path) or to copy
        /// it as the root node when calling the API with an empty string as the name of the node
        /// (unlike the C-API supports it atm, yet)</param>
        /// <param name="wholesubtree">include childs too, or just this node</param>
        [SecuritySafeCritical]
        public void Copy(SettingCollection collectionto,bool wholesubtree)
        {
            // Both collection ids are passed: the values are read from this node's collection and
            // written into collectionto.
            CSDKException.Check(RecAPI.kRecSettingCopyValues(SettingHandle,this.settingID,collectionto.settingID,wholesubtree),true);
        }

        /// <summary>
        /// returns whether the settings are default.. if the setting is hold by clones, then it returns the inverse value of the setting on the clones
        /// which are implicitely the default
        /// </summary>
        public bool IsDefault
        {
            [SecuritySafeCritical]
            get
            {
                // The engine call overwrites this initial value.
                bool r = true;
                CSDKException.Check(RecAPI.kRecSettingIsDefault(this.settingID,SettingHandle,out r),true);
                return r;
            }
        }

        /// <summary>
        /// sets this setting back to the default values it holds as default value
        /// </summary>
        /// <param name="recursive">determines whether to do it recursively or not</param>
        /// <param name="alsoinclones">determines whether to spread the request to all clones branched of this subtree too</param>
        [SecuritySafeCritical]
        public void SetToDefault(bool recursive,bool alsoinclones=false)
        {
            // alsoinclones switches to the call that also reaches clones. recursive is passed
            // unchanged to either call.
            if (alsoinclones)
                CSDKException.Check(RecAPI.kRecSettingSetToDefaultPlusC(this.settingID, SettingHandle,recursive),true);
            else
                CSDKException.Check(RecAPI.kRecSettingSetToDefault(this.settingID, SettingHandle,recursive),true);
        }

        /// <summary>
        /// gets the value of this node setting as symbolic value equivalent.. be it a string value or a kSTSIntType but with a set of enum values
        /// </summary>
        public string SymbolicValue
        {
            [SecuritySafeCritical]
            get
            {
                string r = null;
                // This read goes through the collection id, like the other value reads. The
                // default accessors use the handle alone.
                CSDKException.Check(RecAPI.kRecSettingGetSymbolic(settingID,SettingHandle,out r), true);
                return r;
            }
        }

        /// <summary>
        /// gets or sets the value of this node setting as int
        /// </summary>
        public int IntValue
        {
            [SecuritySafeCritical]
            get
            {
                int r = 0;
                // The value is read in the context of this node's collection id. The Default
                // getters take only the handle.
                CSDKException.Check(RecAPI.kRecSettingGetInt(settingID,SettingHandle,out r), true);
                return r;
            }
            [SecuritySafeCritical]
            set
            {
                CSDKException.Check(RecAPI.kRecSettingSetInt(settingID,SettingHandle,value),true);
            }
        }

        /// <summary>
        /// gets the default int value of this node setting
        /// </summary>
        public int DefaultIntValue
        {
            [SecuritySafeCritical]
            get
            {
                int r = 0;
                // The default is read from the handle alone, without a collection id.
                CSDKException.Check(RecAPI.kRecSettingGetIntDefault(SettingHandle,out r), true);
                return r;
            }
        }
        /// <summary>
        /// gets or sets the value of this node setting as bool
        /// </summary>
        public bool BoolValue
        {
            [SecuritySafeCritical]
            get
            {
                int r = 0;
                CSDKException.Check(RecAPI.kRecSettingGetInt(settingID,SettingHandle,out r), true);
                // Any nonzero stored value reads as true, not only 1.
                return r!=0;
            }
            [SecuritySafeCritical]
            set
            {
                // true is written as 1 and false as 0, the same convention the bool constructors
                // use.
                CSDKException.Check(RecAPI.kRecSettingSetInt(settingID,SettingHandle,value ? 1 : 0),true);
            }
        }

        /// <summary>
        /// gets the default bool value of this node setting
        /// </summary>
        public bool DefaultBoolValue
        {
            [SecuritySafeCritical]
            get
            {
                int r = 0;
                CSDKException.Check(RecAPI.kRecSettingGetIntDefault(SettingHandle,out r), true);
                // Any nonzero default reads as true.
                return r!=0;
            }
        }
        /// <summary>
        /// gets or sets the value of this node setting as double
        /// </summary>
        public double DoubleValue
        {
            [SecuritySafeCritical]
            get
            {
                double r = 0;
                CSDKException.Check(RecAPI.kRecSettingGetDouble(settingID,SettingHandle,out r), true);
                return r;
            }
            [SecuritySafeCritical]
            set
            {
                CSDKException.Check(RecAPI.kRecSettingSetDouble(settingID,SettingHandle,value),true);
            }
        }

        /// <summary>
        /// gets the default double value of this node setting
        /// </summary>
        public double DefaultDoubleValue
        {
            [SecuritySafeCritical]
            get
            {
                double r = 0;
                CSDKException.Check(RecAPI.kRecSettingGetDoubleDefault(SettingHandle,out r), true);
                return r;
            }
        }
        /// <summary>
        /// gets or sets the value of this node setting as string
        /// </summary>
        public string StringValue
        {
            [SecuritySafeCritical]
            get
            {
                string r = null;
                // Only kSTSStringType uses the narrow string call; every other type goes through
                // the Unicode call. This costs an extra engine round trip to read Type.
                if (Type == STSTYPES.kSTSStringType)
                    CSDKException.Check(RecAPI.kRecSettingGetString(settingID,SettingHandle,out r), true);
                else
                    CSDKException.Check(RecAPI.kRecSettingGetUString(settingID, SettingHandle, out r), true);
                return r;
            }
            [SecuritySafeCritical]
            set
            {
                // The write path must follow the same type test as the getter, so that a value is
                // written with the same width it is read back with.
                if (Type== STSTYPES.kSTSStringType)
                    CSDKException.Check(RecAPI.kRecSettingSetString(settingID,SettingHandle,value),true);
                else
                    CSDKException.Check(RecAPI.kRecSettingSetUString(settingID, SettingHandle, value), true);
            }
        }

        /// <summary>
        /// gets the default string value of this node setting
        /// </summary>
        public string DefaultStringValue
        {
            [SecuritySafeCritical]
            get
            {
                string r = null;
                // This uses the same narrow/Unicode split as StringValue, so the default is read
                // with the setting's own width.
                if (Type == STSTYPES.kSTSStringType)
                    CSDKException.Check(RecAPI.kRecSettingGetStringDefault(SettingHandle, out r), true);
                else
                    CSDKException.Check(RecAPI.kRecSettingGetUStringDefault(SettingHandle, out r), true);
                return r;
            }
        }

        /// <summary>
        /// sets the setting using an enum as value
        /// </summary>
        public Enum EnumValue
        {
            [SecuritySafeCritical]
            set
            {
                // Only the numeric value of the enum reaches the engine. Its name and type are not
                // checked here. A value outside the int range makes Convert.ToInt32 throw.
                CSDKException.Check(RecAPI.kRecSettingSetInt(settingID, SettingHandle, Convert.ToInt32(value)), true);
            }
        }

        /// <summary>
        /// gets or sets the value of this node setting as int array
        /// </summary>
        public int[] IntArrayValue
        {
            [SecuritySafeCritical]
            get
            {
                int[] r  = null;
                CSDKException.Check(RecAPI.kRecSettingGetIntArray(settingID,SettingHandle,out r),true);

                return r;
            }
            [SecuritySafeCritical]
            set
            {
				CSDKException.Check(RecAPI.kRecSettingSetIntArray(settingID,SettingHandle,value),true);
            }
        }

        /// <summary>
        /// gets the default int array value of this node setting
        /// </summary>
        public int[] DefaultIntArrayValue
        {
            [SecuritySafeCritical]
            get
            {
                int[] r  = null;
                CSDKException.Check(RecAPI.kRecSettingGetIntArrayDefault(SettingHandle,out r),true);

                return r;
            }
        }

        /// <summary>
        /// gets or sets the value of this node setting as bool array
        /// </summary>
        public bool[] BoolArrayValue
        {
            [SecuritySafeCritical]
            get
            {
                int[] r  = null;
                CSDKException.Check(RecAPI.kRecSettingGetIntArray(settingID ,SettingHandle,out r),true);

                // Convert.ToBoolean maps every nonzero element to true. Example: { 0, 2, 1 } reads
                // as { false, true, true }.
                return System.Array.ConvertAll(r,Convert.ToBoolean);
            }
            [SecuritySafeCritical]
            set
            {
				// Each element is written as 1 for true or 0 for false.
				CSDKException.Check(RecAPI.kRecSettingSetIntArray(settingID,SettingHandle,System.Array.ConvertAll(value,Convert.ToInt32)),true);
            }
        }

        /// <summary>
        /// gets the default bool array value of this node setting
        /// </summary>
        public bool[] DefaultBoolArrayValue
        {
            [SecuritySafeCritical]
            get
            {
                int[] r  = null;
                CSDKException.Check(RecAPI.kRecSettingGetIntArrayDefault(SettingHandle,out r),true);

                // As in BoolArrayValue, any nonzero default element reads as true.
                return System.Array.ConvertAll(r,Convert.ToBoolean);
            }
        }

        /// <summary>
        /// gets or sets the value of this node setting as double array
        /// </summary>
        public double[] DoubleArrayValue
        {
            [SecuritySafeCritical]
            get
            {
                double[] r  = null;
                CSDKException.Check(RecAPI.kRecSettingGetDoubleArray(settingID,SettingHandle,out r),true);

                return r;
            }
            [SecuritySafeCritical]
            set
            {
				CSDKException.Check(RecAPI.kRecSettingSetDoubleArray(settingID,SettingHandle,value),true);
            }
        }

        /// <summary>
        /// gets the default double array value of this node setting
        /// </summary>
        public double[] DefaultDoubleArrayValue
        {
            [SecuritySafeCritical]
            get
            {
                double[] r = null;
                CSDKException.Check(RecAPI.kRecSettingGetDoubleArrayDefault(SettingHandle,out r),true);

                return r;
            }
        }
        /// <summary>
        /// sets the int array setting using an enum array
        /// </summary>
        public Enum[] EnumArrayValue
        {
            [SecuritySafeCritical]
            set
            {
                // Each enum element becomes its integer value, with the order kept.
                CSDKException.Check(RecAPI.kRecSettingSetIntArray(settingID, SettingHandle, System.Array.ConvertAll(value,Convert.ToInt32)), true);
            }
        }

        /// <summary>
        /// access the node's value as int array
        /// </summary>
        public ArrayOfInt IntArray
        {
            [SecuritySafeCritical]
            get
            {
                // Each access returns a new wrapper that holds only this node. Element access
                // still resolves the handle by name each time.
                return new ArrayOfInt(this);
            }
        }

        /// <summary>
        /// access the node's value as bool array
        /// </summary>
        public ArrayOfBool BoolArray
        {
            [SecuritySafeCritical]
            get
            {
                return new ArrayOfBool(this);
            }
        }

        /// <summary>
        /// access the node's value as double array
        /// </summary>
        public ArrayOfDouble DoubleArray
        {
            [SecuritySafeCritical]
            get
            {
                return new ArrayOfDouble(this);
            }
        }

        /// <summary>
        /// access the node's value as Enum array
        /// </summary>
        public ArrayOfEnum EnumArray
        {
            [SecuritySafeCritical]
            get
            {
                return new ArrayOfEnum(this);
            }
        }

        /// <summary>
        /// access the node's value as Set of bool
        /// </summary>
        public SetOfBool BoolSet
        {
            [SecuritySafeCritical]
            get
            {
                return new SetOfBool(this);
            }
        }

        /// <summary>
        /// gets the enum values that are possible for this enum setting node
        /// </summary>
        public EnumDescriptor Enums
        {
            [SecuritySafeCritical]
            get
            {
                // Each access returns a new descriptor over this node. Count and the elements are
                // fetched from the engine on demand.
                return new EnumDescriptor(this);
            }
        }

        /// <summary>
        /// an array descriptor which can have multiple properties
        /// </summary>
        public class Array
        {
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SettingNode parent;
            
            [SecuritySafeCritical]
            internal Array(SettingNode node)
            {
                // The wrapper keeps the node, not a handle, so it resolves the current setting on
                // every access.
                parent = node;
            }

            /// <summary>
            /// gets the size of the given array
            /// </summary>
            public int Size
            {
                [SecuritySafeCritical]
                get
                {
                    int r = 0;
                    // The size is fetched again on every read. It is not cached.
                    CSDKException.Check(RecAPI.kRecSettingGetSizeOfArray(parent.SettingHandle, out r), true);
                    return r;
                }
            }

            /// <summary>
            /// sets one element of the array to default
            /// </summary>
            /// <param name="index">the index of the array to set to default</param>
            [SecuritySafeCritical]
            private void SetToDefaultAt(int index)
            {
                CSDKException.Check(RecAPI.kRecSettingSetArrayToDefaultAt(parent.settingID, parent.SettingHandle, index), true);
            }
        }

        /// <summary>
        /// an array of int
        /// </summary>
        public class ArrayOfInt:Array
        {
            [SecuritySafeCritical]
            internal ArrayOfInt(SettingNode node) :
                base(node)
            {
            }

            /// <summary>
            /// gets or sets the value at the given index of the array
            /// </summary>
            /// <param name="index">the index to read/write</param>
            /// <returns>the value stored at index position</returns>
            public int this[int index]
            {
                [SecuritySafeCritical]
                get
                {
                    int r = 0;
                    // The index is passed to the engine as given, with no range check here.
                    CSDKException.Check(RecAPI.kRecSettingGetIntArrayAt(parent.settingID, parent.SettingHandle, index, out r), true);
                    return r;
                }
                [SecuritySafeCritical]
                set
                {
                    CSDKException.Check(RecAPI.kRecSettingSetIntArrayAt(parent.settingID, parent.SettingHandle, index, value), true);
                }
            }

            /// <summary>
            /// gets the default value as int at the given position in the array
            /// </summary>
            /// <param name="index">the index to read the default value at</param>
            /// <returns>the stored default value at index position</returns>
            [SecuritySafeCritical]
            public int DefaultAt(int index)
            {
                int r = 0;
                // The default element is read from the handle alone, without a collection id.
                CSDKException.Check(RecAPI.kRecSettingGetIntArrayDefaultAt(parent.SettingHandle, index, out r), true);
                return r;
            }
        }

        /// <summary>
        /// an array of bool
        /// </summary>
        public class ArrayOfBool:Array
        {
            [SecuritySafeCritical]
            internal ArrayOfBool(SettingNode node) :
                base(node)
            {
            }

            /// <summary>
            /// gets or sets a value at the given index of the array
            /// </summary>
            /// <param name="index">the index to read/write</param>
            /// <returns>the value stored at index position</returns>
            public bool this[int index]
            {
                [SecuritySafeCritical]
                get
                {
                    int r = 0;
                    CSDKException.Check(RecAPI.kRecSettingGetIntArrayAt(parent.settingID, parent.SettingHandle,index,out r),true);
                    // Any nonzero element reads as true.
                    return r != 0;
                }
                [SecuritySafeCritical]
                set
                {
					// true is written as 1 and false as 0.
					CSDKException.Check(RecAPI.kRecSettingSetIntArrayAt(parent.settingID, parent.SettingHandle,index,value ? 1 : 0),true);
                }
            }

            /// <summary>
            /// gets the default value at the given position in the array
            /// </summary>
            /// <param name="index">the index to read the default value at</param>
            /// <returns>the stored default value at index position</returns>
            [SecuritySafeCritical]
            public bool DefaultAt(int index)
            {
                int r = 0;
                CSDKException.Check(RecAPI.kRecSettingGetIntArrayDefaultAt(parent.SettingHandle,index,out r),true);
                // Any nonzero default element reads as true.
                return r!=0;
            }
        }
        /// <summary>
        /// an array of double
        /// </summary>
        public class ArrayOfDouble:Array
        {
            [SecuritySafeCritical]
            internal ArrayOfDouble(SettingNode node) :
                base(node)
            {
            }

            /// <summary>
            /// gets or sets a value at the given index of the array
            /// </summary>
            /// <param name="index">the index to read/write</param>
            /// <returns>the value stored at index position</returns>
            public double this[int index]
            {
                [SecuritySafeCritical]
                get
                {
                    double r = 0;
                    CSDKException.Check(RecAPI.kRecSettingGetDoubleArrayAt(parent.settingID, parent.SettingHandle,index,out r),true);
                    return r;
                }
                [SecuritySafeCritical]
                set
                {
					CSDKException.Check(RecAPI.kRecSettingSetDoubleArrayAt(parent.settingID,parent.SettingHandle,index,value),true);
                }
            }

            /// <summary>
            /// gets the default value at the given position in the array
            /// </summary>
            /// <param name="index">the index to read the default value at</param>
            /// <returns>the stored default value at index position</returns>
            [SecuritySafeCritical]
            public double DefaultAt(int index)
            {
                double r = 0;
                CSDKException.Check(RecAPI.kRecSettingGetDoubleArrayDefaultAt(parent.SettingHandle,index,out r),true);
                return r;
            }
        }

        /// <summary>
        /// an array of enum
        /// </summary>
        public class ArrayOfEnum : Array
        {
            [SecuritySafeCritical]
            internal ArrayOfEnum(SettingNode node) :
                base(node)
            {
            }

            /// <summary>
            /// sets a value at the given index of the array
            /// </summary>
            /// <param name="index">the index to write</param>
            public Enum this[int index]
            {
                [SecuritySafeCritical]
                set
                {
                    // The element receives the enum's integer value. A value outside the int range
                    // makes Convert.ToInt32 throw.
                    CSDKException.Check(RecAPI.kRecSettingSetIntArrayAt(parent.settingID, parent.SettingHandle, index, Convert.ToInt32(value)), true);
                }
            }
        }

        /// <summary>
        /// a set of booleans
        /// </summary>
        public class SetOfBool : Array
        {
            [SecuritySafeCritical]
            internal SetOfBool(SettingNode node) :
                base(node)
            {
            }

            /// <summary>
            /// gets or sets a value at the given index of the set
            /// </summary>
            /// <param name="index">the index to read/write</param>
            /// <returns>the value stored at index position</returns>
            public bool this[Enum index]
            {
                [SecuritySafeCritical]
                get
                {
                    int r = 0;
                    // The enum's integer value is the position in the array. For example, a member
                    // with value 3 addresses element 3.
                    CSDKException.Check(RecAPI.kRecSettingGetIntArrayAt(parent.settingID,parent.SettingHandle,Convert.ToInt32(index),out r),true);
                    return r != 0;
                }
                [SecuritySafeCritical]
                set
                {
					// The position comes from the enum's integer value, and the element is stored
					// as 1 for true or 0 for false.
					CSDKException.Check(RecAPI.kRecSettingSetIntArrayAt(parent.settingID, parent.SettingHandle, Convert.ToInt32(index), value ? 1 : 0),true);
                }
            }

            /// <summary>
            /// gets the default value at the given position in the set
            /// </summary>
            /// <param name="index">the index to read the default value at</param>
            /// <returns>the stored default value at index position</returns>
            [SecuritySafeCritical]
            public bool DefaultAt(Enum index)
            {
                int r = 0;
                // The position is the enum's integer value. Any nonzero default reads as true.
                CSDKException.Check(RecAPI.kRecSettingGetIntArrayDefaultAt(parent.SettingHandle, Convert.ToInt32(index),out r),true);
                return r!=0;
            }

            /// <summary>
            /// sets one element of the set to default
            /// </summary>
            /// <param name="index">the index of the set to set to default</param>
            [SecuritySafeCritical]
            private void SetToDefaultAt(Enum index)
            {
                CSDKException.Check(RecAPI.kRecSettingSetArrayToDefaultAt(parent.settingID, parent.SettingHandle, Convert.ToInt32(index)), true);
            }
        }

        /// <summary>
        /// the enum element collection
        /// </summary>
        public class EnumDescriptor:IEnumerable
        {
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SettingNode parent;
            
            [SecuritySafeCritical]
            internal EnumDescriptor(SettingNode node)
            {
                parent = node;
            }

            /// <summary>
            /// gets the number of enum elements in this setting node
            /// </summary>
            public int Count
            {
                [SecuritySafeCritical]
                get
                {
                    int r = 0;
                    // The count is asked of the engine on every read.
                    CSDKException.Check(RecAPI.kRecSettingGetNumberOfEnumElements(parent.SettingHandle, out r), true);
                    return r;
                }
            }

            /// <summary>
            /// gets the element at the given index in this node setting
            /// </summary>
            /// <param name="index">the index to retrieve the element at</param>
            /// <returns>the element string and value for the given index</returns>
            public SEnumTypeElement this[int index]
            {
                [SecuritySafeCritical]
                get
                {
                    SEnumTypeElement r = new SEnumTypeElement();
                    // The id and the value are filled directly into the fields of the returned
                    // struct.
                    CSDKException.Check(RecAPI.kRecSettingGetEnumElement(parent.SettingHandle, index, out r.id, out r.val), true);
                    return r;
                }
            }

            /// <summary>
            /// retrieves a list of strings which are the possibilities for this enum value.. for backward
            /// compatibility you may call it as member of SettingNode (which redirects you to the Enums property and its EnumDesc instance)
            /// You may also use foreach on this class, which will iterate all string.. and hence presents you with a nice interface to all enums<br></br>
            /// Example:
            /// <example>
            /// foreach (var enum in mynode.Enums)
            /// {
            ///     Console.WriteLine("The string "+enum.id+" has the value "+enum.val);
            /// }
            /// </example>
            /// </summary>
            [SecuritySafeCritical]
            public IEnumerator GetEnumerator()
            {
                List<SEnumTypeElement> result = new List<SEnumTypeElement>();
                // Count is evaluated again on every pass of the loop, so each step makes an extra
                // engine call.
                for(int i = 0; i < Count; i++)
                {
                    result.Add(this[i]);
                }
                // The elements are collected into a list first, so enumeration walks a snapshot
                // taken when GetEnumerator was called.
                return result.GetEnumerator();
            }
        }
    }
}
