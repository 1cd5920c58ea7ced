/*
 * Read-side contract over the data dictionary: it answers questions about items, attributes,
 * tables, relations and enumeration lists, looked up by name, by integer id or by attribute
 * number. Most list queries return an int and hand their results back through ref parameters, so
 * the callee may assign new arrays or recordsets to the caller's variables. A few members return
 * IEnumerable sequences instead. Members with no item or table argument, such as GetAttrData and
 * the Move methods, can only work from state the implementing object keeps between calls, so calls
 * should not be assumed independent. Enumeration lists come back as IEnumerationList objects whose
 * Items are IEnumerationListItem entries.
 */
namespace Melradex.DataModel.DataDictionary
{
    using System.Collections.Generic;

    public interface ISPIDataCoordinator
    {
        /// <summary>
        /// Takes only the name of the data wanted and no attribute key, so the attribute it reads
        /// must come from state held outside its arguments; the ByID and ByName variants below name
        /// the attribute explicitly.
        /// </summary>
        string GetAttrData(string attrData);

        string GetAttrDataByID(int attrID, string attrData, bool retrieveItem);

        string GetAttrDataByName(string itemName, string attrName, string attrData, bool retrieveItem);

        string GetAttrDataType(string attrName);

        /// <summary>
        /// Keyed by attribute number, which is a different key from the attrID used by the ByID
        /// methods above.
        /// </summary>
        string GetAttributeDataByAttributeNumber(int attributeNumber, string attributeData);

        string GetAttrDataTypeByAttributeNumber(int attributeNumber);

        /// <summary>
        /// Recordset form of the enumeration query: the result arrives in an ADODB.Recordset from
        /// the ADO COM interop library, passed by ref so the callee can supply the object.
        /// </summary>
        int GetAttrEnumByIDAsRS(int attrID, ref ADODB.Recordset attrEnum);

        /// <summary>
        /// The five ref arrays carry number, index, text, short text and sort value for the
        /// attribute's code list; the Full variants add a codelistConstraint array, and the ByName
        /// forms locate the attribute by item name and attribute name instead of attrID.
        /// </summary>
        int GetAttrEnumByIDEX(int attrID, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue);

        int GetAttrEnumFullByIDEX(int attrID, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint);

        int GetAttrEnumByNameEX(string itemName, string attrName, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue);

        int GetAttrEnumFullByNameEX(string itemName, string attrName, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint);

        /// <summary>
        /// Two mirror lookups for one attribute's enumeration: this one matches an entry by its
        /// index, the next by its text, and both return the requested enumData field as a string.
        /// </summary>
        string GetAttrEnumDataByEnumIndex(int attrID, string enumIndex, string enumData);

        string GetAttrEnumDataByEnumText(int attrID, string enumText, string enumData);

        string GetAttrReferencedFromAttr(int lAttrID);

        string GetAttrReferenceToAttr(int attrID);

        /// <summary>
        /// GetRelatedItem below takes the same item and relation ids but returns a string, while
        /// this and GetRelatedItemByItemID return an int.
        /// </summary>
        int GetChildItemByItemID(int lItemID, int lRelID);

        /// <summary>
        /// Like GetAttrData, this takes no table or column key, so the column it reads comes from
        /// state outside its arguments; GetColumnDataByName names the table and column explicitly.
        /// </summary>
        string GetColumnData(string columnData);

        string GetColumnDataByName(string tableName, string columnName, string columnData);

        int GetColumnList(string tableName, ref string[] columnList);

        int GetDDItemList(ref string[] itemList);

        int GetDDItemListAsRS(ref ADODB.Recordset itemList);

        int GetDDItemListEX(ref string[] itemList, ref int[] itemIDList, ref string[] ItemDescList);

        int GetDDTableList(ref string[] tableList);

        int GetDDTableListAsRS(ref ADODB.Recordset tableList);

        int GetDDTableListEX(ref string[] tableName, ref string[] tableDescription);

        string GetEntityAttributeData(string tableName, string columnName, string columnData);

        /// <summary>
        /// Two overloads reach the same data by different keys: this one by entity id plus
        /// attribute number, the next by a single uniqueAtts id.
        /// </summary>
        string GetEntityAttributeDataById(int entityId, int attributeNumber, string columnData);

        string GetEntityAttributeDataById(int uniqueAttsId, string columnData);

        int GetEntityAttrListByIDEX(int entityNumber, ref string[] uniqueAttsNameList, ref string[] uniqueAttsDisplayNameList, ref int[] uniqueAttsIdList, ref int[] attributeNumberList);

        int GetFirstLevelRelAttr(int lRelID, ref string[] attrNameList);

        int GetItemAttributesCount(string itemName);

        int GetItemAttrList(string itemName, ref string[] attrList);

        int GetItemAttrListAsRS(string ItemName, ref ADODB.Recordset AttrList);

        int GetItemAttrListByID(int itemID, ref string[] attrList);

        int GetItemAttrListByIDAsRS(int ItemID, ref ADODB.Recordset AttrList);

        int GetItemAttrListByIDEX(int itemID, ref string[] attrNameList, ref string[] attrDisplayNameList, ref int[] attrIDList);

        int GetItemAttrListEX(string itemName, ref string[] attrNameList, ref string[] attrDisplayNameList, ref int[] attrIDList);

        int GetItemAttrListWithDefaultValuesOnly(int lItemID, ref string[] attrNameList, ref int[] AttrIDList, ref string[] AttrDisplayNameList, ref string[] AttrDefaultValueList);

        int GetItemAttrListWithDefaultValuesOnlyByName(string itemName, ref string[] attrNameList, ref int[] attrIDList, ref string[] attrDisplayNameList, ref string[] attrDefaultValueList);

        int GetItemByTableName(string tableName);

        string GetItemData(string itemName, string itemData, bool retrieveItem);

        string GetItemDataByAttrID(int attrID, string itemData);

        string GetItemDataByID(int itemID, string itemData, bool retrieveItem);

        int GetItemDisplayedRelations(int lItemID, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList);

        int GetItemPrimaryKey(string itemName, ref string[] itemPk);

        int GetItemRelations(int lItemID, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList);

        int GetItemRelationsEX(int lItemID, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList);

        /// <summary>
        /// Returns the error text as a string, separate from the int and string results of the
        /// other calls.
        /// </summary>
        string GetLastError();

        int GetRelatedEntitiesForItem(string itemName, ref string[] entityList);

        int GetRelatedEntitiesForItemByID(int itemID, ref string[] entityList);

        string GetRelatedItem(int lItemID, int lRelID);

        string GetRelatedItemByAttrID(int lItemID, int lRelID, int lAttrID);

        string GetRelatedItemByAttrIDEX(int lItemID, int lRelID, int lAttrID);

        int GetRelatedItemByItemID(int lItemID, int lRelID);

        string GetRelationData(string relName, string RelData);

        string GetRelationDataByRelID(int lRelID, string relData);

        int GetTablePrimaryKey(string tableName, ref string[] tablePk);

        /// <summary>
        /// The Move methods take no arguments and return a bool, so each call shifts a position
        /// kept inside the implementation rather than one passed in by the caller.
        /// </summary>
        bool MoveNextAttr();

        bool MoveNextColumn();

        bool MovePrevAttr();

        bool MovePrevColumn();

        int RetrieveItem(string itemName);

        int RetrieveItemByID(int itemID);

        int RetrieveTable(string tableName);

        int GetColumnNamesList(string tableName, ref string[] columnList);

        int GetRelatedTablesExcludeSemi(int itemID, ref string[] entityList);

        int GetFullRelatedTablesExcludeSemi(int itemID, ref string[] entityList);

        int GetAttributeNumberByName(string attrName);

        /// <summary>
        /// Returns a sequence of ids for the attribute number instead of filling a ref array.
        /// </summary>
        IEnumerable<int> GetEntitiesIdByAttributeNumber(int attrNumber);

        IEnumerable<int> GetItemIdByAttributeNumber(int attrNumber);

        int GetDependsOnAttrListByAttributionId(int attributionId, ref int[] attrList);

        int OpenConnection(string dBms, string logName, string logPass, string server, string szDatabase);

        /// <summary>
        /// Extends the five-argument overload with plant, area, unit, user name and two project
        /// ids.
        /// </summary>
        int OpenConnection(string dbms, string logName, string logPass, string server, string database, string plant, string area, string unit, string userName, string engProjId, string projId);

        int CloseConnection();

        string GetViewTableSourceQuery(int attributeId);

        /// <summary>
        /// Enumeration lookups keyed by uniqueAttsID plus entity name, rather than by attrID alone
        /// as in the earlier enum-data methods.
        /// </summary>
        string GetAttrEnumDataByEnumIndexAndUniqueAttsId(int uniqueAttsID, string entityName, string enumIndex, string enumData);

        string GetAttrEnumDataByEnumTextAndUniqueAttsId(int uniqueAttsID, string entityName, string enumIndex, string enumData);

        string GetMetaAttributeDataByName(string attributeName, string attrData);

        string GetMetaAttributeDataByNumber(int attributeNumber, string attrData);

        string GetEntityDataByName(string entityName, string entityData);

        string GetEntityDataByEntityNumber(int entityNumber, string entityData);

        string GetAttrNameByAttrDisplayName(string itemName, string attrDisplayName);

        int GetItemAttributeIdByAttributionId(int attributionId);

        string GetEnumerationListNameByAttrId(int attrId);

        /// <summary>
        /// The withItems flag is forwarded to the implementation; the same flag appears on the
        /// hierarchy query below, which selects lists by name.
        /// </summary>
        IEnumerable<IEnumerationList> GetEnumerationLists(bool withItems);

        IEnumerable<IEnumerationList> GetEnumerationListHierarchyByName(string name, bool withItems);
    }
}
