/*
 * Read-only contract for a named enumeration list with an integer id and a sequence of entries, as
 * returned by ISPIDataCoordinator's enumeration-list queries.
 */
namespace Melradex.DataModel.DataDictionary
{
    using System.Collections.Generic;

    public interface IEnumerationList
    {
        int Id { get; }

        string Name { get; }

        string DependsOn { get; }

        IEnumerable<IEnumerationListItem> Items { get; }
    }
}
