/*
 * Builds the text of a SQL query that finds the rows related to an item through one relationship,
 * by appending a FROM list and a WHERE clause to a select prefix the caller passes in. It first
 * looks up the relationship to decide which side is the source item. It then writes one `?`
 * placeholder per primary-key column of the source item's base table. Next it walks the
 * relationship path, turning each step into join equalities, or into a join plus a fixed filter
 * condition. Tables are gathered into a '!'-delimited string through AddUniqueString and expanded
 * into the FROM list at the end, and self-joined tables get single-letter aliases starting at 'A';
 * attribute ids throughout are indexes into AttributesCollection.
 */
using Melradex.Shared.DataConnection;
using System;
using Melradex.Shared.MelradexException;
using Melradex.Shared.Log;
using Melradex.Services;

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {

        #region GetRelatedItemSQLCondition
        /// <summary>
        /// The result is select + " FROM ..." + " WHERE ...". When a self-join is met, select is
        /// also expected to carry a table-qualified column reference starting at character index 8,
        /// because that reference may be rewritten to use an alias.
        /// </summary>
        private string GetRelatedItemSqlCondition(int itemID, int relID, string select)
        {
            MELRADEXLogger.LogStartMethod();
            // sourceItemId and otherItemId stay empty strings when no relationship entry is found.
            string sourceItemId = string.Empty;
            string otherItemId = string.Empty;
            // Accumulates the FROM tables through AddUniqueString; the parsing near the end strips
            // one character from each end and splits the rest on '!'.
            string fromTable = string.Empty;
            string rtnSql;
            string fromWord = " FROM ";
            string whereCondition = " WHERE ";
            // Alias letter for the current self-joined table. It advances once per self-join
            // relation, so the first self-join gets A and the next gets B.
            char alias = 'A';
            bool hasMoreEntries = true;
            bool hasMoreAttributes = true;
            // Makes sure the table prefix in select is rewritten to an alias at most once, on the
            // first self-join encountered.
            bool first = true;

            try
            {
                var unidirItem = GetDestItemsForItemByItemID(relID, itemID, itemID);

                if (unidirItem != null)
                {
                    // The side that equals itemID becomes the source, and Parent is taken when
                    // Child does not match. When both sides are the same item, the source and
                    // other ids are equal, which turns on alias-qualified columns further down.
                    if (Convert.ToInt32(unidirItem.ChildItemID) == itemID)
                    {
                        sourceItemId = Convert.ToString(unidirItem.ChildItemID);
                        otherItemId = Convert.ToString(unidirItem.ParentItemID);
                    }
                    else
                    {
                        sourceItemId = Convert.ToString(unidirItem.ParentItemID);
                        otherItemId = Convert.ToString(unidirItem.ChildItemID);
                    }
                }
                // If the source item has no base table, nothing is added and the result is just
                // select + " FROM " + " WHERE ".
                string sourceTableName = GetBaseTableForItem(Convert.ToInt32(sourceItemId));
                if (!String.IsNullOrEmpty(sourceTableName))
                {
                    // pkList is a comma-separated list of attribute ids. For example, "12,15"
                    // yields " WHERE T.<name of 12> = ? AND T.<name of 15> = ? ", where T is the
                    // table name or an alias.
                    string pkList = GetTablePkList(sourceTableName);
                    int pos;
                    string relationPath;
                    do
                    {
                        pos = pkList.IndexOf(",");
                        string tmpPk;
                        if (pos == -1)
                        {
                            hasMoreEntries = false;
                            tmpPk = pkList;
                        }
                        else
                        {
                            tmpPk = pkList.Substring(0, pos);
                            pkList = pkList.Substring(pos + 1);
                        }
                        // For a self-relation whose path is not "0", key columns are qualified
                        // with alias 'A', the letter the first self-join will receive; otherwise
                        // they use the table name.
                        if (sourceItemId.Equals(otherItemId) && unidirItem.Path != "0")
                        {
                            whereCondition += alias.ToString();
                        }
                        else
                        {
                            whereCondition += sourceTableName;
                        }
                        whereCondition += ".";
                        whereCondition += AttributesCollection[Convert.ToInt32(tmpPk)].Attribute_Name;
                        if (pos != -1)
                        {
                            // Only the last key omits AND, so the clause ends with " = ? ". Each
                            // later step therefore starts by appending " AND " itself.
                            whereCondition += " = ? AND ";
                        }
                        else
                        {
                            whereCondition += " = ? ";
                        }
                    } while (hasMoreEntries);
                    // The key loop left hasMoreEntries false. It is reset here so the path loop
                    // runs, and so the FROM loop runs when the path is "0".
                    hasMoreEntries = true;
                    relationPath = unidirItem.Path;
                    if (unidirItem != null)
                    {
                        // "0" marks a direct relation with no join steps. Otherwise Path is an
                        // underscore-separated list of step ids, such as "3_-7".
                        if (unidirItem.Path != "0")
                        {
                            do
                            {
                                // Takes the next token before '_'. The last token is whatever
                                // remains once no '_' is left.
                                pos = relationPath.IndexOf("_");
                                string tmpSourceId;
                                if (pos == -1)
                                {
                                    hasMoreEntries = false;
                                    tmpSourceId = relationPath;
                                }
                                else
                                {
                                    tmpSourceId = relationPath.Substring(0, pos);
                                    relationPath = relationPath.Substring(pos + 1);
                                }

                                // Joins this step to the key conditions or to the previous step.
                                whereCondition += " AND ";
                                string sourceAttr;
                                string destAttr;
                                string tmpSourceAttr;
                                string tmpDestAttr;
                                string fromTablePart;
                                int destPos;
                                int sourcePos;
                                // A positive token is a relation id for GetAttrRel. Any other
                                // token goes to the filter branch with its sign flipped, so "-7"
                                // calls GetAttrFilterRel(7).
                                if (Convert.ToInt32(tmpSourceId) > 0)
                                {
                                    var attrRel = GetAttrRel(Convert.ToInt32(tmpSourceId));
                                    sourceAttr = attrRel.SourceAttr; // all source attributes
                                    destAttr = attrRel.DestAttr; // all dest attributes
                                    // SourceAttr and DestAttr are comma lists of attribute ids
                                    // paired by position. The loop ends when SourceAttr has no
                                    // comma left, so both lists need the same number of entries.
                                    do
                                    {
                                        sourcePos = sourceAttr.IndexOf(",");
                                        destPos = destAttr.IndexOf(",");
                                        if (sourcePos == -1)
                                        {
                                            hasMoreAttributes = false;
                                            tmpSourceAttr = sourceAttr;
                                            tmpDestAttr = destAttr;
                                        }
                                        else
                                        {
                                            tmpSourceAttr = sourceAttr.Substring(0, sourcePos);
                                            sourceAttr = sourceAttr.Substring(sourcePos + 1);
                                            tmpDestAttr = destAttr.Substring(0, destPos);
                                            destAttr = destAttr.Substring(destPos + 1);
                                        }

                                        // In a self-join the table is listed twice in FROM, once
                                        // plain and once followed by the current alias letter, and
                                        // the equality links the two copies.
                                        if (attrRel.SourceTable == attrRel.DestTable)
                                        {
                                            AddUniqueString(ref fromTable, attrRel.SourceTable);
                                            fromTablePart = attrRel.SourceTable;
                                            fromTablePart += " ";
                                            fromTablePart += alias.ToString();
                                            AddUniqueString(ref fromTable, fromTablePart);
                                            int aliasMode;
                                            // relationPath here is the remaining path, not the
                                            // original Path; on the last step it is that step's
                                            // token. Mode 1 writes alias.destAttr =
                                            // DestTable.sourceAttr, and mode 2 writes
                                            // SourceTable.destAttr = alias.sourceAttr.
                                            if (sourceItemId.Equals(otherItemId) && relationPath != "0")
                                            {
                                                aliasMode = 1;
                                                whereCondition += alias.ToString();
                                            }
                                            else
                                            {
                                                aliasMode = 2;
                                                whereCondition += attrRel.SourceTable;
                                            }
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpDestAttr)].Attribute_Name;
                                            whereCondition += " = ";
                                            switch (aliasMode)
                                            {
                                                case 1:
                                                    whereCondition += attrRel.DestTable;
                                                    whereCondition += ".";
                                                    whereCondition += AttributesCollection[Convert.ToInt32(tmpSourceAttr)].Attribute_Name;
                                                    break;
                                                case 2:
                                                    whereCondition += alias.ToString();
                                                    whereCondition += ".";
                                                    whereCondition += AttributesCollection[Convert.ToInt32(tmpSourceAttr)].Attribute_Name;
                                                    break;
                                            }
                                            whereCondition += " AND ";
                                            // On the first self-join in mode 2, the text of select
                                            // from index 8 is checked for "<sourceTableName>.". If
                                            // it matches, that table name is replaced by the alias
                                            // letter and the first 8 characters are kept
                                            // unchanged.
                                            if (first)
                                            {
                                                String firstAlias = alias.ToString();
                                                if (aliasMode == 2 && select.Substring(8).StartsWith(sourceTableName + "."))
                                                {
                                                    select = select.Substring(0, 8) + firstAlias + select.Substring(8 + sourceTableName.Length);
                                                }
                                                first = false;
                                            }
                                            // The alias advances only after the last attribute
                                            // pair, so every pair of one relation uses the same
                                            // alias.
                                            if (!hasMoreAttributes)
                                            {
                                                alias++;
                                            }
                                        }
                                        else
                                        {
                                            // Tables that differ are joined by plain
                                            // table-qualified columns, and each table is added to
                                            // the FROM string once.
                                            AddUniqueString(ref fromTable, attrRel.SourceTable);
                                            whereCondition += attrRel.SourceTable;
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpSourceAttr)].Attribute_Name;
                                            whereCondition += " = ";
                                            AddUniqueString(ref fromTable, attrRel.DestTable);
                                            whereCondition += attrRel.DestTable;
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpDestAttr)].Attribute_Name;
                                            whereCondition += " AND ";
                                        }
                                    } while (hasMoreAttributes);
                                    // Reset so the next path step's attribute loop runs.
                                    hasMoreAttributes = true;
                                    // Drops the trailing " AND " (5 characters) left by the last
                                    // pair. The filter branch does not trim, because its filter
                                    // condition follows that AND.
                                    whereCondition = whereCondition.Substring(0, whereCondition.Length - 5);
                                }
                                else
                                {
                                    // The filter relation supplies the relationship to join
                                    // through, via RelationShipID, and an attribute condition
                                    // fixed to a value.
                                    var attrFilterRel = GetAttrFilterRel(Convert.ToInt32(tmpSourceId) * -1);
                                    var filterAttrRel = GetAttrRel(Convert.ToInt32(attrFilterRel.RelationShipID));
                                    sourceAttr = filterAttrRel.SourceAttr; // all source attributes
                                    destAttr = filterAttrRel.DestAttr; // all dest attributes

                                    do
                                    {
                                        sourcePos = sourceAttr.IndexOf(",");
                                        destPos = destAttr.IndexOf(",");
                                        if (sourcePos == -1)
                                        {
                                            hasMoreAttributes = false;
                                            tmpSourceAttr = sourceAttr;
                                            tmpDestAttr = destAttr;
                                        }
                                        else
                                        {
                                            tmpSourceAttr = sourceAttr.Substring(0, sourcePos);
                                            sourceAttr = sourceAttr.Substring(sourcePos + 1);
                                            tmpDestAttr = destAttr.Substring(0, destPos);
                                            destAttr = destAttr.Substring(destPos + 1);
                                        }

                                        // Here the source table stays plain and the destination
                                        // copy is aliased, which gives SourceTable.sourceAttr =
                                        // alias.destAttr.
                                        if (filterAttrRel.SourceTable == filterAttrRel.DestTable)
                                        {
                                            AddUniqueString(ref fromTable, filterAttrRel.SourceTable);
                                            whereCondition += filterAttrRel.SourceTable;
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpSourceAttr)].Attribute_Name;
                                            whereCondition += " = ";
                                            fromTablePart = filterAttrRel.DestTable;
                                            fromTablePart += " ";
                                            fromTablePart += alias.ToString();
                                            AddUniqueString(ref fromTable, fromTablePart);
                                            whereCondition += alias.ToString();
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpDestAttr)].Attribute_Name;
                                            whereCondition += " AND ";
                                            if (first)
                                            {
                                                String firstAlias = alias.ToString();
                                                // Unlike the positive branch, the rewrite does not
                                                // check the text. It replaces sourceTableName.Length
                                                // characters starting at index 8 with the alias, so
                                                // select must hold the source table name at that
                                                // position.
                                                select = select.Substring(0, 8) + firstAlias + select.Substring(8 + sourceTableName.Length);
                                                first = false;
                                            }
                                            if (!hasMoreAttributes)
                                            {
                                                alias++;
                                            }
                                        }
                                        else
                                        {
                                            AddUniqueString(ref fromTable, filterAttrRel.SourceTable);
                                            whereCondition += filterAttrRel.SourceTable;
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpSourceAttr)].Attribute_Name;
                                            whereCondition += " = ";
                                            AddUniqueString(ref fromTable, filterAttrRel.DestTable);
                                            whereCondition += filterAttrRel.DestTable;
                                            whereCondition += ".";
                                            whereCondition += AttributesCollection[Convert.ToInt32(tmpDestAttr)].Attribute_Name;
                                            whereCondition += " AND ";
                                        }
                                    } while (hasMoreAttributes);
                                    hasMoreAttributes = true;
                                    // Follows the trailing " AND " of the last pair with
                                    // Entity_Name.Attribute_Name = AttributeValue. The value is
                                    // written into the SQL text as it stands, not as a `?`
                                    // placeholder.
                                    whereCondition += attrFilterRel.Entity_Name;
                                    whereCondition += ".";
                                    whereCondition += attrFilterRel.Attribute_Name;
                                    whereCondition += " = ";
                                    whereCondition += attrFilterRel.AttributeValue;
                                }
                            } while (hasMoreEntries);
                            // Reset so the FROM loop below runs.
                            hasMoreEntries = true;
                        }
                        else
                        {
                            // For a direct relation, only the item's own table appears in FROM.
                            AddUniqueString(ref fromTable, sourceTableName); // direct relation: the item's own table
                        }
                        // Removes the first and last character before splitting on '!'. A
                        // collected value such as "!T1!T1 A!" becomes "T1!T1 A" and then " FROM
                        // T1, T1 A".
                        fromTable = fromTable.Substring(1);
                        fromTable = fromTable.Substring(0, fromTable.Length - 1);
                        do
                        {
                            pos = fromTable.IndexOf("!");
                            String tmpTable;
                            if (pos == -1)
                            {
                                hasMoreEntries = false;
                                tmpTable = fromTable;
                            }
                            else
                            {
                                tmpTable = fromTable.Substring(0, pos);
                                fromTable = fromTable.Substring(pos + 1);
                            }

                            fromWord += tmpTable;
                            fromWord += ", ";
                        } while (hasMoreEntries);
                        // Removes the ", " appended after the last table.
                        fromWord = fromWord.Substring(0, fromWord.Length - 2);
                    }
                }
                // The parts are concatenated in this order: caller's select, FROM list, WHERE
                // clause.
                rtnSql = select;
                rtnSql += fromWord;
                rtnSql += whereCondition;
            }
            catch (Exception e)
            {
                MELRADEXLogger.LogException("GetRelatedItemSQLCondition failed: ", e);
                // Any exception is logged and rethrown wrapped, with the original as the inner
                // exception. The LogEndMethod call below is reached only on success.
                throw new MelradexBaseException("GetRelatedItemSQLCondition failed: ", e);
            }
            MELRADEXLogger.LogEndMethod();
            return rtnSql;
        }
        #endregion

    }
}
