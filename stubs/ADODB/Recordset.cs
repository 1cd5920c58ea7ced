// Stand-in for ADODB, the COM ADO library, which no package registry serves.
// It holds only the type this program names: the *AsRS calls take a Recordset and
// answer -1 without touching it, so the type carries no members.
namespace ADODB
{
    public class Recordset
    {
    }
}
