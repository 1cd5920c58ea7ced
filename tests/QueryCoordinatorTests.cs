/*
 * Tests two query-definition lookups of the coordinator against the shared dictionary: reading the
 * stored preview SQL selected by two numbers, and finding a table's alias in SQL text.
 */
using Melradex.DataModel.DataDictionary.QueryCoordinator;
using Xunit;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J14: query definitions.</summary>
    [Collection("dictionary")]
    public class QueryCoordinatorTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so each test gets its own
        /// coordinator.
        /// </summary>
        private readonly MelradexQueryCoordinator _coordinator = new MelradexQueryCoordinator();

        [Fact]
        public void ReadsTheStoredPreviewSqlOfADefinition()
        {
            Assert.Equal("SELECT C_1.CMPNT_NAME FROM COMPONENT C_1 WHERE C_1.CMPNT_LOOP_ID = ?", _coordinator.GetDefinitionPreviewSql(7, 1));
            // The second pair of numbers answers an empty string, not null.
            Assert.Equal(string.Empty, _coordinator.GetDefinitionPreviewSql(7, 2));
        }

        [Fact]
        public void FindsTheAliasOfATableAfterFromOrJoin()
        {
            // Lower-case SQL with CR, LF, tab and doubled spaces still yields an upper-case alias.
            // A table name padded with spaces also matches, and passing true appends a trailing
            // dot.
            const string sql = "select c_1.cmpnt_name, l_1.loop_name from component c_1\r\n\tjoin  loop l_1 on l_1.loop_id = c_1.cmpnt_loop_id";
            Assert.Equal("C_1", _coordinator.GetAlias(sql, "component", false));
            Assert.Equal("L_1.", _coordinator.GetAlias(sql, " LOOP ", true));
            Assert.Equal(string.Empty, _coordinator.GetAlias(sql, "MODEL", false));
            // an alias is the word after the table; a later word's '_' makes none
            Assert.Equal(string.Empty, _coordinator.GetAlias("select a.cmpnt_name from component a where a.cmpnt_loop_id = ?", "COMPONENT", false));
            Assert.Equal(string.Empty, _coordinator.GetAlias(string.Empty, "LOOP", true));
        }
    }
}
