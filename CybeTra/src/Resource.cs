/*
 * Makes the generated Android resource designer constants reachable as CybeTra.Resource.
 */
namespace CybeTra
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
