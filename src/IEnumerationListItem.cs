/*
 * Read-only contract for one entry of an IEnumerationList; unlike the list, its Id is a string.
 */
namespace Melradex.DataModel.DataDictionary
{
    public interface IEnumerationListItem
    {
        string Id { get; }

        string Name { get; }

        string DependsOn { get; }
    }
}
