/*
 * Lower-level dictionary contract that exposes Dictionary collections of dictionary records, such
 * as items, attributes, entities, relationships, enumerations, lookups and code lists, keyed by
 * integer id. Many of its query methods share names and parameters with ISPIDataCoordinator, but
 * several return void and deliver results only through ref parameters. It also answers enum and
 * lookup type questions by attribute id or by name, and can walk a lookup table up to its parent
 * or down to its children. OpenConnection here takes no arguments, so any connection settings must
 * come from the implementation itself.
 */
namespace Melradex.DataModel.DataDictionary
{
    using System.Collections.Generic;

    public interface ISPIDataDictionary
    {
        int GetChildItemByItemID(int itemID, int relID);

        int GetItemDisplayedRelations(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList);

        int GetRelatedItemByItemID(int itemID, int relID);

        int GetFirstLevelRelAttr(int relID, ref string[] attrNameList);

        int GetItemRelationsEx(int itemId, ref string[] relationNameList, ref int[] relationIDList, ref int[] relatedItemIDList);

        string GetRelatedItem(int itemID, int relID);

        string GetRelatedItemByAttrID(int itemID, int relID, int attrID);

        string GetRelatedItemByAttrIdex(int itemID, int relID, int attrID);

        string GetAttrLookUpSql(int attrID);

        /// <summary>
        /// Returns nothing; the primary key names come back only through the itemPk ref array,
        /// whereas the coordinator's GetItemPrimaryKey also returns an int.
        /// </summary>
        void GetItemPkList(string itemName, ref string[] itemPk);

        void GetRelatedTablesExcludeSemi(int itemID, ref string[] entityList);

        void GetFullRelatedTablesExcludeSemi(int itemID, ref string[] entityList);

        void GetRelatedTablesForItem(int itemID, ref string[] entityList);

        /// <summary>
        /// Reports enum type as an int rather than a bool, like IsAttrLookupType below; the
        /// name-based IsEnumType and IsLookupType return bool.
        /// </summary>
        int IsAttrEnumType(int attrID);

        int GetAttrEnumByID(int attrID, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue);

        int GetAttrEnumFullByID(int attrID, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint);

        #region necessary initialization stuffs

        /// <summary>
        /// Takes no connection parameters, unlike the coordinator's overloads.
        /// </summary>
        int OpenConnection();

        int CloseConnection();

        int GetItemList(ref string[] itemList, ref int[] itemIDList, ref string[] itemDescList);

        int GetItemAttributesCount(string itemName);

        #endregion

        #region these methods are needed by others

        string GetItemName(int itemAttrID);

        string GetItemSql(int itemID);

        string GetAttrSQLByID(int itemAttrID);

        string GetAttrReferenceSql(int itemAttrID);

        string GetAttrReferenceToAttr(int itemAttrID);

        string GetAttrReferencedFromAttr(int itemAttrID);

        void GetItemAttrWithDefaultValues(int itemId, ref string[] AttrNameList, ref int[] AttrIDList, ref string[] AttrDisplayNameList, ref string[] AttrDefaultValueList);

        string GetAttrDataType(string attrName);

        #endregion

        void GetItemAttrListByIdex(int itemID, ref string[] AttrNameList, ref string[] AttrDisplayNameList, ref int[] AttrIDList);

        void GetTablePkList(string tableName, ref string[] tablePk);

        int GetTableColumnsData(string tableName, ref string[] columnList);

        int GetTableColumnsNames(string tableName, ref string[] columnList);

        /// <summary>
        /// Each collection is a get-only property holding a Dictionary keyed by an integer id.
        /// </summary>
        Dictionary<int, Item> ItemCollection { get; }
        Dictionary<int, ItemAttributions> ItemAttributionsCollection { get; }
        Dictionary<int, UniqueAtts> UniqueAttsCollection { get; }
        Dictionary<int, Attributes> AttributesCollection { get; }
        Dictionary<int, Entities> EntitiesCollection { get; }
        Dictionary<int, SourceDestObjectRels> SourceDestObjectRelsCollection { get; }
        Dictionary<int, Correlatts> CorrelattsCollection { get; }
        Dictionary<int, FilteredRelationship> FilteredRelationshipCollection { get; }
        Dictionary<int, LookupTables> LookupTablesCollection { get; }
        Dictionary<int, Enumerations> EnumerationsCollection { get; }
        /// <summary>
        /// Code lists use a composite KeyValuePair&lt;int, string&gt; key, so an entry is found
        /// only when both the int and the string match.
        /// </summary>
        Dictionary<KeyValuePair<int, string>, CodeLists> CodeListsCollection { get; }
        Dictionary<int, Relationships> RelationshipsCollection { get; }

        int GetTableList(ref string[] tableName);

        int GetTableListEx(ref string[] tableName, ref string[] tableDescription);

        /// <summary>
        /// This method returns the Uom ID
        /// </summary>
        int GetItemAttributeUomID(int itemAttributionID);

        /// <summary>
        /// Takes the same attribution id as GetItemAttributeUomID above; this method and
        /// GetItemAttributeUomType each return an int for that attribution.
        /// </summary>
        int GetItemAttributeUom(int itemAttributionID);

        int GetItemAttributeUomType(int itemAttributionID);

        void GetEntityAttrListByIDEX(int entityNumber, ref string[] uniqueAttsNameList, ref string[] uniqueAttsDisplayNameList, ref int[] uniqueAttsIdList, ref int[] attributeNumberList);

        int GetDependsOnAttrListByAttributionId(int attributionId, ref int[] attrList);

        bool IsItemViewTable(string attributeDatatype);

        string GetAttrLookUpAppSchema(int attributeNumber, string dataType);

        string GetAttributeDataByAttributeNumber(int attributeNumber, string attributeData);

        string GetAttrDataTypeByAttributeNumber(int attributeNumber);

        int IsAttrLookupType(int attrId);

        /// <summary>
        /// Returns the record itself, of the same types held in EnumerationsCollection and
        /// LookupTablesCollection, rather than an id.
        /// </summary>
        Enumerations GetEnumByAttrId(int attrId);

        LookupTables GetLookupByAttrId(int attrId);

        bool IsEnumType(string name);

        bool IsLookupType(string name);

        /// <summary>
        /// Name-based counterpart of GetAttrEnumFullByID: it fills the same six ref arrays,
        /// including codelistConstraint, for an enumeration chosen by name.
        /// </summary>
        int GetEnumValuesByName(string enumName, ref int[] codeListNumber, ref string[] codeListIndex, ref string[] codeListText, ref string[] codeListShortText, ref string[] codeListSortValue, ref int[] codelistConstraint);

        string GetLookupValuesSqlByName(string lookupName);

        /// <summary>
        /// A lookup table yields at most one parent object here and a sequence of children below,
        /// so the two methods walk the lookup hierarchy in opposite directions.
        /// </summary>
        LookupTables GetLookupParent(LookupTables lookup);

        IEnumerable<LookupTables> GetLookupChildren(LookupTables lookup);
    }
}
