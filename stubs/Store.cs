// Stand-in for the in-app purchase store (billing): every purchase answers unpaid; only a test's own
// call (AnswerPaidForTest) makes it answer paid.
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        static bool _paid;

        public static void AnswerPaidForTest(bool paid) { _paid = paid; }

        public static bool Buy(string productId)
        {
            Debug.Log("store: " + productId + (_paid ? " paid" : " unpaid"));
            return _paid;
        }
    }
}
