/*
 * Declares a verbose-logging type for this namespace through the shared generic base.
 */
namespace TALVORA.InAppPurchase
{
    public class Verbose : TALVORA.Common.Verbose<Verbose> { }
}
