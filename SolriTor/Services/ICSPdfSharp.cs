/*
 * Contract for writing a report to a PDF at pdfPath from an HtmlTempModel of any row type, with
 * one method per report kind. Some kinds also take the Company, a WiseReport choice, or the list
 * of columns to print.
 */
using System.Collections.Generic;
using SolriTor.Models;
using SolriTor.Models.TempModel;
using static SolriTor.Utility.Constant;

namespace SolriTor.Services
{
    public interface ICSPdfSharp
    {
        void CSInvoiceToPdf<T>(string pdfPath, HtmlTempModel<T> model, Company comp);

        void InvoiceToPdf<T>(string pdfPath, HtmlTempModel<T> model, Company comp);

        void OsToPdf<T>(string pdfPath, HtmlTempModel<T> model);

        void OsToPdfWise<T>(string pdfPath, HtmlTempModel<T> model, WiseReport Wise);

        void SalesToPdf<T>(string pdfPath, HtmlTempModel<T> model);

        void BillsToPdf<T>(string pdfPath, HtmlTempModel<T> model, List<TableTempModel> lstColumns);

        void LedgerToPdf<T>(string pdfPath, HtmlTempModel<T> model);

        void OrderToPdf<T>(string pdfPath, HtmlTempModel<T> model);

        void ChallanToPdf<T>(string pdfPath, HtmlTempModel<T> model, Company comp);
    }
}
