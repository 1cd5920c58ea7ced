using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    [Collection("dictionary")]
    public class ConnectionTests
    {
        [Fact]
        public void OpenConnectionLoadsTheDictionaryAndCloseConnectionEmptiesIt()
        {
            Assert.Equal(1, Call("OpenConnection", Server, Database, User, Password, "POSTGRESQL").Result);
            var (listed, args) = Call("GetDDItemListEX");
            Assert.Equal(1, listed);
            Assert.Equal(new[] { "Loop", "Component", "Component Spec" }, (string[])args[0]);
            Assert.Equal(new[] { 1, 2, 3 }, (int[])args[1]);

            Assert.Equal(1, Call("CloseConnection").Result);
            Assert.Equal(-1, Call("GetDDItemListEX").Result);
            Assert.Equal(1, Call("OpenConnection", Server, Database, User, Password, "POSTGRESQL").Result);
        }
    }
}
