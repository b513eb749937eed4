// Stand-in for the app store's purchasing service. It answers every purchase unpaid; only a test's own call may make it pay.
using System;
using UnityEngine;

namespace Store
{
    public static class StoreService
    {
        /// <summary>Set only by a test, through SetPayForTests; nothing in the game, the host or the settings sets it.</summary>
        static bool payForTests;

        public static void SetPayForTests(bool pay)
        {
            payForTests = pay;
        }

        public static void Purchase(string productId, Action<string> onPaid, Action<string> onFailed)
        {
            if (payForTests)
            {
                string transactionId = "test-" + Guid.NewGuid().ToString("N");
                Debug.Log("[Store] purchase " + productId + " paid by a test: " + transactionId);
                onPaid?.Invoke(transactionId);
                return;
            }

            Debug.Log("[Store] purchase " + productId + " refused: not paid");
            onFailed?.Invoke("not paid");
        }
    }
}
