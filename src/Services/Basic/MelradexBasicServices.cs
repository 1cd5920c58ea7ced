using System;
using System.Data;
using Melradex.Shared.DataConnection;

namespace Melradex.Services.Basic
{
    public class MelradexBasicServices
    {
        /// <summary>
        /// Reads the preview SQL stored for a query definition; an empty string where none is stored.
        /// </summary>
        public string GetDefinitionPreviewSql(long queryId, int definitionType)
        {
            DataTable table = SqlExecuter.Instance.Query(
                $"SELECT PreviewSql FROM QueryDefinitions WHERE QueryId = {queryId} AND DefinitionType = {definitionType}");
            return table.Rows.Count > 0 ? Convert.ToString(table.Rows[0][0]) : string.Empty;
        }
    }
}
