/*
 * Tells enumeration and lookup attributes apart by the first character of their data-type code,
 * collects code-list values for enumerations, and builds SQL text for attribute and lookup queries
 * from the class's in-memory collections. GetAttrLookUpSQL chains several steps: it reads an
 * attribute's data type, turns the digits after its first character into a lookup id, and takes
 * the table and identifying column from GetAttrLookupSqlByLookUpID. It then uses GetAttrDataType
 * to decide whether the key column in the WHERE clause is compared trimmed and upper-cased. The
 * enumeration getters report failure as -1, while most other methods log the failure and rethrow
 * it wrapped in MelradexBaseException. Dispose empties the collections, so later lookups on this
 * instance find nothing or throw.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Melradex.Shared.Log;
using Melradex.Shared.MelradexException;


namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        #region Utility

        /// <summary>
        /// Returns the input trimmed of leading and trailing spaces. Empty tokens between words are
        /// rejoined with their separators, so "  a  b " becomes "a  b", with the inner spacing
        /// kept. A null argument fails at the Trim call, which sits before the try block, so that
        /// exception is not wrapped.
        /// </summary>
        private String FullTrim(String strTarget)
        {
            MELRADEXLogger.LogStartMethod();

            string[] tempTokenString = null;
            // Because of the trim, only an empty or all-space input produces an empty first or
            // last token. That token is the only one the condition below skips.
            tempTokenString = strTarget.Trim(' ').Split(' ');
            strTarget = "";

            try
            {
                for (int i = 0; i < tempTokenString.Length; i++)
                    if (!tempTokenString[i].Equals("") ||
                        (i != 0 && i != tempTokenString.Length - 1))
                    {
                        if (strTarget.Equals(""))
                            strTarget += tempTokenString[i];
                        else
                            strTarget += " " + tempTokenString[i];
                    }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("FullTrim failed: ", exception);
                throw new MelradexBaseException("FullTrim failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
            return strTarget;
        }

        /// <summary>
        /// Discards the first seven characters, whatever they are, and puts "SELECT " in their
        /// place. It then replaces the first dot-separated token that equals strToRep exactly. For
        /// example, "SELECT A.B.C" with "B" and "X" gives "SELECT A.X.C". A source shorter than
        /// seven characters throws, and the failure is wrapped.
        /// </summary>
        private String ReplaceFirstInst(String strSource, String strToRep, String strToIns)
        {
            MELRADEXLogger.LogStartMethod();

            string strTarget = "SELECT ";

            try
            {
                strSource = strSource.Substring(7, strSource.Length - 7);
                // Tokens are matched whole, not as substrings. In "SELECT T.COL FROM T", the
                // tokens are "T" and "COL FROM T", so only the leading "T" can match.
                string[] strTokens = strSource.Split('.');
                for (int i = 0; i < strTokens.Length; i++)
                    if (strTokens[i].Equals(strToRep))
                    {
                        strTokens[i] = strToIns;
                        break;
                    }

                strTarget += strTokens[0];
                for (int i = 1; i < strTokens.Length; i++)
                    strTarget += "." + strTokens[i];
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("ReplaceFirstInst failed: ", exception);
                throw new MelradexBaseException("ReplaceFirstInst failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
            return strTarget;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns 1 for data-type codes starting with 'C' or 'E' (case-sensitive) and 0 otherwise,
        /// including for null or empty input. GetAttrDataType maps 'C' to Int but has no case for
        /// 'E', so an 'E' code is reported as "N/A" there.
        /// </summary>
        public int IsAttributeEnum(string attrDataType)
        {
            int returnCode = 0;
            if (attrDataType != null)
                if (attrDataType.StartsWith("C", StringComparison.Ordinal) || attrDataType.StartsWith("E", StringComparison.Ordinal))
                    returnCode = 1;

            return returnCode;
        }

        /// <summary>
        /// Fills the six parallel ref arrays with every code-list entry whose Codelist_Number
        /// equals enumId, in the order CodeListsCollection.Values enumerates them. It returns 1
        /// when at least one entry matched, 0 when the id is not positive, not a known enumeration,
        /// or has no entries (the arrays are then left as passed in), and -1 after logging an
        /// exception.
        /// </summary>
        private int GetEnumValuesForEnumId(int enumId, ref int[] codeListNumber,
            ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codeListConstraint)
        {
            MELRADEXLogger.LogStartMethod();

            int returnCode = 0;

            try
            {
                if (enumId > 0 && EnumerationsCollection.ContainsKey(enumId))
                {
                    var numberList = new List<int>();
                    var indexList = new List<string>();
                    var textList = new List<string>();
                    var shortTextList = new List<string>();
                    var sortTextList = new List<string>();
                    var constraintList = new List<int>();
                    // The Select lambda appends to the lists as a side effect. ToList forces it to
                    // run for every match; without it, Any would stop after the first element and
                    // each list would hold one entry.
                    if (CodeListsCollection.Values.Where(x => x.Codelist_Number == enumId).Select(
                        x =>
                        {
                            numberList.Add(x.Codelist_Number);
                            indexList.Add(x.Codelist_Index);
                            textList.Add(x.Codelist_Text);
                            shortTextList.Add(x.Codelist_Short_Text);
                            // Sort values are returned as strings, so callers that sort on them
                            // get text order, in which "10" sorts before "9".
                            sortTextList.Add(x.Codelist_Sort_Value.ToString());
                            constraintList.Add(x.Codelist_Constraint);
                            return true;
                        }).ToList().Any())
                    {
                        codeListNumber = numberList.ToArray();
                        codeListIndex = indexList.ToArray();
                        codeListText = textList.ToArray();
                        codeListShortText = shortTextList.ToArray();
                        codeListSortValue = sortTextList.ToArray();
                        codeListConstraint = constraintList.ToArray();
                        returnCode = 1;
                    }
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetEnumValuesForEnumId failed: ", exception);
                returnCode = -1;
            }

            MELRADEXLogger.LogEndMethod();

            return returnCode;
        }

        /// <summary>
        /// Builds a query over a lookup table that skips ids of zero or below. ("T", "ID", "NAME")
        /// gives "SELECT ID,NAME FROM T WHERE ID &gt; 0", and adding constraint column "C" gives
        /// "SELECT ID,NAME,C FROM T WHERE ID &gt; 0". The names are inserted verbatim.
        /// </summary>
        private string BuildLookupValuesSqlQuery(string tableName, string idColumnName, string nameColumnName, string constraintColumnName = null)
        {
            StringBuilder sql = new StringBuilder("SELECT ", 100);
            sql.Append(idColumnName).Append(",").Append(nameColumnName);
            if (constraintColumnName != null)
                sql.Append(",").Append(constraintColumnName);

            sql.Append(" FROM ").Append(tableName).Append(" WHERE ").Append(idColumnName).Append(" > 0");

            return sql.ToString();
        }

        /// <summary>
        /// Returns 1 only for codes starting with an upper-case 'L', matching the LookUp case in
        /// GetAttrDataType, and 0 for anything else or null.
        /// </summary>
        private int IsAttributeLookup(string attrDataType)
        {
            int returnCode = 0;
            if (attrDataType != null)
                if (attrDataType.StartsWith("L", StringComparison.Ordinal))
                    returnCode = 1;

            return returnCode;
        }

        private LookupTables GetLookupByName(string lookupName)
        {
            // Uses case-sensitive equality and returns null when nothing matches. Because a null
            // Entity yields null through ?., a null lookupName matches the first entry whose
            // Entity or Entity_Name is null.
            return LookupTablesCollection.Values.FirstOrDefault(lt => lt.Entity?.Entity_Name == lookupName);
        }

        /// <summary>
        /// Returns an object with Path, ParentItemID and ChildItemID when relID exists and either
        /// its parent matches or, failing that, its child matches. Otherwise it returns null. Both
        /// branches build the same shape, so callers cannot tell which id matched. The members are
        /// read late-bound through dynamic.
        /// </summary>
        private dynamic GetDestItemsForItemByItemID(int relID, int parentItemId, int childItemId)
        {
            MELRADEXLogger.LogStartMethod();

            object attrDataObject = null;
            try
            {
                if (SourceDestObjectRelsCollection.ContainsKey(relID))
                {
                    var item = SourceDestObjectRelsCollection[relID];
                    if (item.ParentItemId == parentItemId)
                    {
                        attrDataObject = new
                        {
                            Path = SourceDestObjectRelsCollection[relID].Path,
                            ParentItemID = SourceDestObjectRelsCollection[relID].ParentItemId,
                            ChildItemID = SourceDestObjectRelsCollection[relID].ChildItemId
                        };
                    }
                    else if (item.ChildItemId == childItemId)
                    {
                        attrDataObject = new
                        {
                            Path = SourceDestObjectRelsCollection[relID].Path,
                            ParentItemID = SourceDestObjectRelsCollection[relID].ParentItemId,
                            ChildItemID = SourceDestObjectRelsCollection[relID].ChildItemId
                        };
                    }
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetDestItemsForItemByItemID failed: ", exception);
                throw new MelradexBaseException("GetDestItemsForItemByItemID failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
            return attrDataObject;
        }

        /// <summary>
        /// Clears all the collections within data dictionary class
        /// </summary>
        public void Dispose()
        {
            // Clearing leaves the instance usable but empty. Methods guarded by ContainsKey then
            // return their defaults, while indexer-based ones such as GetAttrData and
            // GetAttrFilterRel throw wrapped exceptions.
            MELRADEXLogger.LogStartMethod();
            try
            {
                ItemAttributionsCollection.Clear();
                ItemCollection.Clear();
                LookupTablesCollection.Clear();
                AttributesCollection.Clear();
                UniqueAttsCollection.Clear();
                EntitiesCollection.Clear();
                LookupTablesCollection.Clear();
                FilteredRelationshipCollection.Clear();
                RelationshipsCollection.Clear();
                CodeListsCollection.Clear();
                CorrelattsCollection.Clear();
                EnumerationsCollection.Clear();
                SourceDestObjectRelsCollection.Clear();
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("Dispose Exception: ", exception);
                throw new MelradexBaseException("Dispose failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        /// An unknown itemAttrID makes the indexer throw. A null Attribution, Attribute or Entity
        /// throws as well. Both failures surface as MelradexBaseException.
        /// </summary>
        private object GetAttrData(int itemAttrID)
        {
            MELRADEXLogger.LogStartMethod();

            object attrDataObject;
            try
            {
                var item = ItemAttributionsCollection[itemAttrID];
                // BaseTable and TableName carry the same entity name, so callers reading either
                // member get identical values.
                attrDataObject = new
                                     {
                                         ColName = item.Attribution.Attribute.Attribute_Name,
                                         BaseTable = item.Attribution.Entity.Entity_Name,
                                         TableName = item.Attribution.Entity.Entity_Name,
                                         entityId = item.Attribution.Entity_Number,
                                         PrimaryKey = item.Attribution.Entity.PrimaryKey,
                                         Path = item.Path
                                     };
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrData failed: ", exception);
                throw new MelradexBaseException("GetAttrData failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
            return attrDataObject;
        }

        /// <summary>
        /// Looks up the filtered relationship, then resolves its entity name by using the item's
        /// SourceTable as a key into EntitiesCollection. A missing key at either step throws and is
        /// wrapped.
        /// </summary>
        private dynamic GetAttrFilterRel(int filterId)
        {
            MELRADEXLogger.LogStartMethod();

            object attrDataObject;
            try
            {
                var item = FilteredRelationshipCollection[filterId];
                attrDataObject = new
                                     {
                                         filterID = filterId,
                                         RelationShipID = item.RelationshipId,
                                         AttributeValue = item.AttributeValue,
                                         Attribute_Name = item.Attribute.Attribute_Name,
                                         Entity_Name = EntitiesCollection[item.Item.SourceTable].Entity_Name
                                     };
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrFilterRel failed: ", exception);
                throw new MelradexBaseException("GetAttrFilterRel failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
            return attrDataObject;
        }

        /// <summary>
        /// Only the first character decides the result. 'I' and 'C' both map to Int, "S30" gives
        /// "string(30)", and a bare "S" gives "string()". Null, empty or unlisted codes return
        /// "N/A". GetAttrLookUpSQL looks for the substring "string" in this result.
        /// </summary>
        internal string GetAttrDataType(string dataTypeCode)
        {
            MELRADEXLogger.LogStartMethod();

            string retType = "N/A";

            try
            {
                if (!String.IsNullOrEmpty(dataTypeCode))
                {
                    switch (dataTypeCode[0])
                    {
                        case 'T':
                            retType = Date;
                            break;
                        case 'I':
                            retType = Int;
                            break;
                        case 'D':
                            retType = Number;
                            break;
                        case 'L':
                            retType = LookUp;
                            break;
                        case 'C':
                            retType = Int;
                            break;
                        case 'S':
                            retType = "string(" + dataTypeCode.Substring(1) + ")";
                            break;
                        case 'H':
                            retType = DateTime;
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrDataType failed: ", exception);
                throw new MelradexBaseException("GetAttrDataType failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();
            return retType;
        }

        /// <summary>
        /// Works like GetEnumValuesForEnumId without the constraint array, using the enumeration id
        /// obtained for the attribute. It returns 1 with filled arrays, 0 with the arrays
        /// untouched, or -1 after a logged exception.
        /// </summary>
        public int GetAttrEnumByID(int attrID, ref int[] codeListNumber,
            ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue)
        {
            MELRADEXLogger.LogStartMethod();

            int returnCode = 0;

            try
            {
                int enumId = GetEnumIdForAttr(attrID);

                if (enumId > 0 && EnumerationsCollection.ContainsKey(enumId))
                {
                    var numberList = new List<int>();
                    var indexList = new List<string>();
                    var textList = new List<string>();
                    var shortTextList = new List<string>();
                    var sortTextList = new List<string>();
                    if (CodeListsCollection.Values.Where(x => x.Codelist_Number == enumId).Select(
                        x =>
                        {
                            numberList.Add(x.Codelist_Number);
                            indexList.Add(x.Codelist_Index);
                            textList.Add(x.Codelist_Text);
                            shortTextList.Add(x.Codelist_Short_Text);
                            sortTextList.Add(x.Codelist_Sort_Value.ToString());
                            return true;
                        }).ToList().Any())
                    {
                        codeListNumber = numberList.ToArray();
                        codeListIndex = indexList.ToArray();
                        codeListText = textList.ToArray();
                        codeListShortText = shortTextList.ToArray();
                        codeListSortValue = sortTextList.ToArray();
                        returnCode = 1;
                    }
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrEnumByID failed: ", exception);
                returnCode = -1;
            }

            MELRADEXLogger.LogEndMethod();

            return returnCode;
        }

        /// <summary>
        /// GetEnumValuesForEnumId already turns its own exceptions into -1, so this catch covers
        /// failures while resolving the enumeration id.
        /// </summary>
        public int GetAttrEnumFullByID(int attrID, ref int[] codeListNumber,
            ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint)
        {
            MELRADEXLogger.LogStartMethod();

            int returnCode = 0;

            try
            {
                int enumId = GetEnumIdForAttr(attrID);
                returnCode = GetEnumValuesForEnumId(enumId, ref codeListNumber, ref codeListIndex, ref codeListText, ref codeListShortText, ref codeListSortValue, ref codelistConstraint);
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrEnumFullByID failed: ", exception);
                returnCode = -1;
            }

            MELRADEXLogger.LogEndMethod();

            return returnCode;
        }

        private string GetAttrSqlbyID(int itemAttrID)
        {
            MELRADEXLogger.LogStartMethod();

            String strAttrSQL = string.Empty;

            String strAttrFrom = string.Empty;
            var strAttrWhere = string.Empty;
            string strAttrSQLbyID;
            try
            {
                GetAttrSQL(itemAttrID, ref strAttrSQL, ref strAttrFrom, ref strAttrWhere, true);
                strAttrSQLbyID = strAttrSQL + strAttrFrom + strAttrWhere;
                if ((strAttrSQL.Length > 0) && (strAttrFrom.Length > 0) && (strAttrWhere.Length > 0))
                {
                    strAttrSQLbyID = strAttrSQL + strAttrFrom + strAttrWhere + "@EOS@";
                }
                else
                {
                    strAttrSQLbyID += " ";
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrSQLByID failed: ", exception);
                throw new MelradexBaseException("GetAttrSQLByID failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();

            return strAttrSQLbyID;
        }

        /// <summary>
        /// Builds a one-parameter lookup query, or returns an empty string when the data type is
        /// null or empty, its remainder is not all digits, or the lookup has no identifying
        /// attribute. For example, lookup 12 on entity T with identifying attribute NAME and key
        /// attribute 17 named CODE of type "S10" gives "SELECT NAME FROM T WHERE RTRIM( UPPER
        /// (CODE)) = ?".
        /// </summary>
        internal String GetAttrLookUpSQL(int itemAttrID)
        {
            MELRADEXLogger.LogStartMethod();

            int indexPosition;
            String sqlLookUpStatement = string.Empty;

            int attrID;
            var allDigit = true;

            try
            {
                var dt = ItemAttributionsCollection[itemAttrID].Attribution.Attribute.Attribute_DataType;
                if ((dt != null) && (dt != string.Empty))
                {
                    var trimStr = dt;
                    // The leading character is dropped without being checked. Any code whose
                    // remainder is all digits, such as "S30", is therefore treated as lookup id
                    // 30. A one-character code leaves an empty remainder and no query.
                    trimStr = trimStr.Substring(1);
                    if (String.IsNullOrEmpty(trimStr))
                        allDigit = false;
                    else
                    {
                        char[] array = trimStr.ToCharArray();
                        foreach (char t in array)
                        {
                            // char.IsNumber also accepts Unicode numerals outside 0-9.
                            // Convert.ToInt32 throws on those, and the failure surfaces wrapped.
                            if (!char.IsNumber(t))
                            {
                                allDigit = false;
                                break;
                            }
                        }
                    }

                    if (allDigit == true)
                    {
                        dynamic lookupSqlData = GetAttrLookupSqlByLookUpID(Convert.ToInt32(trimStr));
                        if (lookupSqlData != null)
                        {
                            sqlLookUpStatement = "SELECT ";
                            var primaryKey = string.Empty;
                            sqlLookUpStatement += lookupSqlData.Attribute_Name;
                            sqlLookUpStatement += " FROM ";
                            sqlLookUpStatement += lookupSqlData.Entity_Name;
                            // allDigit is reused here as the loop flag. The loop strips everything
                            // up to each comma in turn, so "3,17" ends as "17". A key with no
                            // comma is used whole.
                            allDigit = true;
                            primaryKey = lookupSqlData.PrimaryKey;
                            do
                            {
                                indexPosition = primaryKey.IndexOf(",");
                                if (indexPosition == -1)
                                    allDigit = false;
                                else
                                    primaryKey = primaryKey.Substring(indexPosition + 1);
                            } while (allDigit == true);

                            // Throws if the last key segment is not an integer, and the failure is
                            // wrapped.
                            attrID = Convert.ToInt32(primaryKey);
                            sqlLookUpStatement += " WHERE ";
                            var dataTypeCode = string.Empty;
                            // When attrID is not in AttributesCollection, dataTypeCode stays empty
                            // and GetAttrDataType returns "N/A". The indexer in the else branch
                            // then throws, so an unknown key attribute ends as
                            // MelradexBaseException.
                            if (AttributesCollection.ContainsKey(attrID))
                                dataTypeCode = AttributesCollection[attrID].Attribute_DataType;

                            if (GetAttrDataType(dataTypeCode).Contains("string"))
                            {
                                // String keys are compared trimmed and upper-cased on the column
                                // side only. The value bound to the parameter has to be prepared
                                // the same way for matches to be found.
                                sqlLookUpStatement += String.Format("RTRIM( UPPER ({0}))", AttributesCollection[attrID].Attribute_Name);
                            }
                            else
                            {
                                sqlLookUpStatement += AttributesCollection[attrID].Attribute_Name;
                            }

                            sqlLookUpStatement += " = ?";
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrLookUpSQL failed: ", exception);
                throw new MelradexBaseException("GetAttrLookUpSQL failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();

            return sqlLookUpStatement;
        }

        /// <summary>
        /// Returns null unless lookUpId is present and its entity has identifying attributes. In
        /// that case it returns the entity's primary key text, its name, and the identifying
        /// attribute's column name. A present id whose Entity is null throws, and the exception is
        /// wrapped.
        /// </summary>
        private dynamic GetAttrLookupSqlByLookUpID(int lookUpId)
        {
            MELRADEXLogger.LogStartMethod();

            object objSqlLookup = null;
            try
            {
                if (LookupTablesCollection.ContainsKey(lookUpId) && LookupTablesCollection[lookUpId].Entity.EntityIdenAtts != null)
                {
                    objSqlLookup = new
                                       {
                                           PrimaryKey = LookupTablesCollection[lookUpId].Entity.PrimaryKey,
                                           Entity_Name = LookupTablesCollection[lookUpId].Entity.Entity_Name,
                                           Attribute_Name = LookupTablesCollection[lookUpId].Entity.EntityIdenAtts.Attribute_Name
                                       };
                }
            }
            catch (Exception exception)
            {
                MELRADEXLogger.LogException("GetAttrLookupSqlByLookUpID failed: ", exception);
                throw new MelradexBaseException("GetAttrLookupSqlByLookUpID failed: ", exception);
            }

            MELRADEXLogger.LogEndMethod();

            return objSqlLookup;
        }


        #endregion

    }
}
