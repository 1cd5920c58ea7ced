/*
 * Tests column, attribute and primary-key lookups for dictionary tables, both through Call by
 * facade method name and directly on a MelradexDataCoordinator. Some table names are given in
 * lower case to show that the lookups accept them.
 */
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J7: the columns and keys of a table.</summary>
    [Collection("dictionary")]
    public class TableTests
    {
        [Fact]
        public void AnswersTheColumnsAndKeysOfATable()
        {
            var (columns, columnArgs) = Call("GetColumnList", "COMPONENT");
            Assert.Equal(1, columns);
            string[] list = (string[])columnArgs[1];
            Assert.Equal(9, list.Length);
            // Each column row is a '!'-separated record closed by '#'. The other assertions tie
            // field 1 to the attribute ID (4 gives CMPNT_NAME), field 3 to DATATYPE, field 4 to
            // DESCRIPTION and field 8 to ISENUM. A lookup column also carries its SQL and its
            // display column.
            Assert.Equal("4!CMPNT_NAME!string(50)!Tag Number!T!!!N!#", list[1]);
            Assert.Equal("6!CMPNT_FUNC_TYPE!int!Function Type!T!!!Y!#", list[3]);
            Assert.Equal("7!CMPNT_MFR_ID!lookup!Manufacturer!T!SELECT MFR_NAME FROM MANUFACTURER WHERE MFR_ID!MFR_NAME!N!#", list[4]);

            var (names, nameArgs) = Call("GetColumnNamesList", "loop");
            Assert.Equal(1, names);
            // The name list ends with a table-qualified entry, LOOP.LOOP_NAME, after the plain
            // column names.
            Assert.Equal(new[] { "LOOP_ID", "LOOP_NAME", "LOOP.LOOP_NAME" }, (string[])nameArgs[1]);

            Assert.Equal("Tag Number", Call("GetColumnDataByName", "COMPONENT", "CMPNT_NAME", "DESCRIPTION").Result);
            Assert.Equal("string(50)", Call("GetColumnDataByName", "COMPONENT", "CMPNT_NAME", "DATATYPE").Result);
            Assert.Equal("Y", Call("GetEntityAttributeData", "COMPONENT", "CMPNT_FUNC_TYPE", "ISENUM").Result);
            Assert.Equal("102", Call("GetEntityAttributeData", "LOOP", "LOOP_NAME", "ATTRIBUTENUMBER").Result);

            var coordinator = new MelradexDataCoordinator();
            Assert.Equal("CMPNT_NAME", coordinator.GetEntityAttributeDataById(4, "NAME"));
            // The three-argument overload takes a second number before the field name.
            Assert.Equal("F", coordinator.GetEntityAttributeDataById(12, 201, "DISPLAY"));

            var (pk, pkArgs) = Call("GetTablePrimaryKey", "model");
            Assert.Equal(1, pk);
            Assert.Equal(new[] { "MODEL_ID" }, (string[])pkArgs[1]);

            string[] uniqueNames = null, displayNames = null;
            int[] ids = null, numbers = null;
            // The ref arrays start as null and are filled as four parallel arrays, one entry per
            // attribute of entity 13, with a return value of 1.
            Assert.Equal(1, coordinator.GetEntityAttrListByIDEX(13, ref uniqueNames, ref displayNames, ref ids, ref numbers));
            Assert.Equal(new[] { "SPEC_CMPNT_ID", "SPEC_MATERIAL" }, uniqueNames);
            Assert.Equal(new[] { "Component Id", "Material" }, displayNames);
            Assert.Equal(new[] { 12, 13 }, ids);
            Assert.Equal(new[] { 301, 302 }, numbers);
        }
    }
}
