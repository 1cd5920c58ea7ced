/*
 * Defines plain data classes for a data dictionary: items, their attributions, unique attributes,
 * attributes, entities, relationships between entities and between items, filters, lookup tables,
 * enumerations and code lists. Each link is held twice, as an int id and as an object reference,
 * and nothing here keeps the two in agreement, so whoever fills these objects must set both.
 * Collections are public fields created empty when an object is built. No class here overrides
 * Equals, so each HashSet compares by reference and will hold two objects with identical values.
 */
using System;
using System.Collections.Generic;

namespace Melradex.DataModel.DataDictionary
{
    /// <summary>
    /// Joins one Item to one UniqueAtts: ItemId and AttributionId are the keys, and Item and
    /// Attribution are the matching objects.
    /// </summary>
    public class ItemAttributions
    {
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int AttributionId { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public int ReadOnlyMask { get; set; }

        public Item Item { get; set; }
        public UniqueAtts Attribution { get; set; }

        /// <summary>
        /// Starts empty, not null, on every new instance; as a public field it can still be
        /// reassigned, including to null.
        /// </summary>
        public HashSet<Relationships> PathRelationships = new HashSet<Relationships>();
    }
    public class UniqueAtts
    {
        public int Id { get; set; }
        public int Entity_Number { get; set; }
        public int Attribute_Number { get; set; }
        public int Category { get; set; }
        public string Unique_Name { get; set; }
        public string Display_Name { get; set; }
        public string Display { get; set; }

        public Attributes Attribute { get; set; }
        public Entities Entity { get; set; }
    }
    public class Attributes
    {
        public int Attribute_Number { get; set; }
        public string Attribute_Name { get; set; }
        public string Attribute_DataType { get; set; }
        public string Attribute_DefValue { get; set; }
        public int Attribute_Uom { get; set; }
        public string Attribute_Description { get; set; }
        public int Attribute_DependsOnId { get; set; }

        /// <summary>
        /// Ид единицы измерения
        /// </summary>
        public int Attribute_UomId { get; set; }
    }


    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int SourceTable { get; set; }
        public string Display { get; set; }
        public string Marker { get; set; }

        /// <summary>
        /// Object counterpart of the SourceTable number; it is neither loaded nor checked here.
        /// </summary>
        public Entities SourceTableEntity { get; set; }
        public HashSet<ItemAttributions> ItemAttributionsList = new HashSet<ItemAttributions>();
    }
    public class Entities
    {
        public int Entity_Number { get; set; }
        public string Entity_Name { get; set; }
        public string Entity_Description { get; set; }
        public int Entity_Iden_Atts { get; set; }
        public string PrimaryKey { get; set; }
        public string Display { get; set; }

        public Attributes EntityIdenAtts { get; set; }

        /// <summary>
        /// Independent of the PrimaryKey string above; filling one does not fill the other.
        /// </summary>
        public HashSet<Attributes> PrimaryKeys = new HashSet<Attributes>();
    }
    public class SourceDestObjectRels
    {
        public int Id { get; set; }
        public int ChildItemId { get; set; }
        public int ParentItemId { get; set; }
        public string Path { get; set; }
        public string Rel_Type { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }


        /// <summary>
        /// Ид ассоциаций
        /// </summary>
        public HashSet<Relationships> PathRelationships = new HashSet<Relationships>();


        public Item ParentItem { get; set; }
        public Item ChildItem { get; set; }

    }
    public class Correlatts
    {
        public int Correlatt_number { get; set; }
        /// <summary>
        /// Keyed by int; Dictionary.Add throws ArgumentException on a repeated key, while the
        /// indexer overwrites the earlier value.
        /// </summary>
        public Dictionary<int, Attributes> Attributes = new Dictionary<int, Attributes>();
    }

    /// <summary>
    /// Объект фильтрации, фильтрует данные с помощью логики родитель - потомок
    /// </summary>
    public class FilteredRelationship
    {
        /// <summary>
        /// Ид
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Ид атрибута фильтрации
        /// </summary>
        public int AttributeId { get; set; }
        public int RelationshipId { get; set; }
        public int ItemId { get; set; }

        /// <summary>
        /// Kept as a string whatever the data type of the filtering attribute.
        /// </summary>
        public string AttributeValue { get; set; }

        public Attributes Attribute { get; set; }
        public Item Item { get; set; }
        public Relationships Relationships { get; set; }
    }
    public class Relationships
    {
        public int Rel_number { get; set; }
        public int Source_Entity_Id { get; set; }
        public int Dest_Entity_Id { get; set; }
        public int Source_Coratt_Id { get; set; }
        public int Dest_Coratt_Id { get; set; }
        /// <summary>
        /// A string, not a bool; this class defines no allowed values for it.
        /// </summary>
        public string One_To_One { get; set; }

        public Entities SourceEntity { get; set; }
        public Entities DestEntity { get; set; }
        public Correlatts SourceCoratt { get; set; }
        public Correlatts DestCoratt { get; set; }
    }
    public class LookupTables
    {
        public int ID { get; set; }
        public int Entity_Number { get; set; }
        public string AppSchema { get; set; }

        public Entities Entity { get; set; }
    }
    public class Enumerations
    {
        public int ID { get; set; }
        public string NAME { get; set; }
        public int DEPENDSONID { get; set; }
    }
    public class CodeLists
    {
        public int Codelist_Number { get; set; }
        public string Codelist_Index { get; set; }
        public string Codelist_Text { get; set; }
        public string Codelist_Short_Text { get; set; }
        /// <summary>
        /// An int, so sorting by it is numeric, not textual: 10 comes after 9.
        /// </summary>
        public int Codelist_Sort_Value { get; set; }
        public int Codelist_Constraint { get; set; }
    }
}
