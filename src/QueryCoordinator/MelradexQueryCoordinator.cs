/*
 * Provides two SQL helpers for queries. One forwards a preview request to a newly created
 * basic-services object and, if that throws, logs the error and returns an empty string. The other
 * finds the alias that follows a given table name in a SQL string. Neither lets an exception
 * escape to the caller.
 */
using System;
using Melradex.Services.Basic;
using Melradex.Shared.Log;

namespace Melradex.DataModel.DataDictionary.QueryCoordinator
{
    public class MelradexQueryCoordinator : ISPIQueryCoordinator
    {
        /// <summary>
        /// Gets the definition preview SQL.
        /// </summary>
        /// <param name="queryId">The query identifier.</param>
        /// <param name="definitionType">Type of the definition.</param>        
        /// <returns></returns>
        public string GetDefinitionPreviewSql(int queryId, int definitionType)
        {
            string sql = "";
            try
            {
                // A new services object is created on every call, so nothing is cached between
                // calls.
                sql = new MelradexBasicServices().GetDefinitionPreviewSql(queryId, definitionType);                
            }
            catch (Exception ex)
            {
                // After logging, sql is still empty, so a caller cannot tell a failure from an
                // empty preview.
                MELRADEXLogger.LogException("Error in GetDefinitionPreviewSql", ex);
            }

            return sql;
        }

        public string GetAlias(string sql, string tableName, bool withDotAtTheEnd)
        {
            string alias = "";
            try
            {
                if (!string.IsNullOrEmpty(sql) && !string.IsNullOrEmpty(tableName))
                {
                    // Table name and SQL are both upper-cased and whitespace is normalised, so the
                    // match ignores case and line breaks.
                    tableName = tableName.Trim().ToUpper();
                    sql = sql.ToUpper();
                    sql = sql.Replace('\r', ' ');
                    sql = sql.Replace('\t', ' ');
                    sql = sql.Replace('\n', ' ');
                    // Loops because one Replace pass turns three spaces into two, so a single pass
                    // would not be enough.
                    while (sql.Contains("  "))
                    {
                        sql = sql.Replace("  ", " ");
                    }

                    // FROM is tried first; JOIN is searched only when no FROM match exists.
                    var key = string.Format(" FROM {0}", tableName);
                    int index = sql.IndexOf(key);
                    if (index < 0)
                    {
                        key = string.Format(" JOIN {0}", tableName);
                        index = sql.IndexOf(key);
                    }

                    if (index > 0)
                    {
                        index = index + key.Length;
                        var indexEnd = sql.IndexOf(' ', index);
                        if (indexEnd > 0)
                        {
                            var indexSuffix = sql.IndexOf('_', index);
                            if (indexSuffix > 0)
                            {
                                var secondEndIndex = sql.IndexOf(' ', indexSuffix);
                                // For SELECT * FROM ORDERS O_1 WHERE X, indexEnd is the space
                                // after ORDERS and secondEndIndex the space after O_1, which is
                                // also the next space after indexEnd, so the alias is O_1. For
                                // FROM ORDERS O WHERE A_B, the underscore found belongs to A_B and
                                // the spaces differ, so the alias stays empty. An alias at the
                                // very end of the SQL has no trailing space, so it also gives
                                // empty.
                                if (secondEndIndex > 0 && secondEndIndex > indexEnd && secondEndIndex == sql.IndexOf(' ', indexEnd + 1))
                                {
                                    alias = sql.Substring(indexEnd, secondEndIndex - indexEnd);
                                    alias = alias.Trim();
                                    if (withDotAtTheEnd)
                                    {
                                        alias = string.Format("{0}.", alias);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                //ignore errors, because it's just auxiliary functionality.
            }

            // Returns an empty string when no alias matches or when any exception occurs.
            return alias;
        }
    }
}
