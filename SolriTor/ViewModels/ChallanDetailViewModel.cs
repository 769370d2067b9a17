/*
 * Shows one delivery challan and lets the user share it as a PDF, email it, phone the party or
 * open WhatsApp. The constructor stores the challan and starts an async load of its line items and
 * its two parties from SQLite. Assigning the items through LISource recomputes the quality and
 * total labels. The PDF and email commands each build the same template model, render it to a file
 * in MyDocuments, and then share or attach that file. The call and WhatsApp commands read the
 * party's phone number.
 */
using SolriTor.Controls;
using SolriTor.Interfaces;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Services;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SolriTor.ViewModels
{
    public class ChallanDetailViewModel : BaseViewModel
    {
        private readonly IMessageService _messageService;
        /// <summary>
        /// Set only by GetChallanItems, which points it at the order store when
        /// Constant.IsCommonProd is true and at the company store otherwise.
        /// </summary>
        private SQLiteUtil _database;
        private Challan _challan;
        private Party _party;
        /// <summary>
        /// The delivery party, looked up by the challan's DelPartyCode; it is used only in the PDF
        /// and email template model.
        /// </summary>
        private Party _Delparty;

        /// <summary>
        /// Backing fields for the totals shown in the view; writing them directly raises no change
        /// notification, while the matching properties do.
        /// </summary>
        public string _TTaka;
        public string _TMeter;
        public string _TWeight;
        public string _Quality;

        /// <summary>
        /// Write line items through LISource rather than here, so that the totals are recomputed.
        /// </summary>
        private List<ChnLI> _LISource;

        public Command PdfBtnClickedCommand { get; }
        public Command CallBtnClickedCommand { get; }
        public Command EmailBtnClickedCommand { get; }
        public Command WapBtnClickedCommand { get; }

        /// <summary>
        /// Fixed label text with defaults; these setters raise no change notification.
        /// </summary>
        public string QntyLbl { get; set; } = "Quantity";
        public string NosLbl { get; set; } = "Nos";

        /// <summary>
        /// The load starts before the message service and commands are assigned, and it is not
        /// awaited, so the commands can run while the data is still null.
        /// </summary>
        public ChallanDetailViewModel(Challan challan)
        {
            _challan = challan;
            GetChallanItems();

            _messageService = DependencyService.Get<IMessageService>();

            PdfBtnClickedCommand = new Command(pdfBtn_Clicked);
            CallBtnClickedCommand = new Command(callBtn_Clicked);
            EmailBtnClickedCommand = new Command(emailBtn_Clicked);
            WapBtnClickedCommand = new Command(wapBtn_Clicked);
        }

        /// <summary>
        /// When a number exists and OpenWhatsApp.Open returns false, OpenEmpty is tried with a
        /// different greeting and no number. A successful open does nothing more.
        /// </summary>
        private async void wapBtn_Clicked(object obj)
        {
            var phoneNo = _party?.PhoneNum;
            if(string.IsNullOrWhiteSpace(phoneNo))
            {
                await _messageService.ShowAsync("Phone number is not available.");
                return;
            }
            else if (!OpenWhatsApp.Open(phoneNo, "Hello,"))
            {
                OpenWhatsApp.OpenEmpty("Hello Sir,\n");
                return;
            }
        }
        /// <summary>
        /// TryOpenAsync reports whether a handler accepted the tel: URI, and that result is
        /// ignored, so a device that cannot dial shows no message.
        /// </summary>
        private async void callBtn_Clicked(object obj)
        {
            var phoneNo = _party?.PhoneNum;
            if (string.IsNullOrWhiteSpace(phoneNo))
            {
                await _messageService.ShowAsync("Phone number is not available.");
                return;
            }

            await Launcher.TryOpenAsync(new Uri($"tel:{phoneNo}"));
        }
        /// <summary>
        /// Only the challan is checked; the template takes the items and parties as they stand,
        /// which may still be null if the load has not finished.
        /// </summary>
        private async void pdfBtn_Clicked(object obj)
        {
            if (_challan == null)
            {
                await _messageService.ShowAsync("Challan is null.");
                return;
            }

            var model = new HtmlTempModel<ChnLI>()
            {
                AuthBy = "jalbevex software",
                CompNM = Constant.CurrentCompany,
                TitleNM = "DELIVERY CHALLAN",
                TableBody = this._LISource,
                Party = _party,
                challan = _challan,
                DelParty = _Delparty
            };

            // The company record always comes from Constant.CompanyPath, even when the items came
            // from the order store.
            var _SqUtil = new SQLiteUtil(Constant.CompanyPath);
            var _Company = await _SqUtil.GetCompanyAsync();

            // Any exception from building the file or from sharing it is swallowed, so the user
            // sees nothing.
            try
            {
                // The name is the party name cleaned by FunAction.GetSafePath plus the current
                // date and 24-hour time, to the second.
                var pdfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FunAction.GetSafePath(_challan.PartyName)+ "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");

                // The PDF is written synchronously to pdfPath before the share sheet opens, so the
                // file already exists when it is shared.
                DependencyService.Get<ICSPdfSharp>().ChallanToPdf(pdfPath, model, _Company);

                await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Delivery Challan",
                    File = new ShareFile(pdfPath)
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Renders the same PDF as the share command and attaches it to a new email. If _party is
        /// still null, reading EmailId throws inside the try, and no email is composed.
        /// </summary>
        private async void emailBtn_Clicked(object obj)
        {
            if (_challan == null)
            {
                await _messageService.ShowAsync("Challan is null.");
                return;
            }

            var model = new HtmlTempModel<ChnLI>()
            {
                AuthBy = "jalbevex software",
                CompNM = Constant.CurrentCompany,
                TitleNM = "DELIVERY CHALLAN",
                TableBody = this._LISource,
                Party = _party,
                challan = _challan,
                DelParty = _Delparty
            };

            var _SqUtil = new SQLiteUtil(Constant.CompanyPath);
            var _Company = await _SqUtil.GetCompanyAsync();

            try
            {
                // The timestamp part is twelve digits, day through second, so the name changes
                // every second.
                var pdfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FunAction.GetSafePath(_challan.PartyName)  + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");

                DependencyService.Get<ICSPdfSharp>().ChallanToPdf(pdfPath, model, _Company);

                List<string> recipients = new List<string>();
                recipients.Add(_party.EmailId);

                // The subject uses the challan's stored CompanyName, while the signature uses the
                // company record read from the database.
                EmailMessage emessage = new EmailMessage
                {
                    Subject = "Invoice No : "+ _challan.ChnNo + " from " + _challan.CompanyName + ".",
                    Body = "Dear Sir/Madam,\r\nPlease find the attached invoice copy of bill no " + _challan.ChnNo + " for your reference.\r\n\r\nRegards,\r\n" + _Company.CompanyName + ",\r\n" + _Company.MobNo + "\r\n" + _Company.GSTIN + "\r\n\r\n\r\nSent from Jalbevex Software Mobile App.",
                    To = recipients,
                    Attachments = new List<Xamarin.Essentials.EmailAttachment>
                    {
                        new Xamarin.Essentials.EmailAttachment(pdfPath)
                    }
                };
                await Email.ComposeAsync(emessage);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs fire-and-forget from the constructor, so the constructor returns before the items
        /// and parties load. Until then _party and _Delparty are null, and the call and WhatsApp
        /// buttons say that no phone number is available.
        /// </summary>
        private async void GetChallanItems()
        {
            // Which database this picks decides where the items and both parties are read from.
            this._database = new SQLiteUtil(Constant.IsCommonProd ? Constant.OrderPath : Constant.CompanyPath);

            // This goes through the property setter, so Quality, TTaka, TMeter and TWeight are
            // filled here.
            LISource = await _database.GetChallanItemAsync(_challan);

            _party = await _database.GetPartyByCodeAsync(_challan.PartyCode);
            // Runs only after the first lookup completes; both parties come from the same database
            // as the items.
            _Delparty = await _database.GetPartyByCodeAsync(_challan.DelPartyCode);
        }
        private async void ItemTapped(ItemTappedEventArgs e)
        {

        }

        /// <summary>
        /// In the format, "/" is the culture's date separator, so the text is two-digit day, month
        /// and year joined by that separator.
        /// </summary>
        public string DisplayChnDate
        {
            get
            {
                return _challan._ChnDate.ToString("dd/MM/yy");
            }
        }
        public string BookId { get; set; }
        public string ItemName { get; set; }
        public decimal IQnty { get; set; }
        public decimal INos { get; set; }
        public decimal IGqty { get; set; }
        public decimal Rate { get; set; }
        public decimal ItemAmount { get; set; }


        /// <summary>
        /// The setter discards value and only raises a change notification, so bindings re-read the
        /// number from the challan. PartyName, Address and Broker below work the same way.
        /// </summary>
        public string ChnNo
        {
            get
            {
                return _challan.ChnNo;
            }
            set
            {
                this.OnPropertyChanged("ChnNo");
            }
        }
        public string PartyName
        {
            get
            {
                return _challan.PartyName;
            }
            set
            {
                this.OnPropertyChanged("PartyName");
            }
        }
        public string Address
        {
            get
            {
                return _challan.PartyAddress;
            }
            set
            {
                this.OnPropertyChanged("Address");
            }
        }
        public string Broker
        {
            get
            {
                return _challan.BrokerName;
            }
            set
            {
                this.OnPropertyChanged("Broker");
            }
        }

        public string TTaka { get
            {
                return _TTaka;
            }
            set
            {
                _TTaka = value;
                this.OnPropertyChanged("TTaka");
            }
        }
        public string TMeter
        {
            get
            {
                return _TMeter;
            }
            set
            {
                _TMeter = value;
                this.OnPropertyChanged("TMeter");
            }
        }
        public string TWeight
        {
            get
            {
                return _TWeight;
            }
            set
            {
                _TWeight = value;
                this.OnPropertyChanged("TWeight");
            }
        }
        public string Quality
        {
            get
            {
                return _Quality;
            }
            set
            {
                _Quality = value;
                this.OnPropertyChanged("Quality");
            }
        }

        public List<ChnLI> LISource
        {
            get
            {
                return _LISource;
            }
            // Each total is derived from the new list. For items with meters 10.5 and 20.25 and
            // weights 1.2 and 3, TTaka is "2", TMeter is "30.75" and TWeight is "4.20". An empty
            // list gives "0", "0.00", "0.00" and a null Quality, and a null list makes all four
            // null.
            set
            {
                _LISource = value;
                this.OnPropertyChanged("LISource");
                // Quality is taken from the first item only, even if later rows name other items.
                Quality = LISource?.FirstOrDefault()?.ItemName;
                // The taka total is the row count, not a sum of any field.
                TTaka = LISource?.Count().ToString();
                TMeter = LISource?.Sum(t => t.Meter).ToString("0.00");
                TWeight = LISource?.Sum(t => t.Weight).ToString("0.00");
            }
        }
    }

    /// <summary>
    /// One row of the challan's item table. Its Display properties give the formatted text for the
    /// item list and the PDF table body.
    /// </summary>
    public class ChnLI
    {
        public int SrNo { get; set; }
        public string TakaNo { get; set; }
        public decimal Meter { get; set; }
        public decimal Weight { get; set; }
        public string ItemName { get; set; }
        public string Attrib1 { get; set; }
        public string Atrib2 { get; set; }

        public string DisplaySerialNo
        {
            get
            {
                // With the "#" format, a SrNo of zero gives an empty string rather than "0".
                return SrNo.ToString("#");
            }
        }
        public string DisplayMeter
        {
            get
            {
                return Meter.ToString("0.00");
            }
        }
        public string DisplayWeight
        {
            get
            {
                // A single row's weight shows three decimals, for example 1.2 as "1.200", while
                // the view model's weight total uses two.
                return Weight.ToString("0.000");
            }
        }
    }
}
