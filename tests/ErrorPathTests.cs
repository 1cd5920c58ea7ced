/*
 * Checks the sentinel each lookup answers for an unknown item, attribute, relation or reference.
 * The sentinels differ from method to method: an empty string, "-1", -1 or 0. Any change must keep
 * each one as asserted here.
 */
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>The error paths that the coordinator checks: what it answers where there is nothing to answer.</summary>
    [Collection("dictionary")]
    public class ErrorPathTests
    {
        private readonly MelradexDataCoordinator _coordinator = new MelradexDataCoordinator();

        [Fact]
        public void UnknownItemsAndAttributes()
        {
            // An unknown item answers an empty string by name and "-1" by id, while an unknown
            // attribute splits the other way: empty by id, "-1" by name.
            Assert.Equal(string.Empty, Call("GetItemData", "Pump", "NAME", false).Result);
            Assert.Equal("-1", Call("GetItemDataByID", 99, "NAME", false).Result);
            // The count answers 0 for an unknown item, while the attribute list answers -1.
            Assert.Equal(0, Call("GetItemAttributesCount", "Pump").Result);
            Assert.Equal(-1, Call("GetItemAttrListEX", "Pump").Result);
            Assert.Equal(string.Empty, Call("GetAttrDataByID", 99, "NAME", false).Result);
            Assert.Equal("-1", Call("GetAttrDataByName", "Component", "NO_SUCH_ATTRIBUTE", "ID", false).Result);
            Assert.Equal("-1", Call("GetAttrDataType", "NO_SUCH_ATTRIBUTE").Result);
        }

        [Fact]
        public void AttributesThatAreNotEnumeratedOrNotTheItems()
        {
            Assert.Equal(-1, Call("GetAttrEnumByIDEX", 4).Result);
            Assert.Equal("-1", Call("GetAttrEnumDataByEnumIndex", 4, "FT", "ENUMTEXT").Result);
            int[] numbers = null;
            string[] indexes = null, texts = null, shortTexts = null, sortValues = null;
            // CMPNT_FUNC_TYPE is not an attribute of Loop, so the call answers -1 and leaves the
            // ref arrays null rather than partly filled.
            Assert.Equal(-1, _coordinator.GetAttrEnumByNameEX("Loop", "CMPNT_FUNC_TYPE", ref numbers, ref indexes, ref texts, ref shortTexts, ref sortValues));
            Assert.Null(indexes);
        }

        [Fact]
        public void RelationsThatDoNotExist()
        {
            // For the unknown relation 99, the SQL builder answers an empty string, the id lookups
            // -1, and the data lookup "-1".
            Assert.Equal(string.Empty, Call("GetRelatedItem", 2, 99).Result);
            Assert.Equal(-1, Call("GetChildItemByItemID", 2, 99).Result);
            Assert.Equal(-1, Call("GetRelatedItemByItemID", 2, 99).Result);
            Assert.Equal("-1", Call("GetRelationDataByRelID", 99, "NAME").Result);
            Assert.Equal(-1, Call("GetFirstLevelRelAttr", 99).Result);
        }

        [Fact]
        public void AReferenceThatIsNotThere()
        {
            // CMPNT_ID is a plain integer: it refers to no lookup
            Assert.Equal("-1", Call("GetAttrReferenceToAttr", 3).Result);
            Assert.Equal("N", Call("GetAttrDataByID", 3, "ISREFERENCETO", false).Result);
        }

    }
}
