/*
 * Computes simple interest on an invoice and formats amounts as hi-IN culture currency; both
 * methods keep no state.
 */
using SolriTor.Models.SQLite;
using System;

namespace SolriTor.Utility
{
    public static class Formula
    {
        //Interest Formula
        public static decimal calcInterest(Invoice inv,decimal interestRate,decimal days,bool OnTaxable)
        {
            // Days below zero count as zero. For example, 10000 × 12 × 30 / 36500 gives 98.63
            // after two-place rounding.
            if (OnTaxable)
                return Math.Round(((inv.TaxableAmount * interestRate * (days > 0 ? days : 0)) / 36500), 2);
            else
                return Math.Round(((inv.BillAmount * interestRate * (days > 0 ? days : 0)) / 36500), 2);
        }

        public static string FormatRupee(decimal amount)
        {
            return String.Format(new System.Globalization.CultureInfo("hi-IN"), "{0:c}", amount);
        }
    }
}
