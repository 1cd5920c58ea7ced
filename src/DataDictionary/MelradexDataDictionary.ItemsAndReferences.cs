/*
 * Answers metadata questions from the shared in-memory dictionary collections: items, item
 * attributions, attributes, entities, lookup tables, enumerations and source-destination
 * relations. The methods only read those collections; they resolve ids through chained lookups
 * such as item attribution to attribution to attribute or entity, and turn datatype codes into
 * numbers by parsing everything after the code's first character. Explicit interface members
 * forward to class methods, and several methods build parameterised SQL text with ? placeholders.
 * Most methods log start and end and rethrow failures as MelradexBaseException, while list methods
 * fill parallel ref arrays and return 1 when rows were found.
 */
namespace Melradex.DataModel.DataDictionary.DataDictionary
    {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Melradex.Shared.Log;
    using Melradex.Shared.MelradexException;

    /// <summary>
    /// Class MelradexDataDictionary.
    /// </summary>
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
        {
        #region ISPIDataDictionary Members

        /// <summary>
        /// Interface method to get attribute reference to attribute.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>System.String.</returns>
        string ISPIDataDictionary.GetAttrReferenceToAttr(int itemAttrID)
            {
            // Explicit interface members cannot be reached through this, so the call resolves to
            // the internal class method of the same name, which does the work.
            return this.GetAttrReferenceToAttr(itemAttrID);
            }

        /// <summary>
        /// Gets the attribute referenced from the attribute.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>The attribute reference from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttrReferencedFromAttr failed.
        /// ' + ex</exception>
        public string GetAttrReferencedFromAttr(int itemAttrID)
            {
            MELRADEXLogger.LogStartMethod();

            // Stays empty when no entity identifies on this attribute or when neither branch below
            // finds a reference.
            var attributeReference = string.Empty;

            try
                {
                // Finds an entity whose identifying attribute number equals the attribute behind
                // this item attribution; the entity is only used as a gate, and the names below
                // come from the attribution's own entity.
                var entity = EntitiesCollection.Values.Where(x => x.Entity_Iden_Atts == ItemAttributionsCollection[itemAttrID].Attribution.Attribute.Attribute_Number).Select(x => x).FirstOrDefault();
                if (entity != null)
                    {
                    var itemAttribute = ItemAttributionsCollection[itemAttrID];
                    // Builds a lookup datatype code from the attribution's entity number; for
                    // example, entity number 42 gives "L42", which later matches attribute
                    // datatypes or primary-key datatypes that point at that entity.
                    string caseString = $"L{itemAttribute.Attribution.Entity_Number}";

                    if (itemAttribute.ReadOnlyMask == 9) // 9: Core Attribute with a Lookup datatype and used as a Filter
                        {
                        // Only the datatype of the entity's last primary key is checked, and it
                        // must classify as LookUp for the filter case to return anything;
                        // otherwise the result stays empty.
                        if (this.GetAttrDataType(itemAttribute.Attribution.Entity.PrimaryKeys.Last().Attribute_DataType) == LookUp)
                            {
                            // Searches the same item for another attribution whose attribute
                            // carries the code built above, such as "L42".
                            attributeReference = this.GetLookUpAttributeByItemIdAndDatatype(itemAttribute.ItemId, caseString);
                            }
                        }
                    else
                        {
                        // The last primary key's raw datatype code is compared as text, so a code
                        // such as "XL42" also satisfies EndsWith("L42").
                        var lastPrimaryKey = itemAttribute.Attribution.Entity.PrimaryKeys.Last().Attribute_DataType;
                        if (lastPrimaryKey.EndsWith(caseString) || this.IsItemViewTable(lastPrimaryKey))
                            {
                            // The reference is the attribute name of the entity's last primary
                            // key, not of the attribute passed in.
                            attributeReference = itemAttribute.Attribution.Entity.PrimaryKeys.Last().Attribute_Name;
                            }
                        }
                    }
                }
            catch (Exception ex)
                {
                // Any failure in the chained lookups, including one raised by Last() on an empty
                // primary-key list, is logged and rethrown wrapped, so callers see a single
                // exception type.
                MELRADEXLogger.LogException("GetAttrReferencedFromAttr failed: ", ex);
                throw new MelradexBaseException("GetAttrReferencedFromAttr failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return attributeReference;
            }

        /// <summary>
        /// Gets the name of the attribute by item identifier and datatype.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>string.</returns>
        private string GetLookUpAttributeByItemIdAndDatatype(int itemId, string dataType)
            {
            var name = string.Empty;
            // Ordering by AttributionId makes the choice repeatable when several attributions of
            // the item share the datatype: the lowest id wins. The Equals test is exact and
            // case-sensitive.
            var itemAttribute = ItemAttributionsCollection.Values.Where(x => x.ItemId == itemId).OrderBy(x => x.AttributionId)
                    .FirstOrDefault(x => x.Attribution.Attribute.Attribute_DataType.Equals(dataType));
            // No match leaves the name empty rather than throwing.
            if (itemAttribute != null)
                {
                name = itemAttribute.Attribution.Attribute.Attribute_Name;
                }

            return name;
            }

        /// <summary>
        /// Gets the attribute reference SQL.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>The attribute reference sql from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttrReferenceSQL failed.
        /// ' + ex</exception>
        public string GetAttrReferenceSql(int itemAttrID)
            {
            MELRADEXLogger.LogStartMethod();

            // Returned empty when the attribute identifies no entity, so callers can test for an
            // empty string to mean no reference SQL exists.
            string attributereferencesql = "";

            try
                {
                // Same gate as GetAttrReferencedFromAttr: the SQL is only built when some entity
                // uses this attribute as its identifying attribute.
                if (EntitiesCollection.Values.Where(x => x.Entity_Iden_Atts == ItemAttributionsCollection[itemAttrID].Attribution.Attribute.Attribute_Number).Select(x => x).FirstOrDefault() != null)
                    {
                    var itemAttribute = ItemAttributionsCollection[itemAttrID];

                    attributereferencesql = "SELECT ";
                    // Every primary key of the attribution's entity is selected, joined with ", ";
                    // for keys K1 and K2 on entity E filtered by attribute A this yields "SELECT
                    // K1, K2 FROM E WHERE A = ?".
                    attributereferencesql = attributereferencesql + string.Join(", ", itemAttribute.Attribution.Entity.PrimaryKeys.Select(x => x.Attribute_Name));
                    attributereferencesql = attributereferencesql + " FROM ";
                    attributereferencesql = attributereferencesql + itemAttribute.Attribution.Entity.Entity_Name;
                    attributereferencesql = attributereferencesql + " WHERE ";
                    // The classified datatype is upper-cased before the test, so any type name
                    // containing "string" in any case takes the trimmed, upper-cased comparison.
                    if (this.GetAttrDataType(itemAttribute.Attribution.Attribute.Attribute_DataType).ToUpper().Contains("STRING"))
                        {
                        // Wraps the column so a parameter compares without trailing blanks and
                        // without case; the caller must pass the value already upper-cased and
                        // trimmed for this to match.
                        attributereferencesql = attributereferencesql + "RTRIM (UPPER ( " + itemAttribute.Attribution.Attribute.Attribute_Name + "))";
                        }
                    else
                        {
                        attributereferencesql = attributereferencesql + itemAttribute.Attribution.Attribute.Attribute_Name;
                        }

                    // The single ? is a positional parameter the caller binds with the value to
                    // search for.
                    attributereferencesql = attributereferencesql + " = ?";
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetAttrReferenceSQL failed: ", ex);
                throw new MelradexBaseException("GetAttrReferenceSQL failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return attributereferencesql;
            }

        /// <summary>
        /// Gets the attribute reference to attribute.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>The attribute reference to attribute from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttrReferenceToAttr failed. '
        ///                  + ex</exception>
        internal string GetAttrReferenceToAttr(int itemAttrID)
            {
            MELRADEXLogger.LogStartMethod();

            var attrName = string.Empty;

            try
                {
                // The attribute's datatype code decides the result; a null or empty code returns
                // the empty string without reading the attribution's name.
                var attrDataType = ItemAttributionsCollection[itemAttrID].Attribution.Attribute.Attribute_DataType;
                if (!string.IsNullOrEmpty(attrDataType))
                    {
                    // Default result is the attribution's own name, kept when no lookup definition
                    // is found.
                    attrName = ItemAttributionsCollection[itemAttrID].Name;
                    // The lookup id is the code minus its first character, for example "L42" gives
                    // 42; a tail that is not a number throws from Convert.ToInt32 and is wrapped
                    // below.
                    dynamic lookUpSql = this.GetAttrLookupSqlByLookUpID(Convert.ToInt32(attrDataType.Substring(1)));
                    // The result is dynamic, so Attribute_Name is resolved at run time and a
                    // returned object without that member throws a binder exception, which is also
                    // wrapped.
                    if (lookUpSql != null)
                        {
                        attrName = lookUpSql.Attribute_Name;
                        }
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetAttrSQLByID Exception ", ex);
                throw new MelradexBaseException("GetAttrSQLByID Exception  ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return attrName;
            }

        /// <summary>
        /// Gets the attribute relationship.
        /// </summary>
        /// <param name="relationShipId">The relationShip identifier.</param>
        /// <returns>The attribute relationship from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttrRel failed.
        /// ' + ex</exception>
        private dynamic GetAttrRel(int relationShipId)
            {
            MELRADEXLogger.LogStartMethod();

            object result = null;
            try
                {
                // An anonymous object returned as dynamic lets callers read SourceTable,
                // DestTable, SourceAttr and DestAttr by name without a shared type.
                result = new
                    {
                    SourceTable = RelationshipsCollection[relationShipId].SourceEntity.Entity_Name,
                    DestTable = RelationshipsCollection[relationShipId].DestEntity.Entity_Name,
                    SourceAttr = string.Join(", ", RelationshipsCollection[relationShipId].SourceCoratt.Attributes.Values.Select(x => x.Attribute_Number)),
                    DestAttr = string.Join(", ", RelationshipsCollection[relationShipId].DestCoratt.Attributes.Values.Select(x => x.Attribute_Number))
                    };
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetAttrRel failed: ", ex);
                throw new MelradexBaseException("GetAttrRel failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return result;
            }

        /// <summary>
        /// Gets the attribute SQL by identifier.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>The attribute sql by identifier.</returns>
        string ISPIDataDictionary.GetAttrSQLByID(int itemAttrID)
            {
            // Forwards to the class member with the differently cased name, which does the work.
            return this.GetAttrSqlbyID(itemAttrID);
            }

        /// <summary>
        /// Gets the attribute data by attribute number.
        /// </summary>
        /// <param name="attributeNumber">The attribute number.</param>
        /// <param name="attributeData">The attribute data.</param>
        /// <returns>The attribute data by attribute number from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttributeDataByAttributeNumber failed.
        /// ' + ex</exception>
        public string GetAttributeDataByAttributeNumber(int attributeNumber, string attributeData)
            {
            MELRADEXLogger.LogStartMethod();

            // "-1" is the sentinel for an unknown attribute number or an unsupported request.
            string attrData = "-1";

            try
                {
                if (AttributesCollection.ContainsKey(attributeNumber))
                    {
                    Attributes attrDetails = AttributesCollection[attributeNumber];
                    // attributeData is only read once the number is known, so a null value throws
                    // only for existing attributes and is then wrapped.
                    string upperAttributeData = attributeData.ToUpper();
                    // "NAME" is the only supported request, compared case-insensitively through
                    // ToUpper; any other word returns "-1".
                    if (upperAttributeData == "NAME")
                        {
                        attrData = attrDetails.Attribute_Name;
                        }
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetAttributeDataByAttributeNumber failed: ", ex);
                throw new MelradexBaseException("GetAttributeDataByAttributeNumber failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return attrData;
            }

        /// <summary>
        /// Gets the type of the attribute data by attribute number.
        /// </summary>
        /// <param name="attributeNumber">The attribute number.</param>
        /// <returns>The attribute datatype by attribute number from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttrDataType failed.
        /// ' + ex</exception>
        public string GetAttrDataTypeByAttributeNumber(int attributeNumber)
            {
            MELRADEXLogger.LogStartMethod();

            // "-1" is returned for unknown attribute numbers instead of throwing.
            string attrDataType = "-1";

            try
                {
                if (AttributesCollection.ContainsKey(attributeNumber))
                    {
                    // The stored datatype code is turned into a type name by the class overload
                    // that takes a code.
                    attrDataType = this.GetAttrDataType(AttributesCollection[attributeNumber].Attribute_DataType);
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetAttrDataType failed: ", ex);
                throw new MelradexBaseException("GetAttrDataType failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return attrDataType;
            }

        /// <summary>
        /// Gets the type of the attribute data.
        /// </summary>
        /// <param name="attrName">Name of the attribute.</param>
        /// <returns>The attribute datatype from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetAttrDataType failed.
        /// ' + ex</exception>
        string ISPIDataDictionary.GetAttrDataType(string attrName)
            {
            MELRADEXLogger.LogStartMethod();

            string attrDataType = "-1";

            try
                {
                // Takes the first attribute whose name matches ignoring case; if several share a
                // name, the collection's enumeration order decides which datatype is reported.
                var attrs = AttributesCollection.Values.FirstOrDefault(x => x.Attribute_Name.Equals(attrName, StringComparison.OrdinalIgnoreCase));

                if (attrs != null)
                    {
                    // Resolves to the class overload that takes a datatype code, since this
                    // explicit interface member is not callable through this.
                    attrDataType = this.GetAttrDataType(attrs.Attribute_DataType);
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetAttrDataType failed: ", ex);
                throw new MelradexBaseException("GetAttrDataType failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return attrDataType;
            }

        /// <summary>
        /// Gets the attribute look up SQL.
        /// </summary>
        /// <param name="attrID">The attribute identifier.</param>
        /// <returns>The attribute look up sql from dictionary.</returns>
        string ISPIDataDictionary.GetAttrLookUpSql(int attrID)
            {
            // Forwards to the class method with the differently cased name.
            return this.GetAttrLookUpSQL(attrID);
            }

        /// <summary>
        /// Gets the attribute look up application schema.
        /// </summary>
        /// <param name="attrNumber">The attribute number.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The attribute look up application from dictionary.</returns>
        string ISPIDataDictionary.GetAttrLookUpAppSchema(int attrNumber, string dataType)
            {
            // Forwards to the private overload with the same signature.
            return this.GetAttrLookUpAppSchema(attrNumber, dataType);
            }

        /// <summary>
        /// Gets the attribute look up application schema.
        /// </summary>
        /// <param name="attrNumber">The attribute number.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The attribute look up app schema from dictionary.</returns>
        private string GetAttrLookUpAppSchema(int attrNumber, string dataType)
            {
            MELRADEXLogger.LogStartMethod();

            // Empty is the result for datatypes that are not lookup codes; "-1" is kept for lookup
            // codes whose table cannot be found.
            string strAppSchema = string.Empty;

            try
                {
                // Only codes starting with an upper-case "L" are lookup codes; a null dataType
                // passes the first test, throws on StartsWith and ends up as "-1" through the
                // catch below.
                if ((dataType != string.Empty) && (dataType.StartsWith("L")))
                    {
                    // For example "L7" gives 7, matched against the lookup tables' entity numbers
                    // rather than used as a collection key.
                    int lookUpNumber = Convert.ToInt32(dataType.Substring(1));
                    var lookTable = LookupTablesCollection.Values.FirstOrDefault(x => x.Entity_Number == lookUpNumber);

                    // A lookup number with no table returns "-1" so callers can tell an unknown
                    // table from a non-lookup type, which returns empty.
                    strAppSchema = lookTable != null ? lookTable.AppSchema : "-1";
                    }
                }
            catch (Exception ex)
                {
                // Unlike most methods here, the failure is logged and swallowed, and the caller
                // receives "-1" instead of an exception.
                MELRADEXLogger.LogException("GetAttrLookUpAppSchema Exception", ex);
                strAppSchema = "-1";
                }

            MELRADEXLogger.LogEndMethod();

            return strAppSchema;
            }

        /// <summary>
        /// Determines whether [is attribute enum type] [the specified attribute identifier].
        /// </summary>
        /// <param name="attrId">The attribute identifier.</param>
        /// <returns>The number indicating if attribute type is enum type.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">IsAttrEnumType failed.
        /// ' + ex</exception>
        public int IsAttrEnumType(int attrId)
            {
            MELRADEXLogger.LogStartMethod();

            int isAttributeEnum = 0;

            try
                {
                // attrId is an item attribution id, not an attribute number; the datatype comes
                // from the attribute behind that attribution.
                var datatype = ItemAttributionsCollection[attrId].Attribution.Attribute.Attribute_DataType;
                // The flag is returned as an int; GetEnumIdForAttr treats exactly 1 as enum.
                isAttributeEnum = this.IsAttributeEnum(datatype);
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("IsAttrEnumType failed: ", ex);
                throw new MelradexBaseException("IsAttrEnumType failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return isAttributeEnum;
            }

        /// <summary>
        /// Determines whether [is attribute lookup type] [the specified attribute identifier].
        /// </summary>
        /// <param name="attrId">The attribute identifier.</param>
        /// <returns>The value indicating if the attribute is lookup type.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">IsAttrLookupType failed.
        /// ' + ex</exception>
        public int IsAttrLookupType(int attrId)
            {
            MELRADEXLogger.LogStartMethod();

            int isAttributeLookup = 0;

            try
                {
                // Same path as IsAttrEnumType: item attribution id to attribute datatype code.
                var datatype = ItemAttributionsCollection[attrId].Attribution.Attribute.Attribute_DataType;
                isAttributeLookup = this.IsAttributeLookup(datatype);
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("IsAttrLookupType failed: ", ex);
                throw new MelradexBaseException("IsAttrLookupType failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return isAttributeLookup;
            }

        /// <summary>
        /// Gets the enum by attribute identifier.
        /// </summary>
        /// <param name="attrId">The attribute identifier.</param>
        /// <returns>The enumeration from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetEnumByAttrId failed.
        /// ' + ex</exception>
        public Enumerations GetEnumByAttrId(int attrId)
            {
            MELRADEXLogger.LogStartMethod();

            Enumerations enumerations = null;

            try
                {
                // -1 means the attribution is not an enum type, so only positive ids go on to the
                // dictionary.
                int enumerationsId = this.GetEnumIdForAttr(attrId);
                if (enumerationsId > 0)
                    {
                    // A positive id with no entry leaves the result null instead of throwing.
                    EnumerationsCollection.TryGetValue(enumerationsId, out enumerations);
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetEnumByAttrId failed: ", ex);
                throw new MelradexBaseException("GetEnumByAttrId failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return enumerations;
            }

        /// <summary>
        /// Gets the lookup by attribute identifier.
        /// </summary>
        /// <param name="attrId">The attribute identifier.</param>
        /// <returns>The lookup table from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetLookupByAttrId failed.
        /// ' + ex</exception>
        public LookupTables GetLookupByAttrId(int attrId)
            {
            MELRADEXLogger.LogStartMethod();

            LookupTables lookupTables = null;

            try
                {
                // -1 means the attribution is not a lookup type and the method returns null.
                int lookupId = this.GetLookupIdForAttr(attrId);
                if (lookupId > 0)
                    {
                    // Uses the indexer, not TryGetValue as the enum method does, so an id absent
                    // from the lookup table collection fails and is rethrown wrapped.
                    lookupTables = LookupTablesCollection[lookupId];
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetLookupByAttrId failed: ", ex);
                throw new MelradexBaseException("GetLookupByAttrId failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return lookupTables;
            }

        /// <summary>
        /// Gets the enum identifier for attribute.
        /// </summary>
        /// <param name="attrId">The attribute identifier.</param>
        /// <returns>The enumeration identifier from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetEnumIdForAttr failed.
        /// ' + ex</exception>
        private int GetEnumIdForAttr(int attrId)
            {
            MELRADEXLogger.LogStartMethod();

            // -1 stays the result whenever the datatype is not classified as enum.
            int enumId = -1;

            try
                {
                var datatype = ItemAttributionsCollection[attrId].Attribution.Attribute.Attribute_DataType;
                if (this.IsAttributeEnum(datatype) == 1)
                    {
                    // The enum id is the datatype code after its first character; for a code whose
                    // tail is 12 the id is 12, and a non-numeric tail throws and is wrapped.
                    enumId = Convert.ToInt32(datatype.Substring(1));
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetEnumIdForAttr failed: ", ex);
                throw new MelradexBaseException("GetEnumIdForAttr failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return enumId;
            }

        /// <summary>
        /// Gets the lookup identifier for attribute.
        /// </summary>
        /// <param name="attrId">The attribute identifier.</param>
        /// <returns>The lookup identifier from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetLookupIdForAttr failed.
        /// ' + ex</exception>
        private int GetLookupIdForAttr(int attrId)
            {
            MELRADEXLogger.LogStartMethod();

            // -1 stays the result whenever the datatype is not classified as lookup.
            int lookupId = -1;

            try
                {
                var datatype = ItemAttributionsCollection[attrId].Attribution.Attribute.Attribute_DataType;
                if (this.IsAttributeLookup(datatype) == 1)
                    {
                    // Parsed the same way as the enum id, for example "L42" gives 42.
                    lookupId = Convert.ToInt32(datatype.Substring(1));
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetLookupIdForAttr failed: ", ex);
                throw new MelradexBaseException("GetLookupIdForAttr failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return lookupId;
            }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>The item name from dictionary.</returns>
        string ISPIDataDictionary.GetItemName(int itemAttrID)
            {
            return this.GetItemName(itemAttrID);
            }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <param name="itemAttrID">The item attribute identifier.</param>
        /// <returns>The item name from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetItemName failed.
        /// ' + ex</exception>
        private string GetItemName(int itemAttrID)
            {
            MELRADEXLogger.LogStartMethod();

            string itemName;

            try
                {
                // Follows the item attribution to its owning item and returns that item's name.
                itemName = ItemAttributionsCollection[itemAttrID].Item.Name;
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemName failed: ", ex);
                throw new MelradexBaseException("GetItemName failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return itemName;
            }

        /// <summary>
        /// Gets the item pk list.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="itemPk">The item pk.</param>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetItemPKList failed.
        /// ' + ex</exception>
        public void GetItemPkList(string itemName, ref string[] itemPk)
            {
            MELRADEXLogger.LogStartMethod();

            try
                {
                List<string> pkNameList = new List<string>();

                // Matches the item name ignoring case and culture; when no item matches,
                // FirstOrDefault on the int source table yields 0.
                int sourceTable = ItemCollection.Values.Where(x => x.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.SourceTable).FirstOrDefault();
                // A zero or negative source table leaves itemPk exactly as the caller passed it.
                if (sourceTable > 0)
                    {
                    // The entity's PrimaryKey is a comma-separated list of attribute numbers, such
                    // as "3,8".
                    string primaryKey = EntitiesCollection[sourceTable].PrimaryKey;
                    if (!string.IsNullOrEmpty(primaryKey) && !string.IsNullOrWhiteSpace(primaryKey))
                        {
                        // Each piece is parsed and mapped to its attribute name, so "3,8" yields
                        // the names of attributes 3 and 8 in that order; Convert.ToInt32 tolerates
                        // spaces around a number, so "3, 8" works too.
                        foreach (string pkAttrId in primaryKey.Split(','))
                            {
                            pkNameList.Add(AttributesCollection[Convert.ToInt32(pkAttrId)].Attribute_Name);
                            }
                        }

                    // When the primary key text is blank the caller receives an empty array rather
                    // than its old value.
                    itemPk = pkNameList.ToArray();
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemPKList failed: ", ex);
                throw new MelradexBaseException("GetItemPKList failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();
            }

        /// <summary>
        /// Gets the item base table.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <returns>The item base table from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetColumnListForTable failed.
        /// ' + ex</exception>
        private string GetItemBaseTable(int itemId)
            {
            MELRADEXLogger.LogStartMethod();

            string tableName;

            try
                {
                // Item to its source-table entity number, then to that entity's name; a failure in
                // either lookup is wrapped.
                tableName = EntitiesCollection[ItemCollection[itemId].SourceTable].Entity_Name;
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetColumnListForTable failed: ", ex);
                throw new MelradexBaseException("GetColumnListForTable failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return tableName;
            }

        /// <summary>
        /// Gets the item list.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <param name="itemIDList">The item identifier list.</param>
        /// <param name="itemDescList">The item desc list.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetItemList failed.
        /// ' + ex</exception>
        public int GetItemList(ref string[] itemList, ref int[] itemIDList, ref string[] itemDescList)
            {
            MELRADEXLogger.LogStartMethod();

            // -1 is returned, with the ref arrays left untouched, when no item qualifies for
            // display.
            int result = -1;
            try
                {
                List<string> items = new List<string>();
                List<int> itemIDs = new List<int>();
                List<string> itemDescs = new List<string>();

                // An item qualifies when its Display text is non-empty and its first character,
                // upper-cased, is not 'F'; for example "True" and "Y" qualify while "False", "f"
                // and "" do not.
                if (ItemCollection.Values.Where(x => !string.IsNullOrEmpty(x.Display) && !x.Display.ToUpper()[0].Equals('F')).Select(row =>
                {
                items.Add(row.Name);
                itemDescs.Add(row.Description);
                itemIDs.Add(row.Id);
                // The Select adds to the three lists as a side effect, so the ToArray that follows
                // is what makes every qualifying row get added before Any checks for at least one.
                return true;
                }).ToArray().Any(row => row))
                    {
                    // The three arrays are parallel: the same index holds one item's name, id and
                    // description.
                    itemList = items.ToArray();
                    itemIDList = itemIDs.ToArray();
                    itemDescList = itemDescs.ToArray();
                    result = 1;
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemList failed: ", ex);
                throw new MelradexBaseException("GetItemList failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return result;
            }

        /// <summary>
        /// Gets the item SQL.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <returns>The item sql from dictionary.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetItemIDByAttrID failed.
        /// ' + ex</exception>
        public string GetItemSql(int itemId)
            {
            MELRADEXLogger.LogStartMethod();
            string itemSql;
            // The query is assembled in three parts (columns, tables, where clause) and joined at
            // the end, so each part carries a separator that is trimmed afterwards.
            string columnsSql = "SELECT ";
            string tablesSql = " FROM ";
            string whereClause = " WHERE ";
            // The base table is aliased 'A'; the alias is a char so it can be advanced with ++.
            char tableIdentifier = 'A';
            bool foundAllItemTablePKs = true;

            try
                {
                // Columns are taken from the item's attributions ordered by their path text; a
                // path of "0" marks a column of the base table.
                var itemColumns = ItemCollection[itemId].ItemAttributionsList.OrderBy(x => x.Path).Select(x => new { path = x.Path, name = x.Name }).ToList();
                if (itemColumns.Any())
                    {
                    // An item without attributions returns an empty string early without reading
                    // its base table.
                    string itemTable = this.GetItemBaseTable(itemId);
                    // The result is read as comma-separated attribute numbers that are the base
                    // table's primary keys.
                    var pkColumns = this.GetTablePkList(itemTable);
                    tablesSql += itemTable;
                    tablesSql += " ";
                    tablesSql += tableIdentifier;
                    tablesSql += ", ";
                    // Consumes the key list one number at a time; the loop ends after the piece
                    // that has no comma, so "12,15" yields the conditions for 12 and then 15 and
                    // stops.
                    do
                        {
                        int pkCommaPosition = pkColumns.IndexOf(",");
                        string pkString;
                        if (pkCommaPosition == -1)
                            {
                            // Reaching the last piece clears the flag so the do-while stops after
                            // writing this condition.
                            foundAllItemTablePKs = false;
                            pkString = pkColumns;
                            }
                        else
                            {
                            // Takes the text before the comma as this key and keeps the rest for
                            // the next pass.
                            pkString = pkColumns.Substring(0, pkCommaPosition);
                            pkColumns = pkColumns.Substring(pkCommaPosition + 1);
                            }

                        whereClause += tableIdentifier;
                        whereClause += ".";
                        // Each key number is mapped to its attribute name, giving conditions like
                        // "A.Key = ? AND " with one ? to bind per key in key order.
                        whereClause += AttributesCollection[Convert.ToInt32(pkString)].Attribute_Name;
                        whereClause += " = ? AND ";
                        }
                    while (foundAllItemTablePKs);
                    // Removes the last " AND ", which is exactly five characters.
                    whereClause = whereClause.Substring(0, whereClause.Length - 5);

                    foreach (var column in itemColumns)
                        {
                        string relationshipPath = column.path;
                        // Only columns on path "0" are written to the select list, prefixed with
                        // the current alias letter.
                        if (relationshipPath == "0")
                            {
                            columnsSql += tableIdentifier;
                            columnsSql += ".";
                            columnsSql += column.name;
                            columnsSql += ", ";
                            }
                        else if (relationshipPath.IndexOf("_", 0) > 1)
                            {
                            // A path with an underscore after its second character advances the
                            // alias letter without adding a column.
                            tableIdentifier++;
                            }
                        else
                            {
                            // Any other non-"0" path also only advances the alias letter.
                            tableIdentifier++;
                            }
                        }

                    // Drops the trailing ", " from the select list; the same two-character trim on
                    // the next line drops the ", " written after the base table.
                    columnsSql = columnsSql.Substring(0, columnsSql.Length - 2);
                    tablesSql = tablesSql.Substring(0, tablesSql.Length - 2);
                    itemSql = columnsSql;
                    itemSql += tablesSql;
                    itemSql += whereClause;
                    }
                else
                    {
                    // Returning here skips LogEndMethod, and callers receive an empty string for
                    // items that have no attributions.
                    return string.Empty;
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemIDByAttrID failed: ", ex);
                throw new MelradexBaseException("GetItemIDByAttrID failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return itemSql;
            }

        /// <summary>
        /// Gets the item relations Ex.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="relationNameList">The relation name list.</param>
        /// <param name="relationIDList">The relation identifier list.</param>
        /// <param name="relatedItemIDList">The related item identifier list.</param>
        /// <returns>The value of item relations.</returns>
        public int GetItemRelationsEx(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList)
            {
            MELRADEXLogger.LogStartMethod();

            // 0 means no relation matched, 1 means the ref arrays were filled, and -1 means an
            // exception was logged and swallowed.
            int isItemRelationsEx = 0;
            try
                {
                List<string> relationList = new List<string>();
                List<int> idList = new List<int>();
                List<int> itemIDList = new List<int>();
                // Keeps relations where the item is either end and the relation type is empty or,
                // ignoring case, anything other than "COMPLEMENT".
                if (SourceDestObjectRelsCollection.Values.Where(x => (x.ChildItemId == itemId || x.ParentItemId == itemId) && ((!string.IsNullOrEmpty(x.Rel_Type) && !x.Rel_Type.ToUpper().Equals("COMPLEMENT")) || string.IsNullOrEmpty(x.Rel_Type))).Select(row =>
                {
                relationList.Add(row.DisplayName);
                idList.Add(row.Id);
                // The related id is always the other end; for a row with child 5 and parent 9, an
                // itemId of 5 records 9 and an itemId of 9 records 5.
                itemIDList.Add(row.ChildItemId == itemId ? row.ParentItemId : row.ChildItemId);
                return true;
                }).ToList().Any(row => row))
                    {
                    // The three arrays are parallel by index and replace the caller's arrays only
                    // when at least one relation matched.
                    relationNameList = relationList.ToArray();
                    relationIDList = idList.ToArray();
                    relatedItemIDList = itemIDList.ToArray();
                    isItemRelationsEx = 1;
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemRelationsEX Exception ", ex);
                // Unlike GetItemDisplayedRelations, failures here are not rethrown; the caller
                // must check for -1.
                isItemRelationsEx = -1;
                }

            MELRADEXLogger.LogEndMethod();

            return isItemRelationsEx;
            }

        /// <summary>
        /// Gets the item displayed relations.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="relationNameList">The relation name list.</param>
        /// <param name="relationIDList">The relation identifier list.</param>
        /// <param name="relatedItemIDList">The related item identifier list.</param>
        /// <returns>The value of item displayed relations.</returns>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">GetItemDisplayedRelations failed.
        /// ' + ex</exception>
        public int GetItemDisplayedRelations(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList)
            {
            MELRADEXLogger.LogStartMethod();

            int isItemDisplayedRelations = 0;
            try
                {
                List<string> relationName = new List<string>();
                List<int> relationID = new List<int>();
                List<int> relatedItemID = new List<int>();
                // Only relations where the item is the child are kept, and the "COMPLEMENT" test
                // is case-sensitive, so a lower-case "complement" is still listed; blank or
                // whitespace-only types are kept.
                bool output = SourceDestObjectRelsCollection.Values.Where(x => x.ChildItemId == itemId && (string.IsNullOrWhiteSpace(x.Rel_Type) || !x.Rel_Type.Equals("COMPLEMENT"))).Select(row =>
                {
                relationName.Add(row.DisplayName);
                relationID.Add(row.Id);
                // Because the filter keeps only rows whose child is itemId, this always records
                // the parent item id.
                relatedItemID.Add(row.ChildItemId == itemId ? row.ParentItemId : row.ChildItemId);
                return true;
                }).ToArray().Any(row => row);

                // With no match the method returns 0 and leaves the ref arrays as passed in.
                if (output)
                    {
                    relationNameList = relationName.ToArray();
                    relationIDList = relationID.ToArray();
                    relatedItemIDList = relatedItemID.ToArray();
                    isItemDisplayedRelations = 1;
                    }
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemDisplayedRelations failed: ", ex);
                throw new MelradexBaseException("GetItemDisplayedRelations failed: ", ex);
                }

            MELRADEXLogger.LogEndMethod();

            return isItemDisplayedRelations;
            }

        /// <summary>
        /// Gets the item attribute list by index.
        /// </summary>
        /// <param name="itemID">The item identifier.</param>
        /// <param name="AttrNameList">The attribute name list.</param>
        /// <param name="AttrDisplayNameList">The attribute display name list.</param>
        /// <param name="AttrIDList">The attribute identifier list.</param>
        public void GetItemAttrListByIdex(int itemID, ref string[] AttrNameList, ref string[] AttrDisplayNameList, ref int[] AttrIDList)
            {
            MELRADEXLogger.LogStartMethod();

            try
                {
                List<string> attrNameList = new List<string>();
                List<string> attrDisplayNameList = new List<string>();
                List<int> attrIDList = new List<int>();
                // Gathers every attribution of the item into three parallel lists in the
                // collection's enumeration order; the ToArray is what forces the Select and its
                // side effects to run.
                ItemAttributionsCollection.Values.Where(row => row.ItemId == itemID).Select(row =>
                {
                attrNameList.Add(row.Name);
                attrDisplayNameList.Add(row.DisplayName);
                attrIDList.Add(row.Id);
                return row;
                }).ToArray();

                // The ref arrays are always replaced, so an item with no attributions gives three
                // empty arrays rather than the caller's old values.
                AttrNameList = attrNameList.ToArray();
                AttrDisplayNameList = attrDisplayNameList.ToArray();
                AttrIDList = attrIDList.ToArray();
                }
            catch (Exception ex)
                {
                MELRADEXLogger.LogException("GetItemAttrListByIDEX Exception ", ex);
                throw new MelradexBaseException("GetItemAttrListByIDEX Exception ", ex);
                }
            }

        #endregion
        }
    }
