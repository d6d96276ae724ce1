// Stands for the billing service behind the game's stores (PaymentManager): it serves a project's
// store catalogue from Billing/<projectId>.json and answers every payment unpaid, unless a test
// sets AnswerPaid.
using System;
using System.IO;

namespace Billing
{
    public static class BillingService
    {
        /// <summary>Only a test sets this; the stand-in never takes a payment.</summary>
        public static bool AnswerPaid;

        /// <summary>The project's store items, as the service's JSON list.</summary>
        public static string GetStoreItems(int projectId)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Billing", projectId + ".json");
            return File.Exists(file) ? File.ReadAllText(file) : "[]";
        }

        /// <summary>Whether the payment for that item went through.</summary>
        public static bool Pay(string sku, int amount, bool virtualCoins)
        {
            return AnswerPaid;
        }
    }
}
