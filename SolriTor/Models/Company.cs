/*
 * Plain data holder for one company record: ids, FAsYear, name, address, contact, bank and sync
 * fields, plus the IsComOrd and IsComProd flags. Both image properties are read-only and come from
 * Constant, so every Company shows the same picture and background, and nothing can assign them.
 */
using SolriTor.Utility;

using System;

using Xamarin.Forms;

namespace SolriTor.Models
{
    public class Company
    {
        public string ComId { get; set; }
        public int FAsYear { get; set; }
        /// <summary>
        /// Computed on each read with no backing field, so no setter, binding or deserializer can
        /// change it per company.
        /// </summary>
        public ImageSource ImageUrl
        {
            get
            {
                return Constant.CompanyImg;
            }
        }
        public ImageSource BackgroundImage
        {
            get
            {
                return Constant.SplashImg;
            }
        }
        public string Name { get; set; }
        public string Address { get; set; }
        public string GSTIN { get; set; }
        public string PAN { get; set; }
        public string Email { get; set; }
        public string MobNo { get; set; }
        public string State { get; set; }
        public string Bank { get; set; }
        public string AcNo { get; set; }
        public string IFSC { get; set; }
        public string Branch { get; set; }
        public string PID { get; set; }
        public string SubPID { get; set; }
        public string CompanyName { get; set; }
        public string ClientID { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool IsComOrd { get; set; }
        public bool IsComProd { get; set; }
    }
}
