/*
 * Loads the data dictionary tables from the database into in-memory dictionaries keyed by integer
 * id, links each row to objects that were loaded earlier, and formats column descriptions for a
 * table as '!'-separated records. The loaders depend on each other's output, so they must run in
 * this order: Attributes, then Entities, then UniqueAtts and Item, then ItemAttributions, which
 * also needs the Relationships and FilteredRelationship collections. A reference that cannot be
 * resolved is reported through LogException, and the link is left unset. The two column-data
 * methods return 1 with a filled array, 0 when nothing matched, or -1 when an exception was
 * caught.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Melradex.Shared.DataConnection;
using Melradex.Shared.Log;

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        /// <summary>
        /// Builds ItemAttributionsCollection and resolves each row's Item, UniqueAtts and Path
        /// relationships. It must run after ItemCollection, UniqueAttsCollection,
        /// RelationshipsCollection and FilteredRelationshipCollection are filled.
        /// </summary>
        private void LoadItemAttributionsCollection()
        {
            MELRADEXLogger.LogStartMethod();

            var rows = SqlExecuter.Instance.Query("select * from ItemAttributions").AsEnumerable();
            // A new dictionary replaces any earlier contents, so calling this again reloads the
            // data instead of adding to it.
            ItemAttributionsCollection = new Dictionary<int, ItemAttributions>();
            foreach (var dr in rows)
            {
                Item item;
                UniqueAtts att;
                var itemAttribution = new ItemAttributions
                {
                    Id = Convert.ToInt32(dr["id"]),
                    ItemId = Convert.ToInt32(dr["ItemId"]),
                    AttributionId = Convert.ToInt32(dr["AttributionId"]),
                    Path = dr["Path"].ToString(),
                    Name = dr["Name"].ToString(),
                    DisplayName = dr["DisplayName"].ToString(),
                    ReadOnlyMask = Convert.ToInt32(dr["readonlymask"])

                };
                // When the lookup fails, TryGetValue sets item to null, so the Item link stays
                // unset and the back-link below is skipped.
                if (ItemCollection.TryGetValue(Convert.ToInt32(dr["ItemId"]), out item))
                    itemAttribution.Item = item;
                else
                    MELRADEXLogger.LogException("LoadItemAttributionsCollection ", new NullReferenceException($"Missing Item  { dr["ItemId"] }"));
                if (UniqueAttsCollection.TryGetValue(Convert.ToInt32(dr["AttributionId"]), out att))
                    itemAttribution.Attribution = att;
                else
                    MELRADEXLogger.LogException("LoadItemAttributionsCollection ", new NullReferenceException($"Missing UniqueAtts {dr["AttributionId"]}"));
                // Path holds signed ids separated by '_', and every piece must parse as an
                // integer. For example, "3_-5_0" adds relationship 3, then the filtered
                // relationship keyed 5, and skips 0, keeping that order in PathRelationships.
                foreach (var s in itemAttribution.Path.Split('_'))
                {
                    var relationShipId = Convert.ToInt32(s);
                    if (relationShipId > 0)
                    {
                        Relationships rel;
                        if (RelationshipsCollection.TryGetValue(relationShipId, out rel))
                            itemAttribution.PathRelationships.Add(rel);
                        else
                            MELRADEXLogger.LogException("LoadItemAttributionsCollection ", new NullReferenceException($"Missing Relation {relationShipId} on ItemAttribution Id {itemAttribution.Id}"));
                    }
                    else if (relationShipId < 0)
                    {
                        FilteredRelationship frel;
                        // A negative piece is negated to get the FilteredRelationship key (-5
                        // becomes 5), and that entry's Relationships object is what goes into the
                        // path.
                        if (FilteredRelationshipCollection.TryGetValue(relationShipId * -1, out frel))
                            itemAttribution.PathRelationships.Add(frel.Relationships);
                        else
                            MELRADEXLogger.LogException("LoadItemAttributionsCollection ", new NullReferenceException($"Missing Filtered Relation {relationShipId} on ItemAttribution Id {itemAttribution.Id}"));

                    }
                }
                // Dictionary.Add throws on a duplicate id, which ends the whole load.
                ItemAttributionsCollection.Add(itemAttribution.Id, itemAttribution);
                // The row is linked back to its owning Item only when the Item was found.
                item?.ItemAttributionsList.Add(itemAttribution);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Builds UniqueAttsCollection, resolving each row's Entity and Attribute. It must run
        /// after EntitiesCollection and AttributesCollection are filled.
        /// </summary>
        private void LoadUniqueAttsCollection()
        {
            MELRADEXLogger.LogStartMethod();

            var rows = SqlExecuter.Instance.Query("select * from UniqueAtts").AsEnumerable();
            UniqueAttsCollection = new Dictionary<int, UniqueAtts>();
            foreach (var dr in rows)
            {
                Entities entity;
                Attributes att;
                int category;
                // A Category that is empty or not numeric is stored as 0 rather than failing the
                // row.
                var uniqueAtts = new UniqueAtts
                {
                    Id = Convert.ToInt32(dr["id"]),
                    Entity_Number = Convert.ToInt32(dr["Entity_Number"]),
                    Attribute_Number = Convert.ToInt32(dr["Attribute_Number"]),
                    Unique_Name = dr["Unique_Name"].ToString(),
                    Display_Name = dr["Display_Name"].ToString(),
                    Display = dr["Display"].ToString(),
                    Category = int.TryParse(dr["Category"].ToString(), out category) ? category : 0

                };
                if (EntitiesCollection.TryGetValue(Convert.ToInt32(dr["Entity_Number"]), out entity))
                    uniqueAtts.Entity = entity;
                else
                    MELRADEXLogger.LogException("LoadUniqueAttsCollection ", new NullReferenceException($"Missing entity  { dr["Entity_Number"] }"));
                if (AttributesCollection.TryGetValue(Convert.ToInt32(dr["Attribute_Number"]), out att))
                    uniqueAtts.Attribute = att;
                else
                    MELRADEXLogger.LogException("LoadUniqueAttsCollection ", new NullReferenceException($"Missing attribute  { dr["Attribute_Number"] }"));
                UniqueAttsCollection.Add(uniqueAtts.Id, uniqueAtts);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Builds AttributesCollection keyed by attribute_number, and must run first because
        /// Entities and UniqueAtts look attributes up here. Attribute_Name is upper-cased. Uom,
        /// DependsOnId and UomId fall back to 0 when a value is empty or not numeric. The second
        /// TryParse reuses dependsOnAttId only as its out variable.
        /// </summary>
        private void LoadAttributesCollection()
        {
            MELRADEXLogger.LogStartMethod();

            var rows = SqlExecuter.Instance.Query("select * from Attributes").AsEnumerable();
            AttributesCollection = new Dictionary<int, Attributes>();
            foreach (var dr in rows)
            {
                int attUom;
                int dependsOnAttId;
                // A duplicate attribute_number makes Add throw.
                AttributesCollection.Add(Convert.ToInt32(dr["attribute_number"])
                    , new Attributes
                    {
                        Attribute_Number = Convert.ToInt32(dr["attribute_number"]),
                        Attribute_Name = dr["Attribute_Name"].ToString().ToUpper(),
                        Attribute_DataType = dr["Attribute_DataType"].ToString(),
                        Attribute_DefValue = dr["Attribute_DefValue"].ToString(),
                        Attribute_Uom = int.TryParse(dr["Attribute_Uom"].ToString(), out attUom) ? attUom : 0,
                        Attribute_Description = dr["Attribute_Description"].ToString(),
                        Attribute_DependsOnId = int.TryParse(dr["dependsonid"].ToString(), out dependsOnAttId)
                            ? dependsOnAttId : 0,
                        Attribute_UomId = int.TryParse(dr["Attribute_UomId"].ToString(), out dependsOnAttId)
                            ? dependsOnAttId : 0

                    });
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Builds EntitiesCollection, keeping only rows whose PrimaryKey is not NULL. It needs
        /// AttributesCollection for the identity attribute and the primary keys.
        /// </summary>
        private void LoadEntitiesCollection()
        {
            MELRADEXLogger.LogStartMethod();

            var rows = SqlExecuter.Instance.Query("select * from Entities WHERE PrimaryKey is not NULL").AsEnumerable();
            EntitiesCollection = new Dictionary<int, Entities>();
            foreach (var dr in rows)
            {
                Attributes att;
                var entity = new Entities
                {
                    Entity_Number = Convert.ToInt32(dr["entity_number"]),
                    Entity_Name = dr["Entity_Name"].ToString().ToUpper(),
                    Entity_Description = dr["Entity_Description"].ToString(),
                    PrimaryKey = dr["PrimaryKey"].ToString(),
                    Display = dr["Display"].ToString()
                };
                // A NULL column turns into an empty string, so the emptiness check stops
                // Convert.ToInt32 from being called on a NULL value. Zero and negative ids are
                // ignored.
                if (!string.IsNullOrEmpty(dr["entity_iden_atts"].ToString()) &&
                    Convert.ToInt32(dr["entity_iden_atts"]) > 0)
                {
                    entity.Entity_Iden_Atts = Convert.ToInt32(dr["entity_iden_atts"]);
                    if (AttributesCollection.TryGetValue(Convert.ToInt32(dr["entity_iden_atts"]), out att))
                        entity.EntityIdenAtts = att;
                    else
                        MELRADEXLogger.LogException("LoadEntitiesCollection ", new NullReferenceException(
                            $"Missing attribute id {dr["entity_iden_atts"]} for Entity_Iden_Atts"));
                }


                // PrimaryKey is a comma-separated list of attribute numbers. For example, "12,15"
                // adds attributes 12 and 15 to PrimaryKeys in that order.
                foreach (var s in entity.PrimaryKey.Split(','))
                {
                    if (AttributesCollection.TryGetValue(Convert.ToInt32(s), out att))
                        entity.PrimaryKeys.Add(att);
                    else
                        MELRADEXLogger.LogException("LoadEntitiesCollection ", new NullReferenceException($"Missing attribute id {s} for Primary Key"));
                }
                EntitiesCollection.Add(Convert.ToInt32(dr["entity_number"]), entity);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Builds ItemCollection. SourceTable is looked up as an entity number, so this must run
        /// after EntitiesCollection is filled.
        /// </summary>
        private void LoadItemCollection()
        {
            MELRADEXLogger.LogStartMethod();

            var rows = SqlExecuter.Instance.Query("select * from Item").AsEnumerable();
            ItemCollection = new Dictionary<int, Item>();
            foreach (var dr in rows)
            {
                Entities ent;
                var item = new Item
                {
                    Id = Convert.ToInt32(dr["id"]),
                    Name = dr["Name"].ToString(),
                    Description = dr["Description"].ToString(),
                    SourceTable = Convert.ToInt32(dr["SourceTable"]),
                    Display = Convert.ToString(dr["Display"]),
                    Marker = Convert.ToString(dr["Marker"]),
                };
                if (EntitiesCollection.TryGetValue(Convert.ToInt32(dr["SourceTable"]), out ent))
                    item.SourceTableEntity = ent;
                else
                    MELRADEXLogger.LogException("LoadItemCollection"
                        , new NullReferenceException($"Missing SourceTable {dr["SourceTable"]} in ItemID: {item.Id}"));
                ItemCollection.Add(item.Id, item);

            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Produces one record for each UniqueAtts whose entity name equals tableName upper-cased.
        /// A record reads id!attribute name!data type!display name!display!lookup table!reference
        /// attr!Y or N!#. For example, id 7, name QTY, type T, display name Qty and display Text
        /// with no lookup and no enum give "7!QTY!T!Qty!Text!!!N!#". columnList is replaced only
        /// when at least one record matched.
        /// </summary>
        private int GetColumnDataEx(string tableName, ref string[] columnList)
        {
            MELRADEXLogger.LogStartMethod();

            var returnCode = 0;

            try
            {
                var columnData = UniqueAttsCollection.Values.Where(x => x.Entity.Entity_Name == tableName.ToUpper()).Select(x =>
                {
                    var sb = new StringBuilder();
                    var attrDataType = GetAttrDataType(x.Attribute.Attribute_DataType);

                    sb.Append($"{x.Id}!");
                    sb.Append(x.Attribute.Attribute_Name + "!"); // Attribute name
                    sb.Append(attrDataType + "!"); // Attribute Data Type					
                    sb.Append(x.Display_Name + "!"); // Display name
                    sb.Append(x.Display + "!"); // Display type															  

                    // LookUp is compared against the converted type from GetAttrDataType, not
                    // against the raw Attribute_DataType.
                    if (!attrDataType.Equals(LookUp))
                    {
                        // Non-lookup attributes get two empty fields, so every record has the same
                        // number of '!' separators.
                        sb.Append("!!"); // LookUp Table and Reference attr
                    }
                    else
                    {
                        var lookUpTableName = GetAttrLookUpSQL(x.Id);
                        // The string returned by GetAttrLookUpSQL loses its last four characters.
                        // It must be at least four characters long, or Substring throws and the
                        // method returns -1.
                        lookUpTableName = lookUpTableName.Substring(0, lookUpTableName.Length - 4);
                        var referenceAtt = GetAttrReferenceToAttr(x.Id);
                        sb.Append(lookUpTableName + "!"); // LookUp Table
                        sb.Append(referenceAtt + "!");    // Reference attr
                    }
                    // The flag is Y only when IsAttrEnumType returns exactly 1; any other value
                    // gives N.
                    sb.Append((IsAttrEnumType(x.Id) == 1) ? "Y!" : "N!");
                    // '#' ends each record.
                    sb.Append('#');
                    return sb.ToString();
                }).ToArray();
                if (columnData.Any())
                {
                    columnList = columnData;
                    returnCode = 1;
                }
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetColumnDataEx failed: ", e);
                // Any exception gives -1 and leaves columnList unchanged, including one raised by
                // a record whose Entity or Attribute link was left unset at load.
                returnCode = -1;
            }

            MELRADEXLogger.LogEndMethod();
            return returnCode;
        }

        /// <summary>
        /// Works like GetColumnDataEx, but reads ItemAttributionsCollection instead. It takes the
        /// name and display name from the item attribution, the data type and display from its
        /// UniqueAtts, and leaves out rows whose ReadOnlyMask is 9. The lookup, reference and enum
        /// helpers receive the ItemAttributions Id.
        /// </summary>
        private int GetColumnsDataByItem(string tableName, ref string[] columnList)
        {
            MELRADEXLogger.LogStartMethod();

            var returnCode = 0;

            try
            {
                // An ItemAttributions row whose Attribution link was not resolved at load makes
                // this filter throw, which is caught below and gives -1.
                var columnData = ItemAttributionsCollection.Values.Where(x => x.Attribution.Entity.Entity_Name == tableName.ToUpper() && (x.ReadOnlyMask != 9)).Select(x =>
                {
                    var sb = new StringBuilder();
                    var attrDataType = GetAttrDataType(x.Attribution.Attribute.Attribute_DataType);

                    sb.Append($"{x.Id}!");
                    sb.Append(x.Name + "!"); // Attribute name
                    sb.Append(attrDataType + "!"); // Attribute Data Type					
                    sb.Append(x.DisplayName + "!"); // Display name
                    sb.Append(x.Attribution.Display + "!"); // Display type															  

                    if (!attrDataType.Equals(LookUp))
                    {
                        sb.Append("!!"); // LookUp Table and Reference attr
                    }
                    else
                    {
                        var lookUpTableName = GetAttrLookUpSQL(x.Id);
                        // As in GetColumnDataEx, the lookup string must be at least four
                        // characters long, or Substring throws.
                        lookUpTableName = lookUpTableName.Substring(0, lookUpTableName.Length - 4);
                        var referenceAtt = GetAttrReferenceToAttr(x.Id);
                        sb.Append(lookUpTableName + "!"); // LookUp Table
                        sb.Append(referenceAtt + "!");    // Reference attr
                    }
                    sb.Append((IsAttrEnumType(x.Id) == 1) ? "Y!" : "N!");
                    sb.Append('#');
                    return sb.ToString();
                }).ToArray();
                // The method returns 0 with columnList untouched when no row matched, so callers
                // can tell "no columns" apart from a failure (-1).
                if (columnData.Any())
                {
                    columnList = columnData;
                    returnCode = 1;
                }
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetColumnsDataByItem failed: ", e);
                returnCode = -1;
            }

            MELRADEXLogger.LogEndMethod();
            return returnCode;
        }

    }
}
