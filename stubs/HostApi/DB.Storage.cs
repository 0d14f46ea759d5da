// Stand-in for the host program's API: extensible storage (Autodesk.Revit.DB.ExtensibleStorage) and shared
// parameters (definition files, groups, definitions, category bindings that add parameters to elements).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ParameterType { Invalid, Text, Integer, Number, Length, YesNo }

    public abstract class Definition
    {
        internal Definition(string name, ForgeTypeId group, StorageType storage) { Name = name; m_group = group; StorageType = storage; }
        private readonly ForgeTypeId m_group;
        public string Name { get; }
        internal StorageType StorageType { get; }
        public ForgeTypeId GetGroupTypeId() => m_group;
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, ForgeTypeId group, StorageType storage) : base(name, group, storage) { }
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(ExternalDefinitionCreationOptions o)
            : base(o.Name, GroupTypeId.Data, o.Type == ParameterType.Text ? StorageType.String : o.Type == ParameterType.Integer || o.Type == ParameterType.YesNo ? StorageType.Integer : StorageType.Double)
        {
            GUID = o.GUID ?? Guid.NewGuid();
            Visible = o.Visible;
        }
        public Guid GUID { get; }
        public bool Visible { get; }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }
        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public bool Visible { get; set; } = true;
        public Guid? GUID { get; set; }
    }

    /// <summary>A shared parameter file: "GROUP\tname" and "PARAM\tguid\tname\ttype\tgroup\tvisible" lines.</summary>
    public class DefinitionFile
    {
        /// <summary>
        /// Reads only this stub's own line layout, unlike Revit, whose shared parameter files carry
        /// *META, *GROUP and *PARAM header lines and name groups by number in PARAM lines.
        /// </summary>
        internal DefinitionFile(string path)
        {
            Filename = path;
            Groups = new DefinitionGroups(this);
            foreach (var line in File.ReadAllLines(path))
            {
                var f = line.Split('\t');
                if (f[0] == "GROUP" && f.Length > 1) Groups.Add(f[1]);
                else if (f[0] == "PARAM" && f.Length > 5 && Groups.get_Item(f[4]) is DefinitionGroup g)
                    g.Definitions.Add(new ExternalDefinition(new ExternalDefinitionCreationOptions(f[2], (ParameterType)Enum.Parse(typeof(ParameterType), f[3]))
                        { GUID = new Guid(f[1]), Visible = f[5] == "1" }));
            }
        }
        public string Filename { get; }
        public DefinitionGroups Groups { get; }
        internal void Append(string line) => File.AppendAllText(Filename, line + Environment.NewLine);
    }

    public class DefinitionGroups : IEnumerable
    {
        private readonly DefinitionFile m_file;
        private readonly List<DefinitionGroup> m_groups = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { m_file = file; }
        public int Size => m_groups.Count;
        public DefinitionGroup get_Item(string name) => m_groups.FirstOrDefault(g => g.Name == name);
        public DefinitionGroup Create(string name)
        {
            if (get_Item(name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The group already exists.");
            m_file.Append("GROUP\t" + name);
            return Add(name);
        }
        internal DefinitionGroup Add(string name) { var g = new DefinitionGroup(m_file, name); m_groups.Add(g); return g; }
        public IEnumerator GetEnumerator() => m_groups.GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name) { Name = name; Definitions = new Definitions(file, this); }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class Definitions : IEnumerable
    {
        private readonly DefinitionFile m_file;
        private readonly DefinitionGroup m_group;
        private readonly List<Definition> m_defs = new List<Definition>();
        internal Definitions(DefinitionFile file, DefinitionGroup group) { m_file = file; m_group = group; }
        public int Size => m_defs.Count;
        public Definition get_Item(string name) => m_defs.FirstOrDefault(d => d.Name == name);
        public ExternalDefinition Create(ExternalDefinitionCreationOptions options)
        {
            if (get_Item(options.Name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The definition already exists.");
            var d = new ExternalDefinition(options);
            m_file.Append($"PARAM\t{d.GUID}\t{d.Name}\t{options.Type}\t{m_group.Name}\t{(d.Visible ? 1 : 0)}");
            m_defs.Add(d);
            return d;
        }
        internal void Add(Definition d) => m_defs.Add(d);
        public IEnumerator GetEnumerator() => m_defs.GetEnumerator();
    }

    public class CategorySet : IEnumerable
    {
        internal readonly List<Category> m_cats = new List<Category>();
        public int Size => m_cats.Count;
        public bool Insert(Category category) { if (category == null || m_cats.Contains(category)) return false; m_cats.Add(category); return true; }
        public bool Contains(Category category) => m_cats.Contains(category);
        public IEnumerator GetEnumerator() => m_cats.GetEnumerator();
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        internal ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>Bindings of the document: binding a definition gives every element of the bound categories
    /// (now and later) a parameter of that definition, with no value.</summary>
    public class BindingMap
    {
        private readonly Document m_doc;
        private readonly List<(Definition def, ElementBinding binding)> m_map = new List<(Definition, ElementBinding)>();
        internal BindingMap(Document doc) { m_doc = doc; }
        public int Size => m_map.Count;
        public bool Contains(Definition definition) => m_map.Any(m => m.def.Name == definition.Name);

        public bool Insert(Definition definition, Binding binding)
        {
            if (Contains(definition)) return false;
            var eb = (ElementBinding)binding;
            m_doc.Change(m_doc.ProjectInformation, () => m_map.RemoveAll(m => m.def == definition));
            m_map.Add((definition, eb));
            foreach (var e in m_doc.Elements.ToList()) Add(e, definition, eb);
            return true;
        }

        internal void AddBoundParameters(Element e)
        {
            foreach (var (def, binding) in m_map) Add(e, def, binding);
        }

        private void Add(Element e, Definition def, ElementBinding binding)
        {
            if (e.Category == null || e is ElementType || !binding.Categories.Contains(e.Category) || e.LookupParameter(def.Name) != null) return;
            var p = e.AddParameter(def, null);
            m_doc.Change(e, () => e.m_params.Remove(p));
        }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public, Vendor, Application }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> s_schemas = new Dictionary<Guid, Schema>();
        internal Schema(SchemaBuilder b)
        {
            GUID = b.m_guid; SchemaName = b.m_name; VendorId = b.m_vendor; ApplicationGUID = b.m_app;
            m_fields = b.m_fields.ToList();
        }
        private readonly List<Field> m_fields;
        public Guid GUID { get; }
        public string SchemaName { get; }
        public string VendorId { get; }
        public Guid ApplicationGUID { get; }
        public Field GetField(string name) => m_fields.FirstOrDefault(f => f.FieldName == name);
        /// <summary>A schema built earlier in this session, or null.</summary>
        public static Schema Lookup(Guid guid) => s_schemas.TryGetValue(guid, out var s) ? s : null;
        internal static void Add(Schema s) => s_schemas[s.GUID] = s;
    }

    public class Field
    {
        internal Field(string name, Type type) { FieldName = name; ValueType = type; }
        public string FieldName { get; }
        public Type ValueType { get; }
    }

    public class FieldBuilder
    {
        internal FieldBuilder(Field field) { Field = field; }
        internal Field Field { get; }
    }

    public class SchemaBuilder
    {
        internal Guid m_guid, m_app;
        internal string m_name = "", m_vendor = "";
        internal readonly List<Field> m_fields = new List<Field>();

        public SchemaBuilder(Guid guid) { m_guid = guid; }
        public SchemaBuilder SetSchemaName(string name) { m_name = name; return this; }
        public SchemaBuilder SetApplicationGUID(Guid guid) { m_app = guid; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { m_vendor = vendorId; return this; }
        /// <summary>
        /// This setter and SetWriteAccessLevel ignore the level, so schemas built here never limit
        /// who reads or writes their entities, unlike Revit's SchemaBuilder, which stores both
        /// levels on the finished schema.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) => this;
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            var f = new Field(fieldName, fieldType);
            m_fields.Add(f);
            return new FieldBuilder(f);
        }
        public Schema Finish()
        {
            if (Schema.Lookup(m_guid) != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A schema with this GUID already exists.");
            var s = new Schema(this);
            Schema.Add(s);
            return s;
        }
    }

    /// <summary>Values of a schema's fields, kept on an element by SetEntity. Without a schema it is not valid.</summary>
    public class Entity
    {
        private Dictionary<string, object> m_values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName)
        {
            CheckField(fieldName);
            return m_values.TryGetValue(fieldName, out var v) ? (T)v : default(T);
        }

        public void Set<T>(string fieldName, T value)
        {
            var f = CheckField(fieldName);
            if (!f.ValueType.IsAssignableFrom(typeof(T))) throw new Autodesk.Revit.Exceptions.ArgumentException("The value type does not match the field.");
            m_values[fieldName] = value;
        }

        private Field CheckField(string name) =>
            Schema?.GetField(name) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The schema has no field named " + name + ".");

        internal Entity Copy()
        {
            var c = (Entity)MemberwiseClone();
            c.m_values = new Dictionary<string, object>(m_values);
            return c;
        }
    }
}
