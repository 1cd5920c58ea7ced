/*
 * Checks that the dictionary can be closed and reopened through both the facade and the
 * coordinator, and that closing empties what later calls see. All tests in the collection share
 * the open dictionary, so each test here reopens it in finally, whatever its assertions did.
 */
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    /// <summary>J1: connect to the dictionary database and load it; close it. Each test leaves it open.</summary>
    [Collection("dictionary")]
    public class ConnectionTests
    {
        [Fact]
        public void OpenConnectionLoadsTheDictionaryAndCloseConnectionEmptiesIt()
        {
            try
            {
                Assert.Equal(1, Call("OpenConnection", Server, Database, User, Password, "POSTGRESQL").Result);
                var (listed, args) = Call("GetDDItemListEX");
                Assert.Equal(1, listed);
                Assert.Equal(new[] { "Loop", "Component", "Component Spec" }, (string[])args[0]);
                Assert.Equal(new[] { 1, 2, 3 }, (int[])args[1]);

                Assert.Equal(1, Call("CloseConnection").Result);
                // After the close, the list answers -1 even though each Call builds a new facade,
                // so the loaded dictionary is held beyond any one facade instance.
                Assert.Equal(-1, Call("GetDDItemListEX").Result);
            }
            finally
            {
                Call("OpenConnection", Server, Database, User, Password, "POSTGRESQL");
            }
        }

        [Fact]
        public void TheCoordinatorConnectsAndLoadsThenReloadsOverTheOpenConnection()
        {
            var coordinator = new MelradexDataCoordinator();
            try
            {
                // The coordinator takes the DBMS name first and in any case; the eleven-argument
                // form passes empty strings after the database.
                Assert.Equal(1, coordinator.OpenConnection("postgresql", User, Password, Server, Database, "", "", "", "", "", ""));
                Assert.Equal(1, coordinator.CloseConnection());
                // While closed, the coordinator answers 0 for a known table; once reopened, it
                // answers 1.
                Assert.Equal(0, coordinator.GetItemByTableName("LOOP"));
                Assert.Equal(1, coordinator.OpenConnection("POSTGRESQL", User, Password, Server, Database));
                Assert.Equal(1, coordinator.GetItemByTableName("LOOP"));
            }
            finally
            {
                coordinator.OpenConnection("POSTGRESQL", User, Password, Server, Database);
            }
        }
    }
}
