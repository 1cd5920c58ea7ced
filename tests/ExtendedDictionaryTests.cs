using System.Linq;
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J5, J9, J10 and J12 on the extended dictionary: direct relations, self joins, a lookup keyed by text, rows that point at nothing.</summary>
    [Collection("extended dictionary")]
    public class ExtendedDictionaryTests
    {
        /// <summary>
        /// The generated SQL has no ORDER BY, so results with several rows are sorted before
        /// comparing.
        /// </summary>
        private static string[] Sorted(string sql, int key) => Select(sql, key).OrderBy(value => value).ToArray();

        [Fact]
        public void WritesSqlThatReachesARelatedItemDirectlyOrThroughASelfJoin()
        {
            // relation 4 is direct (path 0): the item's own table
            string direct = (string)Call("GetRelatedItem", 2, 4).Result;
            // Double spaces and the trailing space are part of the generated text, and these
            // asserts compare it exactly.
            Assert.Equal("SELECT  COMPONENT.CMPNT_ID FROM COMPONENT WHERE COMPONENT.CMPNT_ID = ? ", direct);
            Assert.Equal(new[] { "3" }, Select(direct, 3));
            // Both method names must produce the same SQL for the same arguments.
            foreach (string method in new[] { "GetRelatedItemByAttrID", "GetRelatedItemByAttrIDEX" })
            {
                string tagName = (string)Call(method, 5, 4, 4).Result;
                Assert.Equal("SELECT COMPONENT.CMPNT_NAME FROM COMPONENT  WHERE COMPONENT.CMPNT_ID = ? ", tagName);
                Assert.Equal(new[] { "102-FT-003" }, Select(tagName, 3));
            }

            // to another item of the same table the related rows are the alias's
            string sameLoop = (string)Call("GetRelatedItem", 2, 5).Result;
            Assert.Equal("SELECT  A.CMPNT_ID FROM COMPONENT, COMPONENT A WHERE COMPONENT.CMPNT_ID = ?  " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID", sameLoop);
            // The self join includes the given row itself: component 1's loop holds components 1
            // and 2.
            Assert.Equal(new[] { "1", "2" }, Sorted(sameLoop, 1));
            // to the item itself the given row is the alias's, and the table's rows are the related ones
            string neighbours = (string)Call("GetRelatedItem", 2, 8).Result;
            // Relation 8 reverses the roles of the plain table and alias A compared with relation
            // 5.
            Assert.Equal("SELECT  COMPONENT.CMPNT_ID FROM COMPONENT, COMPONENT A WHERE A.CMPNT_ID = ?  " +
                         "AND A.CMPNT_LOOP_ID = COMPONENT.CMPNT_LOOP_ID", neighbours);
            Assert.Equal(new[] { "1", "2" }, Sorted(neighbours, 2));

            string filtered = (string)Call("GetRelatedItem", 2, 6).Result;
            Assert.Equal("SELECT  A.CMPNT_ID FROM COMPONENT, COMPONENT A WHERE COMPONENT.CMPNT_ID = ?  " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID AND COMPONENT.CMPNT_FUNC_TYPE = 'FT'", filtered);
            Assert.Equal(new[] { "1", "2" }, Sorted(filtered, 1));

            // two self joins, then the link to the loop joins the first alias
            string twice = (string)Call("GetRelatedItemByAttrID", 1, 7, 4).Result;
            // Item 1, relation 7, attribute 4: loop 2's only component through two aliases gives
            // one name.
            Assert.Equal("SELECT B.CMPNT_NAME FROM COMPONENT, COMPONENT A, COMPONENT B, LOOP  WHERE LOOP.LOOP_ID = ?  " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID AND A.CMPNT_LOOP_ID = B.CMPNT_LOOP_ID " +
                         "AND LOOP.LOOP_ID = A.CMPNT_LOOP_ID", twice);
            Assert.Equal(new[] { "102-FT-003" }, Select(twice, 2));

            // a self join on two columns joins the one alias on both
            string sameLoopAndType = (string)Call("GetRelatedItem", 2, 9).Result;
            Assert.Equal("SELECT  A.CMPNT_ID FROM COMPONENT, COMPONENT A WHERE COMPONENT.CMPNT_ID = ?  " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID AND COMPONENT.CMPNT_FUNC_TYPE = A.CMPNT_FUNC_TYPE", sameLoopAndType);
            // Both loop and function type must match, which leaves only component 1.
            Assert.Equal(new[] { "1" }, Select(sameLoopAndType, 1));
            // Relation 10 adds a constant manufacturer filter after the two-column join.
            Assert.EndsWith(" = A.CMPNT_FUNC_TYPE AND COMPONENT.CMPNT_MFR_ID = 1", (string)Call("GetRelatedItem", 2, 10).Result);
            Assert.EndsWith("WHERE COMPONENT.CMPNT_ID = ?  AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID AND COMPONENT.CMPNT_FUNC_TYPE = A.CMPNT_FUNC_TYPE",
                            (string)Call("GetRelatedItemByAttrID", 5, 9, 4).Result);
            Assert.EndsWith(" = A.CMPNT_FUNC_TYPE AND COMPONENT.CMPNT_MFR_ID = 1", (string)Call("GetRelatedItemByAttrIDEX", 5, 10, 4).Result);
        }

        [Fact]
        public void WritesTheSqlOfSelfJoinedAttributesAndOfALookupKeyedByText()
        {
            string sameLoop = (string)Call("GetAttrDataByID", 17, "SQL", false).Result;
            Assert.Equal("SELECT A.CMPNT_NAME FROM COMPONENT, COMPONENT A WHERE COMPONENT.CMPNT_ID = ? " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID", sameLoop);
            Assert.Equal(new[] { "101-FT-001", "101-PT-002" }, Sorted(sameLoop, 1));

            string filtered = (string)Call("GetAttrDataByID", 18, "SQL", false).Result;
            Assert.Equal("SELECT A.CMPNT_NAME FROM COMPONENT, COMPONENT A WHERE COMPONENT.CMPNT_ID = ? " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID AND COMPONENT.CMPNT_FUNC_TYPE = 'FT'", filtered);
            Assert.Equal(new[] { "102-FT-003" }, Select(filtered, 3));

            string sameLoopAndType = (string)Call("GetAttrDataByID", 20, "SQL", false).Result;
            Assert.Equal("SELECT A.CMPNT_NAME FROM COMPONENT, COMPONENT A WHERE COMPONENT.CMPNT_ID = ? " +
                         "AND COMPONENT.CMPNT_LOOP_ID = A.CMPNT_LOOP_ID AND COMPONENT.CMPNT_FUNC_TYPE = A.CMPNT_FUNC_TYPE", sameLoopAndType);
            Assert.Equal(new[] { "101-FT-001" }, Select(sameLoopAndType, 1));
            Assert.EndsWith(" = A.CMPNT_FUNC_TYPE AND COMPONENT.CMPNT_MFR_ID = 1", (string)Call("GetAttrDataByID", 21, "SQL", false).Result);

            // the unit's key is text: compared trimmed and in upper case
            Assert.Equal("SELECT UOM_NAME FROM UOM WHERE RTRIM( UPPER (UOM_CODE)) = ?", Call("GetAttrDataByID", 19, "REFERENCETOSQL", false).Result);
        }

        [Fact]
        public void RowsThatPointAtNothingFailWhereTheyAreFollowed()
        {
            // the attribution of no item (22) is loaded with the rest: the fixture's OpenConnection answers 1
            // the complement of item 5 is of no item: its tables can't be listed
            Assert.Equal(-1, Call("GetRelatedTablesExcludeSemi", 5).Result);
            Assert.Equal(-1, Call("GetFullRelatedTablesExcludeSemi", 5).Result);
            // a lookup with no key attribute is no child of the unit lookup
            Assert.Equal(new[] { "UOM" }, new MelradexDataCoordinator().GetEnumerationListHierarchyByName("UOM", false).Select(list => list.Name));
        }
    }
}
