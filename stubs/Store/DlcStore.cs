// Stand-in for the platform store's DLC ownership check. No store is reached: it answers that no
// DLC is owned. Only a test's own call may set one owned (SetOwned is internal and visible to the
// tests alone); nothing in the game or the example can.
using System.Collections.Generic;

namespace Store
{
    public static class DlcStore
    {
        private static readonly HashSet<string> ownedDlcs = new HashSet<string>();

        public static bool IsDlcOwned(string dlcId)
        {
            return ownedDlcs.Contains(dlcId);
        }

        internal static void SetOwned(string dlcId, bool isOwned)
        {
            if (isOwned)
            {
                ownedDlcs.Add(dlcId);
            }
            else
            {
                ownedDlcs.Remove(dlcId);
            }
        }
    }
}
