/*
 * Keeps a data dictionary in memory and answers lookups from it. One process-wide instance fills
 * integer-keyed dictionaries of attributes, entities, items, relationships, lookup tables and code
 * lists when OpenConnection runs. That call has to come first, because the query methods index
 * these dictionaries directly, and a missing key turns into an exception. Most public methods log
 * start and end, then catch, log and rethrow any failure wrapped in MelradexBaseException; three
 * return -1 instead. The SQL-building methods take column, FROM and WHERE fragments from helper
 * calls, gather the table aliases, rewrite aliases in pairs, and join the parts into one statement
 * string.
 */
namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    #region

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Shared.Log;
    using Shared.MelradexException;

    #endregion

    /// <summary>
    ///     The melradex data dictionary.
    /// </summary>
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        #region Constants

        /// <summary>
        ///     The look up.
        /// </summary>
        private const string LookUp = "lookup";

        /// <summary>
        ///     The int.
        /// </summary>
        private const string Int = "int";

        /// <summary>
        ///     The number.
        /// </summary>
        private const string Number = "number";

        /// <summary>
        ///     The date.
        /// </summary>
        private const string Date = "date";

        /// <summary>
        ///     The date time.
        /// </summary>
        private const string DateTime = "datetime";
        #endregion

        #region static variables

        /// <summary>
        ///     The _instance.
        /// </summary>
        private static ISPIDataDictionary _instance;

        /// <summary>
        ///     The lock.
        /// </summary>
        private static readonly object Lock = new object();
        #endregion

        #region Constructors

        /// <summary>
        ///     Prevents a default instance of the <see cref="MelradexDataDictionary" /> class from being created.
        /// </summary>
        private MelradexDataDictionary()
        {
        }

        #endregion

        #region static functions

        /// <summary>
        ///     The instance.
        /// </summary>
        /// <returns>
        ///     The <see cref="ISPIDataDictionary" />.
        /// </returns>
        public static ISPIDataDictionary Instance
        {
            // Creates the instance lazily the first time it is read, and returns the same object
            // on every later read.
            get
            {
                // The null check and the construction happen together under the lock, so two
                // threads reading Instance at the same moment for the first time still get only
                // one object. The lock is taken on every read, not only the first.
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new MelradexDataDictionary();
                    }
                }

                // Reading the field after the lock is released is fine, because nothing in this
                // class sets _instance back to null.
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Gets the item collection.
        /// </summary>
        /// <value>
        /// The item collection.
        /// </value>
        public Dictionary<int, Item> ItemCollection { get; private set; }

        /// <summary>
        /// Gets the item attributions collection.
        /// </summary>
        /// <value>
        /// The item attributions collection.
        /// </value>
        public Dictionary<int, ItemAttributions> ItemAttributionsCollection { get; private set; }

        /// <summary>
        /// Gets the unique atts collection.
        /// </summary>
        /// <value>
        /// The unique atts collection.
        /// </value>
        public Dictionary<int, UniqueAtts> UniqueAttsCollection { get; private set; }

        /// <summary>
        /// Gets the attributes collection.
        /// </summary>
        /// <value>
        /// The attributes collection.
        /// </value>
        public Dictionary<int, Attributes> AttributesCollection { get; private set; }

        /// <summary>
        /// Gets the entities collection.
        /// </summary>
        /// <value>
        /// The entities collection.
        /// </value>
        public Dictionary<int, Entities> EntitiesCollection { get; private set; }

        /// <summary>
        /// Gets the source dest object rels collection.
        /// </summary>
        /// <value>
        /// The source dest object rels collection.
        /// </value>
        public Dictionary<int, SourceDestObjectRels> SourceDestObjectRelsCollection { get; private set; }

        /// <summary>
        /// Gets the correlatts collection.
        /// </summary>
        /// <value>
        /// The correlatts collection.
        /// </value>
        public Dictionary<int, Correlatts> CorrelattsCollection { get; private set; }

        /// <summary>
        /// Gets the filtered relationship collection.
        /// </summary>
        /// <value>
        /// The filtered relationship collection.
        /// </value>
        public Dictionary<int, FilteredRelationship> FilteredRelationshipCollection { get; private set; }

        /// <summary>
        /// Gets the relationships collection.
        /// </summary>
        /// <value>
        /// The relationships collection.
        /// </value>
        public Dictionary<int, Relationships> RelationshipsCollection { get; private set; }

        /// <summary>
        /// Gets the look up tables collection.
        /// </summary>
        /// <value>
        /// The look up tables collection.
        /// </value>
        public Dictionary<int, LookupTables> LookupTablesCollection { get; private set; }

        /// <summary>
        /// Gets the enumerations collection.
        /// </summary>
        /// <value>
        /// The enumerations collection.
        /// </value>
        public Dictionary<int, Enumerations> EnumerationsCollection { get; private set; }

        /// <summary>
        /// Gets the code lists collection.
        /// </summary>
        /// <value>
        /// The code lists collection.
        /// </value>
        public Dictionary<KeyValuePair<int, string>, CodeLists> CodeListsCollection { get; private set; }

        /// <summary>
        ///     The open connection.
        /// </summary>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int OpenConnection()
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                // Loads every collection in a fixed sequence inside one try. If any load throws,
                // the later loads are skipped, and the collections already filled stay filled, so
                // the dictionary can be left partly loaded. The caller then sees only the wrapped
                // MelradexBaseException.
                this.LoadAttributesCollection();
                this.LoadEntitiesCollection();
                this.LoadItemCollection();
                this.LoadUniqueAttsCollection();
                this.LoadCorrelattsCollection();
                this.LoadRelationshipsCollection();
                this.LoadFilteredRelationshipCollection();
                this.LoadSourceDestObjectRelsCollection();
                this.LoadItemAttributionsCollection();
                this.LoadLookupTablesCollection();
                this.LoadEnumerationsCollection();
                this.LoadCodeslistCollection();
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("OpenConnection Exception: ", ex);
                throw new MelradexBaseException("OpenConnection Exception: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            // The method returns 1 only on success; on failure it throws and never returns a
            // value.
            return 1;
        }

        /// <summary>
        ///     The close connection.
        /// </summary>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int CloseConnection()
        {
            MELRADEXLogger.LogStartMethod();
            int val = 0;
            try
            {
                // Closing is handed to Dispose. The initial 0 in val can never reach the caller,
                // because a failure in Dispose is rethrown as MelradexBaseException rather than
                // returned.
                this.Dispose();
                val = 1;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("CloseConnection failed: ", ex);
                throw new MelradexBaseException("CloseConnection failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return val;
        }

        /// <summary>
        ///     The get child item by item id.
        /// </summary>
        /// <param name="itemId">
        ///     The item id.
        /// </param>
        /// <param name="relId">
        ///     The rel id.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int GetChildItemByItemID(int itemId, int relId)
        {
            MELRADEXLogger.LogStartMethod();
            int val;
            try
            {
                // The result comes only from the relation found under relId. A relId that is not
                // in SourceDestObjectRelsCollection throws KeyNotFoundException, which reaches the
                // caller wrapped.
                val = this.SourceDestObjectRelsCollection[relId].ChildItemId;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetChildItemByItemID failed: ", ex);
                throw new MelradexBaseException("GetChildItemByItemID failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return val;
        }

        /// <summary>
        ///     The get related item by item id.
        /// </summary>
        /// <param name="itemId">
        ///     The item id.
        /// </param>
        /// <param name="relId">
        ///     The rel id.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int GetRelatedItemByItemID(int itemId, int relId)
        {
            MELRADEXLogger.LogStartMethod();
            int value;
            try
            {
                SourceDestObjectRels sourceDestObjRel = this.SourceDestObjectRelsCollection[relId];
                // Returns the other end of the relation. For a relation with parent 5 and child 9,
                // itemId 9 gives 5 and itemId 5 gives 9. Any itemId that is not the child, such as
                // 7, also gives the child, 9.
                value = (sourceDestObjRel.ChildItemId == itemId) ? sourceDestObjRel.ParentItemId : sourceDestObjRel.ChildItemId;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedItemByItemID failed: ", ex);
                throw new MelradexBaseException("GetRelatedItemByItemID failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return value;
        }

        /// <summary>
        ///     The get related tables exclude semi.
        /// </summary>
        /// <param name="itemID">
        ///     The item id.
        /// </param>
        /// <param name="entityList">
        ///     The Entity list.
        /// </param>
        public void GetRelatedTablesExcludeSemi(int itemID, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                var relatedTables = new List<string>();

                // The query is deferred and is evaluated inside the AddRange below. It keeps
                // relations where the item is the parent and Rel_Type contains "COMPLEMENT" as an
                // exact, case-sensitive substring.
                IEnumerable<SourceDestObjectRels> query = from x in this.SourceDestObjectRelsCollection.Values where x.ParentItemId == itemID && !string.IsNullOrEmpty(x.Rel_Type) && x.Rel_Type.Contains("COMPLEMENT") select x;

                // If no base table is found, entityList is not assigned, so the caller's array
                // comes back unchanged.
                string baseTable = this.GetBaseTableForItem(itemID);
                if (!string.IsNullOrEmpty(baseTable))
                {
                    relatedTables.Add(baseTable);
                    // Each matching child item is mapped to its source entity number, and that
                    // number is used again as the key into EntitiesCollection to read the name.
                    // The base table stays first, and duplicate names are kept.
                    relatedTables.AddRange(from row in query select this.EntitiesCollection[this.GetBaseTableIdForItem(row.ChildItemId)].Entity_Name);

                    entityList = relatedTables.ToArray();
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedTablesExcludeSemi failed: ", ex);
                throw new MelradexBaseException("GetRelatedTablesExcludeSemi failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        ///     Gets the full related tables exclude semi.
        /// </summary>
        /// <param name="itemID">The item identifier.</param>
        /// <param name="entityList">The entity list.</param>
        public void GetFullRelatedTablesExcludeSemi(int itemID, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                var fullList = new List<string>();
                var relatedTables = new List<string>();
                // Unlike GetRelatedTablesExcludeSemi, this query matches relations where the item
                // is either the parent or the child. The COMPLEMENT filter is the same.
                IEnumerable<SourceDestObjectRels> query = from x in this.SourceDestObjectRelsCollection.Values where (x.ParentItemId == itemID || x.ChildItemId == itemID) && !string.IsNullOrEmpty(x.Rel_Type) && x.Rel_Type.Contains("COMPLEMENT") select x;

                string baseTable = this.GetBaseTableForItem(itemID);
                if (!string.IsNullOrEmpty(baseTable))
                {
                    fullList.Add(baseTable);
                    // Table names from both ends of every matching relation are added, so the
                    // item's own table can appear among them. The loop below removes those
                    // repeats.
                    relatedTables.AddRange(from row in query select this.EntitiesCollection[this.GetBaseTableIdForItem(row.ChildItemId)].Entity_Name);

                    relatedTables.AddRange(from row in query select this.EntitiesCollection[this.GetBaseTableIdForItem(row.ParentItemId)].Entity_Name);

                    // Names are added to fullList in first-seen order, after the base table.
                    // Example: base A, relation 1 with parent A and child B, relation 2 with
                    // parent C and child A. The children give [B, A] and the parents give [A, C],
                    // so relatedTables is [B, A, A, C] and the result is [A, B, C].
                    foreach (string eachTable in relatedTables)
                    {
                        if (!fullList.Contains(eachTable))
                        {
                            fullList.Add(eachTable);
                        }
                    }

                    // The array is assigned only when a base table exists; otherwise the caller's
                    // array is left as it was.
                    entityList = fullList.ToArray();
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetFullRelatedTablesExcludeSemi failed: ", ex);
                throw new MelradexBaseException("GetFullRelatedTablesExcludeSemi failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return;
        }

        /// <summary>
        ///     The get base table id for item.
        /// </summary>
        /// <param name="itemID">
        ///     The item id.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        private int GetBaseTableIdForItem(int itemID)
        {
            MELRADEXLogger.LogStartMethod();
            int result;
            try
            {
                // Makes two lookups: the item's SourceTable is used as the key into
                // EntitiesCollection, and that entity's Entity_Number is returned. An unknown item
                // or entity throws and is wrapped here. Callers that also wrap end up with a
                // MelradexBaseException nested inside another.
                result = this.EntitiesCollection[this.ItemCollection[itemID].SourceTable].Entity_Number;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetBaseTableIdForItem failed: ", ex);
                throw new MelradexBaseException("GetBaseTableIdForItem failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return result;
        }

        /// <summary>
        ///     The get related tables for item.
        /// </summary>
        /// <param name="itemID">
        ///     The item id.
        /// </param>
        /// <param name="entityList">
        ///     The Entity list.
        /// </param>
        public void GetRelatedTablesForItem(int itemID, ref string[] entityList)
        {
            MELRADEXLogger.LogStartMethod();
            var relatedTables = new List<string>();
            try
            {
                // Has no Rel_Type filter, unlike the ExcludeSemi variants: every relation whose
                // parent is the item counts.
                IEnumerable<SourceDestObjectRels> query = from x in this.SourceDestObjectRelsCollection.Values where x.ParentItemId == itemID select x;

                string baseTable = this.GetBaseTableForItem(itemID);
                if (!string.IsNullOrEmpty(baseTable))
                {
                    relatedTables.Add(baseTable);

                    // Goes two levels down. For each child it adds the child's table, then the
                    // tables of that child's own children. Example: X is the parent of Y, and Y is
                    // the parent of Z and W, giving X's table, Y's, then Z's and W's in collection
                    // enumeration order. Repeats are not removed.
                    foreach (SourceDestObjectRels row in query)
                    {
                        relatedTables.Add(this.EntitiesCollection[this.GetBaseTableIdForItem(row.ChildItemId)].Entity_Name);

                        relatedTables.AddRange(from x in this.SourceDestObjectRelsCollection.Values where x.ParentItemId == row.ChildItemId select this.EntitiesCollection[this.GetBaseTableIdForItem(x.ChildItemId)].Entity_Name);
                    }

                    // entityList is replaced only when the item has a base table; otherwise it
                    // comes back unchanged.
                    entityList = relatedTables.ToArray();
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelatedTablesForItem failed: ", ex);
                throw new MelradexBaseException("GetRelatedTablesForItem failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        ///     The get entity attr list by id ex.
        /// </summary>
        /// <param name="entityNumber">
        ///     The entity number.
        /// </param>
        /// <param name="uniqueAttsNameList">
        ///     The unique atts name list.
        /// </param>
        /// <param name="uniqueAttsDisplayNameList">
        ///     The unique atts display name list.
        /// </param>
        /// <param name="uniqueAttsIdList">
        ///     The id list.
        /// </param>
        /// <param name="attributeNumberList">
        ///     The attribute number.
        /// </param>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public void GetEntityAttrListByIDEX(int entityNumber, ref string[] uniqueAttsNameList, ref string[] uniqueAttsDisplayNameList, ref int[] uniqueAttsIdList, ref int[] attributeNumberList)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                var uniqueAttsAttrNameList = new List<string>();
                var uniqueAttsAttrDisplayNameList = new List<string>();
                var uniqueAttsIDList = new List<int>();
                var uniqueAttsAttrNumberList = new List<int>();
                // The Select lambda appends to four parallel lists, so entry i of each list
                // belongs to the same unique attribute. ToArray forces the lambda to run for every
                // matching row before Any checks whether there was at least one.
                if (this.UniqueAttsCollection.Values.Where(row => row.Entity_Number == entityNumber).Select(row => { uniqueAttsAttrNameList.Add(row.Unique_Name); uniqueAttsAttrDisplayNameList.Add(row.Display_Name); uniqueAttsIDList.Add(row.Id); uniqueAttsAttrNumberList.Add(row.Attribute_Number); return row; }).ToArray().Any())
                {
                    // The four ref arrays are replaced together and only when the entity has
                    // unique attributes. With no match, the caller's arrays stay as passed, and no
                    // end-of-method log is written on any path.
                    uniqueAttsNameList = uniqueAttsAttrNameList.ToArray();
                    uniqueAttsDisplayNameList = uniqueAttsAttrDisplayNameList.ToArray();
                    uniqueAttsIdList = uniqueAttsIDList.ToArray();
                    attributeNumberList = uniqueAttsAttrNumberList.ToArray();
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetEntityAttrListByIDEX Exception ", ex);
                throw new MelradexBaseException("GetEntityAttrListByIDEX Exception: ", ex);
            }
        }

        /// <summary>
        ///     The get item attributes count.
        /// </summary>
        /// <param name="itemName">
        ///     The item name.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int GetItemAttributesCount(string itemName)
        {
            MELRADEXLogger.LogStartMethod();
            int val = 0;
            try
            {
                // Matches on the exact, case-sensitive Name. If two items share a name, the one
                // met first while enumerating the dictionary is used.
                Item item = (from c in this.ItemCollection.Values where c.Name == itemName select c).FirstOrDefault();

                // An unknown item name gives 0 instead of throwing, so a count of 0 does not tell
                // an item with no attributions apart from a missing item.
                if (item != null)
                {
                    val = item.ItemAttributionsList.Count();
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributesCount failed: ", ex);
                throw new MelradexBaseException("GetItemAttributesCount failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return val;
        }

        /// <summary>
        ///     The is item view table.
        /// </summary>
        /// <param name="attributeDatatype">
        ///     The attribute datatype.
        /// </param>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public bool IsItemViewTable(string attributeDatatype)
        {
            bool result = false;
            // A lookup datatype is a string of the form "L" followed by a lookup table id. For
            // example, "L12" looks up table 12 and returns true only when its AppSchema is exactly
            // "SPIVIEW". A null, empty or non-"L" string gives false.
            if (!string.IsNullOrEmpty(attributeDatatype) && attributeDatatype[0].Equals('L'))
            {
                // This method has no try block, so a bad suffix is not wrapped. "Lx", or a bare
                // "L", makes Convert.ToInt32 throw FormatException straight to the caller.
                int constraint = Convert.ToInt32(attributeDatatype.Substring(1));
                LookupTables lookupTableVal;
                if (this.LookupTablesCollection.TryGetValue(constraint, out lookupTableVal))
                {
                    // An id that is not in LookupTablesCollection leaves the result false.
                    result = lookupTableVal.AppSchema.Equals("SPIVIEW");
                }
            }

            return result;
        }

        /// <summary>
        ///     The get table list.
        /// </summary>
        /// <param name="tableName">
        ///     The table name.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int GetTableList(ref string[] tableName)
        {
            MELRADEXLogger.LogStartMethod();
            int val = 0;
            try
            {
                var tableListStr = new List<string>();
                // Names come out in the dictionary's enumeration order, with no sorting.
                foreach (Entities data in this.EntitiesCollection.Values)
                {
                    tableListStr.Add(data.Entity_Name);
                }

                // Returns 1 and replaces tableName only when at least one entity exists. With an
                // empty collection it returns 0 and leaves the caller's array alone.
                if (tableListStr.Any())
                {
                    tableName = tableListStr.ToArray();
                    val = 1;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetTableList failed: ", ex);
                throw new MelradexBaseException("GetTableList failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return val;
        }

        /// <summary>
        ///     The get table list ex.
        /// </summary>
        /// <param name="tableName">
        ///     The table name.
        /// </param>
        /// <param name="tableDescription">
        ///     The table description.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int GetTableListEx(ref string[] tableName, ref string[] tableDescription)
        {
            MELRADEXLogger.LogStartMethod();
            int val = 0;
            try
            {
                var tableListStr = new List<string>();
                var tableListStrDescription = new List<string>();
                // Names and descriptions are appended in the same pass, so the two output arrays
                // stay aligned by index.
                foreach (Entities data in this.EntitiesCollection.Values)
                {
                    tableListStr.Add(data.Entity_Name);
                    tableListStrDescription.Add(data.Entity_Description);
                }

                // As in GetTableList, both arrays are replaced and 1 is returned only when there
                // is at least one entity.
                if (tableListStr.Any())
                {
                    tableName = tableListStr.ToArray();
                    tableDescription = tableListStrDescription.ToArray();
                    val = 1;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetTableListEx failed: ", ex);
                throw new MelradexBaseException("GetTableListEx failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return val;
        }

        /// <summary>
        ///     The get table pk list.
        /// </summary>
        /// <param name="tableName">
        ///     The table name.
        /// </param>
        /// <param name="tablePk">
        ///     The table pk.
        /// </param>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public void GetTablePkList(string tableName, ref string[] tablePk)
        {
            MELRADEXLogger.LogStartMethod();
            try
            {
                var attributeList = new List<string>();
                // Entity_Name is compared with the upper-cased input. So "orders" finds a stored
                // "ORDERS" but never a stored "Orders", and the upper-casing follows the current
                // culture. A null tableName throws and is wrapped.
                string primaryKey = (from data in EntitiesCollection.Values where data.Entity_Name.Equals(tableName.ToUpper()) select data.PrimaryKey).FirstOrDefault();

                // An unknown table, or an entity without a primary key, leaves tablePk unchanged.
                if (!string.IsNullOrEmpty(primaryKey) && !string.IsNullOrWhiteSpace(primaryKey))
                {
                    // PrimaryKey holds comma-separated attribute ids. For example, "12,15" yields
                    // the Attribute_Name of attribute 12 and then of attribute 15, in that order.
                    string[] pkIds = primaryKey.Split(',');
                    foreach (string strAttrId in pkIds)
                    {
                        // Convert.ToInt32 accepts spaces around each id, such as "12, 15". A
                        // non-numeric piece, or an id missing from AttributesCollection, throws
                        // and is wrapped.
                        attributeList.Add(this.AttributesCollection[Convert.ToInt32(strAttrId)].Attribute_Name);
                    }

                    tablePk = attributeList.ToArray();
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetTablePKList failed: ", ex);
                throw new MelradexBaseException("GetTablePKList failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        ///     The get table columns data.
        /// </summary>
        /// <param name="tableName">
        ///     The table name.
        /// </param>
        /// <param name="columnList">
        ///     The column list.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public int GetTableColumnsData(string tableName, ref string[] columnList)
        {
            MELRADEXLogger.LogStartMethod();
            int val;
            try
            {
                // Tries the item-based column lookup first.
                val = this.GetColumnsDataByItem(tableName, ref columnList);
                // The fallback to GetColumnDataEx runs only when the first call returned 0 and
                // columnList is null afterwards. A non-null array coming back from the first call
                // blocks the fallback, even when val is 0.
                if (columnList == null && val == 0)
                {
                    val = this.GetColumnDataEx(tableName, ref columnList);
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetTableColumnsData failed: ", ex);
                throw new MelradexBaseException("GetTableColumnsData failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return val;
        }

        /// <summary>
        ///     Gets the item with default values.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="AttrNameList">The attribute name list.</param>
        /// <param name="AttrIDList">The attribute identifier list.</param>
        /// <param name="AttrDisplayNameList">The attribute display name list.</param>
        /// <param name="AttrDefaultValueList">The attribute default value list.</param>
        /// <exception cref="Melradex.Shared.MelradexException.MelradexBaseException">
        /// </exception>
        public void GetItemAttrWithDefaultValues(int itemId, ref string[] AttrNameList, ref int[] AttrIDList, ref string[] AttrDisplayNameList, ref string[] AttrDefaultValueList)
        {
            MELRADEXLogger.LogStartMethod();
            var attrNameList = new List<string>();
            var attrIDList = new List<int>();
            var attrDisplayNameList = new List<string>();
            var attrDefaultValueList = new List<string>();
            try
            {
                int path;
                // The single path variable is shared across lambda calls, which works because the
                // rows are filtered one after another. Rows of the item count only when Path
                // parses as an integer no greater than zero. "0" and "-4" pass, while "2", "3_5",
                // or a null Path (TryParse returns false) are skipped.
                this.ItemAttributionsCollection.Values.Where(row => row.ItemId == itemId && int.TryParse(row.Path, out path) && path <= 0).Select(row =>
                {
                    // Of the filtered rows, only those whose attribute has a default value that is
                    // not blank go into the lists, so a default of "   " is left out.
                    if (!string.IsNullOrEmpty(row.Attribution.Attribute.Attribute_DefValue) && !string.IsNullOrWhiteSpace(row.Attribution.Attribute.Attribute_DefValue))
                    {
                        attrNameList.Add(row.Name);
                        attrIDList.Add(row.Id);
                        // A missing display name is reported as "-", which keeps all four lists
                        // the same length.
                        attrDisplayNameList.Add(string.IsNullOrEmpty(row.DisplayName) ? "-" : row.DisplayName);
                        attrDefaultValueList.Add(row.Attribution.Attribute.Attribute_DefValue);
                    }

                    return row;
                }).ToList();
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttrWithDefaultValues failed: ", ex);
                throw new MelradexBaseException("GetItemAttrWithDefaultValues failed: ", ex);
            }

            // Unlike most methods here, all four arrays are always assigned, and they are empty
            // when nothing matched.
            AttrNameList = attrNameList.ToArray();
            AttrIDList = attrIDList.ToArray();
            AttrDisplayNameList = attrDisplayNameList.ToArray();
            AttrDefaultValueList = attrDefaultValueList.ToArray();
            MELRADEXLogger.LogEndMethod();
        }

        /// <summary>
        ///     The get related item.
        /// </summary>
        /// <param name="itemID">
        ///     The item id.
        /// </param>
        /// <param name="relID">
        ///     The rel id.
        /// </param>
        /// <returns>
        ///     The <see cref="string" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public string GetRelatedItem(int itemID, int relID)
        {
            MELRADEXLogger.LogStartMethod();
            string sqlCondition = string.Empty;
            try
            {
                Item item = null;
                // An unknown relID returns the empty string without an exception.
                if (this.SourceDestObjectRelsCollection.ContainsKey(relID))
                {
                    SourceDestObjectRels relation;

                    if (this.SourceDestObjectRelsCollection.TryGetValue(relID, out relation))
                    {
                        // The item to report is the other end of the relation. If itemID is at
                        // neither end, item stays null and the result is empty. For a relation
                        // whose two ends are the same item, the child test comes first, so the
                        // parent item is picked.
                        if (relation.ChildItemId == itemID)
                        {
                            item = relation.ParentItem;
                        }
                        else if (relation.ParentItemId == itemID)
                        {
                            item = relation.ChildItem;
                        }

                        if (item != null)
                        {
                            // Qualifies each primary-key column of the other item's source table
                            // with the entity name. Table ORDERS with keys ID and LINE gives
                            // "ORDERS.ID" and "ORDERS.LINE", which are joined as
                            // "ORDERS.ID,ORDERS.LINE".
                            IEnumerable<string> tabWithKeys = from col in item.SourceTableEntity.PrimaryKeys select string.Format("{0}.{1}", item.SourceTableEntity.Entity_Name, col.Attribute_Name);

                            string selectColNames = string.Join(",", tabWithKeys);

                            // The format puts two spaces after the keyword, giving "SELECT
                            // ORDERS.ID,ORDERS.LINE". That select prefix is passed to
                            // GetRelatedItemSqlCondition, and its output is the method's result.
                            sqlCondition = this.GetRelatedItemSqlCondition(itemID, relID, string.Format("{0} {1}", "SELECT ", selectColNames));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetRelationID failed: ", ex);
                throw new MelradexBaseException("GetRelationID failed: ", ex);
            }

            MELRADEXLogger.LogEndMethod();
            return sqlCondition;
        }

        /// <summary>
        ///     The get first level rel attr.
        /// </summary>
        /// <param name="id">
        ///     The id.
        /// </param>
        /// <param name="attrNameList">
        ///     The attr name list.
        /// </param>
        /// <returns>
        ///     The <see cref="int" />.
        /// </returns>
        public int GetFirstLevelRelAttr(int id, ref string[] attrNameList)
        {
            MELRADEXLogger.LogStartMethod();
            int retVal = 0;
            try
            {
                var attrList = new List<string>();

                // A relation's Path is a list of relationship ids joined by '_', such as "3_-7". A
                // missing relation id throws here and is reported through the -1 return.
                string[] pathStrArray = this.SourceDestObjectRelsCollection[id].Path.Split('_');
                foreach (string pathStr in pathStrArray)
                {
                    // A piece that is not an integer throws FormatException, which also ends in
                    // -1.
                    int pathInt = Convert.ToInt32(pathStr);
                    if (pathInt > 0)
                    {
                        attrList.AddRange(from attrData in this.RelationshipsCollection[pathInt].SourceCoratt.Attributes.Values select attrData.Attribute_Name);
                    }
                    else
                    {
                        // Zero and negative pieces are filtered-relationship ids: the sign is
                        // dropped and the entry's RelationshipId is used. In "3_-7", 3 gives
                        // relationship 3's source attributes, and -7 gives filtered relationship
                        // 7, whose RelationshipId, say 11, gives relationship 11's source
                        // attributes. A piece of 0 looks up filtered relationship 0.
                        int realId = this.FilteredRelationshipCollection[pathInt * -1].RelationshipId;
                        attrList.AddRange(from attrData in this.RelationshipsCollection[realId].SourceCoratt.Attributes.Values select attrData.Attribute_Name);
                    }
                }

                // Returns 1 with the names, in path order and with repeats kept, when any were
                // found. With no names it returns 0 and leaves the caller's array as it was.
                if (attrList.Any())
                {
                    attrNameList = attrList.ToArray();
                    retVal = 1;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetFirstLevelRelAttr Error", ex);
                // Failures are not rethrown: the exception is logged, and -1 is the only signal
                // the caller gets.
                retVal = -1;
            }

            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        ///     The get related item by attr id.
        /// </summary>
        /// <param name="itemID">
        ///     The item id.
        /// </param>
        /// <param name="relID">
        ///     The rel id.
        /// </param>
        /// <param name="attrID">
        ///     The attr id.
        /// </param>
        /// <returns>
        ///     The <see cref="string" />.
        /// </returns>
        public string GetRelatedItemByAttrID(int itemID, int relID, int attrID)
        {
            MELRADEXLogger.LogStartMethod();
            string sqlCondition = string.Empty;
            string attribStrCol = string.Empty;
            string attribFrmClause = string.Empty;
            string attribWhereClause = string.Empty;

            string tmpAttribFrmClause = string.Empty;
            string tmpAttribWhereClause = string.Empty;
            string attribIfAliasClause = string.Empty;

            string exeSql;
            string tmpStr = string.Empty;
            string finalRow = string.Empty;
            string aliasName = string.Empty;
            string strFromClause;

            // GetAttrSQL fills a column list, a FROM fragment and a WHERE fragment for the
            // attribute. This method has no try block, so exceptions from here on reach the caller
            // unwrapped.
            this.GetAttrSQL(attrID, ref attribStrCol, ref attribFrmClause, ref attribWhereClause,false);
            // If any of the three fragments is empty, nothing is built and the empty string is
            // returned.
            if ((attribStrCol.Length > 0) && (attribFrmClause.Length > 0) && (attribWhereClause.Length > 0))
            {
                // Supplies the relation's side: a comma-separated table list, a join condition,
                // and an alias clause used further down for renaming.
                this.GetRelatedItemsCondition(itemID, relID, ref tmpAttribFrmClause, ref tmpAttribWhereClause, ref attribIfAliasClause);
                strFromClause = attribFrmClause;

                // Cuts off everything up to and including "FROM" plus the character after it. "
                // FROM A a, B b" becomes "A a, B b". The search is case-sensitive, so a lowercase
                // "from" is not found and the whole fragment is split.
                int pos = strFromClause.IndexOf("FROM");
                if (pos != -1)
                {
                    strFromClause = strFromClause.Substring(pos + "FROM".Length + 1);
                }

                bool more = true;
                do
                {
                    // Splits the table list at each comma. Every piece goes through FullTrim and
                    // is added to finalRow by AddUniqueString. The loop ends after the piece that
                    // has no comma.
                    pos = strFromClause.IndexOf(",");
                    if (pos == -1)
                    {
                        more = false;
                        tmpStr = strFromClause;
                    }
                    else
                    {
                        tmpStr = strFromClause.Substring(0, pos);
                        strFromClause = strFromClause.Substring(pos + 1);
                    }

                    tmpStr = FullTrim(tmpStr);
                    AddUniqueString(ref finalRow, tmpStr);
                }
                while (more);

                more = true;
                // The relation's table list is merged into the same finalRow in the same way, but
                // no FROM keyword is cut from this fragment first.
                strFromClause = tmpAttribFrmClause;

                do
                {
                    pos = strFromClause.IndexOf(",");
                    if (pos == -1)
                    {
                        more = false;
                        tmpStr = strFromClause;
                    }
                    else
                    {
                        tmpStr = strFromClause.Substring(0, pos);
                        strFromClause = strFromClause.Substring(pos + 1);
                    }

                    tmpStr = FullTrim(tmpStr);
                    AddUniqueString(ref finalRow, tmpStr);
                }
                while (more);

                more = true;
                strFromClause = " FROM ";

                // Drops the first and last characters of finalRow, then splits the rest on '!'
                // below. So finalRow is read as '!'-separated entries with one bracketing
                // character at each end. For example, "!A a!B b!" becomes "A a!B b".
                finalRow = finalRow.Substring(1);
                finalRow = finalRow.Substring(0, finalRow.Length - 1);

                do
                {
                    // Each entry is appended with ", ", so "A a!B b" builds " FROM A a, B b, ".
                    pos = finalRow.IndexOf("!");
                    if (pos == -1)
                    {
                        more = false;
                        aliasName = finalRow;
                    }
                    else
                    {
                        aliasName = finalRow.Substring(0, pos);
                        finalRow = finalRow.Substring(pos + 1);
                    }

                    strFromClause += aliasName;
                    strFromClause += ", ";
                }
                while (more);

                // Removes the trailing ", " left by the last pass of the loop.
                strFromClause = strFromClause.Substring(0, strFromClause.Length - 2);
                exeSql = attribWhereClause;
                // Joins the two conditions. If the attribute fragment already contains "WHERE",
                // the relation condition is added after " AND ", giving for example "WHERE a.ID =
                // 5 AND a.X = b.Y". Otherwise " WHERE " is put in front of the relation condition.
                pos = exeSql.IndexOf("WHERE");
                if (pos != -1)
                {
                    exeSql += " AND ";
                }
                else
                {
                    exeSql += " WHERE ";
                }

                exeSql += tmpAttribWhereClause;

                if (!attribIfAliasClause.Equals(string.Empty))
                {
                    // The alias clause is read as '!'-bracketed "old new" pairs. "!t1 t2!t2 t3!"
                    // splits into "", "t1 t2", "t2 t3" and "", and the loop visits only the inner
                    // two.
                    string[] testIfs = attribIfAliasClause.Split('!');
                    string curIf = string.Empty;

                    // Each inner entry must contain a space. An entry without one makes ifAlias[1]
                    // throw IndexOutOfRangeException.
                    for (int i = 1; i < testIfs.Length - 1; i++)
                    {
                        string[] ifAlias = testIfs[i].Split(' ');
                        string oldAlias = ifAlias[0];
                        string newAlias = ifAlias[1];
                        // Tokenizes the finished FROM clause on spaces. " FROM A a, B b" gives "",
                        // "FROM", "A", "a,", "B" and "b", which is why the scan starts at index 2.
                        string[] strToCheck = strFromClause.Split(' ');
                        int j;
                        int foundOldAlias = 0;
                        int specifiedMultiple = 0;
                        // Counts the tokens exactly equal to oldAlias once a trailing comma is
                        // removed, so "a," counts for alias "a", while "ab" is skipped even though
                        // it contains "a". Every match after the first also raises
                        // specifiedMultiple.
                        for (j = 2; j < strToCheck.Length; j++)
                        {
                            if (strToCheck[j].Contains(oldAlias))
                            {
                                // Removes the last character on the assumption that the comma is
                                // last in the token.
                                if (strToCheck[j].IndexOf(",") > 0)
                                {
                                    strToCheck[j] = strToCheck[j].Substring(0, strToCheck[j].Length - 1);
                                }

                                strToCheck[j] = strToCheck[j].Trim();
                                if (strToCheck[j] == oldAlias)
                                {
                                    foundOldAlias++;
                                    if (foundOldAlias > 1)
                                    {
                                        specifiedMultiple = specifiedMultiple + 1;
                                    }
                                }
                            }
                        }

                        // The right side is the number of tokens after FROM minus the repeated
                        // matches. For tokens A, a, B, b that is 6 - 2 = 4, and alias "a", found
                        // once, gives 1 < 4, so the rename runs. When the alias is not found at
                        // all, the count is 0 and the rename still runs.
                        if (foundOldAlias < strToCheck.Length - 2 - specifiedMultiple)
                        {
                            if (curIf == string.Empty)
                            {
                                curIf = oldAlias;
                            }

                            // The renames chain together. The first pass works from the first old
                            // alias, and each later pass works from the alias set by the previous
                            // one. With "!t1 t2!t2 t3!", the column list goes through
                            // ReplaceFirstInst with t1 to t2, then with t2 to t3.
                            attribStrCol = this.ReplaceFirstInst(attribStrCol, curIf, newAlias);
                            curIf = newAlias;
                        }
                    }
                }

                // The parts are joined with no separator, so each must carry its own spacing. The
                // FROM part starts with " FROM ", and the WHERE part is the attribute fragment
                // followed by the relation condition.
                sqlCondition = attribStrCol + strFromClause + exeSql;
            }

            MELRADEXLogger.LogEndMethod();
            return sqlCondition;
        }

        /// <summary>
        ///     The get related item by attr idex.
        /// </summary>
        /// <param name="itemID">
        ///     The item id.
        /// </param>
        /// <param name="relID">
        ///     The rel id.
        /// </param>
        /// <param name="attrID">
        ///     The attr id.
        /// </param>
        /// <returns>
        ///     The <see cref="string" />.
        /// </returns>
        /// <exception cref="MelradexBaseException">
        /// </exception>
        public string GetRelatedItemByAttrIdex(int itemID, int relID, int attrID)
        {
            MELRADEXLogger.LogStartMethod();
            string attribStrCol = string.Empty;
            string attribFrmClause = string.Empty;
            string attribWhereClause = string.Empty;
            string tmpAttribFrmClause = string.Empty;
            string tmpAttribWhereClause = string.Empty;
            string attribIfAliasClause = string.Empty;
            string tmpStr = string.Empty;
            string finalRow = string.Empty;
            string aliasName = string.Empty;
            string strFromClause = string.Empty;
            string exeSql = string.Empty;
            // Builds the same statement as GetRelatedItemByAttrID, with one more alias rewrite
            // inside the WHERE fragment. This first call is outside the try, so its exceptions are
            // not wrapped.
            this.GetAttrSQL(attrID, ref attribStrCol, ref attribFrmClause, ref attribWhereClause,false);

            // When any fragment is empty, the method returns the empty string at the end, and no
            // end-of-method log is written on that path.
            if ((attribStrCol.Length > 0) && (attribFrmClause.Length > 0) && (attribWhereClause.Length > 0))
            {
                // From here to the alias loop, any exception is logged and rethrown as
                // MelradexBaseException, unlike the sibling method.
                try
                {
                    // Fills the relation's table list, join condition and alias clause, used below
                    // exactly as in GetRelatedItemByAttrID.
                    this.GetRelatedItemsCondition(itemID, relID, ref tmpAttribFrmClause, ref tmpAttribWhereClause, ref attribIfAliasClause);
                    strFromClause = attribFrmClause;
                    int pos = strFromClause.IndexOf("FROM");
                    if (pos != -1)
                    {
                        strFromClause = strFromClause.Substring(pos + "FROM".Length + 1);
                    }

                    bool more = true;
                    do
                    {
                        pos = strFromClause.IndexOf(",");
                        if (pos == -1)
                        {
                            more = false;
                            tmpStr = strFromClause;
                        }
                        else
                        {
                            tmpStr = strFromClause.Substring(0, pos);
                            strFromClause = strFromClause.Substring(pos + 1);
                        }

                        tmpStr = FullTrim(tmpStr);
                        AddUniqueString(ref finalRow, tmpStr);
                    }
                    while (more);

                    more = true;
                    strFromClause = tmpAttribFrmClause;

                    do
                    {
                        pos = strFromClause.IndexOf(",");
                        if (pos == -1)
                        {
                            more = false;
                            tmpStr = strFromClause;
                        }
                        else
                        {
                            tmpStr = strFromClause.Substring(0, pos);
                            strFromClause = strFromClause.Substring(pos + 1);
                        }

                        tmpStr = FullTrim(tmpStr);
                        AddUniqueString(ref finalRow, tmpStr);
                    }
                    while (more);

                    more = true;
                    strFromClause = " FROM ";

                    finalRow = finalRow.Substring(1);
                    finalRow = finalRow.Substring(0, finalRow.Length - 1);
                    do
                    {
                        pos = finalRow.IndexOf("!");
                        if (pos == -1)
                        {
                            more = false;
                            aliasName = finalRow;
                        }
                        else
                        {
                            aliasName = finalRow.Substring(0, pos);
                            finalRow = finalRow.Substring(pos + 1);
                        }

                        strFromClause += aliasName;
                        strFromClause += ", ";
                    }
                    while (more);

                    strFromClause = strFromClause.Substring(0, strFromClause.Length - 2);
                    exeSql = attribWhereClause;
                    pos = exeSql.IndexOf("WHERE");
                    // This rewrite happens only when the attribute fragment already has a WHERE,
                    // so the aliases it names match the relation's renamed tables before the join
                    // condition is appended.
                    if (pos != -1)
                    {
                        // Changing the alias
                        if (!attribIfAliasClause.Equals(string.Empty))
                        {
                            // Only the first pair of the clause is used here. "!t1 t2!" gives old
                            // "t1" and new "t2".
                            string[] oldIfAlias = attribIfAliasClause.Split('!');
                            string[] ifAlias = oldIfAlias[1].Split(' ');
                            string oldAlias = ifAlias[0];
                            string newAlias = ifAlias[1];
                            // Replace changes every "t1." in the fragment, so "WHERE t1.ID = 5"
                            // becomes "WHERE t2.ID = 5". A longer alias ending in the same text,
                            // such as "xt1.", is changed as well.
                            exeSql = exeSql.Replace(oldAlias + ".", newAlias + ".");
                        }

                        exeSql += " AND ";
                    }
                    else
                    {
                        exeSql += " WHERE ";
                    }

                    exeSql += tmpAttribWhereClause;
                    // The chained rename of the column list is the same as in
                    // GetRelatedItemByAttrID, including the token count against the FROM clause.
                    if (!attribIfAliasClause.Equals(string.Empty))
                    {
                        string[] testIfs = attribIfAliasClause.Split('!');
                        string curIf = string.Empty;

                        for (int i = 1; i < testIfs.Length - 1; i++)
                        {
                            string[] ifAlias = testIfs[i].Split(' ');
                            string oldAlias = ifAlias[0];
                            string newAlias = ifAlias[1];
                            string[] strToCheck = strFromClause.Split(' ');
                            int j;
                            int foundOldAlias = 0;
                            int specifiedMultiple = 0;
                            for (j = 2; j < strToCheck.Length; j++)
                            {
                                if (strToCheck[j].Contains(oldAlias))
                                {
                                    if (strToCheck[j].IndexOf(",") > 0)
                                    {
                                        strToCheck[j] = strToCheck[j].Substring(0, strToCheck[j].Length - 1);
                                    }

                                    strToCheck[j] = strToCheck[j].Trim();
                                    if (strToCheck[j] == oldAlias)
                                    {
                                        foundOldAlias++;
                                        if (foundOldAlias > 1)
                                        {
                                            specifiedMultiple = specifiedMultiple + 1;
                                        }
                                    }
                                }
                            }

                            if (foundOldAlias < strToCheck.Length - 2 - specifiedMultiple)
                            {
                                if (curIf == string.Empty)
                                {
                                    curIf = oldAlias;
                                }

                                attribStrCol = this.ReplaceFirstInst(attribStrCol, curIf, newAlias);
                                curIf = newAlias;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MELRADEXLogger.LogException("GetRelationID failed: ", ex);
                    throw new MelradexBaseException("GetRelationID failed: ", ex);
                }

                // The parts are joined with no separator: columns, then " FROM ..." and then the
                // WHERE part.
                string sqlCondition = attribStrCol + strFromClause + exeSql;
                MELRADEXLogger.LogEndMethod();
                return sqlCondition;
            }
            return string.Empty;
        }

        /// <summary>
        ///     Gets the item attribute uom identifier.
        /// </summary>
        /// <param name="itemAttributionID">The item attribution identifier.</param>
        /// <returns></returns>
        public int GetItemAttributeUomID(int itemAttributionID)
        {
            MELRADEXLogger.LogStartMethod();
            int retVal = 0;
            try
            {
                // Reads the unit-of-measure attribute number stored on this attribution's
                // attribute. An unknown itemAttributionID throws here and ends in -1.
                int attribUomID = this.ItemAttributionsCollection[itemAttributionID].Attribution.Attribute.Attribute_Uom;

                // A value of zero or less means there is no unit attribute, and the method returns
                // 0.
                if (attribUomID > 0)
                {
                    // Looks among the same item's attributions for the one built on the unit
                    // attribute, and returns that attribution's Id. For example, if attribution
                    // 40's attribute has Uom 17 and the item has attribution 52 on attribute 17,
                    // the result is 52. With no such attribution, FirstOrDefault yields null, .Id
                    // throws, and the result is -1.
                    retVal = (from row in this.ItemAttributionsCollection[itemAttributionID].Item.ItemAttributionsList where row.Attribution.Attribute_Number == attribUomID select row).FirstOrDefault().Id;
                }
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributeUomID Exception ", ex);
                // Any failure is logged and turned into -1 instead of being rethrown.
                retVal = -1;
            }

            MELRADEXLogger.LogEndMethod();
            return retVal;
        }

        /// <summary>
        /// Returns the raw unit attribute number, not the matching item attribution id that
        /// GetItemAttributeUomID returns. Any failure, such as an unknown itemAttributionID, gives
        /// -1.
        /// </summary>
        public int GetItemAttributeUom(int itemAttributionID)
        {
            MELRADEXLogger.LogStartMethod();
            int retVal = 0;
            try
            {
                // A stored Uom of -1 cannot be told apart from the failure value.
                retVal = this.ItemAttributionsCollection[itemAttributionID].Attribution.Attribute.Attribute_Uom;
            }
            catch (Exception ex)
            {
                MELRADEXLogger.LogException("GetItemAttributeUom Exception ", ex);
                retVal = -1;
            }

            MELRADEXLogger.LogEndMethod();
            return retVal;
        }
    }
}
