#region

using System;

#endregion

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
    public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
    {
        private sealed partial class l
        {
#pragma warning disable IDE1006 // Naming Styles
            internal SourceDestObjectRels row;

            internal bool dm(SourceDestObjectRels x)
            {
                return x.ParentItemId == row.ChildItemId && !string.IsNullOrEmpty(x.Rel_Type) &&
                       x.Rel_Type.Contains("COMPLEMENT");
            }
#pragma warning restore IDE1006 // Naming Styles
        }
    }
}
