/*
 * Checks the item level of the sample dictionary: which items and tables are listed, an item's
 * fact fields and the SQL that reads one row of it, and the attribute lists each method writes.
 * Outputs are read by slot index, so these assertions pin which slot each method fills.
 */
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J2 to J4: the dictionary's items and tables, the facts of an item, its attributes.</summary>
    [Collection("dictionary")]
    public class ItemTests
    {
        [Fact]
        public void ListsTheDisplayedItemsAndAllTables()
        {
            // Only the three displayed items are listed, while the table list below also holds the
            // lookup tables and LOOP_V.
            var (items, itemArgs) = Call("GetDDItemList");
            Assert.Equal(1, items);
            Assert.Equal(new[] { "Loop", "Component", "Component Spec" }, (string[])itemArgs[0]);

            var (tables, tableArgs) = Call("GetDDTableList");
            Assert.Equal(1, tables);
            Assert.Equal(new[] { "LOOP", "COMPONENT", "COMPONENT_SPEC", "MANUFACTURER", "MODEL", "LOOP_V" }, (string[])tableArgs[0]);

            var (tablesEx, tableExArgs) = Call("GetDDTableListEX");
            Assert.Equal(1, tablesEx);
            // The EX form lists the same names in slot 0 and adds each table's description in slot
            // 1.
            Assert.Equal((string[])tableArgs[0], (string[])tableExArgs[0]);
            Assert.Equal("Instrument loops", ((string[])tableExArgs[1])[0]);
            Assert.Equal("Manufacturer models", ((string[])tableExArgs[1])[4]);
        }

        [Fact]
        public void AnswersTheFactsOfAnItemItsKeyAndItsSql()
        {
            // The item name is given in lower case, since lookup by name ignores case.
            string Data(string what) => (string)Call("GetItemData", "component", what, false).Result;

            Assert.Equal("Component", Data("NAME"));
            Assert.Equal("2", Data("ID"));
            Assert.Equal("Instrument", Data("DESCRIPTION"));
            Assert.Equal("COMPONENT", Data("BASETABLE"));
            // The count is 10, while the SQL below selects 9 columns. The tenth attribute,
            // LOOP.LOOP_NAME, comes from the loop table through a relation and is not part of the
            // row SQL.
            Assert.Equal("10", Data("ATTRIBUTECOUNT"));
            Assert.Equal("T", Data("DISPLAY"));
            Assert.Equal("CMPNT_NAME", Data("NAMECOLUMN"));
            Assert.Equal("CMP", Data("MARKER"));
            string sql = Data("SQL");
            Assert.Equal("SELECT A.CMPNT_ID, A.CMPNT_NAME, A.CMPNT_LOOP_ID, A.CMPNT_FUNC_TYPE, A.CMPNT_MFR_ID, A.CMPNT_MODEL_ID, " +
                         "A.CMPNT_RANGE_MAX, A.CMPNT_RANGE_UOM, A.CMPNT_LOOP_REF FROM COMPONENT A WHERE A.CMPNT_ID = ?", sql);
            // The first column is CMPNT_ID, so component 2's row reads back as "2".
            Assert.Equal(new[] { "2" }, Select(sql, 2));

            Assert.Equal("Loop", Call("GetItemDataByID", 1, "NAME", false).Result);
            // Component Spec has no name column, so it answers an empty string.
            Assert.Equal(string.Empty, Call("GetItemDataByID", 3, "NAMECOLUMN", false).Result);
            Assert.Equal("Component", Call("GetItemDataByAttrID", 12, "NAME").Result);
            Assert.Equal(3, Call("GetItemByTableName", "COMPONENT_SPEC").Result);
            Assert.Equal(2, Call("GetItemAttributesCount", "Loop").Result);
            var (pk, pkArgs) = Call("GetItemPrimaryKey", "Component Spec");
            Assert.Equal(1, pk);
            // The key's column names land in slot 1, while slot 0 keeps the item name passed in.
            Assert.Equal(new[] { "SPEC_CMPNT_ID" }, (string[])pkArgs[1]);
        }

        [Fact]
        public void ListsTheAttributesOfAnItem()
        {
            var (byName, byNameArgs) = Call("GetItemAttrList", "Loop");
            Assert.Equal(1, byName);
            Assert.Equal(new[] { "LOOP_ID", "LOOP_NAME" }, (string[])byNameArgs[1]);

            var (byId, byIdArgs) = Call("GetItemAttrListByID", 3);
            Assert.Equal(1, byId);
            Assert.Equal(new[] { "SPEC_CMPNT_ID", "SPEC_MATERIAL" }, (string[])byIdArgs[1]);

            var (ex, exArgs) = Call("GetItemAttrListEX", "Component Spec");
            Assert.Equal(1, ex);
            Assert.Equal(new[] { "Component Id", "Material" }, (string[])exArgs[2]);
            // The EX list puts display names in slot 2 and attribute ids in slot 3.
            Assert.Equal(new[] { 13, 14 }, (int[])exArgs[3]);

            var (byIdEx, byIdExArgs) = Call("GetItemAttrListByIDEX", 2);
            Assert.Equal(1, byIdEx);
            Assert.Equal(10, ((int[])byIdExArgs[3]).Length);
            // Index 9 is the last of the ten, and this related column is named together with its
            // table.
            Assert.Equal("LOOP.LOOP_NAME", ((string[])byIdExArgs[1])[9]);

            // only the item's own attributes (path 0) that have a default value
            foreach (var (method, item) in new[] { ("GetItemAttrListWithDefaultValuesOnly", (object)2), ("GetItemAttrListWithDefaultValuesOnlyByName", "Component") })
            {
                // The by-id and by-name forms fill the same slots 1 to 4 with names, attribute
                // ids, display names and defaults. The (object) cast gives the tuple array one
                // element type.
                var (defaults, args) = Call(method, item);
                Assert.Equal(1, defaults);
                Assert.Equal(new[] { "CMPNT_FUNC_TYPE", "CMPNT_RANGE_MAX" }, (string[])args[1]);
                Assert.Equal(new[] { 6, 9 }, (int[])args[2]);
                Assert.Equal(new[] { "Function Type", "Range Max" }, (string[])args[3]);
                Assert.Equal(new[] { "FT", "100" }, (string[])args[4]);
            }
            // SPEC_MATERIAL's default is only spaces: no default
            Assert.Empty((string[])Call("GetItemAttrListWithDefaultValuesOnly", 3).Args[1]);
        }
    }
}
