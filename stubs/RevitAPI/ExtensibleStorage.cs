// Stand-in for the CAD host's API (Autodesk.Revit.DB.ExtensibleStorage): schemas, fields and entities kept on elements.
// Written from the add-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>
    /// Only Public exists in this stub, whereas Revit's AccessLevel also has Vendor and Application
    /// levels.
    /// </summary>
    public enum AccessLevel { Public }

    /// <summary>
    /// The stub's Field keeps its name, container kind, types, unit and sub-schema in internal
    /// members only, while Revit's Field exposes them publicly, for example FieldName, ValueType
    /// and KeyType.
    /// </summary>
    public class Field
    {
        internal readonly string Name;
        internal readonly int Kind; // 0 simple, 1 array, 2 map
        internal readonly Type KeyType, ValueType;
        internal UnitType? Unit;
        internal Guid SubSchemaGuid;
        internal Field(string name, int kind, Type keyType, Type valueType) { Name = name; Kind = kind; KeyType = keyType; ValueType = valueType; }
        internal Type ApiType => Kind == 0 ? ValueType : Kind == 1 ? typeof(IList<>).MakeGenericType(ValueType) : typeof(IDictionary<,>).MakeGenericType(KeyType, ValueType);
        internal bool SameAs(Field f) => f.Name == Name && f.Kind == Kind && f.KeyType == KeyType && f.ValueType == ValueType && f.Unit == Unit && f.SubSchemaGuid == SubSchemaGuid;
    }

    public class FieldBuilder
    {
        readonly Field m_Field;
        internal FieldBuilder(Field field) { m_Field = field; }
        public FieldBuilder SetUnitType(UnitType unitType)
        {
            if (m_Field.ValueType != typeof(double) && m_Field.ValueType != typeof(float) && m_Field.ValueType != typeof(XYZ) && m_Field.ValueType != typeof(UV))
                throw new InvalidOperationException("Only floating-point fields have a unit type.");
            m_Field.Unit = unitType; return this;
        }
        public FieldBuilder SetSubSchemaGUID(Guid guid)
        {
            if (m_Field.ValueType != typeof(Entity)) throw new InvalidOperationException("Only Entity fields have a sub-schema.");
            m_Field.SubSchemaGuid = guid; return this;
        }
    }

    public class SchemaBuilder
    {
        static readonly Type[] s_ValueTypes = { typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(float), typeof(double), typeof(string), typeof(Guid), typeof(ElementId), typeof(XYZ), typeof(UV), typeof(Entity) };
        static readonly Type[] s_KeyTypes = { typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(string), typeof(Guid), typeof(ElementId) };
        readonly Guid m_Guid;
        readonly List<Field> m_Fields = new List<Field>();
        string m_Name = "";
        bool m_Finished;

        public SchemaBuilder(Guid guid) { m_Guid = guid; }
        /// <summary>
        /// Both access-level setters only check that the builder is unfinished and then drop the
        /// level, so a schema here records none, unlike Revit, which stores both levels on the
        /// schema.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel accessLevel) { Check(); return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel accessLevel) { Check(); return this; }
        /// <summary>
        /// Any name is accepted here, while Revit's SetSchemaName rejects a name that
        /// SchemaBuilder.AcceptableName would refuse.
        /// </summary>
        public SchemaBuilder SetSchemaName(string schemaName) { Check(); m_Name = schemaName; return this; }
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName, 0, null, fieldType);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName, 1, null, fieldType);
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType)
        {
            if (!s_KeyTypes.Contains(keyType)) throw new ArgumentException("Unsupported map key type " + keyType + ".");
            return Add(fieldName, 2, keyType, valueType);
        }
        FieldBuilder Add(string name, int kind, Type key, Type value)
        {
            Check();
            if (!s_ValueTypes.Contains(value)) throw new ArgumentException("Unsupported field type " + value + ".");
            if (m_Fields.Any(f => f.Name == name)) throw new ArgumentException("The schema already has a field named " + name + ".");
            var field = new Field(name, kind, key, value);
            m_Fields.Add(field);
            return new FieldBuilder(field);
        }
        void Check() { if (m_Finished) throw new InvalidOperationException("The schema builder is finished."); }

        // Registers the schema; building one whose GUID is taken gives the registered one if it is the same, else throws.
        public Schema Finish()
        {
            Check(); m_Finished = true;
            lock (Schema.s_Registry)
            {
                if (Schema.s_Registry.TryGetValue(m_Guid, out Schema old))
                {
                    if (old.SchemaName == m_Name && old.Fields.Count == m_Fields.Count && old.Fields.Zip(m_Fields, (a, b) => a.SameAs(b)).All(x => x)) return old;
                    throw new InvalidOperationException("Another schema with GUID " + m_Guid + " already exists.");
                }
                return Schema.s_Registry[m_Guid] = new Schema(m_Guid, m_Name, m_Fields);
            }
        }
    }

    public class Schema
    {
        internal static readonly Dictionary<Guid, Schema> s_Registry = new Dictionary<Guid, Schema>();
        internal readonly IList<Field> Fields;
        internal Schema(Guid guid, string name, IEnumerable<Field> fields) { GUID = guid; SchemaName = name; Fields = fields.ToList().AsReadOnly(); }
        public Guid GUID { get; }
        public string SchemaName { get; }
        public Field GetField(string fieldName) => Fields.FirstOrDefault(f => f.Name == fieldName);
        public static Schema Lookup(Guid guid) { lock (s_Registry) return s_Registry.TryGetValue(guid, out Schema s) ? s : null; }
    }

    // Values are copied in on Set and out on Get, as the stored data is the element's, not the caller's.
    public class Entity
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        /// <summary>
        /// Revit's parameterless Entity constructor is public, but here it is internal, so only
        /// this stub creates the schema-less, invalid entity that GetValue returns for an unset
        /// Entity field.
        /// </summary>
        internal Entity() { }
        public Entity(Schema schema) { Schema = schema ?? throw new ArgumentNullException(nameof(schema)); }
        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName) => GetValue<T>(FieldOf(fieldName), null);
        public T Get<T>(Field field) => GetValue<T>(field, null);
        public T Get<T>(string fieldName, DisplayUnitType unit) => GetValue<T>(FieldOf(fieldName), unit);
        public T Get<T>(Field field, DisplayUnitType unit) => GetValue<T>(field, unit);
        public void Set<T>(string fieldName, T value) => SetValue(FieldOf(fieldName), value, null);
        public void Set<T>(Field field, T value) => SetValue(field, value, null);
        public void Set<T>(string fieldName, T value, DisplayUnitType unit) => SetValue(FieldOf(fieldName), value, unit);
        public void Set<T>(Field field, T value, DisplayUnitType unit) => SetValue(field, value, unit);

        Field FieldOf(string name) => Schema?.GetField(name) ?? throw new ArgumentException("The schema has no field named " + name + ".");

        void Check(Field f, Type t, DisplayUnitType? unit)
        {
            if (!IsValid()) throw new InvalidOperationException("The entity is not valid.");
            if (f == null || !Schema.Fields.Contains(f)) throw new ArgumentException("The field is not in the entity's schema.");
            if (t != f.ApiType) throw new InvalidOperationException("Field " + f.Name + " holds " + f.ApiType + ", not " + t + ".");
            if (f.Unit != null && unit == null) throw new InvalidOperationException("Field " + f.Name + " has a unit type: give a DisplayUnitType.");
            if (f.Unit == null && unit != null) throw new InvalidOperationException("Field " + f.Name + " has no unit type.");
        }

        T GetValue<T>(Field f, DisplayUnitType? unit)
        {
            Check(f, typeof(T), unit);
            if (m_Values.TryGetValue(f.Name, out object v)) return (T)CopyOf(f, v);
            if (f.Kind == 1) return (T)Activator.CreateInstance(typeof(List<>).MakeGenericType(f.ValueType));
            if (f.Kind == 2) return (T)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(f.KeyType, f.ValueType));
            object empty = f.ValueType == typeof(string) ? "" : f.ValueType == typeof(ElementId) ? ElementId.InvalidElementId
                : f.ValueType == typeof(Entity) ? new Entity() : f.ValueType == typeof(XYZ) ? XYZ.Zero : f.ValueType == typeof(UV) ? new UV(0, 0)
                : Activator.CreateInstance(f.ValueType);
            return (T)empty;
        }

        void SetValue<T>(Field f, T value, DisplayUnitType? unit)
        {
            Check(f, typeof(T), unit);
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (f.ValueType == typeof(Entity))
            {
                IEnumerable subs = f.Kind == 0 ? new object[] { value } : f.Kind == 1 ? (IEnumerable)value : ((IDictionary)value).Values;
                foreach (Entity e in subs)
                    if (e == null || !e.IsValid() || (f.SubSchemaGuid != Guid.Empty && e.Schema.GUID != f.SubSchemaGuid))
                        throw new ArgumentException("Field " + f.Name + " takes valid entities of schema " + f.SubSchemaGuid + ".");
            }
            m_Values[f.Name] = CopyOf(f, value);
        }

        static object CopyItem(object v) => v is Entity e ? e.Copy() : v;
        static object CopyOf(Field f, object v)
        {
            if (f.Kind == 1)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(f.ValueType));
                foreach (object x in (IEnumerable)v) list.Add(CopyItem(x));
                return list;
            }
            if (f.Kind == 2)
            {
                var map = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(f.KeyType, f.ValueType));
                foreach (DictionaryEntry kv in (IDictionary)v) map.Add(kv.Key, CopyItem(kv.Value));
                return map;
            }
            return CopyItem(v);
        }

        internal Entity Copy()
        {
            var copy = new Entity(Schema);
            foreach (var kv in m_Values) copy.m_Values[kv.Key] = CopyOf(Schema.GetField(kv.Key), kv.Value);
            return copy;
        }
    }
}
