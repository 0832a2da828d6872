using Store;

namespace DLC
{
    /// <summary>
    /// A DLC is available only when the store says the player owns it.
    /// </summary>
    public static class DlcManager
    {
        public enum EDlcType
        {
            NGO
        }

        public static bool IsDlcAvailable(EDlcType dlcType)
        {
            return DlcStore.IsDlcOwned(dlcType.ToString());
        }
    }
}
