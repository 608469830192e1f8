// Stand-in for the OpenIAB billing plug-in (a billing service, not rebuilt). Every purchase answers
// unpaid (purchase failed); only a test's own call (AnswerPaid, visible to the tests alone) makes
// it answer paid.
using System;
using UnityEngine;

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; internal set; }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void Answer(string sku)
        {
            if (OpenIAB._answerPaid)
            {
                if (purchaseSucceededEvent != null) purchaseSucceededEvent(new Purchase { Sku = sku });
            }
            else if (purchaseFailedEvent != null) purchaseFailedEvent(6, "Purchase of " + sku + " was not paid");
        }
    }

    public static class OpenIAB
    {
        internal static bool _answerPaid;

        internal static void AnswerPaid(bool paid)
        {
            _answerPaid = paid;
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            Debug.Log("[OpenIAB] purchase " + sku);
            OpenIABEventManager.Answer(sku);
        }
    }
}
