/*
 * Tests the relation queries of the facade. Each query is made through Call by method name, and
 * its answer is read from the result and from the arguments returned beside it. Output arrays sit
 * at argument positions 1 and up and are parallel, one entry per relation or table in the same
 * order. Each SQL answer is also run through Select with a value for its single ? to show it
 * reaches the expected rows.
 */
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J8 to J10: the relations of an item, the tables related to it, SQL that reaches a related item.</summary>
    [Collection("dictionary")]
    public class RelationTests
    {
        [Fact]
        public void AnswersTheRelationsOfAnItem()
        {
            // Both method names must give identical answers for item 1.
            foreach (string method in new[] { "GetItemRelations", "GetItemRelationsEX" })
            {
                var (relations, args) = Call(method, 1);
                Assert.Equal(1, relations);
                Assert.Equal(new[] { "Loop Components", "Loop Flow Transmitters" }, (string[])args[1]);
                Assert.Equal(new[] { 1, 2 }, (int[])args[2]);
                Assert.Equal(new[] { 2, 2 }, (int[])args[3]);
            }

            // displayed: where the item is the child, complements left out
            var (displayed, displayedArgs) = Call("GetItemDisplayedRelations", 2);
            Assert.Equal(1, displayed);
            Assert.Equal(new[] { 1, 2 }, (int[])displayedArgs[2]);
            Assert.Equal(new[] { 1, 1 }, (int[])displayedArgs[3]);
            // Item 3 has no displayed relation, and the answer is then 0 instead of 1.
            Assert.Equal(0, Call("GetItemDisplayedRelations", 3).Result);

            Assert.Equal(1, Call("GetRelatedItemByItemID", 2, 1).Result);
            Assert.Equal(2, Call("GetRelatedItemByItemID", 1, 1).Result);
            Assert.Equal(3, Call("GetChildItemByItemID", 2, 3).Result);
            // A relation name given in lower case still matches, and the value comes back as text
            // rather than a number.
            Assert.Equal("1", Call("GetRelationData", "loop_flow_transmitters", "PARENTID").Result);
            Assert.Equal("Component Specification", Call("GetRelationDataByRelID", 3, "DISPLAYNAME").Result);

            var (firstLevel, firstLevelArgs) = Call("GetFirstLevelRelAttr", 2);
            Assert.Equal(1, firstLevel);
            Assert.Equal(new[] { "LOOP_ID" }, (string[])firstLevelArgs[1]);
            // Item 3 also answers a single first-level attribute, but a different one from item 2.
            Assert.Equal(new[] { "CMPNT_ID" }, (string[])Call("GetFirstLevelRelAttr", 3).Args[1]);
        }

        [Fact]
        public void AnswersTheTablesRelatedToAnItem()
        {
            // the coordinator answers 0 with the list
            var (related, relatedArgs) = Call("GetRelatedEntitiesForItem", "Loop");
            Assert.Equal(0, related);
            // The list starts with LOOP and keeps repeats, so COMPONENT and COMPONENT_SPEC each
            // appear twice.
            Assert.Equal(new[] { "LOOP", "COMPONENT", "COMPONENT_SPEC", "COMPONENT", "COMPONENT_SPEC" }, (string[])relatedArgs[1]);
            Assert.Equal(new[] { "COMPONENT", "COMPONENT_SPEC" }, (string[])Call("GetRelatedEntitiesForItemByID", 2).Args[1]);

            var (excludeSemi, excludeSemiArgs) = Call("GetRelatedTablesExcludeSemi", 2);
            Assert.Equal(1, excludeSemi);
            Assert.Equal(new[] { "COMPONENT", "COMPONENT_SPEC" }, (string[])excludeSemiArgs[1]);

            var (full, fullArgs) = Call("GetFullRelatedTablesExcludeSemi", 3);
            Assert.Equal(1, full);
            // For item 3 the two tables come back in the opposite order, COMPONENT_SPEC first.
            Assert.Equal(new[] { "COMPONENT_SPEC", "COMPONENT" }, (string[])fullArgs[1]);
        }

        [Fact]
        public void WritesSqlThatReachesARelatedItemOrItsAttribute()
        {
            string loopOfComponent = (string)Call("GetRelatedItem", 2, 1).Result;
            // The expected text keeps its doubled spaces, so any change to the SQL spacing fails
            // this test. Bound to component ID 3, the query answers loop ID 2.
            Assert.Equal("SELECT  LOOP.LOOP_ID FROM LOOP, COMPONENT WHERE COMPONENT.CMPNT_ID = ?  AND LOOP.LOOP_ID = COMPONENT.CMPNT_LOOP_ID", loopOfComponent);
            Assert.Equal(new[] { "2" }, Select(loopOfComponent, 3));

            // relation 2 is filtered: only the loop's flow transmitters
            string flowTransmitters = (string)Call("GetRelatedItem", 1, 2).Result;
            // The filter clause of the relation is appended after the join condition.
            Assert.Equal("SELECT  COMPONENT.CMPNT_ID FROM LOOP, COMPONENT WHERE LOOP.LOOP_ID = ?  AND LOOP.LOOP_ID = COMPONENT.CMPNT_LOOP_ID " +
                         "AND COMPONENT.CMPNT_FUNC_TYPE = 'FT'", flowTransmitters);
            Assert.Equal(new[] { "1" }, Select(flowTransmitters, 1));

            string loopName = (string)Call("GetRelatedItemByAttrID", 2, 1, 2).Result;
            // Here only the loop name is selected, with FROM in the same order. Bound to component
            // ID 2, the query answers 101-F-001.
            Assert.Equal("SELECT LOOP.LOOP_NAME FROM LOOP, COMPONENT  WHERE COMPONENT.CMPNT_ID = ?  AND LOOP.LOOP_ID = COMPONENT.CMPNT_LOOP_ID", loopName);
            Assert.Equal(new[] { "101-F-001" }, Select(loopName, 2));

            // The EX form lists COMPONENT before LOOP in FROM and keeps the FT filter, so loop ID
            // 2 yields a single tag.
            string tagNames = (string)Call("GetRelatedItemByAttrIDEX", 1, 2, 4).Result;
            Assert.Equal("SELECT COMPONENT.CMPNT_NAME FROM COMPONENT, LOOP  WHERE LOOP.LOOP_ID = ?  AND LOOP.LOOP_ID = COMPONENT.CMPNT_LOOP_ID " +
                         "AND COMPONENT.CMPNT_FUNC_TYPE = 'FT'", tagNames);
            Assert.Equal(new[] { "102-FT-003" }, Select(tagNames, 2));
        }
    }
}
