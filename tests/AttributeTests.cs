/*
 * Checks what the facade and the coordinator answer about single attributes of the sample
 * dictionary: their fact fields, the SQL built for them, their references and their enumeration
 * values. Most generated SQL is compared as text and also run through Select with a sample key, so
 * a builder change that still parses but joins wrongly fails here. Facade calls go through
 * DictionaryDatabase.Call and read their outputs from argument slots, while coordinator calls pass
 * ref arrays.
 */
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J5 and J6: the facts of an attribute, its SQL and references, its enumeration values.</summary>
    [Collection("dictionary")]
    public class AttributeTests
    {
        /// <summary>
        /// Asks one fact of an attribute by id, always passing false as the third argument; every
        /// fact comes back as a string, so an id of 7 compares as "7".
        /// </summary>
        private static string Data(int attrId, string what) => (string)Call("GetAttrDataByID", attrId, what, false).Result;

        [Fact]
        public void AnswersTheFactsOfALookupAttribute()
        {
            Assert.Equal("CMPNT_MFR_ID", Data(7, "NAME"));
            Assert.Equal("7", Data(7, "ID"));
            Assert.Equal("Component", Data(7, "ITEMNAME"));
            Assert.Equal("Y", Data(7, "ISDISPLAYED"));
            Assert.Equal("Manufacturer", Data(7, "DISPLAYNAME"));
            Assert.Equal("N", Data(7, "ISENUM"));
            Assert.Equal("Y", Data(7, "ISREFERENCETO"));
            Assert.Equal("0", Data(7, "READONLYMASK"));
            Assert.Equal("MFR_NAME", Data(7, "REFERENCETOATTR"));
            Assert.Equal("SELECT MFR_NAME FROM MANUFACTURER WHERE MFR_ID = ?", Data(7, "REFERENCETOSQL"));
            Assert.Equal("N", Data(7, "ISREFERENCEDFROM"));
            Assert.Equal("CMPNT_MFR_ID", Data(7, "COLUMNNAME"));
            Assert.Equal("COMPONENT", Data(7, "BASETABLE"));
            Assert.Equal("lookup", Data(7, "DATATYPE"));
            Assert.Equal("0", Data(7, "DEPENDSONID"));
            // This one line reads attribute 6, the enumerated function type whose default is its
            // index FT, rather than the lookup attribute 7.
            Assert.Equal("FT", Data(6, "DEFAULTVALUE"));
            Assert.Equal("ENG", Data(7, "CATEGORY"));
            Assert.Equal("N", Data(7, "ISVIEW"));
            Assert.Equal("0", Data(7, "PATH"));
            Assert.Equal("7", Data(7, "ATTRIBUTIONID"));
            // The attribute's SQL joins its base table to the lookup table and leaves one ? for
            // the component key.
            string sql = Data(7, "SQL");
            Assert.Equal("SELECT MANUFACTURER.MFR_NAME FROM COMPONENT, MANUFACTURER " +
                         "WHERE MANUFACTURER.MFR_ID=COMPONENT.CMPNT_MFR_ID AND COMPONENT.CMPNT_ID = ?", sql);
            // Run with component 2, the join yields that component's manufacturer. The bare lookup
            // SQL below is keyed by the manufacturer id itself, so key 1 gives Emerson.
            Assert.Equal(new[] { "Yokogawa" }, Select(sql, 2));
            Assert.Equal(new[] { "Emerson" }, Select(Data(7, "REFERENCETOSQL"), 1));
        }

        [Fact]
        public void WritesTheSqlOfDirectEnumeratedAndRelatedAttributes()
        {
            string direct = (string)Call("GetAttrDataByName", "Component Spec", "SPEC_MATERIAL", "SQL", false).Result;
            Assert.Equal("SELECT COMPONENT_SPEC.SPEC_MATERIAL FROM COMPONENT_SPEC WHERE COMPONENT_SPEC.SPEC_CMPNT_ID = ?", direct);
            Assert.Equal(new[] { "Hastelloy C" }, Select(direct, 3));

            // An enumerated attribute joins CODELISTS on its index column and fixes the list
            // number, 10 here, so component 2's index resolves to its text.
            string enumerated = Data(6, "SQL");
            Assert.Equal("SELECT CODELISTS.CodeList_Text  FROM COMPONENT, CODELISTS WHERE CODELISTS.CodeList_Index=COMPONENT.CMPNT_FUNC_TYPE " +
                         "AND CODELISTS.CodeList_Number = 10 AND COMPONENT.CMPNT_ID = ?", enumerated);
            Assert.Equal(new[] { "Pressure Transmitter" }, Select(enumerated, 2));

            // LOOP_NAME reached from a component through relationship 1
            string related = (string)Call("GetAttrDataByName", "Component", "LOOP_NAME", "SQL", false).Result;
            Assert.Equal("SELECT LOOP.LOOP_NAME FROM LOOP, COMPONENT WHERE LOOP.LOOP_ID = ? AND LOOP.LOOP_ID = COMPONENT.CMPNT_LOOP_ID", related);
            Assert.Equal(new[] { "102-P-001" }, Select(related, 2));
            // Attribute 12 of Component answers PATH 1, where the own-table attribute 7 answers
            // "0".
            Assert.Equal("1", Data(12, "PATH"));
        }

        [Fact]
        public void FollowsTheReferencesOfAnAttribute()
        {
            // The lookup by name ignores case, so the lower-case column name finds the range
            // attribute.
            Assert.Equal("number", Call("GetAttrDataType", "cmpnt_range_max").Result);
            Assert.Equal("MODEL_NAME", Call("GetAttrReferenceToAttr", 8).Result);
            // MFR_NAME names the manufacturer table: the manufacturer's key refers to it
            Assert.Equal("MFR_ID", Call("GetAttrReferencedFromAttr", 16).Result);
            Assert.Equal("Y", Data(16, "ISREFERENCEDFROM"));
            // The referenced-from SQL compares the name trimmed and in upper case, so a value
            // bound to it must be given that way to match.
            Assert.Equal("SELECT MFR_ID FROM MANUFACTURER WHERE RTRIM (UPPER ( MFR_NAME)) = ?", Data(16, "REFERENCEDFROMSQL"));
            // Where nothing refers to the attribute, the answer is an empty string, not the "-1"
            // given for a missing reference-to.
            Assert.Equal(string.Empty, Call("GetAttrReferencedFromAttr", 7).Result);
        }

        [Fact]
        public void AnswersTheEnumerationValuesOfAnAttribute()
        {
            // Slot 0 carries the attribute id in. The facade writes the list numbers, indexes,
            // texts and sort values into slots 1, 2, 3 and 5, and answers 1 on success.
            var (byId, args) = Call("GetAttrEnumByIDEX", 6);
            Assert.Equal(1, byId);
            Assert.Equal(new[] { 10, 10, 10 }, (int[])args[1]);
            Assert.Equal(new[] { "FT", "PT", "TT" }, (string[])args[2]);
            Assert.Equal(new[] { "Flow Transmitter", "Pressure Transmitter", "Temperature Transmitter" }, (string[])args[3]);
            Assert.Equal(new[] { "1", "2", "3" }, (string[])args[5]);

            var coordinator = new MelradexDataCoordinator();
            int[] numbers = null, constraints = null;
            string[] indexes = null, texts = null, shortTexts = null, sortValues = null;
            Assert.Equal(1, coordinator.GetAttrEnumFullByIDEX(6, ref numbers, ref indexes, ref texts, ref shortTexts, ref sortValues, ref constraints));
            Assert.Equal(new[] { 0, 0, 0 }, constraints);
            // Each array is reset to null before the next call, so the following assertion proves
            // that this call filled it.
            indexes = null;
            Assert.Equal(1, coordinator.GetAttrEnumByNameEX("Component", "CMPNT_FUNC_TYPE", ref numbers, ref indexes, ref texts, ref shortTexts, ref sortValues));
            Assert.Equal(new[] { "FT", "PT", "TT" }, indexes);
            texts = null;
            Assert.Equal(1, coordinator.GetAttrEnumFullByNameEX("Component", "CMPNT_FUNC_TYPE", ref numbers, ref indexes, ref texts, ref shortTexts, ref sortValues, ref constraints));
            Assert.Equal("Temperature Transmitter", texts[2]);

            Assert.Equal("Pressure Transmitter", Call("GetAttrEnumDataByEnumIndex", 6, "PT", "ENUMTEXT").Result);
            // Text matching ignores case, and the field name is accepted in mixed case.
            Assert.Equal("1", Call("GetAttrEnumDataByEnumText", 6, "flow transmitter", "EnumSortValue").Result);
            // An index that is not in the enumeration answers the string "-1", not an empty
            // string.
            Assert.Equal("-1", Call("GetAttrEnumDataByEnumIndex", 6, "XX", "ENUMTEXT").Result);
            Assert.Equal("TT", coordinator.GetAttrEnumDataByEnumIndexAndUniqueAttsId(6, "component", "TT", "ENUMSHORTTEXT"));
            Assert.Equal("PT", coordinator.GetAttrEnumDataByEnumTextAndUniqueAttsId(6, "COMPONENT", "Pressure Transmitter", "ENUMINDEX"));
        }
    }
}
