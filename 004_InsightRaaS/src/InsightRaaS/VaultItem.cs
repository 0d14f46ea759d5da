using System;
using System.Collections.Specialized;

namespace InsightRaaS
{
    internal enum ResponseFormat : int
    {
        Xml = 0,
        Json = 1
    }

    internal enum StorageItemType : int
    {
        File = 0,
        Folder = 1
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ns.autodesk.com/storage/v1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://ns.autodesk.com/storage/v1", IsNullable = false)]
    public class Response
    {

        private int itemsPerPageField;

        private bool itemsPerPageFieldSpecified;

        private long startIndexField;

        private bool startIndexFieldSpecified;

        private long totalResultsField;

        private bool totalResultsFieldSpecified;

        private File[] filesField;

        private Folder[] foldersField;

        private string errorField;

        public int itemsPerPage
        {
            get
            {
                return this.itemsPerPageField;
            }
            set
            {
                this.itemsPerPageField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool itemsPerPageSpecified
        {
            get
            {
                return this.itemsPerPageFieldSpecified;
            }
            set
            {
                this.itemsPerPageFieldSpecified = value;
            }
        }

        public long startIndex
        {
            get
            {
                return this.startIndexField;
            }
            set
            {
                this.startIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startIndexSpecified
        {
            get
            {
                return this.startIndexFieldSpecified;
            }
            set
            {
                this.startIndexFieldSpecified = value;
            }
        }

        public long totalResults
        {
            get
            {
                return this.totalResultsField;
            }
            set
            {
                this.totalResultsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalResultsSpecified
        {
            get
            {
                return this.totalResultsFieldSpecified;
            }
            set
            {
                this.totalResultsFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public File[] Files
        {
            get
            {
                return this.filesField;
            }
            set
            {
                this.filesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public Folder[] Folders
        {
            get
            {
                return this.foldersField;
            }
            set
            {
                this.foldersField = value;
            }
        }

        public string error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ns.autodesk.com/storage/v1")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Folder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(File))]
    public class StoredItem
    {

        private Attribute[] attributesField;

        private string nameField;

        private string idField;

        private string parentIdField;

        private string ownerIdField;

        private string ownerNameField;

        private System.DateTime createdField;

        private bool createdFieldSpecified;

        private System.DateTime modifiedField;

        private bool modifiedFieldSpecified;

        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public Attribute[] Attributes
        {
            get
            {
                return this.attributesField;
            }
            set
            {
                this.attributesField = value;
            }
        }

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public string parentId
        {
            get
            {
                return this.parentIdField;
            }
            set
            {
                this.parentIdField = value;
            }
        }

        public string ownerId
        {
            get
            {
                return this.ownerIdField;
            }
            set
            {
                this.ownerIdField = value;
            }
        }

        public string ownerName
        {
            get
            {
                return this.ownerNameField;
            }
            set
            {
                this.ownerNameField = value;
            }
        }

        public System.DateTime created
        {
            get
            {
                return this.createdField;
            }
            set
            {
                this.createdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool createdSpecified
        {
            get
            {
                return this.createdFieldSpecified;
            }
            set
            {
                this.createdFieldSpecified = value;
            }
        }

        public System.DateTime modified
        {
            get
            {
                return this.modifiedField;
            }
            set
            {
                this.modifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool modifiedSpecified
        {
            get
            {
                return this.modifiedFieldSpecified;
            }
            set
            {
                this.modifiedFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ns.autodesk.com/storage/v1")]
    public class File : StoredItem
    {

        private long fileSizeField;

        private bool fileSizeFieldSpecified;

        private string mimeTypeField;

        private string aclField;

        private string hashField;

        public string acl
        {
            get
            {
                return this.aclField;
            }
            set
            {
                this.aclField = value;
            }
        }

        public string hash
        {
            get
            {
                return this.hashField;
            }
            set
            {
                this.hashField = value;
            }
        }

        public long fileSize
        {
            get
            {
                return this.fileSizeField;
            }
            set
            {
                this.fileSizeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fileSizeSpecified
        {
            get
            {
                return this.fileSizeFieldSpecified;
            }
            set
            {
                this.fileSizeFieldSpecified = value;
            }
        }

        public string mimeType
        {
            get
            {
                return this.mimeTypeField;
            }
            set
            {
                this.mimeTypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ns.autodesk.com/storage/v1")]
    public class Folder : StoredItem
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ns.autodesk.com/storage/v1")]
    public class Attribute
    {

        private string nameField;

        private string valueField;

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    internal class StorageResponse
    {
        internal bool HasParent { get; set; }
        internal StorageElement ParentFolder { get; set; }
        internal Response Response { get; set; }
    }

    internal class StorageElement
    {
        internal StorageElement() { }

        internal StorageElement(NameValueCollection headers)
        {
            this.Name = headers.Get(NitrogenConstants.X_ADS_NAME);
            this.Id = headers.Get(NitrogenConstants.X_ADS_ID);
            this.Parent = headers.Get(NitrogenConstants.X_ADS_PARENTID);
            this.ModifiedBy = headers.Get(NitrogenConstants.X_ADS_OWNERID);
            this.Attributes = new System.Collections.Generic.List<InsightRaaS.Attribute>();
            foreach (string key in headers.Keys)
            {
                if (key.StartsWith(NitrogenConstants.X_ADS_META_PREFIX))
                {
                    Attribute attribute = new Attribute();
                    attribute.name = key;
                    attribute.value = headers.Get(key);

                    this.Attributes.Add(attribute);
                }
            }
        }
        internal string Name { get; set; }
        internal long Size { get; set; }
        internal DateTime Modified { get; set; }
        internal string ModifiedBy { get; set; }

        internal System.Collections.Generic.List<string> Tags { get; set; }

        internal int Version { get; set; }

        internal string MimeType { get; set; }

        internal string Parent { get; set; }
        internal string IconUrl { get; set; }

        internal string Id { get; set; }

        internal bool IsFolder { get; set; }

        internal System.Collections.Generic.List<InsightRaaS.Attribute> Attributes { get; set; }
    }
}
