/*
 * Builds column layouts for tabular reports: each TableTempModel pairs a property name with header
 * text, an IsRight flag, a width and a format mask. Every Get method builds its list through
 * ColAdd and then sorts by Id, so Id alone fixes column order, not position in the initializer.
 * The ledger and invoice line layouts use property names that exist on Ledger and InvoiceItem.
 */
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolriTor.Models.TempModel
{
    public class TableTempModel
    {
        public int Id { get; set; }
        public string PropName { get; set; }
        public string AliasName { get; set; }
        public bool IsRight { get; set; }
        public int colWidth { get; set; }
        /// <summary>
        /// Mask is stored as given, for example "0.000"; an empty string means no mask was
        /// supplied.
        /// </summary>
        public string Mask { get; set; }

        /// <summary>
        /// Defaults leave IsRight false, width 0 and mask empty, so a bare ColAdd(id, prop, alias)
        /// gives a column with only a name and header.
        /// </summary>
        static TableTempModel ColAdd(int id, string propNM, string AliNM, bool isRight = false,int ColWidth = 0,string mask = "")
        {
            return new TableTempModel() { Id = id, PropName = propNM, AliasName = AliNM, IsRight = isRight, colWidth = ColWidth , Mask  = mask};

        }

        /// <summary>
        /// Nine columns with Ids 1 to 9 in initializer order; the quantity mask keeps three
        /// decimals while the amount columns keep two.
        /// </summary>
        public static List<TableTempModel> GetOSTableTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplayBillDate","Bill Date",false,50),
                ColAdd(2,"DisplayBillNo","Bill No",false,90),
                ColAdd(3,"DisplayQuantity","Qty",true,80,"0.000"),
                ColAdd(4,"DisplayBillAmount","Bill Amount",true,80,"0.00"),
                ColAdd(5,"DisplayPaidAmount","Paid Amount",true,50,"0.00"),
                ColAdd(6,"DueWithFixDays","DueDay",true,55),
                ColAdd(7,"OverDueWithFixDays","OverDue.D",true,45),
                ColAdd(8,"Interest","Interest",true,70,"0.00"),
                ColAdd(9,"DisplayOSBillAmount","Balance",true,100,"0.00")
            }.OrderBy(t => t.Id).ToList();

        }

        /// <summary>
        /// Ids skip 7, which does not matter because sorting uses only relative order, so the last
        /// two columns still come seventh and eighth. Unlike GetOSTableTemp, the bill and paid
        /// amount columns carry no mask.
        /// </summary>
        public static List<TableTempModel> GetBillWiseOSTableTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"PartyName","Party Name",false,150),
                ColAdd(2,"DisplayBillDate","Bill Date",false,50),
                ColAdd(3,"DisplayBillNo","Bill No",false,90),
                ColAdd(4,"DisplayQuantity","Qty",true,80,"0.000"),
                ColAdd(5,"DisplayBillAmount","Bill Amount",true,60),
                ColAdd(6,"DisplayPaidAmount","Paid Amount",true,40),
                ColAdd(8,"OverDueDays","Due Days",true,50),
                ColAdd(9,"DisplayOSBillAmount","Balance",true,120)
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Same tax columns as GetDailySaleTemp but with PartyName first, narrower widths and a
        /// two-decimal quantity mask; Bill Amount has no mask here.
        /// </summary>
        public static List<TableTempModel> GetSaleBillWiseTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"PartyName","Party Name",false,150),
                ColAdd(2,"DisplayBillNo","Bill No",false,70),
                ColAdd(3,"DisplayBillDate","Bill Date",true,50),
                ColAdd(4,"DisplayQuantity","Qty",true,50,"0.00"),
                ColAdd(5,"TaxableAmount","Txbl Amt",true,60,"0.00"),
                ColAdd(6,"CGSTAM","CGST ",true,50,"0.00"),
                ColAdd(7,"SGSTAM","SGST ",true,50,"0.00"),
                ColAdd(8,"IGSTAM","IGST ",true,50,"0.00"),
                ColAdd(9,"DisplayBillAmount","Bill Amount",true,100),
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Per-bill rows without a party column; every numeric column carries a mask, quantity with
        /// three decimals.
        /// </summary>
        public static List<TableTempModel> GetDailySaleTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplayBillNo","Bill No",false,80),
                ColAdd(2,"DisplayBillDate","Bill Date",true,50),
                ColAdd(3,"DisplayQuantity","Qty",true,60,"0.000"),
                ColAdd(4,"TaxableAmount","Taxable Amt",true,60,"0.00"),
                ColAdd(5,"CGSTAM","CGST Amt",true,60,"0.00"),
                ColAdd(6,"SGSTAM","SGST Amt",true,60,"0.00"),
                ColAdd(7,"IGSTAM","IGST Amt",true,60,"0.00"),
                ColAdd(8,"DisplayBillAmount","Bill Amount",true,80,"0.00"),
            }.OrderBy(t => t.Id).ToList();
        }


        /// <summary>
        /// ItemDesc has Id 0 and no width or mask, so sorting moves it ahead of the serial column
        /// and makes it first; Ids 3 and 5 are absent, leaving four columns after it.
        /// </summary>
        public static List<TableTempModel> GetInvCSLineItemTableTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplaySerialNo","Sr",false,20),
                ColAdd(2,"ItemName","Description",false,430),
                ColAdd(0,"ItemDesc","Description"),
                ColAdd(4,"IQnty","Quantity",true,80,"0.00"),
                ColAdd(6,"ItemAmount","Amount",true,80,"0.00"),
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Same columns as the overload below but with fixed Nos and Qty headers; every PropName
        /// here is a property of InvoiceItem.
        /// </summary>
        public static List<TableTempModel> GetInvLineItemTableTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplaySerialNo","Sr",false,20),
                ColAdd(2,"ItemName","ItemName",false,230),
                ColAdd(3,"HSNCD","HSN",true,70),
                ColAdd(4,"INos","Nos",true,70,"0.00"),
                ColAdd(5,"IQnty","Qty",true,70,"0.000"),
                ColAdd(6,"Rate","Rate",true,70,"0.00"),
                ColAdd(7,"ItemAmount","Amount",true,70,"0.00"),
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Only the Nos and Qty headers come from the caller; property names, widths and masks stay
        /// as in the parameterless version.
        /// </summary>
        public static List<TableTempModel> GetInvLineItemTableTemp(string lblNos, string lblQnty)
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplaySerialNo","Sr",false,20),
                ColAdd(2,"ItemName","ItemName",false,230),
                ColAdd(3,"HSNCD","HSN",true,70),
                ColAdd(4,"INos",lblNos,true,70,"0.00"),
                ColAdd(5,"IQnty",lblQnty,true,70,"0.000"),
                ColAdd(6,"Rate","Rate",true,70,"0.00"),
                ColAdd(7,"ItemAmount","Amount",true,70,"0.00"),
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Three columns, all with IsRight true; the serial column passes an explicit empty mask,
        /// the same as the default.
        /// </summary>
        public static List<TableTempModel> GetChnLineItemTableTemp(string lblNos, string lblQnty)
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplaySerialNo","Sr",true,15 , ""),
                ColAdd(2,"TakaNo","Taka",true,45),
                ColAdd(3,"Meter","Meter",true,45,"0.00"),
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Every PropName is a Ledger property; the description column reads DescriptionChq, so a
        /// cheque number is appended when present.
        /// </summary>
        public static List<TableTempModel> GetLedgerTableTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplayLGDate","Date",false,45),
                ColAdd(2,"DocNo","Vch.No",false,50),
                ColAdd(3,"Ref","Type",false,45),
                ColAdd(4,"BookCode","Book",false,25),
                ColAdd(5,"DescriptionChq","Description",false,220),
                ColAdd(6,"DisplayDrAmount","Debit",true,77,"0.00"),
                ColAdd(7,"DisplayCrAmount","Credit",true,77,"0.00"),
                ColAdd(8,"DisplayBal","Balance",true,100,"0.00")
            }.OrderBy(t => t.Id).ToList();
        }

        /// <summary>
        /// Eleven columns with Ids 1 to 11 in order; Rate has no mask, while all six count and
        /// quantity columns use two decimals.
        /// </summary>
        public static List<TableTempModel> GetOrderTableTemp()
        {
            return new List<TableTempModel>()
            {
                ColAdd(1,"DisplayOrderDate","Date",false,45),
                ColAdd(2,"ONo","Ord.No",false,40),
                ColAdd(3,"OBrk","Broker",false,40),
                ColAdd(4,"ItmNm","Item Name",false,115),
                ColAdd(5,"ItmRate","Rate",true,50),
                ColAdd(6,"ONos","O.Nos",true,50,"0.00"),
                ColAdd(7,"OQnty","O.Qnty",true,50,"0.00"),
                ColAdd(8,"DSPNos","S.Nos",true,50,"0.00"),
                ColAdd(9,"DSPQty","S.Qnty",true,50,"0.00"),
                ColAdd(10,"DisBalNos","Bal.Nos",true,50,"0.00"),
                ColAdd(11,"DisBalQty","Bal.Qnty",true,50,"0.00")
            }.OrderBy(t => t.Id).ToList();
        }

    }
}
