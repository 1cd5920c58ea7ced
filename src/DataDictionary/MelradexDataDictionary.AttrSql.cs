/*
 * Builds the three pieces of a SQL query that reads one item attribution's value: the SELECT
 * column, the FROM table list and the WHERE clause, all returned through ref strings. The value
 * column comes from a lookup entity, from the CODELISTS table for enumerations, or from the
 * attribution's own table and column, tried in that order. Optional primary-key conditions use ?
 * placeholders. The attribution's relationship path adds join conditions, with single-letter
 * aliases for tables joined to themselves. Each table touched is gathered into one delimited
 * string through AddUniqueString and turned into the FROM list at the end.
 */
using System;
using System.Collections.Generic;

using Melradex.Shared.Log;
using Melradex.Shared.MelradexException;


namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    /// <summary>
    /// Data Dictionary Business Layer.
    /// </summary>
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        /// <summary>
        /// Fills szSELECT, szFROM and szWHERE for the attribution at itemAttrID, ignoring their
        /// incoming values. When bHandlePK is true, the WHERE gets one "BaseTable.key = ?" per
        /// primary key, so that many parameters have to be bound in key order. If the attribute
        /// type or the attribution data is null, SELECT and FROM come back empty and WHERE is a
        /// single space. A failure inside is logged and rethrown as MelradexBaseException, and in
        /// that case none of the ref strings is assigned.
        /// </summary>
        private void GetAttrSQL(int itemAttrID, ref string szSELECT, ref string szFROM, ref string szWHERE, bool bHandlePK)
        {
            MELRADEXLogger.LogStartMethod();
            string szSQL = "";
            string szSQLFROM = "";
            // Starts as a single space, which is what szWHERE returns when no clause is built.
            string szAppWhere = " ";
            string sz, szWorkTab, szKeys, szPrimaryKey, szLookupID, szAttribute;
            string szSourceAttr, szSourceKey, szDestAttr, szDestKey;
            // Collects the table names for the FROM list; the code near the end drops its first
            // and last character and splits the rest on "!".
            string szTab = "";
            string szTable = "";

            string szAlias;
            // Alias letter for self-joins; it starts at 'A' and advances once per self-joining
            // relationship, so the second one found is aliased 'B'.
            char cRepNo = 'A';
            // These flags are cleared to end a do-while and set back to true after it, because the
            // same flag drives several loops in turn; a missing reset would let the next loop run
            // only once.
            bool bFirstRun = true;
            bool bFirstKey = true;
            bool bFirstAlias = true;

            try
            {
                int i, nSource, nDest, j;
                // The first character of the data type is dropped below and the rest is read as a
                // lookup ID.
                string szAttrType = ItemAttributionsCollection[itemAttrID].Attribution.Attribute.Attribute_DataType;
                if (szAttrType != null) //SPD-5544
                {
                    dynamic itemAttrData = GetAttrData(itemAttrID);
                    if (itemAttrData != null)
                    {
                        // The attribution's table and its base table both go into the FROM list,
                        // even when the value column comes from a lookup or a code list.
                        AddUniqueString(ref szTab, itemAttrData.TableName.ToString());
                        AddUniqueString(ref szTab, itemAttrData.BaseTable.ToString());
                        szSQL = "SELECT ";
                        szAttribute = ItemAttributionsCollection[itemAttrID].Name;

                        // A type of "E" leaves an empty remainder, which becomes "0". An empty
                        // type string makes Substring throw, and a non-numeric remainder makes
                        // Convert.ToInt32 throw; both end in the catch below.
                        szLookupID = szAttrType.Substring(1);
                        if (szLookupID.Equals(""))
                        {
                            szLookupID = "0";
                        }
                        // When no lookup is found for the ID, the enumeration check and then the
                        // attribution's own column are tried.
                        dynamic lookupData = GetAttrLookupSqlByLookUpID(Convert.ToInt32(szLookupID));
                        if (lookupData != null)
                        {
                            szSQL += lookupData.Entity_Name;
                            szSQL += ".";
                            szSQL += lookupData.Attribute_Name;
                            bFirstRun = true;
                            szKeys = lookupData.PrimaryKey;
                            // Skips to the last entry of the comma-separated key list: "3,7,9"
                            // becomes "7,9", then "9", so j is 9. Only that last key is joined to
                            // the attribute value.
                            do
                            {
                                i = szKeys.IndexOf(",");
                                if (i == -1)
                                {
                                    bFirstRun = false;
                                }
                                else
                                {
                                    szKeys = szKeys.Substring(i + 1);
                                }
                            }
                            while (bFirstRun);
                            bFirstRun = true;
                            // j indexes AttributesCollection to name the lookup entity's key
                            // column.
                            j = Convert.ToInt32(szKeys);
                            AddUniqueString(ref szTab, lookupData.Entity_Name);
                            // Builds "WHERE Entity.keyattr=attribute" and qualifies the attribute
                            // with the attribution's entity name unless the name already contains
                            // a dot.
                            szAppWhere = " WHERE ";
                            szAppWhere += lookupData.Entity_Name;
                            szAppWhere += ".";
                            szAppWhere += AttributesCollection[j].Attribute_Name;
                            szAppWhere += "=";
                            if (szAttribute.IndexOf(".") == -1)
                            {
                                szAppWhere += ItemAttributionsCollection[itemAttrID].Attribution.Entity.Entity_Name;
                                szAppWhere += ".";
                            }
                            szAppWhere += szAttribute;
                            // The trailing AND lets the primary-key conditions added below follow
                            // directly.
                            if ((bHandlePK))
                            {
                                szAppWhere += " AND ";
                            }
                        }
                        else if (IsAttrEnumType(itemAttrID) == 1)           //Type= "E"  (Enumeration)
                        {
                            // Matches the attribute value against CodeList_Index and limits rows
                            // to this attribute's code list number, for example "... AND
                            // CODELISTS.CodeList_Number = 5".
                            j = GetEnumIdForAttr(itemAttrID);
                            szSQL += "CODELISTS";
                            szSQL += ".";
                            szSQL += "CodeList_Text ";
                            AddUniqueString(ref szTab, "CODELISTS");
                            szAppWhere = " WHERE ";
                            szAppWhere += "CODELISTS.CodeList_Index";
                            szAppWhere += "=";
                            // Unlike the lookup branch, the qualifier here is the attribution's
                            // table name, not its entity name.
                            if (szAttribute.IndexOf(".") == -1)
                            {
                                szAppWhere += itemAttrData.TableName;
                                szAppWhere += ".";
                            }

                            szAppWhere += szAttribute;
                            szAppWhere += " AND ";
                            szAppWhere += "CODELISTS.CodeList_Number = ";
                            szAppWhere += Convert.ToString(j);
                            if ((bHandlePK))
                            {
                                szAppWhere += " AND ";
                            }
                        }
                        else
                        {
                            szSQL += itemAttrData.TableName;
                            szSQL += ".";
                            szSQL += itemAttrData.ColName;
                            sz = itemAttrData.Path;
                            // Only the WHERE keyword is added here; the key and path sections
                            // supply the conditions. With Path "0" and no key handling, the WHERE
                            // stays a single space.
                            if ((sz != "0" | bHandlePK))
                            {
                                szAppWhere = " WHERE ";
                            }
                        }
                        szSQLFROM = " FROM ";
                        // Handlds Query By Primary Keys values
                        if ((bHandlePK))
                        {
                            // Each entry is an index into AttributesCollection. Keys "4,5" on base
                            // table T give "T.<name 4> = ? AND T.<name 5> = ?", and the final
                            // Substring cuts the five characters of the last " AND ".
                            szKeys = itemAttrData.PrimaryKey;
                            do
                            {
                                i = szKeys.IndexOf(",");
                                if (i == -1)
                                {
                                    bFirstRun = false;
                                    szPrimaryKey = szKeys;	// Last Key
                                }
                                else
                                {
                                    szPrimaryKey = szKeys.Substring(0, i);
                                    szKeys = szKeys.Substring(i + 1);
                                }
                                szAppWhere += itemAttrData.BaseTable;           // This may changes with SQL Server
                                szAppWhere += ".";
                                szAppWhere += AttributesCollection[Convert.ToInt32(szPrimaryKey)].Attribute_Name;
                                szAppWhere += " = ? AND ";
                            }
                            while (bFirstRun);
                            bFirstRun = true;
                            szAppWhere = szAppWhere.Substring(0, szAppWhere.Length - 5);
                        }
                        // Handlds Query By Relationship Item
                        sz = itemAttrData.Path;
                        if (sz != "0")
                        {
                            do
                            {
                                // Each pass takes the text before the next underscore, so a path
                                // such as "12_-3" is handled as 12 and then -3.
                                i = sz.IndexOf("_");
                                if (i == -1)
                                {
                                    bFirstRun = false;
                                    szWorkTab = sz;	// Last Item
                                }
                                else
                                {
                                    szWorkTab = sz.Substring(0, i);
                                    sz = sz.Substring(i + 1);
                                }
                                // An "=" already in the WHERE means an earlier condition exists,
                                // so this segment is joined with AND; after a bare " WHERE "
                                // nothing is added.
                                i = szAppWhere.IndexOf("=");
                                if (i != -1)
                                    szAppWhere += " AND ";
                                if (Convert.ToInt32(szWorkTab) > 0)
                                {
                                    dynamic relData = GetAttrRel(Convert.ToInt32(szWorkTab));

                                    szSourceAttr = relData.SourceAttr;
                                    szDestAttr = relData.DestAttr;
                                    // SourceAttr and DestAttr are parallel comma lists of
                                    // attribute indexes, paired by position. The loop stops when
                                    // the source list has no more commas, so the destination list
                                    // needs at least as many entries or Substring throws.
                                    do
                                    {
                                        nSource = szSourceAttr.IndexOf(",");
                                        nDest = szDestAttr.IndexOf(",");
                                        if (nSource == -1)
                                        {
                                            bFirstKey = false;
                                            szSourceKey = szSourceAttr;	// Last Key
                                            szDestKey = szDestAttr;
                                        }
                                        else
                                        {
                                            szSourceKey = szSourceAttr.Substring(0, nSource);
                                            szSourceAttr = szSourceAttr.Substring(nSource + 1);
                                            szDestKey = szDestAttr.Substring(0, nDest);
                                            szDestAttr = szDestAttr.Substring(nDest + 1);
                                        }

                                        // For a table joined to itself, the destination side uses
                                        // the alias letter: FROM gets "T A" and the condition
                                        // reads "T.src = A.dest".
                                        if (relData.SourceTable == relData.DestTable)
                                        {
                                            AddUniqueString(ref szTab, relData.SourceTable);
                                            szAppWhere += relData.SourceTable;
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szSourceKey)].Attribute_Name;
                                            szAppWhere += " = ";
                                            szAlias = relData.DestTable;
                                            szAlias += " ";
                                            szAlias += cRepNo.ToString();
                                            AddUniqueString(ref szTab, szAlias);
                                            szAppWhere += cRepNo.ToString();
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szDestKey)].Attribute_Name;
                                            szAppWhere += " AND ";
                                            if (bFirstAlias)
                                            {
                                                szAlias = cRepNo.ToString();
                                                // On the first alias only, the SELECT is rewritten.
                                                // The 7 characters "SELECT " are kept and the next
                                                // BaseTable.Length characters are replaced by the
                                                // letter, so "SELECT EMP.Name" with base table EMP
                                                // becomes "SELECT A.Name".
                                                szSQL = szSQL.Substring(0, 7) + szAlias + szSQL.Substring(7 + itemAttrData.BaseTable.Length);
                                                bFirstAlias = false;
                                            }
                                            // The letter advances only after the last key pair, so
                                            // all pairs of one relationship share an alias.
                                            if (!bFirstKey)
                                                cRepNo++;
                                        }
                                        else
                                        {
                                            // Different tables are both added under their own
                                            // names and joined without aliases.
                                            AddUniqueString(ref szTab, relData.SourceTable);
                                            szAppWhere += relData.SourceTable;
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szSourceKey)].Attribute_Name;
                                            szAppWhere += " = ";
                                            AddUniqueString(ref szTab, relData.DestTable);

                                            szAppWhere += relData.DestTable;
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szDestKey)].Attribute_Name;
                                            szAppWhere += " AND ";
                                        }
                                    }
                                    while (bFirstKey);
                                    bFirstKey = true;
                                    // Removes the trailing " AND " left by the last key pair.
                                    szAppWhere = szAppWhere.Substring(0, szAppWhere.Length - 5);
                                }
                                else
                                {
                                    // Negating the segment gives the filter ID, and the filter's
                                    // RelationShipID names the relationship to join.
                                    dynamic filterData = GetAttrFilterRel(Convert.ToInt32(szWorkTab) * -1);
                                    dynamic relData = GetAttrRel(Convert.ToInt32(filterData.RelationShipID));
                                    szSourceAttr = relData.SourceAttr;
                                    szDestAttr = relData.DestAttr;
                                    do
                                    {
                                        nSource = szSourceAttr.IndexOf(",");
                                        nDest = szDestAttr.IndexOf(",");

                                        if (nSource == -1)
                                        {
                                            bFirstKey = false;
                                            szSourceKey = szSourceAttr;	// Last Key
                                            szDestKey = szDestAttr;
                                        }
                                        else
                                        {
                                            szSourceKey = szSourceAttr.Substring(0, nSource);
                                            szSourceAttr = szSourceAttr.Substring(nSource + 1);
                                            szDestKey = szDestAttr.Substring(0, nDest);
                                            szDestAttr = szDestAttr.Substring(nDest + 1);
                                        }

                                        if (relData.SourceTable == relData.DestTable)
                                        {
                                            AddUniqueString(ref szTab, relData.SourceTable);

                                            szAppWhere += relData.SourceTable;
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szSourceKey)].Attribute_Name;
                                            szAppWhere += " = ";
                                            szAlias = relData.DestTable;
                                            szAlias += " ";
                                            szAlias += cRepNo.ToString();
                                            AddUniqueString(ref szTab, szAlias);
                                            szAppWhere += cRepNo.ToString();
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szDestKey)].Attribute_Name;
                                            szAppWhere += " AND ";
                                            if (bFirstAlias)
                                            {
                                                szAlias = cRepNo.ToString();
                                                szSQL = szSQL.Substring(0, 7) + szAlias + szSQL.Substring(7 + itemAttrData.BaseTable.Length);
                                                bFirstAlias = false;
                                            }
                                            if (!bFirstKey)
                                                cRepNo++;
                                        }
                                        else
                                        {
                                            AddUniqueString(ref szTab, relData.SourceTable);

                                            szAppWhere += relData.SourceTable;
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szSourceKey)].Attribute_Name;
                                            szAppWhere += " = ";
                                            AddUniqueString(ref szTab, relData.DestTable);
                                            szAppWhere += relData.DestTable;
                                            szAppWhere += ".";
                                            szAppWhere += AttributesCollection[Convert.ToInt32(szDestKey)].Attribute_Name;
                                            szAppWhere += " AND ";
                                        }
                                    }
                                    while (bFirstKey);
                                    // Here the trailing " AND " is kept, and the filter condition
                                    // "Entity.Attribute = value" follows it, with AttributeValue
                                    // written into the text as it stands.
                                    bFirstKey = true;
                                    szAppWhere += filterData.Entity_Name;
                                    szAppWhere += ".";
                                    szAppWhere += filterData.Attribute_Name;
                                    szAppWhere += " = ";
                                    szAppWhere += filterData.AttributeValue;
                                }
                            }
                            while (bFirstRun);
                            bFirstRun = true;
                        }

                        // Turns the collected tables into the FROM list: a list such as
                        // "!EMP!DEPT!" is trimmed to "EMP!DEPT" and emitted as " FROM EMP, DEPT,
                        // ", and then the last two characters are cut.
                        szTab = szTab.Substring(1);
                        szTab = szTab.Substring(0, szTab.Length - 1);
                        do
                        {
                            i = szTab.IndexOf("!");
                            if (i == -1)
                            {
                                bFirstRun = false;
                                szTable = szTab;
                            }
                            else
                            {
                                szTable = szTab.Substring(0, i);
                                szTab = szTab.Substring(i + 1);
                            }
                            szSQLFROM += szTable;
                            szSQLFROM += ", ";
                        }
                        while (bFirstRun);
                        szSQLFROM = szSQLFROM.Substring(0, szSQLFROM.Length - 2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches any failure, such as a non-numeric entry in a key or path list, logs it
                // and wraps it.
                MELRADEXLogger.LogException("GetAttrSQL failed: ", ex);
                throw new MelradexBaseException("GetAttrSQL failed: ", ex);
            }

            szWHERE = szAppWhere;			// This where clause is for application from the calling tool. 
            szFROM = szSQLFROM;
            // szSELECT starts with "SELECT ", szFROM with " FROM " and a built szWHERE with "
            // WHERE ", so each carries its own keyword.
            szSELECT = szSQL;

            MELRADEXLogger.LogEndMethod();
        }
    }
}
