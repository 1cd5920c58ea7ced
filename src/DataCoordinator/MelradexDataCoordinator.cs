/*
 * Answers data-dictionary questions about items, item attributions, attributes, entities,
 * relations, enumerations and lookup tables by reading the collections of the dictionary object
 * held in _melradexServ. Most public methods wrap one dictionary call in start and end log entries
 * and a try/catch that turns any exception into -1 or "-1". Many string getters pick one field
 * with an upper-cased selector word in a switch. Name-based methods first resolve a name to a
 * number or ID and then call the ID-based method, so both paths share one switch. The
 * eleven-argument OpenConnection sets up the shared SqlExecuter before the dictionary opens its
 * connection, and the enumeration helpers build dependency chains recursively.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Melradex.Shared.Log;
using Melradex.Shared.DataConnection;
using Melradex.Shared.MelradexException;

namespace Melradex.DataModel.DataDictionary.DataCoordinator
{
    /// <summary>
    /// Keeps no state of its own besides the dictionary reference. Every coordinator that reads
    /// MelradexDataDictionary.Instance therefore reads the same collections, and
    /// UpdateItemAttributionsCollectionReadonlyMaskService writes into them.
    /// </summary>
    public class MelradexDataCoordinator : ISPIDataCoordinator
    {
        /// <summary>
        /// Read once when the coordinator is constructed. Every lookup below reads its collections,
        /// such as AttributesCollection, ItemCollection, ItemAttributionsCollection and
        /// EntitiesCollection, and changes made through it are seen by anything else holding the
        /// same object.
        /// </summary>
        private readonly ISPIDataDictionary _melradexServ = DataDictionary.MelradexDataDictionary.Instance;
        /// <summary>
        /// Used only as the first half of the key pair for CodeListsCollection in the CATEGORY
        /// branch of GetAttrDataByID; the second half is the attribution's category as text.
        /// </summary>
        private const int Category = 55;

        /// <summary>
        /// Each method from here through GetItemAttrListByIDAsRS ignores its arguments and returns
        /// a fixed value: -1 or "-1" for the getters and false for the Move methods.
        /// </summary>
        [Obsolete("Function not in used")]
        public string GetAttrData(string attrData)
        {

            return "-1";
        }

        [Obsolete("Function not in used")]
        public string GetColumnData(string columnData)
        {

            return "-1";
        }

        [Obsolete("Function not in used")]
        public bool MoveNextAttr()
        {

            return false;
        }

        [Obsolete("Function not in used")]
        public bool MoveNextColumn()
        {

            return false;
        }

        [Obsolete("Function not in used")]
        public bool MovePrevAttr()
        {

            return false;
        }

        [Obsolete("Function not in used")]
        public bool MovePrevColumn()
        {

            return false;
        }

        [Obsolete("Function not in used")]
        public int RetrieveItem(string itemName)
        {
            return -1;
        }

        /// <summary>
        /// Carries no Obsolete attribute, unlike its neighbours, but it also ignores itemID and
        /// returns -1.
        /// </summary>
        public int RetrieveItemByID(int itemID)
        {
            return -1;
        }

        [Obsolete("Function not in used")]
        public int RetrieveTable(string tableName)
        {
            return -1;
        }

        [Obsolete("Function not in used")]
        public int GetDDItemListAsRS(ref ADODB.Recordset itemList)
        {
            return -1;
        }

        [Obsolete("Function not in used")]
        public int GetAttrEnumByIDAsRS(int attrID, ref ADODB.Recordset attrEnum)
        {
            return -1;
        }

        [Obsolete("Function not in used")]
        public int GetDDTableListAsRS(ref ADODB.Recordset tableList)
        {
            return -1;
        }

        [Obsolete("Function not in used")]
        public int GetItemAttrListAsRS(string itemName, ref ADODB.Recordset attrList)
        {
            return -1;
        }

        [Obsolete("Function not in used")]
        public int GetItemAttrListByIDAsRS(int itemID, ref ADODB.Recordset attrList)
        {
            return -1;
        }

        /// <summary>
        /// Resolves an attribute name to its number with an exact, case-sensitive scan of
        /// AttributesCollection, then delegates to GetMetaAttributeDataByNumber, so both share one
        /// selector switch. An unknown name returns "-1", while an unknown number in the delegate
        /// returns an empty string, so callers have to treat both as not found.
        /// </summary>
        public string GetMetaAttributeDataByName(string attributeName, string attrData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                // FirstOrDefault takes the first match in the dictionary's enumeration order, so
                // if two attributes share a name, this code does not decide which one is used.
                Attributes attributes = _melradexServ.AttributesCollection.Values.FirstOrDefault(x => x.Attribute_Name == attributeName);
                if (attributes != null)
                {
                    retVal = GetMetaAttributeDataByNumber(attributes.Attribute_Number, attrData);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataByName Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Reads one field of the attribute keyed by attributeNumber, chosen by attrData after
        /// ToUpper, so "name" and "NAME" select the same field. The result is empty when the number
        /// is not a key or the selector matches no case. It is "-1" when anything throws, including
        /// ToUpper on a null attrData.
        /// </summary>
        public string GetMetaAttributeDataByNumber(int attributeNumber, string attrData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                Attributes attributes;
                if (_melradexServ.AttributesCollection.TryGetValue(attributeNumber, out attributes))
                {
                    switch (attrData.ToUpper())
                    {
                        case "NAME":
                            retVal = attributes.Attribute_Name;
                            break;
                        case "ATTRIBUTENUMBER":
                            retVal = attributes.Attribute_Number.ToString();
                            break;
                        case "DATATYPE":
                            retVal = attributes.Attribute_DataType;
                            break;
                        case "DEPENDSONID":
                            retVal = attributes.Attribute_DependsOnId.ToString();
                            break;
                        case "APPSCHEMA":
                            // APPSCHEMA needs the data type first, so the method calls itself with
                            // DATATYPE. The inner call logs its own start and end, and it cannot
                            // recurse further because DATATYPE takes a different branch.
                            string attrDataType = GetMetaAttributeDataByNumber(attributeNumber, "DATATYPE");
                            retVal = _melradexServ.GetAttrLookUpAppSchema(attributeNumber, attrDataType);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataByID Exception", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Overwrites ReadOnlyMask on the shared attribution entry for key and returns true, or
        /// returns false without any change when the key is absent. It neither logs nor catches, so
        /// an exception from the collection reaches the caller. ISDISPLAYED in GetAttrDataByID and
        /// GetDisplayName both test for a mask of 0x9, so the value set here changes what they
        /// return.
        /// </summary>
        public bool UpdateItemAttributionsCollectionReadonlyMaskService(int key, int value)
        {
            bool result = false;
            if (_melradexServ.ItemAttributionsCollection.ContainsKey(key))
            {
                _melradexServ.ItemAttributionsCollection[key].ReadOnlyMask = value;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The three UoM getters share one shape: pass the item attribution ID to the dictionary,
        /// return its integer, and log any exception and return -1. A -1 from the dictionary and a
        /// failure therefore look the same to the caller.
        /// </summary>
        public int GetItemAttributeUomID(int itemAttributionID)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemAttributeUomID(itemAttributionID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributeUomID Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same shape as GetItemAttributeUomID, calling the dictionary's GetItemAttributeUom.
        /// </summary>
        public int GetItemAttributeUom(int itemAttributionID)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemAttributeUom(itemAttributionID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributeUom Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same shape as GetItemAttributeUomID, calling the dictionary's GetItemAttributeUomType.
        /// </summary>
        public int GetItemAttributeUomType(int itemAttributionID)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemAttributeUomType(itemAttributionID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributeUomType Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Passes the attribute name straight to the dictionary. GetEntityAttributeDataById calls
        /// this for its DATATYPE selector, giving it the unique attribute's name.
        /// </summary>
        public string GetAttrDataType(string attrName)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            try
            {
                returnValue = _melradexServ.GetAttrDataType(attrName);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataType Exception", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Forwards both arguments unchanged; the selector words accepted are those of the
        /// dictionary's own method, not the switches in this class.
        /// </summary>
        public string GetAttributeDataByAttributeNumber(int attributeNumber, string attributeData)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            try
            {
                returnValue = _melradexServ.GetAttributeDataByAttributeNumber(attributeNumber, attributeData);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttributeDataByAttributeNumber Exception", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Forwards the number to the dictionary and returns "-1" after logging if it throws.
        /// </summary>
        public string GetAttrDataTypeByAttributeNumber(int attributeNumber)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            try
            {
                returnValue = _melradexServ.GetAttrDataTypeByAttributeNumber(attributeNumber);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataTypeByAttributeNumber Exception", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Answers one property of an item attribution, picked by attrData after upper-casing. An
        /// ID missing from ItemAttributionsCollection, or an unrecognised selector, yields an empty
        /// string. Any exception, such as a missing lookup key or a null link, yields "-1".
        /// GetAttrDataByName, the enum helpers and GetViewTableSourceQuery all route through here,
        /// so a selector added here becomes available to each of them.
        /// </summary>
        public string GetAttrDataByID(int attrID, string attrData, bool retrieveItem)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue = string.Empty;
            try
            {
                if (_melradexServ.ItemAttributionsCollection.ContainsKey(attrID))
                {
                    ItemAttributions attr = _melradexServ.ItemAttributionsCollection[attrID];
                    switch (attrData.ToUpper())
                    {
                        case "NAME":
                            returnValue = attr.Name;
                            break;
                        case "ID":
                            returnValue = attrID.ToString();
                            break;
                        case "ITEMNAME":
                            returnValue = _melradexServ.GetItemName(attrID);
                            break;
                        // The stored SQL text is cut at the first "@EOS@" marker and only the part
                        // before it is returned; "SELECT X FROM T@EOS@more" gives "SELECT X FROM
                        // T". If the marker is missing, IndexOf gives -1, Substring throws
                        // ArgumentOutOfRangeException, and the catch returns "-1".
                        case "SQL":
                            {
                                string lTemp = _melradexServ.GetAttrSQLByID(attrID);
                                returnValue = lTemp.Substring(0, lTemp.IndexOf("@EOS@"));
                            }
                            break;
                        // A ReadOnlyMask of exactly 0x9 forces "N" whatever the Display flag says.
                        // Otherwise a Display of "T" maps to "Y", and any other value, including
                        // null, maps to "N".
                        case "ISDISPLAYED":
                            if (attr.ReadOnlyMask == 0x9)
                            {
                                returnValue = "N";
                            }
                            else
                            {
                                returnValue = attr.Attribution.Display == "T" ? "Y" : "N";
                            }
                            break;
                        // Goes through GetDisplayName, which applies the same 0x9 mask test and
                        // may fall back to an entity description or "-1".
                        case "DISPLAYNAME":
                            returnValue = GetDisplayName(attrID);
                            break;
                        // IsAttrEnumType's number is turned into a string and parsed back as a
                        // double, so only a value equal to zero gives "N". For example, 0 gives
                        // "N", and 1 or 2 give "Y".
                        case "ISENUM":
                            returnValue = Convert.ToString(_melradexServ.IsAttrEnumType(attrID));
                            returnValue = Convert.ToDouble(returnValue) == 0 ? "N" : "Y";
                            break;
                        // Reports "Y" when the lookup SQL is non-blank after trimming. A null from
                        // GetAttrLookUpSql would throw on Trim and end as "-1".
                        case "ISREFERENCETO":
                            {
                                String lTemp = _melradexServ.GetAttrLookUpSql(attrID);
                                returnValue = "N";

                                if (lTemp.Trim() != "")
                                {
                                    returnValue = "Y";
                                }
                            }
                            break;
                        case "READONLYMASK":
                            returnValue = attr.ReadOnlyMask.ToString();
                            break;
                        case "REFERENCETOATTR":
                            returnValue = _melradexServ.GetAttrReferenceToAttr(attrID);
                            break;
                        case "REFERENCETOSQL":
                            returnValue = _melradexServ.GetAttrLookUpSql(attrID);
                            break;
                        // Same test as ISREFERENCETO, but against the referenced-from SQL.
                        case "ISREFERENCEDFROM":
                            {
                                String lTemp = _melradexServ.GetAttrReferenceSql(attrID);
                                returnValue = "N";

                                if (lTemp.Trim() != "")
                                {
                                    returnValue = "Y";
                                }
                            }
                            break;
                        case "REFERENCEDFROMATTR":
                            returnValue = _melradexServ.GetAttrReferencedFromAttr(attrID);
                            break;
                        case "REFERENCEDFROMSQL":
                            returnValue = _melradexServ.GetAttrReferenceSql(attrID);
                            break;
                        // COLUMNNAME and BASETABLE read through Attribution to the attribute and
                        // entity objects. A null link along that chain throws, and the method
                        // returns "-1".
                        case "COLUMNNAME":
                            returnValue = attr.Attribution.Attribute.Attribute_Name;
                            break;
                        case "BASETABLE":
                            returnValue = attr.Attribution.Entity.Entity_Name;
                            break;
                        // Set only when the dictionary is the concrete MelradexDataDictionary,
                        // whose GetAttrDataType is given the stored data type code. With any other
                        // ISPIDataDictionary the result stays empty.
                        case "DATATYPE":
                            if (_melradexServ is DataDictionary.MelradexDataDictionary melradexDataDictionary)
                            {
                                returnValue = melradexDataDictionary.GetAttrDataType(attr.Attribution.Attribute.Attribute_DataType);
                            }
                            break;
                        case "DEFAULTVALUE":
                            returnValue = attr.Attribution.Attribute.Attribute_DefValue;
                            break;
                        case "DEPENDSONID":
                            returnValue = attr.Attribution.Attribute.Attribute_DependsOnId.ToString();
                            break;
                        // Builds the composite key (Category, category as text) for
                        // CodeListsCollection; an attribution whose Category is 7 gives the key
                        // (55, "7"). If the indexer throws for a pair it does not hold, the catch
                        // returns "-1".
                        case "CATEGORY":
                            KeyValuePair<int, string> lCategoryID = new KeyValuePair<int, string>(Category, attr.Attribution.Category.ToString());
                            returnValue = _melradexServ.CodeListsCollection[lCategoryID].Codelist_Short_Text;
                            break;
                        // Decided from the attribute's data type code through IsItemViewTable.
                        // GetViewTableSourceQuery needs this answer to be "Y" before it parses the
                        // same code.
                        case "ISVIEW":
                            {
                                // check if it is a view table
                                returnValue = "N";
                                if (_melradexServ.IsItemViewTable(attr.Attribution.Attribute.Attribute_DataType))
                                {
                                    returnValue = "Y";
                                }
                            }
                            break;
                        case "PATH":
                            returnValue = attr.Path;
                            break;
                        case "ATTRIBUTIONID":
                            returnValue = attr.AttributionId.ToString();
                            break;
                        // Unrecognised selectors leave the empty string set before the try.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataByID Exception", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Finds the item by name ignoring case, then its attribution by name ignoring case. If
        /// none matches exactly, it takes the first attribution whose name ends in "." plus
        /// attrName, so "TAG" accepts an attribution named "PIPE.TAG". The first match in each list
        /// wins. The resolved ID goes to GetAttrDataByID, so selectors behave identically, and an
        /// unknown item or attribution returns "-1".
        /// </summary>
        public string GetAttrDataByName(string itemName, string attrName, string attrData, bool retrieveItem)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                Item itemData = _melradexServ.ItemCollection.Values.FirstOrDefault(x => x.Name != null && x.Name.Equals(itemName, StringComparison.OrdinalIgnoreCase));
                if (itemData != null)
                {
                    // ItemCollection is indexed again with itemData.Id, so this step expects the
                    // item's Id to be its key in the collection. Otherwise the indexer throws and
                    // the result is "-1".
                    ItemAttributions itemAttribute = _melradexServ.ItemCollection[itemData.Id].ItemAttributionsList.FirstOrDefault(x => x.Name != null && x.Name.Equals(attrName, StringComparison.OrdinalIgnoreCase));
                    if (itemAttribute == null)
                    {
                        // The suffix test lets a caller pass an unqualified name when the item
                        // stores dot-separated, qualified names.
                        itemAttribute = _melradexServ.ItemCollection[itemData.Id].ItemAttributionsList.FirstOrDefault(x => x.Name.EndsWith($".{attrName}", StringComparison.OrdinalIgnoreCase));
                    }
                    if (itemAttribute != null)
                    {
                        retVal = GetAttrDataByID(itemAttribute.Id, attrData, retrieveItem);
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataByName Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Scans every item's attribution list in collection order and returns the DisplayName of
        /// the first attribution whose Name equals attrName ignoring case. The owning item plays no
        /// part, so the same name under two items yields whichever comes first. retVal also serves
        /// as the found flag for the outer break, and "-1" means no match or an exception.
        /// </summary>
        public string GetAttrDisplayName(string attrName)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                foreach (KeyValuePair<int, Item> itemCollection in _melradexServ.ItemCollection)
                {
                    foreach (ItemAttributions attribute in itemCollection.Value.ItemAttributionsList)
                    {
                        if (attribute.Name.Equals(attrName, StringComparison.OrdinalIgnoreCase))
                        {
                            retVal = attribute.DisplayName;
                            break;
                        }
                    }
                    if (retVal != "-1")
                        break;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrDataByName Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Turns item and attribute names into an attribution ID through GetAttrDataByName's ID
        /// selector, then hands the caller's arrays to GetAttrEnumByIDEX to fill. An empty or "-1"
        /// ID is raised as an exception, logged and reported as -1. On success the delegate's
        /// result is returned from inside the try, so LogEndMethod here runs only after a failure.
        /// </summary>
        public int GetAttrEnumByNameEX(string itemName, string attrName, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                string attrValue = GetAttrDataByName(itemName, attrName, "ID", false);
                if (string.IsNullOrEmpty(attrValue) || attrValue == "-1")
                {
                    throw new Exception("SPIDDWrapper.Dll Attribute does not belog to item.");
                }
                // The ID case of GetAttrDataByID echoes the attribution key, so this parse
                // recovers the integer key found by name.
                return GetAttrEnumByIDEX(Convert.ToInt32(attrValue), ref codeListNumber, ref codeListIndex, ref codeListText, ref codeListShortText, ref codeListSortValue);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumByIDEX Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same steps as GetAttrEnumByNameEX, but goes through the full variant, which also fills
        /// codelistConstraint.
        /// </summary>
        public int GetAttrEnumFullByNameEX(string itemName, string attrName, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                string attrValue = GetAttrDataByName(itemName, attrName, "ID", false);
                if (string.IsNullOrEmpty(attrValue) || attrValue == "-1")
                {
                    throw new Exception("SPIDDWrapper.Dll Attribute does not belog to item.");
                }
                return GetAttrEnumFullByIDEX(Convert.ToInt32(attrValue), ref codeListNumber, ref codeListIndex, ref codeListText, ref codeListShortText, ref codeListSortValue, ref codelistConstraint);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumFullByNameEX Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// The enum check runs first, so a non-enum attribute ends in -1 before the dictionary
        /// touches the arrays. Otherwise the ref arrays are filled by the dictionary's
        /// GetAttrEnumByID, and its return value is passed through.
        /// </summary>
        public int GetAttrEnumByIDEX(int attrID, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                if (_melradexServ.IsAttrEnumType(attrID) == 0)
                {
                    throw new Exception("SPIDDWrapper.Dll Attribute is not enum type.");
                }
                returnValue = _melradexServ.GetAttrEnumByID(attrID, ref codeListNumber, ref codeListIndex, ref codeListText, ref codeListShortText, ref codeListSortValue);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumByIDEX Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same as GetAttrEnumByIDEX, with the extra codelistConstraint array filled by the
        /// dictionary's full variant.
        /// </summary>
        public int GetAttrEnumFullByIDEX(int attrID, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                if (_melradexServ.IsAttrEnumType(attrID) == 0)
                {
                    throw new Exception("SPIDDWrapper.Dll Attribute is not enum type.");
                }
                returnValue = _melradexServ.GetAttrEnumFullByID(attrID, ref codeListNumber, ref codeListIndex, ref codeListText, ref codeListShortText, ref codeListSortValue, ref codelistConstraint);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumByIDEX Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Finds the item whose SourceTable, as text, equals the entity number returned for
        /// entityName. It then finds that item's attribution whose AttributionId is uniqueAttsId
        /// and looks the enum entry up by text. enumIndex is passed in as the text to match, and
        /// enumData picks the field to return. Any step that finds nothing leaves "-1".
        /// </summary>
        public string GetAttrEnumDataByEnumTextAndUniqueAttsId(int uniqueAttsId, string entityName, string enumIndex, string enumData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                // GetEntityDataByName matches the name ignoring case and returns the entity number
                // as a string, or an empty string when there is no such entity.
                string entityId = GetEntityDataByName(entityName, "id");
                // SourceTable is compared through ToString, so the match is textual: an entity
                // number of "12" matches a SourceTable of 12.
                Item item = _melradexServ.ItemCollection.Values.FirstOrDefault(x => entityId.Equals(x.SourceTable.ToString()));
                if (item != null)
                {
                    ItemAttributions attr = _melradexServ.ItemAttributionsCollection.Values.FirstOrDefault(x =>
                            (x.AttributionId == uniqueAttsId) && item.Id == x.ItemId);
                    if (attr != null)
                    {
                        retVal = GetAttrEnumDataByEnumText(attr.Id, enumIndex, enumData);
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumDataByEnumIndex Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Same lookup chain as the text variant above, but it ends in GetAttrEnumDataByEnumIndex,
        /// so enumIndex must equal a code list index exactly, case included.
        /// </summary>
        public string GetAttrEnumDataByEnumIndexAndUniqueAttsId(int uniqueAttsId, string entityName, string enumIndex, string enumData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                string entityId = GetEntityDataByName(entityName, "id");
                Item item = _melradexServ.ItemCollection.Values.FirstOrDefault(x => entityId.Equals(x.SourceTable.ToString()));
                if (item != null)
                {
                    ItemAttributions attr = _melradexServ.ItemAttributionsCollection.Values.FirstOrDefault(x =>
                            (x.AttributionId == uniqueAttsId) && item.Id == x.ItemId);
                    if (attr != null)
                    {
                        retVal = GetAttrEnumDataByEnumIndex(attr.Id, enumIndex, enumData);
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumDataByEnumIndex Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Returns one field of an enum entry chosen by its index. The attribution must report
        /// IsEnum as "Y" through GetAttrDataByID, and the code list arrays come from
        /// GetAttrEnumByIDEX; a failure at either step throws and yields "-1". The first entry
        /// whose index equals enumIndex exactly is used. enumData names the field: ENUMNUMBER,
        /// ENUMINDEX, ENUMTEXT, ENUMSHORTTEXT or ENUMSORTVALUE.
        /// </summary>
        public string GetAttrEnumDataByEnumIndex(int attrID, string enumIndex, string enumData)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            // Empty arrays make the ref arguments non-null before GetAttrEnumByIDEX replaces or
            // fills them.
            int[] codeListNumbers = new int[0];
            string[] codeListIndexes = new string[0];
            string[] codeListTexts = new string[0];
            string[] codeListShortTexts = new string[0];
            string[] codeListSortValues = new string[0];
            try
            {
                if (GetAttrDataByID(attrID, "IsEnum", false) != "Y")
                {
                    throw new Exception("SPIDDServ Attribute is not Enum type");
                }
                if (GetAttrEnumByIDEX(attrID, ref codeListNumbers, ref codeListIndexes, ref codeListTexts, ref codeListShortTexts, ref codeListSortValues) == -1)
                {
                    throw new Exception("SPIDDServ No Enum data found for attribute");
                }
                // Reset here, so an index that matches nothing, or a selector outside the switch,
                // returns "-1".
                returnValue = "-1";
                // The loop is bounded by the index array, and the other arrays are read at the
                // same position, so they must come back with at least that length. For indexes
                // ["1","2"] and texts ["Open","Closed"], enumIndex "2" with ENUMTEXT returns
                // "Closed".
                for (int i = 0; i <= codeListIndexes.Length - 1; i++)
                {
                    if (enumIndex == codeListIndexes[i])
                    {
                        switch (enumData.ToUpper())
                        {
                            case "ENUMNUMBER":
                                returnValue = Convert.ToString(codeListNumbers[i]);
                                break;
                            case "ENUMINDEX":
                                returnValue = codeListIndexes[i];
                                break;
                            case "ENUMTEXT":
                                returnValue = codeListTexts[i];
                                break;
                            case "ENUMSHORTTEXT":
                                returnValue = codeListShortTexts[i];
                                break;
                            case "ENUMSORTVALUE":
                                returnValue = codeListSortValues[i];
                                break;
                        }
                        // Stops after the first matching index, even when enumData matched no
                        // case.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumDataByEnumIndex Exception ", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same steps as GetAttrEnumDataByEnumIndex, but the entry is found by its text,
        /// upper-cased on both sides so the match ignores case. With texts ["Open","Closed"],
        /// "closed" selects the second entry.
        /// </summary>
        public string GetAttrEnumDataByEnumText(int attrID, string enumText, string enumData)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            int[] codeListNumbers = new int[0];
            string[] codeListIndexes = new string[0];
            string[] codeListTexts = new string[0];
            string[] codeListShortTexts = new string[0];
            string[] codeListSortValues = new string[0];
            try
            {
                if (GetAttrDataByID(attrID, "IsEnum", false) != "Y")
                {
                    throw new Exception("SPIDDServ Attribute is not Enum type");
                }
                if (GetAttrEnumByIDEX(attrID, ref codeListNumbers, ref codeListIndexes, ref codeListTexts, ref codeListShortTexts, ref codeListSortValues) == -1)
                {
                    throw new Exception("SPIDDServ No Enum data found for attribute");
                }
                returnValue = "-1";
                for (int i = 0; i <= codeListIndexes.Length - 1; i++)
                {
                    // A null enumText, or a null text in the array, throws on ToUpper, and the
                    // method returns "-1".
                    if (enumText.ToUpper() == codeListTexts[i].ToUpper())
                    {
                        switch (enumData.ToUpper())
                        {
                            case "ENUMNUMBER":
                                returnValue = Convert.ToString(codeListNumbers[i]);
                                break;
                            case "ENUMINDEX":
                                returnValue = codeListIndexes[i];
                                break;
                            case "ENUMTEXT":
                                returnValue = codeListTexts[i];
                                break;
                            case "ENUMSHORTTEXT":
                                returnValue = codeListShortTexts[i];
                                break;
                            case "ENUMSORTVALUE":
                                returnValue = codeListSortValues[i];
                                break;
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrEnumDataByEnumText Exception ", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Forwards lAttrID to the dictionary and returns "-1" after logging if it throws.
        /// </summary>
        public string GetAttrReferencedFromAttr(int lAttrID)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            try
            {
                returnValue = _melradexServ.GetAttrReferencedFromAttr(lAttrID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrReferencedFromAttr Exception ", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Returns the dictionary's reference-to attribute, or "-1" when that is blank. The blank
        /// case is raised and caught, so it is logged like a failure. The success path returns from
        /// inside the try, so LogEndMethod runs only on the "-1" path.
        /// </summary>
        public string GetAttrReferenceToAttr(int attrID)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                String lTemp = _melradexServ.GetAttrReferenceToAttr(attrID);
                if (lTemp.Trim() == "")
                {
                    throw new Exception("SPIDDWrapper cannot find reference attribute for the selected attribute.");
                }
                else
                {
                    return lTemp;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrReferenceToAttr Exception ", ex);
            }
            MELRADEXLogger.LogEndMethod();
            return "-1";
        }

        /// <summary>
        /// Passes both IDs straight through. -1 after logging means the dictionary call threw, and
        /// neither path writes an end-of-method log entry.
        /// </summary>
        public int GetChildItemByItemID(int lItemID, int lRelID)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                return _melradexServ.GetChildItemByItemID(lItemID, lRelID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetChildItemByItemID Exception ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Same result as GetEntityAttributeData, with the table as the entity name and the column
        /// as the attribute name. That method already returns "-1" on its own exceptions.
        /// </summary>
        public string GetColumnDataByName(string tableName, string columnName, string columnData)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                return GetEntityAttributeData(tableName, columnName, columnData);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetColumnDataByName Exception ", ex);
                return "-1";
            }
        }

        /// <summary>
        /// Lets the dictionary fill columnList for tableName and returns its result, or -1 if it
        /// throws.
        /// </summary>
        public int GetColumnList(string tableName, ref string[] columnList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetTableColumnsData(tableName, ref columnList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetColumnList Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Like GetColumnList, but the dictionary's GetTableColumnsNames fills the array.
        /// </summary>
        public int GetColumnNamesList(string tableName, ref string[] columnList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetTableColumnsNames(tableName, ref columnList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetColumnNamesList Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Supplies null ID and description arrays as ref locals, so the dictionary may fill them,
        /// but only the name list reaches the caller.
        /// </summary>
        public int GetDDItemList(ref string[] itemList)
        {
            string[] itemDescList = null;
            int[] itemIDList = null;
            return GetDDItemListEX(ref itemList, ref itemIDList, ref itemDescList);
        }

        /// <summary>
        /// The three ref arrays are filled together by the dictionary's GetItemList; its return
        /// value is passed through, or -1 if it throws.
        /// </summary>
        public int GetDDItemListEX(ref string[] itemList, ref int[] itemIDList, ref string[] itemDescList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemList(ref itemList, ref itemIDList, ref itemDescList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetDDItemListEX Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Lets the dictionary fill tableList and returns its result, or -1 if it throws.
        /// </summary>
        public int GetDDTableList(ref string[] tableList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetTableList(ref tableList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetDDTableList Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// The catch returns -1 at once, so a failure skips the end-of-method log entry.
        /// </summary>
        public int GetDDTableListEX(ref string[] tableName, ref string[] tableDescription)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetTableListEx(ref tableName, ref tableDescription);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetDDTableListEX Exception ", ex);
                return -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Turns a table name and a column name into entity and attribute numbers using exact,
        /// case-sensitive matches, then looks up the unique attribute for that pair. FirstOrDefault
        /// over int yields 0 when a name is unknown, so an unknown table or column searches for
        /// number 0. The answer then depends on whether any unique attribute uses 0.
        /// </summary>
        public string GetEntityAttributeData(string tableName, string columnName, string columnData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                int entityNumber = _melradexServ.EntitiesCollection.Values.Where(x => x.Entity_Name == tableName).
                                Select(x => x.Entity_Number).FirstOrDefault();
                int attributeNumber = _melradexServ.AttributesCollection.Values.Where
                            (x => x.Attribute_Name == columnName).Select(x => x.Attribute_Number).FirstOrDefault();

                retVal = GetEntityAttributeDataById(entityNumber, attributeNumber, columnData);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityAttributeData Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Reads one property of the unique attribute record keyed by uniqueAttsId, chosen by
        /// columnData after upper-casing. If the indexer throws for an unknown key, the catch
        /// returns "-1". An unknown selector also returns "-1", as set before the try.
        /// </summary>
        public string GetEntityAttributeDataById(int uniqueAttsId, string columnData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                UniqueAtts uniqueAtts = _melradexServ.UniqueAttsCollection[uniqueAttsId];
                if (uniqueAtts != null)
                {
                    switch (columnData.ToUpper())
                    {
                        case "ID":
                            retVal = Convert.ToString(uniqueAtts.Id);
                            break;
                        case "NAME":
                            retVal = uniqueAtts.Unique_Name;
                            break;
                        // DATATYPE goes through the public GetAttrDataType wrapper with the
                        // record's name, which returns "-1" on failure instead of throwing.
                        case "DATATYPE":
                            retVal = GetAttrDataType(uniqueAtts.Unique_Name);
                            break;
                        case "DESCRIPTION":
                            retVal = uniqueAtts.Display_Name;
                            break;
                        case "ATTRIBUTENUMBER":
                            retVal = Convert.ToString(uniqueAtts.Attribute_Number);
                            break;
                        case "DISPLAY":
                            retVal = uniqueAtts.Display;
                            break;
                        // Casts the dictionary with as. If it is not the concrete
                        // MelradexDataDictionary, the cast gives null, the call throws, and the
                        // result is "-1". Otherwise IsAttributeEnum returning 0 gives "N" and any
                        // other value gives "Y".
                        case "ISENUM":
                            if ((_melradexServ as DataDictionary.MelradexDataDictionary).IsAttributeEnum(uniqueAtts.Attribute.Attribute_DataType) == 0)
                            {
                                retVal = "N";
                            }
                            else
                            {
                                retVal = "Y";
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityAttributeDataById Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Finds the unique attribute that links the given entity and attribute numbers, skipping
        /// records whose Entity or Attribute link is null, and reuses the single-ID overload on its
        /// Id. No match returns "-1".
        /// </summary>
        public string GetEntityAttributeDataById(int entityNumber, int attributeNumber, string columnData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = "-1";
            try
            {
                UniqueAtts uniqueAtts = _melradexServ.UniqueAttsCollection.Values.FirstOrDefault(x => x.Entity != null
                                && x.Attribute != null && x.Entity.Entity_Number == entityNumber
                                && x.Attribute.Attribute_Number == attributeNumber);
                if (uniqueAtts != null)
                {
                    retVal = GetEntityAttributeDataById(uniqueAtts.Id, columnData);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityAttributeDataById Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }
        /// <summary>
        /// Finds the entity by name using the current culture and ignoring case, then delegates to
        /// GetEntityDataByEntityNumber. An unknown name returns an empty string and an exception
        /// returns "-1".
        /// </summary>
        public string GetEntityDataByName(string entityName, string entityData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                Entities entity = _melradexServ.EntitiesCollection.Values.FirstOrDefault(x =>
                               string.Equals(x.Entity_Name, entityName, StringComparison.CurrentCultureIgnoreCase));
                if (entity != null)
                {
                    retVal = GetEntityDataByEntityNumber(entity.Entity_Number, entityData);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityData Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }
        /// <summary>
        /// Reports whether the attribute number appears among the unique attributes of the entity
        /// named tableName. The first query gathers the distinct entity numbers that carry the
        /// attribute. The second checks whether any entity whose dictionary key is one of those
        /// numbers has a name equal to tableName upper-cased, so only an upper-case stored name can
        /// match. Exceptions, including a null tableName, are logged and yield false.
        /// </summary>
        public bool CheckIfAttrNumExistsInEntity(int attributeNumber, string tableName)
        {
            bool bReturn = false;
            try
            {
                // Deferred query; it is evaluated inside Any, once for each entity whose name
                // matches.
                var result = (from x in _melradexServ.UniqueAttsCollection
                              where x.Value.Attribute_Number == attributeNumber
                              select x.Value.Entity_Number).Distinct();

                bReturn = _melradexServ.EntitiesCollection.Any(x =>
                                         x.Value.Entity_Name == tableName.ToUpper() && result.Contains(x.Key));
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("CheckIfColumnExistsForTheEntity Exception ", ex);
            }
            return bReturn;
        }
        /// <summary>
        /// Reads one property of the entity keyed by entityNumber, with selectors matched after
        /// upper-casing. The selectors PRIMARYKEYATTRIBUTENUBMER and NAMECOLUMNATTRIBUTENUBMER must
        /// be spelled exactly as written here. A missing entity makes the indexer throw and gives
        /// "-1", while an unknown selector gives an empty string. The success path returns from
        /// inside the try, so only failures reach LogEndMethod.
        /// </summary>
        public string GetEntityDataByEntityNumber(int entityNumber, string entityData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                switch (entityData.ToUpper())
                {
                    case "TABLENAME":
                        retVal = _melradexServ.EntitiesCollection[entityNumber].Entity_Name;
                        break;
                    case "ID":
                        // ID does not check that the entity exists; it echoes entityNumber.
                        retVal = Convert.ToString(entityNumber);
                        break;
                    case "DESCRIPTION":
                        retVal = _melradexServ.EntitiesCollection[entityNumber].Entity_Description;
                        break;
                    case "DISPLAY":
                        retVal = _melradexServ.EntitiesCollection[entityNumber].Display;
                        break;
                    case "PRIMARYKEYATTRIBUTENUBMER":
                        retVal = _melradexServ.EntitiesCollection[entityNumber].PrimaryKey;
                        break;
                    case "NAMECOLUMN":
                        retVal = _melradexServ.EntitiesCollection[entityNumber].EntityIdenAtts.Attribute_Name;
                        break;
                    case "NAMECOLUMNATTRIBUTENUBMER":
                        retVal = Convert.ToString(_melradexServ.EntitiesCollection[entityNumber].Entity_Iden_Atts);
                        break;
                    // Returns "0" when some lookup table for this entity has AppSchema "SPIREF",
                    // and "-1" otherwise. Here "0" is the positive answer, and "-1" is also what
                    // an exception produces.
                    case "ISREFERENCEDATA":
                        retVal = _melradexServ.LookupTablesCollection.Values.FirstOrDefault(x =>
                                        x.Entity_Number == entityNumber && x.AppSchema == "SPIREF") != null ? "0" : "-1";
                        break;
                    default:
                        break;
                }
                return retVal;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityDataByEntityNumber Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Lets the dictionary fill the four parallel lists for the entity. It reports 1 whatever
        /// the dictionary returns, or -1 if it throws.
        /// </summary>
        public int GetEntityAttrListByIDEX(int entityNumber, ref string[] uniqueAttsNameList, ref string[] uniqueAttsDisplayNameList, ref int[] uniqueAttsIdList, ref int[] attributeNumberList)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 1;
            try
            {
                _melradexServ.GetEntityAttrListByIDEX(entityNumber, ref uniqueAttsNameList, ref uniqueAttsDisplayNameList, ref uniqueAttsIdList,
                                       ref attributeNumberList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityAttrListByIDEX Exception ", ex);
                result = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return result;
        }

        public int GetFirstLevelRelAttr(int lRelID, ref string[] attrNameList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetFirstLevelRelAttr(lRelID, ref attrNameList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetFirstLevelRelAttr Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Counts by item name in the dictionary and returns that count, or -1 if it throws.
        /// </summary>
        public int GetItemAttributesCount(string itemName)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemAttributesCount(itemName);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributesCount Exception", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Supplies throwaway display-name and ID arrays to GetItemAttrListEX and hands back only
        /// the names. The result follows that method's rules, including -1 for an unknown item
        /// name.
        /// </summary>
        public int GetItemAttrList(string itemName, ref string[] attrList)
        {
            MELRADEXLogger.LogStartMethod();
            string[] lAttrDisplayNameList = new string[0];
            int[] lAttrIDList = new int[0];
            return GetItemAttrListEX(itemName, ref attrList, ref lAttrDisplayNameList, ref lAttrIDList);
        }

        /// <summary>
        /// Supplies throwaway display-name and ID arrays to GetItemAttrListByIDEX and hands back
        /// only the names.
        /// </summary>
        public int GetItemAttrListByID(int itemID, ref string[] attrList)
        {
            MELRADEXLogger.LogStartMethod();
            string[] lAttrDisplayNameList = new string[0];
            int[] lAttrIDList = new int[0];
            return GetItemAttrListByIDEX(itemID, ref attrList, ref lAttrDisplayNameList, ref lAttrIDList);
        }

        /// <summary>
        /// Reports 1 once the dictionary has filled the three parallel arrays for itemID, or -1 if
        /// it threw; the dictionary's own return value is not passed on.
        /// </summary>
        public int GetItemAttrListByIDEX(int itemID, ref string[] attrNameList, ref string[] attrDisplayNameList, ref int[] attrIDList)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 1;
            try
            {
                _melradexServ.GetItemAttrListByIdex(itemID, ref attrNameList, ref attrDisplayNameList, ref attrIDList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttrListByIDEX Exception ", ex);
                result = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return result;
        }

        /// <summary>
        /// Resolves the item name through GetItemData's ID selector. An unknown name gives an empty
        /// string, which fails int.TryParse, so -1 is returned without calling the dictionary. A
        /// "-1" from an exception in GetItemData parses successfully and is passed on as item ID
        /// -1.
        /// </summary>
        public int GetItemAttrListEX(string itemName, ref string[] attrNameList, ref string[] attrDisplayNameList, ref int[] attrIDList)
        {
            MELRADEXLogger.LogStartMethod();
            int itemID;
            if (!int.TryParse(GetItemData(itemName, "ID", false), out itemID))
            {
                return -1;
            }
            return GetItemAttrListByIDEX(itemID, ref attrNameList, ref attrDisplayNameList, ref attrIDList);
        }

        /// <summary>
        /// Passes lItemID and the four arrays to the dictionary's GetItemAttrWithDefaultValues. It
        /// returns 1, or -1 if that throws, and logs no end-of-method entry.
        /// </summary>
        public int GetItemAttrListWithDefaultValuesOnly(int lItemID, ref string[] attrNameList, ref int[] AttrIDList, ref string[] AttrDisplayNameList, ref string[] AttrDefaultValueList)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 1;
            try
            {
                _melradexServ.GetItemAttrWithDefaultValues(lItemID, ref attrNameList, ref AttrIDList, ref AttrDisplayNameList, ref AttrDefaultValueList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttrListWithDefaultValuesOnly Exception ", ex);
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Finds the item by exact, case-sensitive name and forwards its ID. An unknown name
        /// returns 0 without touching the arrays. An item whose Id is -1 is raised as an error, and
        /// any exception gives -1.
        /// </summary>
        public int GetItemAttrListWithDefaultValuesOnlyByName(string itemName, ref string[] attrNameList, ref int[] attrIDList, ref string[] attrDisplayNameList, ref string[] attrDefaultValueList)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 0;
            try
            {
                Item item = _melradexServ.ItemCollection.Values.FirstOrDefault(x => x.Name == itemName);
                if (item != null)
                {
                    int itemId = item.Id;
                    if (itemId == -1)
                    {
                        throw new Exception("SPIDDWrapperNo ID found for item");
                    }
                    result = GetItemAttrListWithDefaultValuesOnly(itemId, ref attrNameList, ref attrIDList, ref attrDisplayNameList, ref attrDefaultValueList);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttrListWithDefaultValuesOnlyByName Exception ", ex);
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Returns the ID of the first item whose source table entity is named tableName exactly,
        /// skipping items with no source table entity. It returns 0 when none matches and -1 on an
        /// exception.
        /// </summary>
        public int GetItemByTableName(string tableName)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 0;
            try
            {
                Item item = _melradexServ.ItemCollection.Values.FirstOrDefault(x =>
                                       x.SourceTableEntity != null && x.SourceTableEntity.Entity_Name == tableName);
                if (item != null)
                {
                    result = item.Id;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemByTableName Exception ", ex);
                result = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return result;
        }

        /// <summary>
        /// Case-insensitive name lookup that forwards to GetItemDataByID, passing retrieveItem
        /// unchanged. An unknown name returns an empty string and an exception returns "-1".
        /// </summary>
        public string GetItemData(string itemName, string itemData, bool retrieveItem)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                Item item = _melradexServ.ItemCollection.Values.FirstOrDefault(x =>
                                    string.Equals(x.Name, itemName, StringComparison.CurrentCultureIgnoreCase));
                if (item != null)
                {
                    int itemId = item.Id;
                    retVal = GetItemDataByID(itemId, itemData, retrieveItem);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemData Exception ", ex);
                retVal = "-1";
            }

            return retVal;
        }

        /// <summary>
        /// Finds the owning item through the attribution's ItemId. An unknown attribution makes the
        /// indexer throw, and the result is "-1".
        /// </summary>
        public string GetItemDataByAttrID(int attrID, string itemData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal;
            try
            {
                int itemId = _melradexServ.ItemAttributionsCollection[attrID].ItemId;
                retVal = GetItemDataByID(itemId, itemData, false);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemDataByAttrID Exception ", ex);
                retVal = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Reads one property of the item keyed by itemID, selected after upper-casing. ID echoes
        /// the argument without checking it, and ATTRIBUTECOUNT asks the dictionary to count by the
        /// item's name. A missing item or a null link throws and yields "-1", while an unknown
        /// selector yields an empty string. The success path returns from inside the try, so only
        /// failures reach LogEndMethod.
        /// </summary>
        public string GetItemDataByID(int itemID, string itemData, bool retrieveItem)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue = string.Empty;
            try
            {
                switch (itemData.ToUpper())
                {
                    case "NAME":
                        returnValue = _melradexServ.ItemCollection[itemID].Name;
                        break;
                    case "ID":
                        returnValue = Convert.ToString(itemID);
                        break;
                    case "DESCRIPTION":
                        returnValue = _melradexServ.ItemCollection[itemID].Description;
                        break;
                    case "BASETABLE":
                        returnValue = _melradexServ.ItemCollection[itemID].SourceTableEntity.Entity_Name;
                        break;
                    case "ATTRIBUTECOUNT":
                        returnValue = _melradexServ.GetItemAttributesCount(_melradexServ.ItemCollection[itemID].Name).ToString();
                        break;
                    case "SQL":
                        returnValue = _melradexServ.GetItemSql(itemID);
                        break;
                    case "DISPLAY":
                        returnValue = _melradexServ.ItemCollection[itemID].Display;
                        break;
                    // When Entity_Iden_Atts is 0 the result is empty; otherwise the attribute name
                    // is read through EntityIdenAtts.
                    case "NAMECOLUMN":
                        returnValue = _melradexServ.ItemCollection[itemID].SourceTableEntity.Entity_Iden_Atts != 0 ? _melradexServ.ItemCollection[itemID].SourceTableEntity.EntityIdenAtts.Attribute_Name : string.Empty;
                        break;
                    case "MARKER":
                        returnValue = _melradexServ.ItemCollection[itemID].Marker;
                        break;
                    default:
                        break;
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemDataByID Exception ", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Lets the dictionary fill the three parallel relation arrays for itemId and returns its
        /// result, or -1 if it throws.
        /// </summary>
        public int GetItemDisplayedRelations(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemDisplayedRelations(itemId, ref relationNameList, ref relationIDList, ref relatedItemIDList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemDisplayedRelations Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Returns 1 after the dictionary fills itemPk, or -1 if it threw.
        /// </summary>
        public int GetItemPrimaryKey(string itemName, ref string[] itemPk)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 1;
            try
            {
                _melradexServ.GetItemPkList(itemName, ref itemPk);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemPKList Exception ", ex);
                result = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return result;
        }

        /// <summary>
        /// Gives the same result as GetItemRelationsEX, which it calls with the same arrays.
        /// </summary>
        public int GetItemRelations(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList)
        {
            MELRADEXLogger.LogStartMethod();
            return GetItemRelationsEX(itemId, ref relationNameList, ref relationIDList, ref relatedItemIDList);
        }

        public int GetItemRelationsEX(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.GetItemRelationsEx(itemId, ref relationNameList, ref relationIDList, ref relatedItemIDList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemRelationsEX Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Always returns an empty string; errors in this class go to the log instead of being kept
        /// here.
        /// </summary>
        public string GetLastError()
        {
            return string.Empty;
        }

        /// <summary>
        /// Exact, case-sensitive item name lookup. An unknown name returns 0 and leaves entityList
        /// untouched.
        /// </summary>
        public int GetRelatedEntitiesForItem(string itemName, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue = 0;
            try
            {
                Item item = _melradexServ.ItemCollection.Values.FirstOrDefault(x => x.Name == itemName);
                if (item != null)
                {
                    returnValue = GetRelatedEntitiesForItemByID(item.Id, ref entityList);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedEntitiesForItem Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Reports 0 after the dictionary fills entityList, whatever the dictionary returns, and -1
        /// if it throws.
        /// </summary>
        public int GetRelatedEntitiesForItemByID(int itemID, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue = 0;
            try
            {
                _melradexServ.GetRelatedTablesForItem(itemID, ref entityList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedEntitiesForItemByID Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Returns the dictionary's text for the item and relation, or "-1" after logging if it
        /// throws.
        /// </summary>
        public string GetRelatedItem(int lItemID, int lRelID)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                return _melradexServ.GetRelatedItem(lItemID, lRelID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedItem Exception ", ex);
                return "-1";
            }
        }

        /// <summary>
        /// Forwards all three IDs to the dictionary and returns "-1" after logging if it throws.
        /// </summary>
        public string GetRelatedItemByAttrID(int lItemID, int lRelID, int lAttrID)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            try
            {
                returnValue = _melradexServ.GetRelatedItemByAttrID(lItemID, lRelID, lAttrID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedItemByAttrID Exception ", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same as GetRelatedItemByAttrID, but calls the dictionary's GetRelatedItemByAttrIdex.
        /// </summary>
        public string GetRelatedItemByAttrIDEX(int lItemID, int lRelID, int lAttrID)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue;
            try
            {
                returnValue = _melradexServ.GetRelatedItemByAttrIdex(lItemID, lRelID, lAttrID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedItemByAttrIDEX Exception ", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Passes both IDs straight through. -1 after logging means the call threw, and no
        /// end-of-method entry is written.
        /// </summary>
        public int GetRelatedItemByItemID(int lItemID, int lRelID)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                return _melradexServ.GetRelatedItemByItemID(lItemID, lRelID);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedItemByItemID Exception  ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Matches the relation name ignoring case by upper-casing both sides, then delegates to
        /// GetRelationDataByRelID. An unknown name returns an empty string. A relation with a null
        /// Name throws during the scan and yields "-1".
        /// </summary>
        public string GetRelationData(string relName, string RelData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                SourceDestObjectRels srcDestObjectRels = _melradexServ.SourceDestObjectRelsCollection.Values.FirstOrDefault(x =>
                                x.Name.ToUpper().Equals(relName.ToUpper()));
                if (srcDestObjectRels != null)
                {
                    int relId = srcDestObjectRels.Id;
                    retVal = GetRelationDataByRelID(relId, RelData);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelationData Exception ", ex);
                retVal = "-1";
            }
            return retVal;
        }

        /// <summary>
        /// Reads a property of the relation keyed by relId, selected after upper-casing. ID echoes
        /// relId without checking it, a missing relation throws and yields "-1", and an unknown
        /// selector yields an empty string.
        /// </summary>
        public string GetRelationDataByRelID(int relId, string relData)
        {
            MELRADEXLogger.LogStartMethod();
            string retVal = string.Empty;
            try
            {
                switch (relData.ToUpper())
                {
                    case "PARENTID":
                        retVal = _melradexServ.SourceDestObjectRelsCollection[relId].ParentItemId.ToString();
                        break;
                    case "CHILDID":
                        retVal = _melradexServ.SourceDestObjectRelsCollection[relId].ChildItemId.ToString();
                        break;
                    case "ID":
                        retVal = Convert.ToString(relId);
                        break;
                    case "NAME":
                        retVal = _melradexServ.SourceDestObjectRelsCollection[relId].Name;
                        break;
                    case "DISPLAYNAME":
                        retVal = _melradexServ.SourceDestObjectRelsCollection[relId].DisplayName;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelationDataByRelID Exception ", ex);
                retVal = "-1";
            }
            return retVal;
        }

        /// <summary>
        /// Returns 1 after the dictionary fills tablePk, or -1 if it threw.
        /// </summary>
        public int GetTablePrimaryKey(string tableName, ref string[] tablePk)
        {
            MELRADEXLogger.LogStartMethod();
            int result = 1;
            try
            {
                _melradexServ.GetTablePkList(tableName, ref tablePk);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetTablePKList Exception ", ex);
                result = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return result;
        }
        /// <summary>
        /// Returns 1 after the dictionary fills entityList, or -1 if it threw.
        /// </summary>
        public int GetRelatedTablesExcludeSemi(int itemID, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue = 1;
            try
            {
                _melradexServ.GetRelatedTablesExcludeSemi(itemID, ref entityList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedTablesExcludeSemi Exception ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Same as GetRelatedTablesExcludeSemi, but calls the dictionary's full variant.
        /// </summary>
        public int GetFullRelatedTablesExcludeSemi(int itemID, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue = 1;
            try
            {
                _melradexServ.GetFullRelatedTablesExcludeSemi(itemID, ref entityList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetFullRelatedTablesExcludeSemi Exception ", ex);
                returnValue = -1;
            }

            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Hands all connection details to the shared SqlExecuter, which connects with them, and
        /// then calls the five-argument overload to open the dictionary's connection. The
        /// SqlExecuter step is outside any try, so a failure there reaches the caller as an
        /// exception, not as -1. This is the same SqlExecuter that GetEnumerationListItemsByName
        /// queries for lookup tables.
        /// </summary>
        public int OpenConnection(string dbms, string logName, string logPass, string server, string database,
                                  string plant, string area, string unit, string userName, string engProjId,
                                  string projId)
        {

            // ConvertDbmsStringToType turns the dbms text into the connection type. The remaining
            // strings go into ConnectionInfo in this fixed order, so swapping arguments silently
            // swaps fields.
            SqlExecuter.Instance.SetConnectionInfoAndConnect(new ConnectionInfo(
                                                ApplicationName.CitectTranslator,
                                                ConnectionInfo.ConvertDbmsStringToType(dbms),
                                                server,
                                                database,
                                                logName,
                                                logPass,
                                                plant,
                                                area,
                                                unit,
                                                userName,
                                                engProjId,
                                                projId));

            // Returns whatever the five-argument overload returns: the dictionary's result, or -1
            // if opening the dictionary connection threw.
            return OpenConnection(dbms, logName, logPass, server, database);
        }

        /// <summary>
        /// The dictionary's OpenConnection takes no arguments, so the connection details come from
        /// whatever was set up before, such as by the eleven-argument overload.
        /// </summary>
        public int OpenConnection(string dBms, string logName, string logPass, string server, string database)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue;
            try
            {
                returnValue = _melradexServ.OpenConnection();
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("OpenConnection failed: ", ex);
                returnValue = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// A failure is logged and rethrown as MelradexBaseException instead of being turned into
        /// -1.
        /// </summary>
        public int CloseConnection()
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                return _melradexServ.CloseConnection();
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("CloseConnection failed: ", ex);
                throw new MelradexBaseException("CloseConnection failed: ", ex);
            }
        }

        /// <summary>
        /// Builds parameterised SQL for a view-table attribution, but only when GetAttrDataByID
        /// reports ISVIEW as "Y" and the attribution exists. The characters after the first one in
        /// the attribute's data type are parsed as an entity number; a data type of "X42" gives 42.
        /// If exactly one relationship has that entity as its destination, its source entity
        /// supplies the table, key and name column. Otherwise the result is empty.
        /// </summary>
        public string GetViewTableSourceQuery(int attributeId)
        {
            var viewTableSource = string.Empty;
            string lAttrDataType;

            string isView = GetAttrDataByID(attributeId, "ISVIEW", true);
            if (isView == "Y" && _melradexServ.ItemAttributionsCollection.TryGetValue(attributeId, out var ia))
            {
                lAttrDataType = ia.Attribution.Attribute.Attribute_DataType;
                // Convert.ToInt32 throws on non-numeric text, and this method has no catch, so
                // such a data type reaches the caller as an exception.
                var entityNumber = Convert.ToInt32(lAttrDataType.Substring(1));

                var parentEntityList = from rel in _melradexServ.RelationshipsCollection.Values
                                       where rel.DestEntity.Entity_Number == entityNumber
                                       select rel.SourceEntity;
                // Zero parents or several parents leave the result empty, so only a single parent
                // produces SQL. Count runs the query once here, and FirstOrDefault runs it again.
                if (parentEntityList.Count() == 1)
                {
                    var parentEntity = parentEntityList.FirstOrDefault();
                    // The parent is read again from EntitiesCollection by its number to reach
                    // EntityIdenAtts, whose attribute name becomes the selected column.
                    var parentEntityNameAttribute = _melradexServ.EntitiesCollection[parentEntity.Entity_Number].EntityIdenAtts
                                    .Attribute_Name;
                    viewTableSource = BuildSqlForViewTableSource(parentEntity, parentEntityNameAttribute);
                }
            }
            return viewTableSource;
        }

        /// <summary>
        /// Uses the last entry of PrimaryKeys as the key column and leaves a "?" placeholder for
        /// its value. For attribute P_NAME, entity PARENT and key PARENT_ID the text is "SELECT
        /// P_NAME FROM PARENT WHERE PARENT_ID = ?".
        /// </summary>
        private string BuildSqlForViewTableSource(Entities entity, string attributeName)
        {
            var pkAttr = entity.PrimaryKeys.LastOrDefault();
            string pkName = pkAttr.Attribute_Name;
            return $"SELECT {attributeName} FROM {entity.Entity_Name} WHERE {pkName} = ?";
        }

        /// <summary>
        /// Upper-cases attrName and compares it exactly with stored names, so only upper-case
        /// stored names can match, and returns 0 when none does. Exceptions, including a null
        /// attrName, are logged and rethrown as MelradexBaseException.
        /// </summary>
        public int GetAttributeNumberByName(string attrName)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                int number = 0;
                Attributes attribute = _melradexServ.AttributesCollection.Values.FirstOrDefault(x => x.Attribute_Name == attrName.ToUpper());
                if (attribute != null)
                {
                    number = attribute.Attribute_Number;
                }
                MELRADEXLogger.LogEndMethod();
                return number;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttributeNumberByName Exception: ", ex);
                throw new MelradexBaseException("GetAttributeNumberByName failed: ", ex);
            }
        }

        /// <summary>
        /// Returns a deferred query over the shared attribution collection. It runs when the caller
        /// enumerates it, so it reflects the collection at that time, and an exception raised then
        /// goes to the caller, not to this catch. An item ID appears once for each of its
        /// attributions with that attribute number.
        /// </summary>
        public IEnumerable<int> GetItemIdByAttributeNumber(int attrNumber)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                var result = from attribute in _melradexServ.ItemAttributionsCollection.Values
                             where attribute.Attribution.Attribute_Number == attrNumber
                             select attribute.ItemId;
                MELRADEXLogger.LogEndMethod();
                return result;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntitiesIdByAttributeNumber Exception: ", ex);
                throw new MelradexBaseException("GetEntitiesIdByAttributeNumber failed: ", ex);
            }
        }

        /// <summary>
        /// Same deferred form as GetItemIdByAttributeNumber, but over unique attributes. An entity
        /// number repeats once per matching record.
        /// </summary>
        public IEnumerable<int> GetEntitiesIdByAttributeNumber(int attrNumber)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                var result = from unique in _melradexServ.UniqueAttsCollection.Values
                             where unique.Attribute_Number == attrNumber
                             select unique.Entity_Number;
                MELRADEXLogger.LogEndMethod();
                return result;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntitiesIdByAttributeNumber Exception: ", ex);
                throw new MelradexBaseException("GetEntitiesIdByAttributeNumber failed: ", ex);
            }
        }

        /// <summary>
        /// Passes the dictionary's return value through; a failure is rethrown as
        /// MelradexBaseException instead of becoming -1.
        /// </summary>
        public int GetDependsOnAttrListByAttributionId(int attributionId, ref int[] attrList)
        {
            MELRADEXLogger.LogStartMethod();
            int returnValue = 0;
            try
            {
                returnValue = _melradexServ.GetDependsOnAttrListByAttributionId(attributionId, ref attrList);
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetDependsOnAttrListByAttrNumber Exception: ", ex);
                throw new MelradexBaseException("GetDependsOnAttrListByAttrNumber failed: ", ex);
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Display name rule used by GetAttrDataByID. A ReadOnlyMask other than 0x9 returns the
        /// attribution's DisplayName. With 0x9, the entity description is used when
        /// LookupTablesCollection has a key equal to the attribution's entity number, and "-1"
        /// otherwise. An unknown itemAttrID throws to the caller, whose catch handles it.
        /// </summary>
        private string GetDisplayName(int itemAttrID)
        {
            string result = "-1";
            if (_melradexServ.ItemAttributionsCollection[itemAttrID].ReadOnlyMask != 0x9)
            {
                result = _melradexServ.ItemAttributionsCollection[itemAttrID].DisplayName;
            }
            else if (_melradexServ.LookupTablesCollection.ContainsKey(_melradexServ.ItemAttributionsCollection[itemAttrID].Attribution.Entity.Entity_Number))
            {
                result = _melradexServ.ItemAttributionsCollection[itemAttrID].Attribution.Entity.Entity_Description;
            }
            return result;
        }

        /// <summary>
        /// Finds the item by exact name and returns the Name of its first attribution whose
        /// DisplayName matches ignoring case. "-1" covers an unknown item, no matching display
        /// name, and exceptions such as a null DisplayName.
        /// </summary>
        public string GetAttrNameByAttrDisplayName(string itemName, string attrDisplayName)
        {
            MELRADEXLogger.LogStartMethod();
            string returnValue = "-1";
            try
            {
                var item = _melradexServ.ItemCollection.FirstOrDefault(kvp => kvp.Value.Name == itemName).Value;

                if (item != null)
                {
                    var matchingAttr = item.ItemAttributionsList.FirstOrDefault(attr =>
                        attr.DisplayName.Equals(attrDisplayName, StringComparison.OrdinalIgnoreCase));

                    returnValue = matchingAttr != null ? matchingAttr.Name : "-1";
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetAttrNameByAttrDisplayName Exception", ex);
                returnValue = "-1";
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Returns the item attribution ID only when exactly one attribution carries attributionId.
        /// No match and several matches both give -1, the same value as an exception.
        /// </summary>
        public int GetItemAttributeIdByAttributionId(int attributionId)
        {
            MELRADEXLogger.LogStartMethod();
            int retVal = -1;
            try
            {
                var matchingItems = _melradexServ.ItemAttributionsCollection
                                    .Where(x => x.Value.AttributionId == attributionId)
                                    .ToList();

                if (matchingItems.Any() && matchingItems.Count == 1)
                {
                    retVal = matchingItems[0].Value.Id;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributeIdByAttributionId Exception ", ex);
                retVal = -1;
            }
            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Tests the enum type first, then the lookup type. An attribute of neither kind, a missing
        /// enum or lookup object, or an exception returns null rather than "-1".
        /// </summary>
        public string GetEnumerationListNameByAttrId(int attrId)
        {
            MELRADEXLogger.LogStartMethod();
            String returnValue = null;
            try
            {
                if (_melradexServ.IsAttrEnumType(attrId) == 1)
                {
                    returnValue = _melradexServ.GetEnumByAttrId(attrId)?.NAME;
                }
                else if (_melradexServ.IsAttrLookupType(attrId) == 1)
                {
                    returnValue = _melradexServ.GetLookupByAttrId(attrId)?.Entity?.Entity_Name;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEnumerationListNameByAttrId Exception ", ex);
            }
            MELRADEXLogger.LogEndMethod();
            return returnValue;
        }

        /// <summary>
        /// Lists every enumeration and then every lookup table as EnumerationList entries, with
        /// DependsOn set to the parent's name or left empty. With withItems, each list's entries
        /// are loaded by name, which runs one SQL query per lookup list. Any exception discards the
        /// partial list and returns null.
        /// </summary>
        public IEnumerable<IEnumerationList> GetEnumerationLists(bool withItems = false)
        {
            MELRADEXLogger.LogStartMethod();
            List<EnumerationList> lists = new List<EnumerationList>();
            try
            {
                foreach (Enumerations en in _melradexServ.EnumerationsCollection.Values)
                {
                    // DEPENDSONID is turned into the parent enumeration's name only when that ID
                    // is a key of EnumerationsCollection; otherwise DependsOn is empty.
                    lists.Add(new EnumerationList
                    {
                        Id = en.ID,
                        Name = en.NAME,
                        DependsOn = _melradexServ.EnumerationsCollection.ContainsKey(en.DEPENDSONID) ? _melradexServ.EnumerationsCollection[en.DEPENDSONID].NAME : string.Empty
                    });
                }

                foreach (LookupTables lt in _melradexServ.LookupTablesCollection.Values)
                {
                    lists.Add(new EnumerationList
                    {
                        Id = lt.ID,
                        Name = lt.Entity.Entity_Name,
                        DependsOn = _melradexServ.GetLookupParent(lt)?.Entity?.Entity_Name ?? string.Empty
                    });
                }

                if (withItems)
                {
                    foreach (EnumerationList list in lists)
                    {
                        // Entries are fetched by name, and GetEnumerationListItemsByName tests the
                        // enum type first. So if a lookup table has the same name as an
                        // enumeration, its list receives the enumeration's values.
                        list.Items = GetEnumerationListItemsByName(list.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEnumerationLists Exception ", ex);
                lists = null;
            }
            MELRADEXLogger.LogEndMethod();
            return lists;
        }

        /// <summary>
        /// Builds the dependency chain around one enumeration or lookup table. The named list comes
        /// first, then its descendants while each level has exactly one child, then its ancestors
        /// while each ancestor has exactly one child. For enumerations A, B depending on A, and C
        /// depending on B, asking for B returns B, C, A. A name of neither type gives an empty
        /// list, and an exception gives null.
        /// </summary>
        public IEnumerable<IEnumerationList> GetEnumerationListHierarchyByName(string name, bool withItems = true)
        {
            MELRADEXLogger.LogStartMethod();
            List<EnumerationList> lists = new List<EnumerationList>();
            try
            {
                if (_melradexServ.IsEnumType(name))
                {
                    // First throws if IsEnumType accepts the name but no enumeration has exactly
                    // that NAME; the catch then returns null.
                    Enumerations enumeration = _melradexServ.EnumerationsCollection.Values.First(en => name == en.NAME);
                    lists.Add(new EnumerationList
                    {
                        Id = enumeration.ID,
                        Name = enumeration.NAME,
                        DependsOn = _melradexServ.EnumerationsCollection.ContainsKey(enumeration.DEPENDSONID) ? _melradexServ.EnumerationsCollection[enumeration.DEPENDSONID].NAME : string.Empty
                    });
                    AddEnumChild(lists, enumeration.ID, enumeration.NAME);
                    // Starts the upward walk from the named enumeration's DEPENDSONID;
                    // AddEnumParent stops at 0.
                    AddEnumParent(lists, enumeration.DEPENDSONID);
                }
                else if (_melradexServ.IsLookupType(name))
                {
                    // First throws if IsLookupType accepts the name but no lookup table's entity
                    // has exactly that name; the catch then returns null.
                    LookupTables lookup = _melradexServ.LookupTablesCollection.Values.First(lt => name == lt.Entity.Entity_Name);
                    LookupTables parent = _melradexServ.GetLookupParent(lookup);
                    lists.Add(new EnumerationList
                    {
                        Id = lookup.ID,
                        Name = lookup.Entity.Entity_Name,
                        DependsOn = parent?.Entity?.Entity_Name ?? string.Empty
                    });
                    AddLookupChild(lists, lookup.ID, lookup.Entity.Entity_Name);
                    // Walks upward only when GetLookupParent found a parent.
                    if (parent != null)
                    {
                        AddLookupParent(lists, parent);
                    }
                }

                if (withItems && lists != null)
                {
                    foreach (EnumerationList list in lists)
                    {
                        list.Items = GetEnumerationListItemsByName(list.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEnumerationListHierarchyByName Exception ", ex);
                lists = null;
            }
            MELRADEXLogger.LogEndMethod();
            return lists;
        }

        /// <summary>
        /// Walks down one child at a time, adding each child with DependsOn set to its parent's
        /// name. The walk stops at the first level that has no child or more than one, so nothing
        /// below a branch is added.
        /// </summary>
        private void AddEnumChild(List<EnumerationList> enumerationLists, int parentId, string parentName)
        {
            // Deferred query; Count runs it once and First runs it again.
            var children = _melradexServ.EnumerationsCollection.Where(en => en.Value.DEPENDSONID == parentId);
            if (children.Count() != 1)
            {
                return;
            }

            var child = children.First();
            enumerationLists.Add(new EnumerationList
            {
                Id = child.Value.ID,
                Name = child.Value.NAME,
                DependsOn = parentName
            });
            AddEnumChild(enumerationLists, child.Value.ID, child.Value.NAME);
        }

        /// <summary>
        /// Adds the enumeration with ID enumId and then its ancestors; an ID of 0 ends the walk.
        /// The enumeration is added only if exactly one enumeration depends on it. If it has
        /// several dependents, the walk stops there and no higher ancestors are added.
        /// </summary>
        private void AddEnumParent(List<EnumerationList> enumerationLists, int enumId)
        {
            if (enumId == 0)
            {
                return;
            }

            var children = _melradexServ.EnumerationsCollection.Values.Count(en => en.DEPENDSONID == enumId);
            if (children != 1)
            {
                return;
            }

            // The indexer is used without a key check. An ID that passed the child count but is
            // not a key throws, and the caller's catch returns null.
            Enumerations parent = _melradexServ.EnumerationsCollection[enumId];
            enumerationLists.Add(new EnumerationList
            {
                Id = parent.ID,
                Name = parent.NAME,
                DependsOn = _melradexServ.EnumerationsCollection.ContainsKey(parent.DEPENDSONID) ? _melradexServ.EnumerationsCollection[parent.DEPENDSONID].NAME : string.Empty
            });
            AddEnumParent(enumerationLists, parent.DEPENDSONID);
        }

        /// <summary>
        /// Lookup counterpart of AddEnumChild. Children come from GetLookupChildren for the table
        /// keyed by parentId, and the recursion continues only while there is exactly one child.
        /// </summary>
        private void AddLookupChild(List<EnumerationList> enumerationLists, int parentId, string parentName)
        {
            var children = _melradexServ.GetLookupChildren(_melradexServ.LookupTablesCollection[parentId]);
            if (children.Count() != 1)
            {
                return;
            }

            var child = children.First();
            enumerationLists.Add(new EnumerationList
            {
                Id = child.ID,
                Name = child.Entity.Entity_Name,
                DependsOn = parentName
            });
            AddLookupChild(enumerationLists, child.ID, child.Entity.Entity_Name);
        }

        /// <summary>
        /// Lookup counterpart of AddEnumParent. The given lookup is added only if it has exactly
        /// one child. Its own parent, found through GetLookupParent, is then handled the same way
        /// until a null parent ends the walk.
        /// </summary>
        private void AddLookupParent(List<EnumerationList> enumerationLists, LookupTables parentLookup)
        {
            if (parentLookup == null)
            {
                return;
            }

            var children = _melradexServ.GetLookupChildren(_melradexServ.LookupTablesCollection[parentLookup.ID]);
            if (children.Count() != 1)
            {
                return;
            }

            var parent = _melradexServ.GetLookupParent(parentLookup);
            enumerationLists.Add(new EnumerationList
            {
                Id = parentLookup.ID,
                Name = parentLookup.Entity.Entity_Name,
                DependsOn = parent?.Entity?.Entity_Name ?? string.Empty
            });
            AddLookupParent(enumerationLists, parent);
        }

        /// <summary>
        /// Loads the entries of an enumeration or lookup table by name. Enumeration entries come
        /// from the dictionary's code list arrays, with the index as Id and the text as Name.
        /// Lookup entries come from running the dictionary's SQL through SqlExecuter: column 0 is
        /// Id, column 1 is Name and, if present, column 2 is DependsOn. A name of neither type, a
        /// -1 from the enum call, or any exception returns null.
        /// </summary>
        private IEnumerable<EnumerationListItem> GetEnumerationListItemsByName(string name)
        {
            MELRADEXLogger.LogStartMethod();

            IList<EnumerationListItem> enumerationListItems = null;
            try
            {
                if (_melradexServ.IsEnumType(name))
                {
                    // Null arrays are passed by ref for GetEnumValuesByName to create. The loop
                    // then reads the texts and constraints at every position of the index array.
                    int[] codeListNumbers = null;
                    string[] codeListIndexes = null;
                    string[] codeListTexts = null;
                    string[] codeListShortTexts = null;
                    string[] codeListSortValues = null;
                    int[] codelistConstraints = null;

                    if (_melradexServ.GetEnumValuesByName(name, ref codeListNumbers, ref codeListIndexes, ref codeListTexts,
                                                     ref codeListShortTexts, ref codeListSortValues,
                                                     ref codelistConstraints) != -1)
                    {
                        enumerationListItems = new List<EnumerationListItem>();
                        for (int i = 0; i < codeListIndexes.Length; i++)
                        {
                            // A constraint above 0 becomes DependsOn as text, so 5 gives "5"; zero
                            // or a negative value is reported as "0".
                            enumerationListItems.Add(new EnumerationListItem
                            {
                                Id = codeListIndexes[i],
                                Name = codeListTexts[i],
                                DependsOn = (codelistConstraints[i] > 0) ? codelistConstraints[i].ToString() : "0"
                            });
                        }
                    }
                }
                else if (_melradexServ.IsLookupType(name))
                {
                    string sql = _melradexServ.GetLookupValuesSqlByName(name);
                    // Runs on the shared SqlExecuter, the same one the eleven-argument
                    // OpenConnection sets up, and issues one database query per call.
                    EnumerableRowCollection<DataRow> rows = SqlExecuter.Instance.Query(sql).AsEnumerable();
                    enumerationListItems = new List<EnumerationListItem>();
                    foreach (DataRow row in rows)
                    {
                        // Column values become text through ToString. A two-column result gets
                        // DependsOn "0", the same no-parent value the enum branch uses.
                        enumerationListItems.Add(new EnumerationListItem
                        {
                            Id = row[0].ToString(),
                            Name = row[1].ToString(),
                            DependsOn = row.ItemArray.Length > 2 ? row[2].ToString() : "0"
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEnumerationListItemsByName Exception ", ex);
                enumerationListItems = null;
            }
            return enumerationListItems;
        }

        /// <summary>
        /// Result object for the enumeration list methods. DependsOn holds the parent list's name
        /// or an empty string, and Items stays null unless entries were requested.
        /// </summary>
        internal class EnumerationList : IEnumerationList
        {
            public string DependsOn { get; set; }
            public int Id { get; set; }
            public IEnumerable<IEnumerationListItem> Items { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// One entry of a list. Id is the code list index or the first query column as text, and
        /// DependsOn is "0" when the entry has no parent value.
        /// </summary>
        internal class EnumerationListItem : IEnumerationListItem
        {
            public string Id { get; set; }
            public string DependsOn { get; set; }
            public string Name { get; set; }
        }
    }
}
