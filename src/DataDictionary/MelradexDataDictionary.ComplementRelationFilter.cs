/*
 * Matches relation rows that start at the stored row's child item and whose relation type contains
 * "COMPLEMENT".
 */
#region

using System;

#endregion

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        private sealed partial class ComplementRelationFilter
        {
            /// <summary>
            /// Set this before calling IsComplementOfChild, because its ChildItemId is the key that
            /// candidates are matched against.
            /// </summary>
            internal SourceDestObjectRels row;

            internal bool IsComplementOfChild(SourceDestObjectRels x)
            {
                // A null or empty Rel_Type is rejected before Contains runs, and the match is
                // case-sensitive.
                return x.ParentItemId == row.ChildItemId && !string.IsNullOrEmpty(x.Rel_Type) &&
                       x.Rel_Type.Contains("COMPLEMENT");
            }
        }
    }
}
