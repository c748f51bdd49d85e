/*
 * Maps a numeric payment code to a PaymentType value. Whole numbers name the main kinds and
 * one-decimal codes such as 3.1 or 8.4 name subtypes; any other code throws.
 */
using System;

using ZenmeTia.Domain;
using ZenmeTia.Helpers;

namespace ZenmeTia.Enums
{
    internal static class ConvertTypeToPaymentType
    {
        public static PaymentType ConvertFromDecimal(decimal value)
        {
            // Decimal cases compare by value, not by scale, so 3.10m matches 3.1m and 1.0m matches
            // 1. Codes such as 4, 3.4 or 8.9 match no case and fall through to the throw.
            switch(value)
            {
                case 1:
                    return PaymentType.NUMERAR;
                case 2:
                    return PaymentType.CARD;
                case 3.1m:
                    return PaymentType.VOUCHER;
                case 3.2m:
                    return PaymentType.CEC;
                case 3.3m:
                    return PaymentType.TICHET;
                case 5:
                    return PaymentType.TME;
                case 6:
                    return PaymentType.ABONAMENT;
                case 7:
                    return PaymentType.ALT_IP;
                case 8.1m:
                    return PaymentType.CREDIT;
                case 8.2m:
                    return PaymentType.LEASING;
                case 8.3m:
                    return PaymentType.AVANS;
                case 8.4m:
                    return PaymentType.ARVUNA;
                case 8.5m:
                    return PaymentType.GAJ;
                case 8.6m:
                    return PaymentType.CARDVC;
                case 8.7m:
                    return PaymentType.TESTAREMET;
                case 8.8m:
                    return PaymentType.ALTMOD;
            }

            // The message includes the rejected value, which helps trace the source of an unmapped
            // code.
            throw new Exception($"Can't convert from:{value} to PaymentType");
        }
    }
}
