/*
 * Looks up table metadata in the cached entity and item collections, and builds "!"-delimited
 * lists of unique strings. Failures are logged; the primary-key and string helpers rethrow them
 * wrapped, while the base-table lookup returns an empty string.
 */
using System;
using System.Linq;
using Melradex.Shared.Log;
using Melradex.Shared.MelradexException;

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
	public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
	{
		#region .. misc code ..

		private string GetTablePkList(string tableName)
		{
			MELRADEXLogger.LogStartMethod();
			var pKeyValue = string.Empty;

			try
			{
				// Get the entity from the DD cache
				var attribute = EntitiesCollection.Values.FirstOrDefault(x => x.Entity_Name.Equals(tableName.ToUpper()));
				// If no Entity_Name exactly equals the upper-cased table name, FirstOrDefault
				// yields null, and reading PrimaryKey throws into the wrapping catch.
				pKeyValue = attribute.PrimaryKey;
			}
			catch (Exception ex)
			{
				MELRADEXLogger.LogException("DDGetTablePKList failed: ", ex);
				throw new MelradexBaseException("DDGetTablePKList failed: ", ex);
			}

			MELRADEXLogger.LogEndMethod();
			return pKeyValue;
		}

		private string GetBaseTableForItem(int itemID)
		{
			MELRADEXLogger.LogStartMethod();
			var sTable = string.Empty;

			try
			{
				// The item's SourceTable is the key into EntitiesCollection, so a failure at
				// either lookup ends in the catch and returns empty.
				sTable = EntitiesCollection[ItemCollection[itemID].SourceTable].Entity_Name;
			}
			catch (Exception e)
			{
				sTable = string.Empty;
				MELRADEXLogger.LogException("GetBaseTableForItem failed: ", e);
			}

			MELRADEXLogger.LogEndMethod();
			return sTable;
		}

		private void AddUniqueString(ref string target, string source)
		{
			MELRADEXLogger.LogStartMethod();

			try
			{
				// Wrapping the entry in "!" makes IndexOf match whole entries only: for target
				// "!A!B!", source "B" searches "!B!", finds it, and leaves target unchanged.
				var src = "!" + source + "!";

				if (target.IndexOf(src) == -1)
				{
					if (target.Length > 0)
					{
						// A target built by this method already ends in "!", so the leading one is
						// dropped: "!A!" plus "C" gives "!A!C!".
						src = src.Substring(1, (src.Length - 1));
					}
					target = target + src;
				}
			}
			catch (Exception ex)
			{
				MELRADEXLogger.LogException("AddUniqueString failed: ", ex);
				throw new MelradexBaseException("AddUniqueString failed: ", ex);
			}

			MELRADEXLogger.LogEndMethod();
		}

		#endregion
	}
}
