/*
 * Builds in-memory lookup tables of data-dictionary metadata and answers questions about them:
 * attribute units of measure, table columns, attribute dependencies, enumeration values, lookup
 * SQL, and parent/child links between lookup tables. Each private loader runs one "select *"
 * query, turns the rows into a dictionary keyed by id, and resolves foreign ids against
 * dictionaries filled earlier. An id that cannot be resolved is logged as a NullReferenceException
 * but not thrown, and the element is still stored. The loaders therefore depend on call order:
 * attributes before correlatts, correlatts and entities before relationships, and relationships
 * before filtered relationships and source/destination paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Melradex.Shared.DataConnection;
using Melradex.Shared.Log;
using Melradex.Shared.MelradexException;
using Melradex.Services;

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    /// <summary>
    /// Interface class encapsulating public functionality regarding data dictionary.
    /// </summary>
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        /// <summary>
        /// Gets the attribute_UOM_Type for a given Item_Attribute_Id specified.
        /// </summary>
        /// <param name="itemAttributionID"> Item_Attribute_Id as an input.</param>
        /// <returns>Attribute_UOM_Type for the given Item_Attribute_Id.</returns>
        public int GetItemAttributeUomType(int itemAttributionID)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 0;
            try
            {
                // Follows the item attribution to its attribute and returns that attribute's
                // unit-of-measure id. Any exception on the way, such as from the indexer, is
                // caught so the caller gets -1 instead.
                result = ItemAttributionsCollection[itemAttributionID].Attribution.Attribute.Attribute_UomId;
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetItemAttributeUomType Exception ", e);
                // -1 tells a failed lookup apart from a real id; callers must check for it before
                // using the value as an id.
                result = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return result;
        }

        /// <summary>
        /// Gets the list of column names for a given table.
        /// </summary>
        /// <param name="tableName">TableName as input.</param>
        /// <param name="columnList">list of column names for given table</param> 
        /// <returns>integer value </returns>
        public int GetTableColumnsNames(string tableName, ref string[] columnList) 
        {
            MELRADEXLogger.LogStartMethod();
            int result = 0;
            try
            {
                // The argument is upper-cased but the stored Entity_Name is not, so "items"
                // matches an entity named "ITEMS" while a stored name with lowercase letters never
                // matches. Attributions whose ReadOnlyMask is 9 are left out, and a null tableName
                // throws here and is rethrown below as MelradexBaseException.
                string[] resultColumnsNameArray = ItemAttributionsCollection.Values.Where(x => x.Attribution.Entity.Entity_Name == tableName.ToUpper() && x.ReadOnlyMask != 9).Select(x => x.Name).ToArray();

                // With no matching columns the ref array is left as the caller passed it and the
                // method returns 0.
                if (resultColumnsNameArray.Any())
                {
                    columnList = resultColumnsNameArray;
                    // 1 signals that columnList was replaced with at least one name.
                    result = 1;
                }
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetColumnListForTable failed: ", e);
                throw new MelradexBaseException("GetColumnListForTable failed: ", e);
            }
            
            MELRADEXLogger.LogEndMethod();
            return result;
        }

        /// <summary>
        /// Gets the dependency attribute list for a given attribution.
        /// </summary>
        /// <param name="attributionId">AttributionId as input.</param>
        /// <param name="attrList">array of integer values.</param>
        /// <returns>specified integer value.</returns>
        public int GetDependsOnAttrListByAttributionId(int attributionId, ref int[] attrList)
        {
            int result = 0;

            try
            {
                // The requested attribution supplies the Attribute_Number that other attributes
                // must name as their DependsOnId; an unknown id throws and is rethrown below.
                ItemAttributions attribute = ItemAttributionsCollection[attributionId];
                if (attribute != null)
                {
                    // Scans every item attribution and keeps the ids of those whose attribute
                    // depends on this one. For example, if attribution 5 has Attribute_Number 30,
                    // every attribution whose attribute has DependsOnId 30 is returned.
                    attrList = ItemAttributionsCollection.Values.Where(x => x.Attribution.Attribute.Attribute_DependsOnId == attribute.Attribution.Attribute_Number).Select(x => x.Id).ToArray();
                    // 1 is returned even when no attribution depends on this one, in which case
                    // attrList is an empty array; 0 only means the looked-up attribution was null.
                    result = 1;
                }
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetDependsOnAttrListByAttrNumber failed: ", e);
                throw new MelradexBaseException("GetDependsOnAttrListByAttrNumber failed: ", e);
            }

            MELRADEXLogger.LogEndMethod();

            return result;
        }

        /// <summary>
        /// Checks whether the given name is Enumeration type or not.
        /// </summary>
        /// <param name="name">Enumeration value as input.</param> 
        /// <returns>True incase of Enumeration, false in other cases.</returns>
        public bool IsEnumType(string name)
        {
            MELRADEXLogger.LogStartMethod();
           
            bool isEnum;
            try
            {
                // The name comparison is exact and case-sensitive, so "Status" and "STATUS" are
                // different names.
                isEnum = EnumerationsCollection.Values.Any(en => en.NAME == name);
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("IsEnumType failed: ", e);
                throw new MelradexBaseException("IsEnumType failed: ", e);
            }

            MELRADEXLogger.LogEndMethod();

            return isEnum;
        }

        /// <summary>
        /// Checks whether the given name is Lookup type or not.
        /// </summary>
        /// <param name="name">name as an input.</param>
        /// <returns>True incase of Lookup, false in other cases.</returns>
        public bool IsLookupType(string name)
        {
            MELRADEXLogger.LogStartMethod();
            
            bool isLookup;
            try
            {
                // The name is compared with the entity name of each lookup table, not with a
                // separate lookup name, and the comparison is case-sensitive.
                isLookup = LookupTablesCollection.Values.Any(lookup => lookup.Entity.Entity_Name == name);
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("IsLookupType failed: ", e);
                throw new MelradexBaseException("IsLookupType failed: ", e);
            }

            MELRADEXLogger.LogEndMethod();

            return isLookup;
        }

        /// <summary>
        /// Gets the enum values for given enum name.
        /// </summary>
        /// <param name="enumName">EnumName as input.</param>
        /// <param name="codeListNumber">Array of integer values.</param>
        /// <param name="codeListIndex"> Array of string values.</param>
        /// <param name="codeListText">Array of string values.</param>
        /// <param name="codeListShortText">Array of string values</param>
        /// <param name="codeListSortValue">Array of string values</param>
        /// <param name="codelistConstraint">Array of integer values</param>
        /// <returns>0 or 1 or -1</returns>
        public int GetEnumValuesByName(string enumName, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 0;

            try
            {
                // Converts the enumeration name into its numeric id, which is the key the overload
                // below works with; only the first enumeration with this name is used.
                int ddCode = EnumerationsCollection.Values.Where(x => x.NAME == enumName).FirstOrDefault().ID;

                // The result code and the contents of all six ref arrays come from
                // GetEnumValuesForEnumId; this method only adds the name-to-id step.
                result = GetEnumValuesForEnumId(ddCode, 
                    ref codeListNumber, 
                    ref codeListIndex, 
                    ref codeListText, 
                    ref codeListShortText,
                    ref codeListSortValue, 
                    ref codelistConstraint);
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetEnumValuesByName failed: ", e);
                // Any failure, in the name search or in the called overload, gives -1 instead of
                // an exception, unlike the IsEnumType and IsLookupType checks, which rethrow.
                result = -1;
            }

            MELRADEXLogger.LogEndMethod();

            return result;
        }

        /// <summary>
        /// Gets the sql query for lookup values.
        /// </summary>
        /// <param name="lookupName">Lookup name as input</param>
        /// <returns>Selected lookup query</returns>
        public string GetLookupValuesSqlByName(string lookupName)
        {
            MELRADEXLogger.LogStartMethod();

            string lookupSqlQuery = null;
            try
            {
                // Null is returned with no exception when the name matches no lookup or the lookup
                // has no SQL record; only failures while building the query are rethrown.
                LookupTables lookup = GetLookupByName(lookupName);
                if (lookup != null)
                {
                    var attrLookupsqlByLookUpID = GetAttrLookupSqlByLookUpID(lookup.ID);
                    if (attrLookupsqlByLookUpID != null)
                    {
                        string attrPkeys = attrLookupsqlByLookUpID.PrimaryKey;
                        // PrimaryKey is a comma-separated list of attribute numbers. For "12,57"
                        // the pieces are "12" and "57", and only the last one, 57, names the key
                        // column.
                        var keys = attrPkeys.Split(',');
                        // int.Parse throws on a non-numeric last piece and the indexer on an
                        // unknown attribute number; both end in the rethrow below.
                        Attributes keyAttribute = AttributesCollection[int.Parse(keys.Last())];
                        string keyColumn = keyAttribute.Attribute_Name;
                        string dependsOnColumn = null;
                        // A DependsOnId of 0 means the key column depends on no other column, so
                        // dependsOnColumn stays null and the built query has no parent column.
                        if (keyAttribute.Attribute_DependsOnId != 0) 
                        {
                            dependsOnColumn = AttributesCollection[keyAttribute.Attribute_DependsOnId].Attribute_Name;
                        }
                        // The query is built from the lookup's entity (table) name, the key
                        // column, the display attribute name and the optional parent column.
                        lookupSqlQuery = BuildLookupValuesSqlQuery(attrLookupsqlByLookUpID.Entity_Name, keyColumn, attrLookupsqlByLookUpID.Attribute_Name, dependsOnColumn);
                    }
                }
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetLookupValuesSqlByName failed: ", e);
                throw new MelradexBaseException("GetLookupValuesSqlByName failed: ", e);
            }
            
            MELRADEXLogger.LogEndMethod();

            return lookupSqlQuery;
        }

        /// <summary>
        /// Data Dictionary interface method that gets the parent lookup of a lookup source table.
        /// </summary>
        /// <param name="lookup">Represents a lookup element in the Lookup collection.</param>
        /// <returns> Returns parent lookup.</returns>
        public LookupTables GetLookupParent(LookupTables lookup)
        {
            MELRADEXLogger.LogStartMethod();
            LookupTables lookupTableResult = null;
            try
            {
                if (lookup != null)
                {
                    // As in GetLookupValuesSqlByName, the last attribute number in the
                    // comma-separated primary key identifies the lookup's key attribute.
                    var primaryKeys = lookup.Entity.PrimaryKey.Split(',');
                    var value = primaryKeys.Last();
                    int key = int.Parse(value);
                    Attributes attribute = AttributesCollection[key];

                    if (attribute.Attribute_DependsOnId != 0)
                    {
                        // The parent's lookup id is taken from the data type of the attribute that
                        // the key attribute depends on, not from that attribute's own number.
                        string dependsOnAttributeString = AttributesCollection[attribute.Attribute_DependsOnId].Attribute_DataType;
                        // The first character of the data type is dropped and the rest parsed as a
                        // lookup table id, so a data type such as "x42" points at lookup table 42.
                        int targetId = int.Parse(dependsOnAttributeString.Substring(1));
                        lookupTableResult = LookupTablesCollection[targetId];
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike most public methods here, failures are only logged, so null means either
                // "no parent" or "lookup failed".
                MELRADEXLogger.LogException("GetLookupParent failed: ", e);
            }
            
            MELRADEXLogger.LogEndMethod();

            return lookupTableResult;
        }

        /// <summary>
        /// Data Dictionary interface method that gets lookup source table children lookup as List of lookup values.
        /// </summary>
        /// <param name="lookup">Represents a lookup element in the Lookup collection.</param>
        /// <returns> Returns lookup list.</returns>
        public IEnumerable<LookupTables> GetLookupChildren(LookupTables lookup)
        {
            MELRADEXLogger.LogStartMethod();
            IEnumerable<LookupTables> lookupTablesResult = new List<LookupTables>();
            try
            {
                if (lookup != null)
                {
                    // The last primary-key attribute number of this lookup is what a child's key
                    // attribute must name as its DependsOnId.
                    var matchString = lookup.Entity.PrimaryKey.Split(',').Last();

                    // A lookup is a child when its own last primary-key attribute depends on this
                    // lookup's key attribute. For example, if this lookup's key is "3,20", every
                    // lookup whose last key attribute has DependsOnId 20 is returned. ToList runs
                    // the whole scan here, before the result is assigned.
                    lookupTablesResult = LookupTablesCollection.Values.Where( lt => int.Parse(matchString) == AttributesCollection[int.Parse(lt.Entity.PrimaryKey.Split(',').Last())].Attribute_DependsOnId).ToList();
                }
            }
            catch (Exception e)
            {
                // Because the assignment happens only after ToList finishes, a failure partway
                // through still returns the empty list created above, never a partial one.
                MELRADEXLogger.LogException("GetLookupChildren failed: ", e);
            }
            
            MELRADEXLogger.LogEndMethod();

            return lookupTablesResult;
        }


        #region Private methods

        /// <summary>
        /// Loads codes list collection
        /// </summary>
        private void LoadCodeslistCollection()
        {
            MELRADEXLogger.LogStartMethod();
            // Each loader replaces its collection with a new dictionary, so calling it again
            // discards earlier entries and any references other elements still hold to them.
            DataTable dt = SqlExecuter.Instance.Query("select * from CodeLists");
            var dataRows = dt.AsEnumerable();
            CodeListsCollection =
                new Dictionary<KeyValuePair<int, string>, CodeLists>();
            foreach (DataRow dataRow in dataRows)
            {
                // Convert.ToInt32 throws on a DBNull column, so a null in any numeric column stops
                // the whole load; text columns read with ToString become empty strings instead.
                int codelistNumber = Convert.ToInt32(dataRow["codeList_number"]);
                string codelistIndex = dataRow["codeList_index"].ToString();
                // Code list entries are keyed by the pair (number, index), so one code list number
                // holds many values; a duplicate pair makes Dictionary.Add throw and abort the
                // load.
                CodeListsCollection.Add(new KeyValuePair<int, string>(codelistNumber, codelistIndex),
                    new CodeLists()
                    {
                        Codelist_Number = codelistNumber,
                        Codelist_Index = codelistIndex,
                        Codelist_Short_Text = dataRow["Codelist_Short_Text"].ToString(),
                        Codelist_Text = dataRow["Codelist_Text"].ToString(),
                        Codelist_Sort_Value = Convert.ToInt32(dataRow["Codelist_Sort_Value"]),
                        Codelist_Constraint = Convert.ToInt32(dataRow["CODELIST_CONSTRAINT"]),
                    });
            }
            MELRADEXLogger.LogEndMethod();
        }


        /// <summary>
        /// Loads enumerations collection
        /// </summary>
        private void LoadEnumerationsCollection()
        {
            MELRADEXLogger.LogStartMethod();
            DataTable dt = SqlExecuter.Instance.Query("select * from Enumerations");
            var dataRows = dt.AsEnumerable();
            EnumerationsCollection =
                new Dictionary<int, Enumerations>();
            foreach (DataRow dataRow in dataRows)
            {
                // Enumerations are keyed by id; DEPENDSONID is stored as a plain number and is not
                // resolved to another enumeration here.
                EnumerationsCollection.Add(Convert.ToInt32(dataRow["id"]),
                    new Enumerations()
                    {
                        ID = Convert.ToInt32(dataRow["id"]),
                        NAME = Convert.ToString(dataRow["name"]),
                        DEPENDSONID = Convert.ToInt32(dataRow["dependsonid"]),
                    });
            }
            MELRADEXLogger.LogEndMethod();
        }


        /// <summary>
        /// Loads lookup tables collection
        /// </summary>
        private void LoadLookupTablesCollection()
        {
            MELRADEXLogger.LogStartMethod();
            // Must run after EntitiesCollection has been filled, since each lookup table is linked
            // to its entity by Entity_number.
            DataTable dt = SqlExecuter.Instance.Query("select * from lookuptables");
            var dataRows = dt.AsEnumerable();
            LookupTablesCollection =
                new Dictionary<int, LookupTables>();
            foreach (DataRow dataRow in dataRows)
            {
                Entities entity;
                LookupTables lookupTableElement = new LookupTables()
                {
                    ID = Convert.ToInt32(dataRow["id"]),
                    Entity_Number = Convert.ToInt32(dataRow["Entity_number"]),
                    AppSchema = dataRow["AppSchema"].ToString(),
                };

                // A lookup whose entity is missing is logged and still stored without an Entity,
                // so later code that reads lookup.Entity, such as GetLookupParent and
                // GetLookupChildren, cannot rely on it being set.
                if (EntitiesCollection.TryGetValue(Convert.ToInt32(dataRow["Entity_number"]), out entity))
                {
                    lookupTableElement.Entity = entity;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadLookupTablesCollection ",
                        new NullReferenceException(string.Format("Missing Entity {0}", dataRow["Entity_number"])));
                }

                // Lookup tables are keyed by their own id, not by entity number; this is the id
                // that GetLookupParent gets from a data type string.
                LookupTablesCollection.Add(lookupTableElement.ID, lookupTableElement);
            }
            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Loads filtered relationship collection
        /// </summary>
        private void LoadFilteredRelationshipCollection()
        {
            MELRADEXLogger.LogStartMethod();
            // Needs ItemCollection, AttributesCollection and RelationshipsCollection to be loaded
            // first, as each row links one item, one attribute and one relationship.
            DataTable dt = SqlExecuter.Instance.Query("select * from FilteredRelationship");
            var dataRows = dt.AsEnumerable();
            FilteredRelationshipCollection =
                new Dictionary<int, FilteredRelationship>();
            foreach (DataRow dataRow in dataRows)
            {
                Item item;
                Attributes attribute;
                Relationships relationship;
                // AttributeValue is read with a direct string cast, so a null value in that column
                // throws InvalidCastException rather than becoming an empty string.
                FilteredRelationship filteredRelationship = new FilteredRelationship()
                {
                    Id = Convert.ToInt32(dataRow["id"]),
                    AttributeId = Convert.ToInt32(dataRow["AttributeId"]),
                    ItemId = Convert.ToInt32(dataRow["ItemId"]),
                    AttributeValue = (string)dataRow["AttributeValue"],
                    RelationshipId = Convert.ToInt32(dataRow["RelationshipId"]),
                };

                // Each of the three references is resolved on its own: a missing one is logged and
                // left unset while the others are still filled in.
                if (ItemCollection.TryGetValue(Convert.ToInt32(dataRow["ItemId"]), out item))
                {
                    filteredRelationship.Item = item;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadFilteredRelationshipCollection ",
                        new NullReferenceException(string.Format("Missing Item {0}", dataRow["ItemId"])));
                }
                if (AttributesCollection.TryGetValue(Convert.ToInt32(dataRow["AttributeId"]), out attribute))
                {
                    filteredRelationship.Attribute = attribute;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadFilteredRelationshipCollection ",
                        new NullReferenceException(string.Format("Missing Attribute {0}", dataRow["AttributeId"])));
                }
                if (RelationshipsCollection.TryGetValue(Convert.ToInt32(dataRow["RelationshipId"]), out relationship))
                {
                    filteredRelationship.Relationships = relationship;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadFilteredRelationshipCollection ",
                        new NullReferenceException(string.Format("Missing Relationship {0}", dataRow["RelationshipId"])));
                }
                // The row is stored whether or not its references were found; SourceDestObjectRels
                // paths look these entries up by this id.
                FilteredRelationshipCollection.Add(filteredRelationship.Id, filteredRelationship);
            }
            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Loads source destination object collection
        /// </summary>
        private void LoadSourceDestObjectRelsCollection()
        {
            MELRADEXLogger.LogStartMethod();
            // Must run after ItemCollection, RelationshipsCollection and
            // FilteredRelationshipCollection are loaded, because both ends and every step of the
            // path are resolved against them.
            DataTable dt = SqlExecuter.Instance.Query("select * from SourceDestObjectRels");
            var dataRows = dt.AsEnumerable();
            SourceDestObjectRelsCollection =
                new Dictionary<int, SourceDestObjectRels>();
            foreach (DataRow dataRow in dataRows)
            {
                Item item;
                // Path, Name and DisplayName lose trailing whitespace so that padded column values
                // compare and split cleanly; Path must be trimmed for every piece to parse as a
                // number.
                var sourceDestObjectRelsElement = new SourceDestObjectRels()
                {
                    Id = Convert.ToInt32(dataRow["id"]),
                    ParentItemId = Convert.ToInt32(dataRow["ParentItemId"]),
                    ChildItemId = Convert.ToInt32(dataRow["ChildItemId"]),
                    Rel_Type = dataRow["Rel_Type"].ToString(),
                    Path = dataRow["Path"].ToString().TrimEnd(),
                    Name = dataRow["Name"].ToString().TrimEnd(),
                    DisplayName = dataRow["DisplayName"].ToString().TrimEnd(),
                };

                // The same local is reused for parent and child; each TryGetValue overwrites it,
                // so the child lookup cannot inherit the parent item.
                if (ItemCollection.TryGetValue(Convert.ToInt32(dataRow["ParentItemId"]), out item))
                {
                    sourceDestObjectRelsElement.ParentItem = item;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadSourceDestObjectRelsCollection",
                        new NullReferenceException(string.Format("Missing ParentItemId {0} on ID: {1}", dataRow["ParentItemId"], sourceDestObjectRelsElement.Id)));
                }
                if (ItemCollection.TryGetValue(Convert.ToInt32(dataRow["ChildItemId"]), out item))
                {
                    sourceDestObjectRelsElement.ChildItem = item;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadSourceDestObjectRelsCollection",
                        new NullReferenceException(string.Format("Missing ChildItemId {0} on ID: {1}", dataRow["ChildItemId"], sourceDestObjectRelsElement.Id)));
                }
                // Path is an underscore-separated list of relationship ids in order. For example,
                // "12_-3_40" adds relationship 12, then the relationship of filtered relationship
                // 3, then relationship 40. An empty Path splits into one empty piece, which
                // Convert.ToInt32 rejects with a FormatException.
                foreach (var numAsStr in sourceDestObjectRelsElement.Path.Split('_'))
                {
                    // A piece that is not a whole number throws here, which is not caught and ends
                    // the whole load.
                    var key = Convert.ToInt32(numAsStr);

                    // The sign of each id selects which collection it refers to; 0 is not positive
                    // and so goes to the filtered branch, where it is looked up as key 0.
                    if (key > 0)    // positive relation ID
                    {
                        Relationships relationship;
                        if (RelationshipsCollection.TryGetValue(key, out relationship))
                        {
                            sourceDestObjectRelsElement.PathRelationships.Add(relationship);  // adding normal relation entry
                        }
                        else
                        {
                            MELRADEXLogger.LogException(@"LoadSourceDestObjectRelsCollection",
                                new NullReferenceException(string.Format("Missing Relation ID:{0} on SourceDestObjectRel ID {1}", numAsStr, sourceDestObjectRelsElement.Id)));
                        }
                    }
                    else            // negative filtered relation ID
                    {

                        // filtered relations are referenced by their negated ID, so [-ID] is the key

                        FilteredRelationship filteredRelationship;
                        // A filtered relationship contributes its underlying Relationships object
                        // to the path, so PathRelationships holds only Relationships entries in
                        // path order and the filter details have to be looked up separately.
                        if (FilteredRelationshipCollection.TryGetValue(((-1) * key), out filteredRelationship))
                        {
                            sourceDestObjectRelsElement.PathRelationships.Add(filteredRelationship.Relationships);  // adding filtered relation entry
                        }
                        else
                        {
                            MELRADEXLogger.LogException(@"LoadSourceDestObjectRelsCollection",
                                new NullReferenceException(string.Format("Missing Filtered Relation ID:{0} on SourceDestObjectRel ID {1}", numAsStr, sourceDestObjectRelsElement.Id)));
                        }
                    }
                    
                }
                // The element is stored even when some path steps were missing; those steps are
                // logged and simply left out, so PathRelationships can be shorter than the Path
                // string.
                SourceDestObjectRelsCollection.Add(sourceDestObjectRelsElement.Id, sourceDestObjectRelsElement);
            }
            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Loads relationships collection
        /// </summary>
        private void LoadRelationshipsCollection()
        {
            MELRADEXLogger.LogStartMethod();
            // Needs CorrelattsCollection and EntitiesCollection loaded first; the raw ids are kept
            // in the *_Id properties even when their objects cannot be resolved.
            DataTable dt = SqlExecuter.Instance.Query("select * from Relationships");
            var dataRows = dt.AsEnumerable();
            RelationshipsCollection =
                new Dictionary<int, Relationships>();
            foreach (DataRow dataRow in dataRows)
            {
                Entities entity;
                Correlatts correlatt;
                var relationshipsElement = new Relationships()
                {
                    Rel_number = Convert.ToInt32(dataRow["rel_number"]),
                    Source_Coratt_Id = Convert.ToInt32(dataRow["Source_Coratt"]),
                    Dest_Coratt_Id = Convert.ToInt32(dataRow["Dest_Coratt"]),
                    Source_Entity_Id = Convert.ToInt32(dataRow["Source_Entity"]),
                    Dest_Entity_Id = Convert.ToInt32(dataRow["Dest_Entity"]),
                    One_To_One = dataRow["One_To_One"].ToString(),
                };
                
                // Source and destination correlatts and entities are resolved one by one; any
                // missing one is logged and left unset without affecting the others.
                if (CorrelattsCollection.TryGetValue(Convert.ToInt32(dataRow["Source_Coratt"]), out correlatt))
                {
                    relationshipsElement.SourceCoratt = correlatt;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadRelationshipsCollection",
                        new NullReferenceException(string.Format("Missing Source_Coratt {0} on Rel_number: {1}", dataRow["Source_Coratt"], relationshipsElement.Rel_number)));
                }
                if (CorrelattsCollection.TryGetValue(Convert.ToInt32(dataRow["Dest_Coratt"]), out correlatt))
                {
                    relationshipsElement.DestCoratt = correlatt;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadRelationshipsCollection",
                        new NullReferenceException(string.Format("Missing Dest_Coratt {0} on Rel_number: {1}", dataRow["Dest_Coratt"], relationshipsElement.Rel_number)));
                }
                if (EntitiesCollection.TryGetValue(Convert.ToInt32(dataRow["Source_Entity"]), out entity))
                {
                    relationshipsElement.SourceEntity = entity;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadRelationshipsCollection",
                        new NullReferenceException(string.Format("Missing Source_Entity {0} on Rel_number: {1}", dataRow["Source_Entity"], relationshipsElement.Rel_number)));
                }
                if (EntitiesCollection.TryGetValue(Convert.ToInt32(dataRow["Dest_Entity"]), out entity))
                {
                    relationshipsElement.DestEntity = entity;
                }
                else
                {
                    MELRADEXLogger.LogException(@"LoadRelationshipsCollection",
                        new NullReferenceException(string.Format("Missing Dest_Entity {0} on Rel_number: {1}", dataRow["Dest_Entity"], relationshipsElement.Rel_number)));
                }
                // Relationships are keyed by rel_number, which is the positive id used in
                // SourceDestObjectRels paths and the id FilteredRelationship rows point to.
                RelationshipsCollection.Add(relationshipsElement.Rel_number, relationshipsElement);
            }
            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// Loads correlatts collection
        /// </summary>
        private void LoadCorrelattsCollection()
        {
            MELRADEXLogger.LogStartMethod();
            // Must run after AttributesCollection is loaded, since each correlatt lists the
            // attributes it is made of.
            DataTable dt = SqlExecuter.Instance.Query("select * from correlatts");
            var dataRows = dt.AsEnumerable();
            CorrelattsCollection =
                new Dictionary<int, Correlatts>();
            foreach (DataRow dataRow in dataRows)
            {
                var correlattsElement = new Correlatts()
                {
                    Correlatt_number = Convert.ToInt32(dataRow["correlatt_number"]),
                };
                // The attributes column is a comma-separated list of attribute numbers, e.g. "4,9"
                // gives attributes 4 and 9; an empty or non-numeric piece makes Convert.ToInt32
                // throw and ends the load.
                foreach (var attribNumber in dataRow["attributes"].ToString().Split(','))
                {
                    var key = Convert.ToInt32(attribNumber);
                    Attributes attribute;
                    // Attribute numbers that cannot be found are logged and skipped, so a
                    // correlatt can end up with fewer attributes than its column lists.
                    if (AttributesCollection.TryGetValue(key, out attribute))
                    {
                        correlattsElement.Attributes.Add(key, attribute);
                    }
                    else
                    {
                        MELRADEXLogger.LogException(@"LoadCorrelattsCollection ",
                            new NullReferenceException(string.Format("Missing Attributes {0}", key)));
                    }
                }
                // Correlatts are keyed by correlatt_number, which relationships use as their
                // Source_Coratt and Dest_Coratt values.
                CorrelattsCollection.Add(correlattsElement.Correlatt_number, correlattsElement);
            }
            MELRADEXLogger.LogEndMethod();
        }
        #endregion
    }
}
