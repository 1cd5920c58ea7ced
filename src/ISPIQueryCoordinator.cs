/*
 * Contract for two SQL string helpers: a definition preview chosen by query id and type, and a
 * table alias.
 */
namespace Melradex.DataModel.DataDictionary
{
    public interface ISPIQueryCoordinator
    {
        string GetDefinitionPreviewSql(int queryId, int definitionType);

        string GetAlias(string sql, string tableName, bool withDotAtTheEnd);
    }
}
