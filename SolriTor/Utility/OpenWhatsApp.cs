using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

using Xamarin.Essentials;

namespace SolriTor.Utility
{
    public class OpenWhatsApp
    {
        /// <summary>
        /// Returns true once the first number's link is launched, without waiting for the launch
        /// result; false means no number survived. The message goes URL-encoded into the text
        /// parameter. Any exception, such as a null phone number, is rethrown as a plain Exception
        /// carrying only its message.
        /// </summary>
        public static bool Open(string phoneNumber, string message = null)
        {
            try
            {
                List<string> allPhoneNumber = OpenWhatsApp.ParseNumber(phoneNumber);
                foreach (string item in allPhoneNumber)
                {
                    string url = $"whatsapp://send?phone={item}";

                    if (!string.IsNullOrWhiteSpace(message))
                    {
                        url = $"{url}&text={HttpUtility.UrlEncode(message)}";
                    }
                    Launcher.TryOpenAsync(new Uri(url));
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Passes the message to the platform share sheet with a fixed title; the request is not
        /// awaited, so this returns before a target is chosen.
        /// </summary>
        public static void OpenEmpty(string message = null)
        {
            try
            {
                ShareTextRequest request = new ShareTextRequest();
                request.Title = "Outstandin";
                request.Text = message;
                Share.RequestAsync(request);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Example: "90000-00001 / 919000000002" splits into "9000000001" and "919000000002", which
        /// become "+919000000001" and "+919000000002". Entries starting with any digit but 6 to 9
        /// are dropped, and lengths other than 10, 11 or 12 are kept unchanged without a plus.
        /// </summary>
        public static List<string> ParseNumber(string strPhoneNumber)
        {
            strPhoneNumber = strPhoneNumber.Replace("/", ",");
            strPhoneNumber = strPhoneNumber.Replace("-", string.Empty);
            strPhoneNumber = strPhoneNumber.Replace("*", string.Empty);
            strPhoneNumber = strPhoneNumber.Replace(".", string.Empty);
            strPhoneNumber = strPhoneNumber.Replace(" ", string.Empty);
            strPhoneNumber = strPhoneNumber.Replace("+", string.Empty);
            // Each entry keeps its digits only.
            List<string> allPhoneNumbers = strPhoneNumber.Split(',').ToList();
            allPhoneNumbers = allPhoneNumbers.Select(t => Regex.Replace(t.Trim(), @"[^0-9]", "")).ToList();
            allPhoneNumbers = allPhoneNumbers.Where(t => t.StartsWith("9") || t.StartsWith("8") || t.StartsWith("7") || t.StartsWith("6")).ToList();
            for (int i = 0; i < allPhoneNumbers.Count; i++)
            {
                allPhoneNumbers[i] = allPhoneNumbers[i].Trim();
                if (allPhoneNumbers[i].Length == 10)
                {
                    allPhoneNumbers[i] = "+91" + allPhoneNumbers[i];
                }
                else if (allPhoneNumbers[i].Length == 11)
                {
                    // An 11-digit entry is blanked and left out of the returned list.
                    allPhoneNumbers[i] = "";
                }
                else if (allPhoneNumbers[i].Length == 12)
                {
                    allPhoneNumbers[i] = "+" + allPhoneNumbers[i];
                }
            }

            return allPhoneNumbers.Where(t => t != "").ToList();
        }
    }
}
