/*
 * Checks the coordinator's metadata answers by attribute number and entity, the enumeration and
 * lookup lists with their dependencies, view source SQL, dependent attributes and units. All calls
 * go through one coordinator against the shared dictionary. The only write, the readonly mask
 * update, is set back so that later tests see the loaded state.
 */
using System.Linq;
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J11 to J13: metadata by attribute and entity, enumeration and lookup lists, views, dependents, units.</summary>
    [Collection("dictionary")]
    public class MetadataTests
    {
        private readonly MelradexDataCoordinator _coordinator = new MelradexDataCoordinator();

        [Fact]
        public void AnswersMetadataByAttributeAndEntity()
        {
            Assert.Equal("205", _coordinator.GetMetaAttributeDataByName("CMPNT_MODEL_ID", "DEPENDSONID"));
            Assert.Equal("SPIVIEW", _coordinator.GetMetaAttributeDataByName("LOOP_V_ID", "APPSCHEMA"));
            // Field and attribute names are matched in any case, as "datatype", "name" and
            // "cmpnt_name" show.
            Assert.Equal("D", _coordinator.GetMetaAttributeDataByNumber(207, "datatype"));
            Assert.Equal("SPEC_MATERIAL", _coordinator.GetAttributeDataByAttributeNumber(302, "name"));
            Assert.Equal("lookup", _coordinator.GetAttrDataTypeByAttributeNumber(206));
            Assert.Equal(202, _coordinator.GetAttributeNumberByName("cmpnt_name"));
            Assert.Equal("2101", _coordinator.GetEntityDataByName("model", "PRIMARYKEYATTRIBUTENUBMER"));
            Assert.Equal("MFR_NAME", _coordinator.GetEntityDataByEntityNumber(20, "NAMECOLUMN"));
            Assert.Equal("0", _coordinator.GetEntityDataByEntityNumber(20, "ISREFERENCEDATA"));
            Assert.Equal("-1", _coordinator.GetEntityDataByEntityNumber(22, "ISREFERENCEDATA"));
            // One attribute number can stand in several items; 102 is in items 1 and 2.
            Assert.Equal(new[] { 1, 2 }, _coordinator.GetItemIdByAttributeNumber(102).ToArray());
            Assert.Equal(new[] { 20 }, _coordinator.GetEntitiesIdByAttributeNumber(2001).ToArray());
            Assert.Equal("CMPNT_NAME", _coordinator.GetAttrNameByAttrDisplayName("Component", "tag number"));
            Assert.Equal("Range Max", _coordinator.GetAttrDisplayName("cmpnt_range_max"));
            Assert.Equal(4, _coordinator.GetItemAttributeIdByAttributionId(4));
            Assert.Equal(-1, _coordinator.GetItemAttributeIdByAttributionId(2)); // LOOP_NAME stands in two items
            Assert.True(_coordinator.CheckIfAttrNumExistsInEntity(203, "component"));
            Assert.False(_coordinator.CheckIfAttrNumExistsInEntity(203, "LOOP"));

            // A mask of 9 makes attribution 4 read as not displayed. Setting 0 afterwards restores
            // it for the tests that follow, and an unknown attribution answers false.
            Assert.True(_coordinator.UpdateItemAttributionsCollectionReadonlyMaskService(4, 9));
            Assert.Equal("N", _coordinator.GetAttrDataByID(4, "ISDISPLAYED", false));
            Assert.True(_coordinator.UpdateItemAttributionsCollectionReadonlyMaskService(4, 0));
            Assert.False(_coordinator.UpdateItemAttributionsCollectionReadonlyMaskService(99, 0));
        }

        [Fact]
        public void ListsEnumerationsAndLookupsWithTheirItems()
        {
            // The list name is the code list's name for an enumerated attribute, the table name
            // for a lookup, and null for a plain column.
            Assert.Equal("Function Type", _coordinator.GetEnumerationListNameByAttrId(6));
            Assert.Equal("MANUFACTURER", _coordinator.GetEnumerationListNameByAttrId(7));
            Assert.Null(_coordinator.GetEnumerationListNameByAttrId(4));

            var lists = _coordinator.GetEnumerationLists(true).ToList();
            Assert.Equal(new[] { "Function Type", "Signal Type", "Category", "MANUFACTURER", "MODEL", "LOOP_V" }, lists.Select(l => l.Name));
            // Each list names the list it depends on, or an empty string: Signal Type depends on
            // Function Type, and MODEL depends on MANUFACTURER.
            Assert.Equal(new[] { "", "Function Type", "", "", "MANUFACTURER", "" }, lists.Select(l => l.DependsOn));
            Assert.Equal(new[] { "4-20 mA|1", "HART|1" }, lists[1].Items.Select(i => i.Name + "|" + i.DependsOn));
            // lookup items come from the lookup's own table; the 0 row is no value
            Assert.Equal(new[] { "1:Emerson", "2:Yokogawa" }, lists[3].Items.Select(i => i.Id + ":" + i.Name));
            // An item's DependsOn holds the parent list's id it belongs under, so EJA110E sits
            // under manufacturer 2, Yokogawa.
            Assert.Equal(new[] { "Rosemount 3051|1", "Rosemount 8800|1", "EJA110E|2" }, lists[4].Items.Select(i => i.Name + "|" + i.DependsOn));
            Assert.Equal(new[] { "101-F-001", "102-P-001" }, lists[5].Items.Select(i => i.Name));

            // The hierarchy follows DependsOn both ways: MODEL brings the MANUFACTURER it depends
            // on, and Function Type brings Signal Type, which depends on it. Passing false leaves
            // Items null.
            var models = _coordinator.GetEnumerationListHierarchyByName("MODEL", true).ToList();
            Assert.Equal(new[] { "MODEL", "MANUFACTURER" }, models.Select(l => l.Name));
            Assert.Equal(3, models[0].Items.Count());

            var functionTypes = _coordinator.GetEnumerationListHierarchyByName("Function Type", false).ToList();
            Assert.Equal(new[] { "Function Type", "Signal Type" }, functionTypes.Select(l => l.Name));
            Assert.Null(functionTypes[0].Items);
        }

        [Fact]
        public void AnswersViewSourcesDependentAttributesAndUnits()
        {
            // Attribute 11's view source has one ? for the loop key, while attribute 7, which is
            // no view, answers an empty string.
            string viewSource = _coordinator.GetViewTableSourceQuery(11);
            Assert.Equal("SELECT LOOP_NAME FROM LOOP WHERE LOOP_ID = ?", viewSource);
            Assert.Equal(new[] { "102-P-001" }, Select(viewSource, 2));
            Assert.Equal(string.Empty, _coordinator.GetViewTableSourceQuery(7));

            int[] dependents = null;
            // The dependents go to the ref array; here the model attribute 8 depends on the
            // manufacturer attribute 7.
            Assert.Equal(1, _coordinator.GetDependsOnAttrListByAttributionId(7, ref dependents));
            Assert.Equal(new[] { 8 }, dependents);

            // Attribute 9, the range maximum, answers its unit id, unit attribute and unit type;
            // attribute 4, which has no unit, answers 0.
            Assert.Equal(10, _coordinator.GetItemAttributeUomID(9));
            Assert.Equal(208, _coordinator.GetItemAttributeUom(9));
            Assert.Equal(7, _coordinator.GetItemAttributeUomType(9));
            Assert.Equal(0, _coordinator.GetItemAttributeUomID(4));
        }
    }
}
