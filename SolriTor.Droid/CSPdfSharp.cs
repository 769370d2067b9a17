/*
 * Renders invoices, delivery challans and several account reports as A4 PDF files by drawing text
 * and lines at absolute coordinates on iTextSharp's DirectContent layer. Each public method opens
 * a FileStream, a Document and a PdfWriter, writes metadata, draws a page border, a header block
 * and a column header, then walks the model's TableBody. It reads each cell by reflection through
 * a list of TableTempModel columns that supply property names, captions, widths, alignment and
 * number masks. The invoice and challan methods place rows through the shared Hline field, a row
 * counter that top_mrg turns into a y position, so their header helpers must run in order and
 * leave Hline below what they drew; the report methods keep a local y of their own. At a page
 * break the open text block is closed, a new page is started, the block is reopened and the page
 * furniture is redrawn before more rows, and totals are drawn after the rows before everything is
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolriTor.Services;
using SolriTor.Models.TempModel;
using SolriTor.Models;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using SolriTor.Models.SQLite;
using Android.App;
using SolriTor.Utility;
using System.Reflection;
using SolriTor.ViewModels;

namespace SolriTor.Droid
{
    /// <summary>
    /// Holds the drawing state shared by every method: fonts, page frame and the Hline row counter.
    /// Because Hline lives on the instance and each invoice or challan method changes it as it
    /// draws, one instance must not render two documents at the same time.
    /// </summary>
    public class CSPdfSharp: ICSPdfSharp
    {
        /// <summary>
        /// f_cb and f_cn both use the built-in Times-Roman face and f_Bold uses Times-Bold. All
        /// three use CP1252 encoding and are not embedded, so the viewer supplies the glyphs.
        /// </summary>
        BaseFont f_cb = BaseFont.CreateFont("Times-Roman", BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
        BaseFont f_cn = BaseFont.CreateFont("Times-Roman", BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
        BaseFont f_Bold = BaseFont.CreateFont("Times-Bold", BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

        /// <summary>
        /// Hline is the current row on the page in steps of 13 points, counted down from the top.
        /// It is a double so header code can move by half rows or 0.7 rows. Every method that uses
        /// it sets it to 1 first; header and row code then advance it, and page breaks or fixed
        /// total rows set it again.
        /// </summary>
        double Hline = 0;
        int Vline = 0;
        /// <summary>
        /// detailSecLines is the row where InvoiceToPdf starts its totals, y = 832 - 44*13 = 260.
        /// DrawTableHeaderAuto also uses it as the default depth of the column separators, so the
        /// separators end at the totals rule.
        /// </summary>
        int detailSecLines = 44;
        /// <summary>
        /// The row where CSInvoiceToPdf starts its totals, y = 832 - 26*13 = 494.
        /// DrawTableHeaderAuto uses it as the separator depth for one ClientID value.
        /// </summary>
        int ZENVALIAInvoiceLineCount = 26;
        
        /// <summary>
        /// Page frame in points on the A4 page: the border drawn by DrawPageBorder runs from x 22
        /// to 578 and from y 20 up to 830. Full-width rules use _pageLeftMargin and _pageRight, and
        /// right-aligned totals use _pageRight - 13, that is x 565, as their edge.
        /// </summary>
        int _pageLeftMargin = 22;
        int _pageTopMargin = 830;
        int _pageRight = 578;
        int _pageBottom = 20;
        /// <summary>
        /// Turns Hline into a baseline y: 832 - Hline*13, rounded by Convert.ToInt32 to the nearest
        /// integer with halves going to the even number. Hline 1 gives 819, Hline 3.5 gives 786.5,
        /// which rounds to 786, and Hline 58 gives 78, the first row at or below the bottom limit
        /// of 80 that the invoices check.
        /// </summary>
        public int top_mrg => Convert.ToInt32(832 - (Hline * 13));

        /// <summary>
        /// Draws an invoice laid out by TableTempModel.GetInvCSLineItemTableTemp: item names and
        /// descriptions wrap under the ItemName column, totals start at row 26, and fixed terms and
        /// conditions, bank details and signature lines follow. TableBody must be a
        /// List&lt;InvoiceItem&gt;, because the totals cast it to that type. Any exception stops
        /// the drawing, and the method returns without rethrowing.
        /// </summary>
        public void CSInvoiceToPdf<T>(string pdfPath, HtmlTempModel<T> model, Company comp)
        {
            try
            {
                // The row counter starts at 1 on the first page. The header helpers advance it
                // from here, so it must be set before they are called.
                Hline = 1;
                Vline = 0;
                // FileMode.Create replaces any file already at pdfPath.
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                // A4 with margins. The margins only affect content added through document, such as
                // the watermark, because everything else is drawn at absolute positions on
                // DirectContent.
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                // Metadata is added before document.Open, as in every method here.
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                // Bottom_margin is the y limit for rows: when the next cell's row would sit at or
                // below y 80, a new page is started first.
                int Bottom_margin = 80;

                document.Open();
                // cb is the writer's direct content layer. All text and lines below go to it at
                // absolute coordinates, on the page that is current at the time.
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = TableTempModel.GetInvCSLineItemTableTemp();

                // One text block is opened here and stays open while the page is drawn.
                // InvoicePageBreak closes and reopens it around each new page, and EndText closes
                // it at the end.
                cb.BeginText();

                // This notice at y 12, in 8 point dark gray, is drawn only on the first page; page
                // breaks do not repeat it.
                writeTextCenter(cb, "This is computer generated document Created by JALBEVEX SOFTWARE Mobile Application.", 300, 12, f_cn, 8, BaseColor.DarkGray);
                // The watermark is added through document at a fixed position, once for each page
                // that calls this.
                DrawWaterMark(document, "WaterMark.png");
                DrawPageBorder(cb);

                // These two calls must run in this order: each starts at the current Hline and
                // leaves it below what it drew, so the table header lands under the party block.
                DrawCSInvPageHeader(cb, model, comp);
                DrawTableHeaderAuto(cb, Left_margin, temps, model);
                // Steps one row past the table header's closing rule so the first item row does
                // not touch it.
                Hline++;
                // itemNameLeftMargin holds the x position of the ItemName column. The name and
                // description are written there only after the other columns of the row are done,
                // because they can take several rows.
                int itemNameLeftMargin = 0;
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    foreach (var item in model.TableBody)
                    {
                        // x of the current column. It grows by each column's width, so the columns
                        // are laid out left to right in the order of the template list.
                        int lineItemLeftMargin = Left_margin;
                        foreach (TableTempModel temp in temps)
                        {
                            // This check runs before every cell, not just before every row, so a
                            // page break can happen partway through a row. The new page gets the
                            // invoice header and the table header, and the rows go on below them.
                            if (top_mrg <= Bottom_margin)
                            {
                                // InvoicePageBreak only ends the text block, starts the page and
                                // reopens the text. The border, header and table header for the
                                // new page come from the calls that follow, and Hline must be back
                                // at 1 before them so the header starts at the top.
                                InvoicePageBreak(cb, document, model);
                                Hline = 1;
                                DrawWaterMark(document, "WaterMark.png");
                                DrawPageBorder(cb);
                                DrawCSInvPageHeader(cb, model, comp);
                                DrawTableHeaderAuto(cb, Left_margin, temps, model);
                                Hline++;
                            }

                            // The cell value is read by reflection from the property the column
                            // names. A missing property or a null value becomes an empty string,
                            // so the cell is drawn blank.
                            PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                            var xValue = info != null ? info.GetValue(item) : string.Empty;
                            if (xValue == null) xValue = string.Empty;

                            // The Interest column gets a value only when model.IsInterest is set.
                            // Otherwise the cell stays empty, but its width is still counted
                            // below, so the later columns keep their places.
                            if (temp.AliasName == "Interest")
                            {
                                if (model.IsInterest)
                                {
                                    // A right-aligned cell ends at the column's running x. It uses
                                    // the font and size last set on cb by a write helper, because
                                    // ShowTextAligned sets none itself. A left-aligned cell starts
                                    // at that x in 10 point f_cn.
                                    if (temp.IsRight)
                                        cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), lineItemLeftMargin, top_mrg, 0);
                                    else
                                        writeText(cb, xValue.ToString(), lineItemLeftMargin, top_mrg, f_cn, 10);
                                }
                            }
                            else
                            {
                                // ItemDesc takes no width in the row: continue also skips the x
                                // step at the end of the loop. DrawTableHeaderAuto skips it the
                                // same way, so captions and cells stay aligned.
                                if (temp.PropName == "ItemDesc")
                                {
                                    continue;
                                }else if (temp.PropName == "ItemName")
                                {
                                    // Only the x is kept here; the name is written after the other
                                    // cells, because it can take several rows.
                                    itemNameLeftMargin = lineItemLeftMargin;
                                }
                                else 
                                {
                                    if (!string.IsNullOrWhiteSpace(temp.Mask))
                                    {
                                        double dblValue = Convert.ToDouble(xValue);
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, dblValue.ToString(temp.Mask), lineItemLeftMargin, top_mrg, 0);
                                        else
                                            writeText(cb, dblValue.ToString(temp.Mask), lineItemLeftMargin, top_mrg, f_cn, 10);
                                    }
                                    else
                                    {
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), lineItemLeftMargin, top_mrg, 0);
                                        else
                                            writeText(cb, xValue.ToString(), lineItemLeftMargin, top_mrg, f_cn, 10);
                                    }
                                }
                            }
                            // Runs for every column except ItemDesc, including an Interest column
                            // that drew nothing.
                            lineItemLeftMargin = lineItemLeftMargin + temp.colWidth;

                        }

                        // Runs only when the template has an ItemName column. The name is written
                        // at the x kept in the cell loop, one SplitInParts(59) part per row, and
                        // each part moves Hline down by one row.
                        var itemNameColumn = temps.Where(t => t.PropName == "ItemName").FirstOrDefault();
                        if (itemNameColumn != null)
                        {
                            PropertyInfo pItemName = item.GetType().GetProperty("ItemName");
                            var pItemNameValue = pItemName != null ? pItemName.GetValue(item) : string.Empty;

                            if (pItemNameValue == null) pItemNameValue = string.Empty;
                            // Each part is trimmed and written on its own row, so a long name
                            // makes the item several rows tall while the other cells stay on its
                            // first row.
                            var _lstValue = pItemNameValue.ToString().Trim().SplitInParts(59).ToList();
                            foreach (string itemName in _lstValue)
                            {
                                writeText(cb, itemName.Trim() ?? "", itemNameLeftMargin, top_mrg, f_cn, 10);
                                Hline++;
                            }
                        }
                        // The description column is found by Id 0, not by its property name. Its
                        // parts are written at the name's x, on the rows under the name.
                        var itemDescColumn = temps.Where(t => t.Id == 0).FirstOrDefault();
                        if (itemDescColumn != null)
                        {
                            PropertyInfo pItemDesc = item.GetType().GetProperty("ItemDesc");
                            var pItemDescValue = pItemDesc != null ? pItemDesc.GetValue(item) : string.Empty;

                            if (pItemDescValue == null) pItemDescValue = string.Empty;
                            var _lstValue = pItemDescValue.ToString().Trim().SplitInParts(59).ToList();
                            foreach (string itemName in _lstValue)
                            {
                                writeText(cb, itemName.Trim() ?? "", itemNameLeftMargin, top_mrg, f_cn, 10);
                                Hline++;
                            }
                        }

                        // One blank row after each item separates it from the next one.
                        Hline++;
                    }
                }

                // The totals always start at the fixed row ZENVALIAInvoiceLineCount. When the
                // line-item rows ran past it, the totals go to a new page below a fresh header.
                if (Hline > ZENVALIAInvoiceLineCount)
                {
                    // The totals are moved to a new page here. Unlike the break inside the row
                    // loop, no Hline step follows the table header, because Hline is overwritten
                    // with row 26 right after.
                    InvoicePageBreak(cb, document, model);
                    Hline = 1;
                    DrawWaterMark(document, "WaterMark.png");
                    DrawPageBorder(cb);
                    DrawCSInvPageHeader(cb, model, comp);
                    DrawTableHeaderAuto(cb, Left_margin, temps, model);
                }
                // Worked: items that end at row 20 leave rows 20 to 25 empty above the totals.
                // Items that end at row 30 take the page break above, and the totals again start
                // at row 26 of the new page.
                Hline = ZENVALIAInvoiceLineCount;
                // Full-width rule above the totals row.
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                Hline++;
                // This cast only succeeds when TableBody is a List<InvoiceItem>; any other list
                // type throws InvalidCastException. It runs before the emptiness check below.
                var lstItem = (List<InvoiceItem>)(object)model.TableBody;
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    int lineItemLeftMargin = Left_margin;
                    foreach (TableTempModel temp in temps)
                    {
                        // Only the ItemAmount column gets a total: the sum of all items'
                        // ItemAmount in 0.00 format at 12 point, right-aligned at the column's x.
                        // A left-aligned ItemAmount column shows its caption there instead.
                        if (temp.PropName == "ItemAmount")
                        {
                            if (temp.IsRight)
                                writeTextRight(cb, lstItem.Sum(t => t.ItemAmount).ToString("0.00") ?? "", lineItemLeftMargin, top_mrg, f_cn, 12);
                            else
                                writeText(cb, temp.AliasName, lineItemLeftMargin, top_mrg, f_cn, 10);
                        }
                        lineItemLeftMargin = lineItemLeftMargin + temp.colWidth;
                    }
                }

                // Half a row down, then a rule under the item total.
                Hline += 0.5;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                // dAddLess is the invoice's taxable amount minus the item total; taxable 1050
                // against items 1000 gives 50. It is printed through string.Format without a fixed
                // number of decimals, and only when it is not zero.
                var dAddLess = model.invoice.TaxableAmount - lstItem.Sum(t => t.ItemAmount);
                if (dAddLess != 0)
                {
                    Hline++;
                    writeText(cb, "Add/Less      : ", 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, string.Format("{0}", dAddLess), _pageRight - 13, top_mrg, f_cn, 12);
                }

                // Taxable Value is shown only when it differs from BillAmount, that is, when taxes
                // or other amounts lie between the two.
                if (model.invoice.TaxableAmount != model.invoice.BillAmount)
                {
                    Hline++;
                    writeText(cb, "Taxable Value : ", 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.TaxableAmount.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                }
                // IGST takes priority: when IGSTAM is above zero only the IGST row is drawn.
                // Otherwise CGST and SGST rows are drawn when CGSTAM is above zero, and no tax row
                // appears when both are zero. The rates are printed as stored.
                if (model.invoice.IGSTAM > 0)
                {
                    Hline++;
                    writeText(cb, string.Format("IGST : @ {0} %", model.invoice.IGSTRT), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.IGSTAM.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);

                }
                else if (model.invoice.CGSTAM > 0)
                {
                    Hline++;
                    writeText(cb, string.Format("CGST : @ {0} %", model.invoice.CGSTRT), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.CGSTAM.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);

                    Hline++;
                    writeText(cb, string.Format("SGST : @ {0} %", model.invoice.SGSTRT), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.SGSTAM.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                }
                // dAdd is how far the listed parts miss the bill: taxable + IGST + CGST + SGST +
                // TCS - BillAmount. With taxable 1000, CGST 25, SGST 25, TCS 0 and a bill of 1050
                // it is 0 and no row is drawn; a bill of 1051 gives -1.00.
                var dAdd = (model.invoice.TaxableAmount + model.invoice.IGSTAM + model.invoice.CGSTAM + model.invoice.SGSTAM + model.invoice.TCSAmt) - model.invoice.BillAmount;
                if (dAdd != 0)
                {
                    Hline++;
                    writeText(cb, "Add/Less      : ", 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, dAdd.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                }

                // Net Amount sits between two rules and uses DisplayBillAmount, an already
                // formatted string, rather than BillAmount.
                Hline++;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                Hline++;
                writeText(cb, "Net Amount : ", 420, top_mrg, f_Bold, 12);
                writeTextRight(cb, model.invoice.DisplayBillAmount ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                Hline++;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                Hline++;

                // The terms block is fixed text. The 0.7-row steps keep the wrapped second line of
                // a term closer to its first line than to the next term.
                writeText(cb, "TERMS & CONDITIONS :", 35, top_mrg, f_Bold, 12);
                Hline++;
                writeText(cb, " 1. We offers limited support in existing software for the period mentioned above which does not include any", 35, top_mrg, f_cn, 8);
                Hline = Hline + 0.7;
                writeText(cb, "    change/reports needed or asked by the customer in the software.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 2. We may update the program or rectify any errors when reported which are found while using the existing software.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 3. We are not responsible for errors caused by VIRUS, IMPROPER HARDWARE/LAN Settings or any other cause not related to us.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 4. If required by customer, Seven days of training may be given to only one operator regarding the operations of the software at our", 35, top_mrg, f_cn, 8);
                Hline = Hline + 0.7;
                writeText(cb, "    SITE only during the above mentioned period.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 5. We are not liable in any manner whatsoever for any direct/indirect loss or consequence or anything whatsoever, occurring due to use", 35, top_mrg, f_cn, 8);
                Hline = Hline + 0.7;
                writeText(cb, "    of the software or the reports obtained from our software.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 6. You (user) are solely responsible for determining whether the software is appropriate in your specific situation to achieve", 35, top_mrg, f_cn, 8);
                Hline = Hline + 0.7;
                writeText(cb, "    your intended results.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 7. The software purchased by you is a packaged software with fixed features in which we are not binded whatsoever by any means", 35, top_mrg, f_cn, 8);
                Hline = Hline + 0.7;
                writeText(cb, "    in your changing/adding/deleting any of the features of the software with or without charges.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 8. Charges mentioned above are for use of software in one computer only.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, " 9. Support regarding our software will be provided only during office hours (currently 11 am - 7 pm) in working days whatsoever be the case.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, "10. Cheque/DD/PO Return charges will be collected Rs.250 per bounce.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, "11. No Complaints will be entertained if the payment is not received within 7 days from the date of bill.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, "12. Subject to Surat Jurisdiction only.", 35, top_mrg, f_cn, 8);
                Hline++;
                writeText(cb, "13. E. & O.E.", 35, top_mrg, f_Bold, 10);
                Hline++;
                Hline++;

                // Bank details come from comp, with labels at x 35 and values at x 90 on the same
                // row.
                writeText(cb, "Bank Details :", 35, top_mrg, f_Bold, 10);
                Hline++;
                writeText(cb, "Bank Name ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.Bank, 90, top_mrg, f_Bold, 10);
                Hline++;

                writeText(cb, "A/c No ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.AcNo, 90, top_mrg, f_Bold, 10);
                Hline++;

                writeText(cb, "IFSC Code ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.IFSC, 90, top_mrg, f_Bold, 10);
                Hline++;

                writeText(cb, "Branch ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.Branch, 90, top_mrg, f_Bold, 10);
                Hline++;
                Hline++;
                // The customer label sits on the left, and the company and signature labels are
                // right-aligned to end at x 558.
                writeText(cb, "SEAL & Signature of customer", 35, top_mrg, f_cn, 12);
                writeTextRight(cb, "For " + comp.CompanyName, _pageRight - 20, top_mrg, f_Bold, 12);
                Hline++;
                Hline++;
                Hline++;
                writeText(cb, "Receiver's Sign", 35, top_mrg, f_cn, 12);
                writeTextRight(cb, "Signature of authorised person", _pageRight - 20, top_mrg, f_cn, 12);

                // Closing order: the text block first, then the document, which writes out the
                // PDF, then the writer and the stream.
                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws the header used by CSInvoiceToPdf, starting at the current Hline and leaving Hline
        /// on the last party row so DrawTableHeaderAuto can follow directly. comp.Address, MobNo,
        /// Email, GSTIN and PAN and Party.Address are trimmed without null checks, so they must not
        /// be null.
        /// </summary>
        private void DrawCSInvPageHeader<T>(PdfContentByte cb, HtmlTempModel<T> _model, Company comp)
        {
            // Worked from Hline 1: the top line is drawn at row 2 (y 806) in 8 point, and the
            // company name at row 3.5 (y 786) in 18 point.
            Hline++;
            writeTextCenter(cb, "!! SHREE GANESHAY NAMAH !!", 297, top_mrg, f_Bold, 8);
            Hline = Hline + 1.5;
            writeTextCenter(cb, comp.CompanyName, 297, top_mrg, f_Bold, 18);

            Hline = Hline + 1.5;
            // An address over 80 characters is centred one SplitInParts(80) part per row, followed
            // by half a row. A shorter one takes one and a half rows.
            if (comp.Address.Trim().Length > 80)
            {
                List<string> _lstValue = comp.Address.Trim().SplitInParts(80).ToList();
                foreach (string temp in _lstValue)
                {
                    writeTextCenter(cb, temp.Trim() ?? "", 297, top_mrg, f_cn, 12);
                    Hline++;
                }
                Hline = Hline + 0.5;
            }
            else
            {
                writeTextCenter(cb, comp.Address.Trim() ?? "", 297, top_mrg, f_cn, 12);
                Hline = Hline + 1.5;
            }
            // Contact number on the left and the email right-aligned at x 560 on the same row; the
            // email is drawn only when it is not blank.
            writeText(cb, "Contact : " + comp.MobNo.Trim(), 35, top_mrg, f_cn, 12);
            if (comp.Email.Trim().Length > 0)
            {
                writeTextRight(cb, comp.Email.Trim() ?? "", 560, top_mrg, f_cn, 12);
            }
            Hline++;
            // GSTIN and PAN share the next row, and each is left out when blank.
            if (comp.GSTIN.Trim().Length > 0)
                writeText(cb, "GSTIN : " + comp.GSTIN.Trim(), 35, top_mrg, f_Bold, 12);
            if (comp.PAN.Trim().Length > 0)
            {
                writeTextRight(cb, "PAN : " + comp.PAN.Trim(), 560, top_mrg, f_Bold, 12);
            }
            Hline++;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
            Hline++;
            // The title says TAX INVOICE when CGST, SGST or IGST is above zero, and INVOICE
            // otherwise.
            if (_model.invoice.CGSTAM > 0 || _model.invoice.SGSTAM > 0 || _model.invoice.IGSTAM > 0)
                writeTextCenter(cb, "#  TAX INVOICE  #", 297, top_mrg, f_Bold, 12);
            else
                writeTextCenter(cb, "#  INVOICE  #", 297, top_mrg, f_Bold, 12);
            Hline = Hline + 0.5;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);

            Hline++;
            // lbl2ndColumn is used only for the delivery party's phone in this header.
            int lbl2ndColumn = 235;

            // Two columns: the billed-to party at x 35 and the invoice details from x 435, with
            // values right-aligned at x 560.
            writeText(cb, "Billed to : ", 35, top_mrg, f_Bold, 10);
            writeText(cb, "Invoice Detail :", 435, top_mrg, f_Bold, 10);
            Hline++;
            writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 12);
           
            writeText(cb, "Bill No   : ", 435, top_mrg, f_Bold, 12);
            // The bill number is the book id and DisplayBillNo joined by a slash, in 14 point
            // bold.
            writeTextRight(cb, _model.invoice.BookId + "/" + _model.invoice.DisplayBillNo, 560, top_mrg, f_Bold, 14);
            Hline++;
            writeText(cb, "Bill Date : ", 435, top_mrg, f_cn, 12);
            writeTextRight(cb, _model.invoice.DisplayBillDate ?? "", 560, top_mrg, f_cn, 12);

            // A party address longer than 72 characters is wrapped in 72-character rows.
            if (_model.Party.Address.Trim().Length > 72)
            {
                // Each part is drawn at 9 point and moves Hline down one row, so the phone number
                // lands under the last part.
                List<string> _lstValue = _model.Party.Address.Trim().SplitInParts(72).ToList();

                var largestCount = _lstValue.Count;
                for (int i = 0, l = largestCount; i < l; i++)
                {
                    if (_lstValue.Count >= i + 1)
                        writeText(cb, _lstValue[i] ?? "", 35, top_mrg, f_cn, 9);
                    Hline++;
                }
            }
            else
            {
                // A short address stays on one row at 8 point.
                writeText(cb, _model.Party.Address ?? "", 35, top_mrg, f_cn, 8);

                Hline++;
            }

            // The party phone is written bare on this row, with the delivery party's phone at x
            // 235 when there is one; the next row repeats the party phone with a label.
            writeText(cb, _model.Party.PhoneNum ?? "", 35, top_mrg, f_cn, 12);
            if (_model.DelParty != null)
                writeText(cb, _model.DelParty.PhoneNum ?? "", lbl2ndColumn, top_mrg, f_cn, 12);

            Hline++;
            writeText(cb, "Phone : " + _model.Party.PhoneNum, 35, top_mrg, f_cn, 12);

            Hline++;
            // The GSTIN row is left blank when Gstin is null or empty, but the row is still
            // counted.
            if (_model.Party.Gstin != null && _model.Party.Gstin != string.Empty)
                writeText(cb, "GSTIN : " + _model.Party.Gstin, 35, top_mrg, f_cn, 12);

            Hline++;
            // PartyNM from the model is the header's last line, and Hline stays on this row.
            writeText(cb, _model.PartyNM ?? "", 35, top_mrg, f_cn, 12);
        }

        /// <summary>
        /// Draws the standard tax invoice. The Nos and Quantity captions come from the first item,
        /// item names wrap under the ItemName column, totals start at row 44, and the footer holds
        /// transport details, tax rows, the net amount and bank details. TableBody must be a
        /// List&lt;InvoiceItem&gt; for the totals cast. An exception stops the drawing and only its
        /// message is written to the console.
        /// </summary>
        public void InvoiceToPdf<T>(string pdfPath, HtmlTempModel<T> model, Company comp)
        {
            try
            {
                Hline = 1;
                Vline = 0;
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                // An empty TableBody makes dItem null; the labels then keep their defaults.
                T dItem = model.TableBody.FirstOrDefault();
                
                // The first item's NosLbl and QntyLbl properties name the Nos and Quantity
                // captions; when a property does not exist the defaults Nos and Quantity are used.
                // A property that exists but holds null makes the ToString call below throw.
                PropertyInfo propNosLbl = dItem?.GetType().GetProperty("NosLbl");
                var xNosLbl = propNosLbl != null ? propNosLbl.GetValue(dItem) : "Nos";
                
                PropertyInfo propQntyLbl = dItem?.GetType().GetProperty("QntyLbl");
                var xQntyLbl = propQntyLbl != null ? propQntyLbl.GetValue(dItem) : "Quantity";
                List<TableTempModel> temps = TableTempModel.GetInvLineItemTableTemp(xNosLbl.ToString(), xQntyLbl.ToString());

                cb.BeginText();
                // The footer is placed before any rows. PdfInvoiceFooter writes its text straight
                // onto cb at y 10 of the current page.
                cb.AddTemplate(PdfInvoiceFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawInvPageHeader(cb, model, comp);
                DrawTableHeaderAuto(cb, Left_margin, temps, model);
                // Steps one row past the table header's closing rule before the first item.
                Hline++;
                int itemNameLeftMargin = 0;
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    foreach (var item in model.TableBody)
                    {
                        int lineItemLeftMargin = Left_margin;
                        foreach (TableTempModel temp in temps)
                        {

                            // Checked before every cell. A break here draws a fresh border,
                            // header, table header and footer, and rows continue at the Hline that
                            // the table header leaves, with no extra row step.
                            if (top_mrg <= Bottom_margin)
                            {
                                InvoicePageBreak(cb, document, model);
                                Hline = 1;
                                DrawPageBorder(cb);
                                DrawInvPageHeader(cb, model, comp);
                                DrawTableHeaderAuto(cb, Left_margin, temps, model);
                                cb.AddTemplate(PdfInvoiceFooter(cb), 30, 1);
                            }

                            PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                            var xValue = info != null ? info.GetValue(item) : string.Empty;
                            if (xValue == null) xValue = string.Empty;

                            // The Interest column shows its value only when model.IsInterest is
                            // set; its width counts either way.
                            if (temp.AliasName == "Interest")
                            {
                                if (model.IsInterest)
                                {
                                    if (temp.IsRight)
                                        cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), lineItemLeftMargin, top_mrg, 0);
                                    else
                                        writeText(cb, xValue.ToString(), lineItemLeftMargin, top_mrg, f_cn, 10);
                                }
                            }
                            else
                            {
                                // ItemName only keeps its x here. There is no ItemDesc case in
                                // this method, so every other column, an ItemDesc column included,
                                // is drawn as an ordinary cell.
                                if (temp.PropName == "ItemName")
                                {
                                    itemNameLeftMargin = lineItemLeftMargin;
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(temp.Mask))
                                    {
                                        double dblValue = Convert.ToDouble(xValue);
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, dblValue.ToString(temp.Mask), lineItemLeftMargin, top_mrg, 0);
                                        else
                                            writeText(cb, dblValue.ToString(temp.Mask), lineItemLeftMargin, top_mrg, f_cn, 10);
                                    }
                                    else
                                    {
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), lineItemLeftMargin, top_mrg, 0);
                                        else
                                            writeText(cb, xValue.ToString(), lineItemLeftMargin, top_mrg, f_cn, 10);
                                    }
                                }
                            }
                            // Column x advances for every column here, since no column is skipped.
                            lineItemLeftMargin = lineItemLeftMargin + temp.colWidth;
                        }
                        
                        // Names are split with SplitInParts(30). An item's height is its number of
                        // name parts, because this loop is the only place Hline moves per item and
                        // no blank row is added between items.
                        var itemNameColumn = temps.Where(t => t.PropName == "ItemName").FirstOrDefault();
                        if (itemNameColumn != null)
                        {
                            PropertyInfo pItemName = item.GetType().GetProperty("ItemName");
                            var pItemNameValue = pItemName != null ? pItemName.GetValue(item) : string.Empty;

                            if (pItemNameValue == null) pItemNameValue = string.Empty;
                            List<string> _lstValue = pItemNameValue.ToString().Trim().SplitInParts(30).ToList();
                            foreach (string itemName in _lstValue)
                            {
                                writeText(cb, itemName.Trim() ?? "", itemNameLeftMargin, top_mrg, f_cn, 10);
                                Hline++;
                            }
                        }
                    }
                }

                // Items that ran past row 44 push the totals to a new page. The column separators
                // on the current page are first extended down by DrawRemainingVerLines; the new
                // page then gets the border, header, table header and the PdfFooter footer, which
                // also places the logo.
                if (Hline > detailSecLines)
                {
                    DrawRemainingVerLines(cb, Left_margin, temps, model);
                    InvoicePageBreak(cb, document, model);
                    Hline = 1;
                    DrawPageBorder(cb);
                    DrawInvPageHeader(cb, model, comp);
                    DrawTableHeaderAuto(cb, Left_margin, temps, model);
                    cb.AddTemplate(PdfFooter(cb), 30, 1);
                }
                // Row 43, just above the totals rule, holds the optional Sale Rate line.
                Hline = detailSecLines - 1;
                if (model.TableBody.Count() == 1 && Constant.objCurrenCom?.PID == Constant.ProgIdWST)
                {
                    PropertyInfo pRate = model.TableBody[0].GetType().GetProperty("Rate");
                    var pRateValue = pRate != null ? pRate.GetValue(model.TableBody[0]) : string.Empty;
                    PropertyInfo pTaxRate = model.TableBody[0].GetType().GetProperty("TaxRate");
                    var pTaxRateValue = pTaxRate != null ? pTaxRate.GetValue(model.TableBody[0]) : string.Empty;
                    var SaleRate = Convert.ToDouble(pRateValue) + Convert.ToDouble(pRateValue)* Convert.ToDouble(pTaxRateValue) * 0.01;
                    writeText(cb, "Sale Rate : " + SaleRate.ToString("0.00"), 50, top_mrg, f_Bold, 10);
                }

                // Totals start at row 44 (y 260) on whichever page the items ended.
                Hline = detailSecLines;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                Hline++;
                // The cast needs TableBody to be a List<InvoiceItem>; any other type throws.
                var lstItem = (List<InvoiceItem>)(object)model.TableBody;
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    int lineItemLeftMargin = Left_margin;
                    foreach (TableTempModel temp in temps)
                    {
                        // Quantity totals use three decimals, piece counts no format and the
                        // amount two decimals. Each is right-aligned at its column's x at 12 point
                        // when the column is right-aligned.
                        if (temp.PropName == "IQnty")
                        {
                            if (temp.IsRight)
                                writeTextRight(cb, lstItem.Sum(t => t.IQnty).ToString("0.000") ?? "", lineItemLeftMargin, top_mrg, f_cn, 12);
                            else
                                writeText(cb, lstItem.Sum(t => t.IQnty).ToString(), lineItemLeftMargin, top_mrg, f_cn, 10);
                        }
                        else if (temp.PropName == "INos")
                        {
                            if (temp.IsRight)
                                writeTextRight(cb, lstItem.Sum(t => t.INos).ToString() ?? "", lineItemLeftMargin, top_mrg, f_cn, 12);
                            else
                                writeText(cb, lstItem.Sum(t => t.INos).ToString(), lineItemLeftMargin, top_mrg, f_cn, 10);
                        }
                        else if (temp.PropName == "ItemAmount")
                        {
                            if (temp.IsRight)
                                writeTextRight(cb, lstItem.Sum(t => t.ItemAmount).ToString("0.00") ?? "", lineItemLeftMargin, top_mrg, f_cn, 12);
                            else
                                writeText(cb, temp.AliasName, lineItemLeftMargin, top_mrg, f_cn, 10);
                        }
                        lineItemLeftMargin = lineItemLeftMargin + temp.colWidth;
                    }
                }

                // A rule one row below the item totals.
                Hline++;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);

                // A positive difference is labelled as added freight or other charges and a
                // negative one as discount or other deduction. Taxable 980 against items 1000
                // gives -20 under the discount label.
                var dAddLess = model.invoice.TaxableAmount - lstItem.Sum(t => t.ItemAmount);
                if (dAddLess != 0)
                {
                    Hline++;
                    if(dAddLess > 0)
                        writeText(cb, "Freight/Otr.Add :", 420, top_mrg, f_cn, 12);
                    else
                        writeText(cb, "Disc./Otr.less  : ", 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, string.Format("{0}", dAddLess), _pageRight - 13, top_mrg, f_cn, 12);
                }

                // From here the footer has two columns on shared rows: transport details (Lr No,
                // Lr Date, Transporter) on the left at x 35, and amounts on the right with labels
                // at x 420 and values ending at x 565.
                Hline++;
                if (!string.IsNullOrEmpty(model.invoice.LrNo))
                {
                    writeText(cb, "Lr No : " + model.invoice.LrNo, 35, top_mrg, f_cn, 12);
                }
                writeText(cb, "Taxable Value : ", 420, top_mrg, f_cn, 12);
                writeTextRight(cb, model.invoice.TaxableAmount.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
               
                Hline++;
                // The Lr date is shown only when LrDt is set and _LrDt falls in a year after 2010.
                if (model.invoice.LrDt != null && model.invoice._LrDt.Year > 2010)
                    writeText(cb, "Lr Date : " + model.invoice.DisplayLrDt, 35, top_mrg, f_cn, 12);

                // The IGST row shares the Lr Date row. Without IGST, the CGST row takes that row
                // and SGST the next, and both are drawn even when they are zero.
                if (model.invoice.IGSTAM > 0)
                {
                    writeText(cb, string.Format("IGST : @ {0} %", model.invoice.IGSTRT), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.IGSTAM.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                   
                }
                else
                {
                    writeText(cb, string.Format("CGST : @ {0} %", model.invoice.CGSTRT), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.CGSTAM.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);

                    Hline++;
                    writeText(cb, string.Format("SGST : @ {0} %", model.invoice.SGSTRT), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.SGSTAM.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                }

                Hline++;
                if (!string.IsNullOrEmpty(model.invoice.LrTrnsNm))
                    writeText(cb, "Transporter : " + model.invoice.LrTrnsNm, 35, top_mrg, f_cn, 12);

                // TCS shares the Transporter row and is drawn only when TCSAmt is above zero.
                if (model.invoice.TCSAmt > 0)
                {
                    writeText(cb, string.Format("TCS : @ {0} %", model.invoice.TCSRt), 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, model.invoice.TCSAmt.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                }

                // Same remainder as in CSInvoiceToPdf: the sum of taxable, IGST, CGST, SGST and
                // TCS minus the bill amount, drawn only when not zero.
                var dAdd = (model.invoice.TaxableAmount + model.invoice.IGSTAM + model.invoice.CGSTAM + model.invoice.SGSTAM + model.invoice.TCSAmt) - model.invoice.BillAmount;
                if (dAdd != 0)
                {
                    Hline++;
                    writeText(cb, "Add/Less      : ", 420, top_mrg, f_cn, 12);
                    writeTextRight(cb, dAdd.ToString("0.00") ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                }
                Hline++;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);

                Hline++;
                writeText(cb, "Net Amount : ", 420, top_mrg, f_Bold, 12);
                writeTextRight(cb, model.invoice.DisplayBillAmount ?? "", _pageRight - 13, top_mrg, f_cn, 12);
                Hline++;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                // Three row steps leave room between the net amount and the bank block.
                Hline++;
                Hline++;
                Hline++;

                writeText(cb, "Bank Details :", 35, top_mrg, f_Bold, 10);
                Hline++;

                writeText(cb, "Bank Name ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.Bank, 90, top_mrg, f_Bold, 10);
                // The company name and the signature label are right-aligned at x 558 on the
                // bank-name and branch rows, beside the bank details.
                writeTextRight(cb, "For " + comp.CompanyName, _pageRight - 20, top_mrg, f_Bold, 12);
                Hline++;

                writeText(cb, "A/c No ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.AcNo, 90, top_mrg, f_Bold, 10);
                Hline++;

                writeText(cb, "IFSC Code ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.IFSC, 90, top_mrg, f_Bold, 10);
                Hline++;

                writeText(cb, "Branch ", 35, top_mrg, f_Bold, 10);
                writeText(cb, " : " + comp.Branch, 90, top_mrg, f_Bold, 10);
                writeTextRight(cb, "Signature of authorised person", _pageRight - 20, top_mrg, f_cn, 12);
                Hline++;

                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception ex)
            {
                // Only the message is written to the console; the method then returns normally.
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Extends the table's column separators from y 286 (row 42, 832 - 42*13) down to the page
        /// border at y 20; it is used when the totals move to the next page, so the current page's
        /// table runs to the bottom. Separators follow DrawTableHeaderAuto's positions: colWidth -
        /// 5 left of a right-aligned column's x and 5 left of a left-aligned one, none for a
        /// left-aligned first column, and ItemDesc is skipped without moving x.
        /// </summary>
        private void DrawRemainingVerLines<T>(PdfContentByte cb, int left_margin, List<TableTempModel> tableProp, HtmlTempModel<T> model)
        {
            int lblLeftCol = left_margin;

            bool isFirst = true;
            foreach (TableTempModel temp in tableProp)
            {
                if (temp.PropName == "ItemDesc")
                {
                    continue;
                }

                int hLineCount = 42;
                if (temp.IsRight)
                {
                    if (!isFirst)
                        DrawLine(lblLeftCol - temp.colWidth + 5, 832 - (hLineCount *13), lblLeftCol - temp.colWidth + 5, _pageBottom, cb);
                    DrawLine(lblLeftCol - temp.colWidth + 5, 832 - (hLineCount * 13), lblLeftCol - temp.colWidth + 5, _pageBottom, cb);
                }
                else
                {
                    if (!isFirst)
                        DrawLine(lblLeftCol - 5, 832 - (hLineCount * 13), lblLeftCol - 5, _pageBottom, cb);
                }
                lblLeftCol += temp.colWidth;
                isFirst = false;
            }
        }

        /// <summary>
        /// Draws the header for InvoiceToPdf from the current Hline: the company block, GSTIN and
        /// PAN, the TAX INVOICE title, then three columns for the billed-to party, the shipped-to
        /// party and the invoice details, closed by vertical dividers. It replaces a null
        /// model.DelParty with a new Party on the model itself, so code after it finds one set.
        /// </summary>
        private void DrawInvPageHeader<T>(PdfContentByte cb, HtmlTempModel<T> _model, Company comp)
        {
            // Worked from Hline 1: top line at row 2 (y 806), company name at row 3.5 (y 786).
            Hline++;
            writeTextCenter(cb, "!! SHREE GANESHAY NAMAH !!", 297, top_mrg, f_Bold, 8);
            Hline = Hline + 1.5;
            writeTextCenter(cb, comp.CompanyName, 297, top_mrg, f_Bold, 18);
            Hline = Hline + 1.5;

            // An address over 80 characters is centred one SplitInParts(80) part per row plus half
            // a row; a shorter one takes one and a half rows.
            if (comp.Address.Trim().Length > 80)
            {
                List<string> _lstValue = comp.Address.Trim().SplitInParts(80).ToList();
                foreach (string addrLine in _lstValue)
                {
                    writeTextCenter(cb, addrLine.Trim() ?? "", 297, top_mrg, f_cn, 12);
                    Hline++;
                }
                Hline = Hline + 0.5;
            }
            else
            {
                writeTextCenter(cb, comp.Address.Trim() ?? "", 297, top_mrg, f_cn, 12);
                Hline = Hline + 1.5;
            }
            // Unlike the CS header, the contact number and the email are each centred on their own
            // row, and the email row is left out when blank.
            writeTextCenter(cb, comp.MobNo.Trim(), 297, top_mrg, f_cn, 12);
            Hline++;
            if (comp.Email.Trim().Length > 0)
            {
                writeTextCenter(cb, comp.Email.Trim() ?? "", 297, top_mrg, f_cn, 12);
                Hline++;
            }

            // GSTIN is printed even when blank; PAN only when set.
            writeText(cb, "GSTIN : " + comp.GSTIN.Trim(), 35, top_mrg, f_Bold, 12);
            if (comp.PAN.Trim().Length > 0)
            {
                writeTextRight(cb, "PAN : " + comp.PAN.Trim(), 560, top_mrg, f_Bold, 12);
            }
            Hline++;

            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
            Hline++;
            // The e-way bill number, when set, shares the title row on the left.
            if(_model.invoice.EwbNo != null && _model.invoice.EwbNo != string.Empty)
                writeText(cb, "EwayBill No : " + _model.invoice.EwbNo, 35, top_mrg, f_Bold, 12);
            writeTextCenter(cb, "#  TAX INVOICE  #", 297, top_mrg, f_Bold, 12);
            Hline = Hline + 0.5;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);

            // partyBlockTop is the y of the rule above the party block. The dividers drawn at the
            // end run from here down to the last row.
            int partyBlockTop = top_mrg;
            Hline++;
            int lbl2ndColumn = 235;

            writeText(cb, "Details of Receiver/Billed to :", 35, top_mrg, f_Bold, 10);
            writeText(cb, "Details of Consignee/Shipped to :", lbl2ndColumn, top_mrg, f_Bold, 10);
            writeText(cb, "Invoice Detail :", 435, top_mrg, f_Bold, 10);
            Hline++;
            // PartyName must not be null. Over 33 characters the name is drawn at size 8, over 26
            // at size 10, else at size 12.
            if(_model.Party.PartyName.Length > 33)
                writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 8);

            else if (_model.Party.PartyName.Length > 26)
                writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 10);
            else
                writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 12);
            // From here DelParty is never null, so the DelParty null checks below always pass.
            if (_model.DelParty == null)
                _model.DelParty = new Party();
            // The shipped-to name uses the size picked from the billed-to name's length, not from
            // its own.
            if (_model.Party.PartyName.Length > 33)
                writeText(cb, _model.DelParty.PartyName ?? "", lbl2ndColumn, top_mrg, f_cn, 8);
            else if (_model.Party.PartyName.Length > 26)
                writeText(cb, _model.DelParty.PartyName ?? "", lbl2ndColumn, top_mrg, f_cn, 10);
            else
                writeText(cb, _model.DelParty.PartyName ?? "", lbl2ndColumn, top_mrg, f_cn, 12);
            // Bill number in 14 point bold, right-aligned at x 560.
            writeText(cb, "Bill No   : ", 435, top_mrg, f_Bold, 12);
            writeTextRight(cb, _model.invoice.DisplayBillNo ?? "", 560, top_mrg, f_Bold, 14);

            Hline++;
            writeText(cb, "Bill Date : ", 435, top_mrg, f_cn, 12);
            writeTextRight(cb, _model.invoice.DisplayBillDate ?? "", 560, top_mrg, f_cn, 12);

            // When either address is over 36 characters, both are split with SplitInParts(36) and
            // drawn side by side at 9 point; the loop runs for the longer list, so two parts
            // against one draw the second row on the left only. Otherwise both go on one row at 8
            // point. DelParty.Address must not be null for this check.
            if (_model.Party.Address.Trim().Length > 36 || (_model.DelParty.Address.Trim().Length > 36))
            {
                List<string> _lstValue = _model.Party.Address.Trim().SplitInParts(36).ToList();

                if (_model.DelParty != null)
                {
                    List<string> _delPartyList = _model.DelParty.Address.Trim().SplitInParts(36).ToList();
                    var largestCount = (_lstValue.Count >= _delPartyList.Count) ? _lstValue.Count : _delPartyList.Count;
                    for (int i = 0, l = largestCount; i < l; i++)
                    {
                        if (_lstValue.Count >= i + 1)
                            writeText(cb, _lstValue[i] ?? "", 35, top_mrg, f_cn, 9);
                        if (_delPartyList.Count >= i + 1)
                            writeText(cb, _delPartyList[i] ?? "", lbl2ndColumn, top_mrg, f_cn, 9);
                        Hline++;
                    }
                }
            }
            else
            {
                writeText(cb, _model.Party.Address ?? "", 35, top_mrg, f_cn, 8);
                if (_model.DelParty != null)
                    writeText(cb, _model.DelParty.Address ?? "", lbl2ndColumn, top_mrg, f_cn, 8);

                Hline++;
            }

            // Phone numbers share a row with the due days, and the GSTINs share the next one with
            // the broker.
            writeText(cb, _model.Party.PhoneNum ?? "", 35, top_mrg, f_cn, 12);
            if (_model.DelParty != null)
                writeText(cb, _model.DelParty.PhoneNum ?? "", lbl2ndColumn, top_mrg, f_cn, 12);

            writeText(cb, "Due Days  : ", 435, top_mrg, f_cn, 12);
            writeTextRight(cb, string.Format("{0}", _model.invoice.DisplayDueDays), 560, top_mrg, f_cn, 12);

            Hline++;
            writeText(cb, "GSTIN : " + _model.Party.Gstin, 35, top_mrg, f_cn, 12);
            if (_model.DelParty != null)
                writeText(cb, "GSTIN : " + _model.DelParty.Gstin, lbl2ndColumn, top_mrg, f_cn, 12);


            writeText(cb, "Broker : ", 435, top_mrg, f_cn, 12);
            // The broker name is right-aligned at the page border, x 578, in 10 point.
            if(_model.invoice != null)
                writeTextRight(cb, _model.invoice.DispBrokerName??"", _pageRight, top_mrg, f_cn, 10);

            Hline++;

            writeText(cb, _model.PartyNM ?? "", 35, top_mrg, f_cn, 12);

            // Dividers at x 230 and 430 run from the rule above the party block down to the last
            // row, so they match the block's real height, which depends on how many address rows
            // were drawn.
            DrawLine(lbl2ndColumn - 5, partyBlockTop, lbl2ndColumn - 5, top_mrg, cb);
            DrawLine(lbl2ndColumn - 5, partyBlockTop, lbl2ndColumn - 5, top_mrg, cb);
            DrawLine(430, partyBlockTop, 430, top_mrg, cb);
        }

        /// <summary>
        /// Draws an outstanding report for a List&lt;Invoice&gt;, grouped by CompanyName with bills
        /// in date order, a subtotal per company, and report totals at the end. Rows use a local y
        /// that starts at 730 and drops 13 per row; a cell whose row would be at or below y 80
        /// starts a new page through PageBreak. Exceptions are rethrown to the caller.
        /// </summary>
        public void OsToPdf<T>(string pdfPath, HtmlTempModel<T> model)
        {
            try
            {
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = TableTempModel.GetOSTableTemp();

                cb.BeginText();
                // The footer with the logo is added once here, so only the first page carries it.
                cb.AddTemplate(PdfFooter(cb), 30, 1);

                DrawOSPageHeader(cb, model);
                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);

                DrawPageBorder(cb);
                Top_margin = 730;
                // modelTable_Top_margin is the baseline of the next row. Top_margin keeps 730 and
                // is passed to DrawTableHeader, which draws at fixed positions regardless.
                int modelTable_Top_margin = Top_margin;

                // The cast needs TableBody to be a List<Invoice>.
                var _lstOSModel = (List<Invoice>)(object)model.TableBody;
                // Sorting by CompanyName keeps each company's bills together for the grouping
                // below.
                _lstOSModel = _lstOSModel.OrderBy(t => t.CompanyName).ToList();

                if (_lstOSModel != null && _lstOSModel.Count > 0)
                {
                    // GroupBy with First keeps one invoice per company, used only for its name;
                    // the bills are fetched again for each company.
                    var GroupedData = _lstOSModel.GroupBy(p => p.CompanyName).Select(g => g.First()).ToList();
                    foreach (var comp in GroupedData)
                    {
                        // Each company block opens with a rule 4 points above the name, the name
                        // in bold, and a rule 5 points below.
                        DrawLine(_pageLeftMargin, modelTable_Top_margin - 4, _pageRight, modelTable_Top_margin - 4, cb);
                        writeText(cb, comp.CompanyName, 35, modelTable_Top_margin, f_Bold, 10);
                        modelTable_Top_margin = modelTable_Top_margin - 5;
                        DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);
                        modelTable_Top_margin = modelTable_Top_margin - 13;
                        int lblIntWidth = 0;
                        // This company's bills, oldest first.
                        List<Invoice> lstOfInvBill = _lstOSModel.Where(s => s.CompanyName == comp.CompanyName).OrderBy(t => t.BillDate).ToList();
                        foreach (Invoice item in lstOfInvBill)
                        {
                            int modelTable_Left_margin = Left_margin;

                            foreach (TableTempModel temp in temps)
                            {
                                // A new page resets the row to 730 under the fixed table header;
                                // PageBreak has already drawn the border, watermark and report
                                // header.
                                if (modelTable_Top_margin <= Bottom_margin)
                                {
                                    PageBreak(cb, document, model);
                                    modelTable_Top_margin = 730;
                                    DrawPageBorder(cb);
                                    DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                                }

                                PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                                var xValue = info != null ? info.GetValue(item) : string.Empty;
                                if (xValue == null) xValue = string.Empty;

                                if (temp.AliasName == "Interest")
                                {
                                    if (model.IsInterest)
                                    {
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                        else
                                            writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                        // lblIntWidth keeps the x of the Interest column so the
                                        // company's interest total can be right-aligned under it.
                                        // It stays 0 when IsInterest is false.
                                        lblIntWidth = modelTable_Left_margin;
                                    }
                                }
                                else if (temp.AliasName == "DueWithFixDays" || temp.AliasName == "OverDueWithFixDays")
                                    cb.ShowTextAligned(Element.ALIGN_CENTER, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                else
                                {
                                    // Other columns follow the usual rule: right-aligned cells end
                                    // at the column's x, left-aligned ones start there in 10 point
                                    // f_cn.
                                    if (temp.IsRight)
                                        cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                    else
                                        writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                }



                                modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;

                            }
                            modelTable_Top_margin = modelTable_Top_margin - 13;
                        }
                        // Company subtotal: a rule, then 12 points lower the interest sum under
                        // the Interest column and the outstanding sum right-aligned at x 560, both
                        // in bold red and formatted by Formula.FormatRupee.
                        DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);
                        modelTable_Top_margin = modelTable_Top_margin - 12;
                        writeTextRight(cb, Formula.FormatRupee(lstOfInvBill.Sum( t => t.Interest)),
                             lblIntWidth, modelTable_Top_margin, f_Bold, 12, BaseColor.Red);
                        // Outstanding per bill is BillAmount - PaidAmount - ReturnAmount - TdsAmt;
                        // 1000 - 600 - 50 - 10 gives 340. The sum covers every bill of the
                        // company.
                        writeTextRight(cb, Formula.FormatRupee(lstOfInvBill.Sum(t => t.BillAmount - t.PaidAmount - t.ReturnAmount - t.TdsAmt)),
                            560, modelTable_Top_margin, f_Bold, 12, BaseColor.Red);
                    }


                }
                // Report totals come from formatted strings on the model. The interest and net
                // amount lines appear only when IsInterest is set.
                DrawLine(_pageLeftMargin, modelTable_Top_margin - 13, _pageRight, modelTable_Top_margin - 13, cb);

                writeTextRight(cb, model.TotalOs ?? "", _pageRight - 10, modelTable_Top_margin - 33, f_Bold, 14);
                if (model.IsInterest)
                {
                    writeTextRight(cb, "Total Interest : " + model.TotalInt, _pageRight, modelTable_Top_margin - 48, f_Bold, 14);
                    writeTextRight(cb, "Net Amount :  " + model.NetAmount, _pageRight, modelTable_Top_margin - 63, f_Bold, 14);
                }

                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
                // throw; passes the exception on with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Draws the outstanding report in two group levels, company and then PartyCode within it,
        /// with an outstanding subtotal for each party. Layout and paging follow OsToPdf, with rows
        /// starting at y 730 and a new page when a row would reach y 80 or lower. Exceptions are
        /// caught and the method returns without rethrowing.
        /// </summary>
        public void OsToPdfWise<T>(string pdfPath, HtmlTempModel<T> model, Constant.WiseReport wise)
        {
            try
            {
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = TableTempModel.GetOSTableTemp();

                cb.BeginText();
                cb.AddTemplate(PdfFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawOSPageHeader(cb, model);
                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                Top_margin = 730;
                int modelTable_Top_margin = Top_margin;

                var _lstOSModel = (List<Invoice>)(object)model.TableBody;
                _lstOSModel = _lstOSModel.OrderBy( t => t.CompanyName).ToList();

                if (_lstOSModel != null && _lstOSModel.Count > 0)
                {
                    var GroupedCompany = _lstOSModel.GroupBy(p => p.CompanyName).Select(g => g.First()).ToList();
                    foreach (var uComp in GroupedCompany)
                    {
                        // Company heading in blue 12 point bold, 10 points below the previous
                        // content, with a rule 5 points under it.
                        modelTable_Top_margin = modelTable_Top_margin - 10;
                        writeGroupHeader(cb, uComp.CompanyName, 35, modelTable_Top_margin, f_Bold, 12, BaseColor.Blue);
                        modelTable_Top_margin = modelTable_Top_margin - 5;
                        DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);
                        modelTable_Top_margin = modelTable_Top_margin - 13;
                        int lblIntWidth = 0;
                        // One party per PartyCode within the company; its heading shows
                        // PartyName(PartyCode) in red.
                        var GroupedParties = _lstOSModel.Where(s => s.CompanyName == uComp.CompanyName).GroupBy(p => p.PartyCode).Select(g => g.First()).ToList();
                        foreach (var uParty in GroupedParties)
                        {
                            modelTable_Top_margin = modelTable_Top_margin - 10;
                            writeText(cb, uParty.PartyName + "(" + uParty.PartyCode + ")", 35, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            modelTable_Top_margin = modelTable_Top_margin - 5;
                            DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);
                            modelTable_Top_margin = modelTable_Top_margin - 13;
                            // Bills match on both PartyCode and CompanyName, in bill date order.
                            List<Invoice> lstOfInvBill = _lstOSModel.Where(s => s.PartyCode == uParty.PartyCode && s.CompanyName == uParty.CompanyName).OrderBy(t => t.BillDate).ToList();
                            foreach (Invoice item in lstOfInvBill)
                            {
                                int modelTable_Left_margin = Left_margin;
                                foreach (TableTempModel temp in temps)
                                {
                                    // A new page resets the row to 730 under the fixed table
                                    // header.
                                    if (modelTable_Top_margin <= Bottom_margin)
                                    {
                                        PageBreak(cb, document, model);
                                        modelTable_Top_margin = 730;
                                        DrawPageBorder(cb);
                                        DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                                    }

                                    PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                                    var xValue = info != null ? info.GetValue(item) : string.Empty;
                                    if (xValue == null) xValue = string.Empty;

                                    if (temp.AliasName == "Interest")
                                    {
                                        if (model.IsInterest)
                                        {
                                            if (temp.IsRight)
                                                cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                            else
                                                writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                            lblIntWidth = modelTable_Left_margin;
                                        }
                                    }
                                    else if (temp.AliasName == "DueWithFixDays" || temp.AliasName == "OverDueWithFixDays")
                                        cb.ShowTextAligned(Element.ALIGN_CENTER, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                    else
                                    {
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                        else
                                            writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                    }
                                    modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;
                                }
                                modelTable_Top_margin = modelTable_Top_margin - 13;
                            }

                            // Party subtotal of the outstanding amount (bill minus paid, returned
                            // and TDS amounts), right-aligned at x 560 in 10 point bold, 12 points
                            // below the last bill.
                            modelTable_Top_margin = modelTable_Top_margin - 12;
                            writeTextRight(cb, Formula.FormatRupee(lstOfInvBill.Sum(t => t.BillAmount - t.PaidAmount - t.ReturnAmount - t.TdsAmt)),
                                560, modelTable_Top_margin, f_Bold, 10);
                        }
                    }
                }
                DrawLine(_pageLeftMargin, modelTable_Top_margin - 13, _pageRight, modelTable_Top_margin - 13, cb);
                // The total outstanding line uses f_cn here, where OsToPdf uses bold.
                writeTextRight(cb, model.TotalOs ?? "", _pageRight - 5, modelTable_Top_margin - 33, f_cn, 14);
                if (model.IsInterest)
                {
                    // The trailing spaces pull the right-aligned totals in from the border.
                    writeTextRight(cb, "Total Interest : " + model.TotalInt+"   ", _pageRight, modelTable_Top_margin - 48, f_Bold, 14);
                    writeTextRight(cb, "Net Amount :  " + model.NetAmount+"   ", _pageRight, modelTable_Top_margin - 63, f_Bold, 14);
                }

                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws a report header at fixed y positions from 812 down to 759, not through Hline:
        /// company name, title, contact number, then one line chosen by model.WiseBy, and the date
        /// range when fromDate is set. The report methods call it for their first page, and
        /// PageBreak calls it for every new page.
        /// </summary>
        private void DrawOSPageHeader<T>(PdfContentByte cb, HtmlTempModel<T> _model)
        {
            writeText(cb, _model.CompNM, 35, 812, f_Bold, 18, BaseColor.Black);
            writeText(cb, _model.TitleNM, 35, 795, f_Bold, 12, BaseColor.Blue);
            writeText(cb, "Contact No : " + _model.PartyMob, 380, 795, f_cn, 12);
            // Party-wise reports show name, broker and address, each only when not blank, at y
            // 782, 769 and 759.
            if (_model.WiseBy == Constant.WiseReport.PartyWise)
            {
                if (!string.IsNullOrWhiteSpace(_model.PartyNM))
                    writeText(cb, "Party Name :- " + _model.PartyNM, 35, 782, f_Bold, 12, BaseColor.Red);
                if (!string.IsNullOrWhiteSpace(_model.BrokerNm))
                    writeText(cb, "Broker :- " + _model.BrokerNm, 35, 769, f_cn, 10);
                if (!string.IsNullOrWhiteSpace(_model.PartyAdd))
                    writeText(cb, "Address :- " + _model.PartyAdd, 35, 759, f_cn, 8);
            }
            else if (_model.WiseBy == Constant.WiseReport.BrokerWise)
            {
                writeText(cb, "Broker :- " + _model.WiseName, 35, 782, f_cn, 12);
            }
            else if (_model.WiseBy == Constant.WiseReport.AreaWise)
            {
                writeText(cb, "Area :- " + _model.WiseName, 35, 782, f_cn, 12);
            }
            else if (_model.WiseBy == Constant.WiseReport.PaeryGroupWise)
            {
                writeText(cb, "Party Group :- " + _model.WiseName, 35, 782, f_cn, 12);
            }
            // The date range sits at x 382, y 780, across from the WiseBy line on the left.
            if (!string.IsNullOrWhiteSpace(_model.fromDate))
                writeText(cb, "From :- " + _model.fromDate + " To " + _model.toDate, 382, 780, f_Bold, 12);
        }

        /// <summary>
        /// Draws a daily sales report. TableBody items are InvoiceReport groups, each with a party
        /// heading and its Invoices listed below, and rows start at y 740. Masked columns fall back
        /// to the raw value when it cannot be turned into a number. The total, interest and net
        /// amount lines are drawn at the end without checking IsInterest, and exceptions end the
        /// drawing without rethrowing.
        /// </summary>
        public void SalesToPdf<T>(string pdfPath, HtmlTempModel<T> model)
        {
            try
            {
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = TableTempModel.GetDailySaleTemp();

                cb.BeginText();
                cb.AddTemplate(PdfFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawOSPageHeader(cb, model);
                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);

                Top_margin = 740;
                int modelTable_Top_margin = Top_margin;

                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    // Cast<InvoiceReport> throws when an element is of another type.
                    foreach (InvoiceReport comp in model.TableBody.Cast<InvoiceReport>())
                    {
                        modelTable_Top_margin = modelTable_Top_margin - 10;
                        // f_cb is regular Times-Roman, the same face as f_cn.
                        writeText(cb, comp.PartyName, 35, modelTable_Top_margin, f_cb, 10);
                        modelTable_Top_margin = modelTable_Top_margin - 5;
                        DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);
                        modelTable_Top_margin = modelTable_Top_margin - 13;
                        foreach (var item in comp.Invoices)
                        {
                            int modelTable_Left_margin = Left_margin;
                            foreach (TableTempModel temp in temps)
                            {
                                if (modelTable_Top_margin <= Bottom_margin)
                                {
                                    // After a break rows restart at 730, ten points below the
                                    // first page's start, under the fixed table header.
                                    PageBreak(cb, document, model);
                                    DrawPageBorder(cb);
                                    modelTable_Top_margin = 740;
                                    DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                                    modelTable_Top_margin = modelTable_Top_margin - 10;
                                }

                                PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                                var xValue = info != null ? info.GetValue(item) : string.Empty;
                                if (xValue == null) xValue = string.Empty;
                                if (!string.IsNullOrWhiteSpace(temp.Mask))
                                {
                                    try
                                    {
                                        double dblValue = Convert.ToDouble(xValue);
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, dblValue.ToString(temp.Mask), modelTable_Left_margin, modelTable_Top_margin, 0);
                                        else
                                            writeText(cb, dblValue.ToString(temp.Mask), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                    }
                                    catch (Exception)
                                    {
                                        if (temp.IsRight)
                                            cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                        else
                                            writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                    }
                                }
                                else
                                {
                                    if (temp.IsRight)
                                        cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                    else
                                        writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                }
                                modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;

                            }
                            modelTable_Top_margin = modelTable_Top_margin - 13;
                        }

                    }
                }
                DrawLine(_pageLeftMargin, modelTable_Top_margin - 13, _pageRight, modelTable_Top_margin - 13, cb);
                writeText(cb, model.TotalOs ?? "", 35, modelTable_Top_margin - 33, f_cn, 14);
                writeTextRight(cb, "Total Interest : " + model.TotalInt, _pageRight - 10, modelTable_Top_margin - 48, f_Bold, 14);
                writeTextRight(cb, "Net Amount :  " + model.NetAmount, _pageRight - 10, modelTable_Top_margin - 63, f_Bold, 14);


                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws a bill list for Invoice rows using the caller's column list, with rows starting at
        /// y 720. The PartyName cell is written after the other cells and shows only the first part
        /// from SplitInParts(24), so each bill stays on one row. Exceptions are rethrown.
        /// </summary>
        public void BillsToPdf<T>(string pdfPath, HtmlTempModel<T> model, List<TableTempModel> lstColumns)
        {
            try
            {
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = lstColumns;

                cb.BeginText();
                cb.AddTemplate(PdfFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawOSPageHeader(cb, model);
                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);

                Top_margin = 720;
                int partyNameLeftMargin = 0;

                int modelTable_Top_margin = Top_margin;

                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    foreach (var item in model.TableBody.Cast<Invoice>())
                    {
                        int modelTable_Left_margin = Left_margin;

                        foreach (TableTempModel temp in temps)
                        {
                            // After a break rows restart at 720; PageBreak draws the border,
                            // watermark and header.
                            if (modelTable_Top_margin <= Bottom_margin)
                            {
                                PageBreak(cb, document, model);
                                modelTable_Top_margin = 720;
                                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                            }

                            // Only the x of PartyName is kept; the cell is written after the loop.
                            if (temp.PropName == "PartyName")
                            {
                                partyNameLeftMargin = modelTable_Left_margin;
                            }
                            else
                            {

                                PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                                var xValue = info != null ? info.GetValue(item) : string.Empty;
                                if (xValue == null) xValue = string.Empty;
                                if (!string.IsNullOrWhiteSpace(temp.Mask))
                                {
                                    double dblValue = Convert.ToDouble(xValue);
                                    if (temp.IsRight)
                                        cb.ShowTextAligned(Element.ALIGN_RIGHT, dblValue.ToString(temp.Mask), modelTable_Left_margin, modelTable_Top_margin, 0);
                                    else
                                        writeText(cb, dblValue.ToString(temp.Mask), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                }
                                else
                                {
                                    if (temp.IsRight)
                                        cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                    else
                                        writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                }
                            }
                            modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;
                        }
                        var partyNameColumn = temps.Where(t => t.PropName == "PartyName").FirstOrDefault();
                        if (partyNameColumn != null)
                        {
                            PropertyInfo info = item.GetType().GetProperty("PartyName");
                            var xValue = info != null ? info.GetValue(item) : string.Empty;

                            if (xValue == null) xValue = string.Empty;
                            List<string> _lstValue = xValue.ToString().Trim().SplitInParts(24).ToList();
                            if (_lstValue.Count > 0)
                                writeText(cb, _lstValue[0].Trim() ?? "", partyNameLeftMargin, modelTable_Top_margin, f_cn, 10);
                        }

                        modelTable_Top_margin = modelTable_Top_margin - 13;
                    }
                }
                // Only the total and the net amount are drawn here, with no interest line.
                DrawLine(_pageLeftMargin, modelTable_Top_margin - 13, _pageRight, modelTable_Top_margin - 13, cb);
                writeText(cb, model.TotalOs ?? "", 35, modelTable_Top_margin - 33, f_cn, 14);
                writeTextRight(cb, "Net Amount :  " + model.NetAmount, _pageRight - 10, modelTable_Top_margin - 63, f_Bold, 14);

                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Draws a party ledger: an opening balance row, then the List&lt;Ledger&gt; entries in
        /// LGDate order with long descriptions continued on extra rows, and totals at the end. The
        /// first page uses DrawPageHeader, while later pages get DrawOSPageHeader through
        /// PageBreak. Exceptions end the drawing without rethrowing.
        /// </summary>
        public void LedgerToPdf<T>(string pdfPath, HtmlTempModel<T> model)
        {
            try
            {
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = TableTempModel.GetLedgerTableTemp();

                cb.BeginText();
                cb.AddTemplate(PdfFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawPageHeader(cb, model);
                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);

                Top_margin = 730;
                int modelTable_Top_margin = Top_margin;

                // The cast needs TableBody to be a List<Ledger>.
                var _lstModel = (List<Ledger>)(object)model.TableBody;
                _lstModel = _lstModel.OrderBy(t => t.LGDate).ToList();

                // The opening balance row is drawn when there are entries or when NetAmount
                // differs from the exact string compared here. It shows Opening Balance under
                // Description and NetAmount under Balance.
                if (_lstModel != null && (_lstModel.Count > 0 || model.NetAmount != "₹ 0.00 Dr"))
                {
                    //Opening Balance
                    int modelTable_Left_margin = Left_margin;
                    foreach (TableTempModel temp in temps)
                    {
                        if (temp.AliasName == "Description")
                            writeText(cb, "Opening Balance", modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                        else if (temp.AliasName == "Balance")
                            cb.ShowTextAligned(Element.ALIGN_RIGHT, model.NetAmount, modelTable_Left_margin, modelTable_Top_margin, 0);
                        modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;
                    }

                    modelTable_Top_margin = modelTable_Top_margin - 13;

                    foreach (var item in _lstModel)
                    {
                        modelTable_Left_margin = Left_margin;
                        // lstVchNarr collects the description parts after the first, and
                        // nLeftMargin keeps their x.
                        List<string> lstVchNarr = new List<string>();
                        var nLeftMargin = 0;
                        foreach (TableTempModel temp in temps)
                        {
                            if (modelTable_Top_margin <= Bottom_margin)
                            {
                                PageBreak(cb, document, model);
                                modelTable_Top_margin = 730;
                                DrawPageBorder(cb);
                                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                            }

                            PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                            var xValue = info != null ? info.GetValue(item) : string.Empty;
                            if (xValue == null) xValue = string.Empty;

                            if (temp.AliasName == "Description")
                            {
                                // The width is measured with the font last set on cb, minus 20
                                // points. When it is at least one column width, the text is split
                                // with SplitInParts(30): the first part goes in the row, the rest
                                // onto following rows. With colWidth 150, a width of 200 gives 180
                                // / 150 = 1 and splits; 120 gives 100 / 150 = 0 and is written
                                // whole. A width of 20 or less draws nothing.
                                var txtWidth = (int)cb.GetEffectiveStringWidth(xValue.ToString(), true) - 20;
                                if (txtWidth > 0)
                                {
                                    int NoOfColumns = txtWidth / temp.colWidth;
                                    if (NoOfColumns >= 1)
                                    {
                                        List<string> lstValue = xValue.ToString().SplitInParts(30).ToList();
                                        writeText(cb, lstValue[0], modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                        for (int i = 1; i < lstValue.Count; i++)
                                        {
                                            lstVchNarr.Add(lstValue[i]);
                                        }
                                        nLeftMargin = modelTable_Left_margin;
                                    }
                                    else
                                        writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                }
                            }
                            else
                            {
                                if (temp.IsRight)
                                    cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, 0);
                                else
                                    writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                            }

                            modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;

                        }
                        // Each continuation part moves the row 13 points down and is written at
                        // the description's x.
                        if (lstVchNarr.Count > 0)
                        {
                            for (int i = 0; i < lstVchNarr.Count; i++)
                            {
                                modelTable_Top_margin = modelTable_Top_margin - 13;
                                writeText(cb, lstVchNarr[i], nLeftMargin, modelTable_Top_margin, f_cn, 10);
                            }
                            lstVchNarr.Clear();
                        }

                        modelTable_Top_margin = modelTable_Top_margin - 13;
                    }
                    // A rule closes the entries, 10 points above the totals block.
                    DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);
                    modelTable_Top_margin = modelTable_Top_margin - 10;
                }
                // Full-width line between the side borders, 13 points below.
                DrawHorizontalLine(cb, modelTable_Top_margin - 13);
                writeText(cb, model.TotalOs ?? "", 35, modelTable_Top_margin - 33, f_cn, 14);
                if (model.IsInterest)
                {
                    writeText(cb, "Total Interest : " + model.TotalInt, 35, modelTable_Top_margin - 48, f_cn, 14);
                    writeText(cb, "Net Amount :  " + model.NetAmount, 35, modelTable_Top_margin - 63, f_cn, 14);
                }

                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fixed-position header for the ledger's first page: company, title, contact, party name
        /// and address, from y 815 down to 770.
        /// </summary>
        private void DrawPageHeader<T>(PdfContentByte cb, HtmlTempModel<T> _model)
        {
            writeText(cb, _model.CompNM, 35, 815, f_Bold, 18);
            writeText(cb, _model.TitleNM, 35, 800, f_cb, 12);
            writeText(cb, "Contact No : " + _model.PartyMob, 380, 800, f_cn, 12);
            writeText(cb, "Party Name : " + _model.PartyNM, 35, 785, f_Bold, 12);
            writeText(cb, "Address: " + _model.PartyAdd, 35, 770, f_cn, 8);
        }

        /// <summary>
        /// Draws an order report for a List&lt;OrderModel&gt;, grouped by PartyName with orders in
        /// ODt order and a red totals row for each party. Rows start at y 740, and each row steps
        /// 13 points down before it is drawn. Exceptions end the drawing without rethrowing.
        /// </summary>
        public void OrderToPdf<T>(string pdfPath, HtmlTempModel<T> model)
        {
            try
            {
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                List<TableTempModel> temps = TableTempModel.GetOrderTableTemp();


                cb.BeginText();
                cb.AddTemplate(PdfFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawOSPageHeader(cb, model);
                DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                Top_margin = 740;
                int modelTable_Top_margin = Top_margin;

                var _lstModel = (List<OrderModel>)(object)model.TableBody;
                _lstModel = _lstModel.OrderBy(t => t.PartyName).ToList();
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    // One entry per party name, used only for the heading; the orders are fetched
                    // again per party.
                    var GroupedData = _lstModel.GroupBy(p => p.PartyName).Select(g => g.First()).ToList();
                    foreach (var uParty in GroupedData)
                    {
                        modelTable_Top_margin = modelTable_Top_margin - 10;
                        writeText(cb, uParty.PartyName ?? "", 35, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                        modelTable_Top_margin = modelTable_Top_margin - 5;
                        DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);

                        // This party's orders, oldest first.
                        var lstOfOrders = _lstModel.Where(s => s.PartyName == uParty.PartyName).OrderBy(t => t.ODt).ToList();
                        int modelTable_Left_margin = Left_margin;
                        foreach (OrderModel item in lstOfOrders)
                        {
                            modelTable_Left_margin = Left_margin;
                            // The step comes first here, so the first order sits 13 points under
                            // the party rule.
                            modelTable_Top_margin = modelTable_Top_margin - 13;
                            foreach (TableTempModel temp in temps)
                            {
                                // A new page restarts rows at 730.
                                if (modelTable_Top_margin <= Bottom_margin)
                                {
                                    PageBreak(cb, document, model);
                                    modelTable_Top_margin = 730;
                                    DrawPageBorder(cb);
                                    DrawTableHeader(cb, Top_margin, Left_margin, temps, model);
                                }

                                PropertyInfo info = item.GetType().GetProperty(temp.PropName);
                                var xValue = info != null ? info.GetValue(item) : string.Empty;
                                if (xValue == null) xValue = string.Empty;

                                // Item names are cut to 14 characters and broker values to 6, so
                                // that they fit their columns.
                                if (temp.PropName == "ItmNm")
                                {
                                    if (xValue != null)
                                    {
                                        if(xValue.ToString().Length > 14)
                                            writeText(cb, xValue.ToString().Substring(0, 14), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                        else
                                            writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                    }
                                }
                                else if (temp.PropName == "OBrk")
                                {
                                    if (xValue != null)
                                    {
                                        if (xValue.ToString().Length > 6)
                                            writeText(cb, xValue.ToString().Substring(0, 6), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                        else
                                            writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                    }
                                }
                                else
                                {
                                    // Right-aligned cells use writeTextRight here, so they get the
                                    // 10 point f_cn font explicitly.
                                    if (temp.IsRight)
                                        writeTextRight(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                    else
                                        writeText(cb, xValue.ToString(), modelTable_Left_margin, modelTable_Top_margin, f_cn, 10);
                                }

                                modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;
                            }

                        }
                        modelTable_Top_margin = modelTable_Top_margin - 5;
                        DrawLine(_pageLeftMargin, modelTable_Top_margin, _pageRight, modelTable_Top_margin, cb);

                        modelTable_Top_margin = modelTable_Top_margin - 13;
                        modelTable_Left_margin = Left_margin;

                        // Totals row: property names are compared in upper case, so case in the
                        // template does not matter. Each quantity column gets the sum over this
                        // party's orders, right-aligned in red, and the DisplayOrderDate column
                        // gets the word Totals.
                        foreach (TableTempModel temp in temps)
                        {
                            if (temp.PropName.ToUpper() == "ONOS")
                                writeTextRight(cb, lstOfOrders.Sum(t => t.ONos).ToString(), modelTable_Left_margin, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            if (temp.PropName.ToUpper() == "OQNTY")
                                writeTextRight(cb, lstOfOrders.Sum(t => t.OQnty).ToString(), modelTable_Left_margin, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            if (temp.PropName.ToUpper() == "DSPNOS")
                                writeTextRight(cb, lstOfOrders.Sum(t => t.DSPNos).ToString(), modelTable_Left_margin, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            if (temp.PropName.ToUpper() == "DSPQTY")
                                writeTextRight(cb, lstOfOrders.Sum(t => t.DSPQty).ToString(), modelTable_Left_margin, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            if (temp.PropName.ToUpper() == "DISBALNOS")
                                writeTextRight(cb, lstOfOrders.Sum(t => t.DisBalNos).ToString(), modelTable_Left_margin, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            if (temp.PropName.ToUpper() == "DISBALQTY")
                                writeTextRight(cb, lstOfOrders.Sum(t => t.DisBalQty).ToString(), modelTable_Left_margin, modelTable_Top_margin, f_Bold, 10, BaseColor.Red);
                            if (temp.PropName.ToUpper() == "DISPLAYORDERDATE")
                                writeText(cb, "Totals", modelTable_Left_margin, modelTable_Top_margin, f_cn, 10, BaseColor.Red);

                            modelTable_Left_margin = modelTable_Left_margin + temp.colWidth;
                        }
                        // A rule 10 points below the totals closes the party block.
                        DrawLine(_pageLeftMargin, modelTable_Top_margin - 10, _pageRight, modelTable_Top_margin - 10, cb);
                        modelTable_Top_margin = modelTable_Top_margin - 10;
                    }
                }
                DrawLine(_pageLeftMargin, modelTable_Top_margin - 13, _pageRight, modelTable_Top_margin - 13, cb);


                cb.EndText();

                document.Close();
                writer.Close();
                fileStream.Close();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws a delivery challan whose rows are rolls, laid out in up to five column groups side
        /// by side, with a meter total per group and a weight total at row 51, then the roll count,
        /// terms and signature lines. Each group is one copy of the column template, KapadCol
        /// points wide; rows fill the first group down to row 50, then continue from the top row in
        /// the next group. An exception stops the drawing and only its message is written to the
        /// console.
        /// </summary>
        public void ChallanToPdf<T>(string pdfPath, HtmlTempModel<T> model, Company comp)
        {
            try
            {
                Hline = 1;
                Vline = 0;
                FileStream fileStream = new FileStream(pdfPath, FileMode.Create);
                Document document = new Document(PageSize.A4, 25, 25, 30, 1);
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                AddMetadata(document);

                int Left_margin = 35;
                int Top_margin = 0;
                int Bottom_margin = 80;

                document.Open();
                PdfContentByte cb = writer.DirectContent;

                T dItem = model.TableBody.FirstOrDefault();

                PropertyInfo propNosLbl = dItem?.GetType().GetProperty("NosLbl");
                // The first roll's NosLbl and QntyLbl name the captions, with Nos and Quantity as
                // defaults when the property does not exist.
                var xNosLbl = propNosLbl != null ? propNosLbl.GetValue(dItem) : "Nos";

                PropertyInfo propQntyLbl = dItem?.GetType().GetProperty("QntyLbl");
                var xQntyLbl = propQntyLbl != null ? propQntyLbl.GetValue(dItem) : "Quantity";
                List<TableTempModel> temps = TableTempModel.GetChnLineItemTableTemp(xNosLbl.ToString(), xQntyLbl.ToString());

                cb.BeginText();
                // The footer text is written onto the first page before any rows.
                cb.AddTemplate(PdfInvoiceFooter(cb), 30, 1);
                DrawPageBorder(cb);
                DrawChnPageHeader(cb, model, comp);
                // DrawChnTableHeaderAuto repeats the captions five times, one set per group, so
                // they line up with the group offsets used below.
                DrawChnTableHeaderAuto(cb, Left_margin, temps, model);

                // rollsTop holds the y position at the top of the roll rows, which is where the
                // separators between column groups start.
                var rollsTop = top_mrg;

                Hline++;
                // Sums of Meter (tKapad1 to 5) and Weight (tWeight1 to 5) for each group, picked
                // by rightAddWidth from 0 to 4.
                double tKapad1 = 0, tKapad2 = 0, tKapad3 = 0, tKapad4 = 0, tKapad5 = 0;
                double tWeight1 = 0, tWeight2 = 0, tWeight3 = 0, tWeight4 = 0, tWeight5 = 0;
                // KapadCol is the width of one group, and group g is shifted right by g times it.
                // With columns 40, 30 and 40 wide it is 110, so the third group (g = 2) starts 220
                // points right of the first.
                double KapadCol = temps.Sum(t => t.colWidth);
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    // posHLine is the first roll row; every group starts its rows there.
                    double posHLine = Hline;
                    int rightAddWidth = 0;
                    foreach (var roll in model.TableBody)
                    {
                        int lineItemLeftMargin = Left_margin;
                        foreach (TableTempModel temp in temps)
                        {
                            // x of this cell: group offset plus the running column x, minus 10.
                            // For group 1 with KapadCol 110 and column x 35 it is 110 + 35 - 10 =
                            // 135.
                            int lineItemStartLM = Convert.ToInt32(((KapadCol * rightAddWidth) + lineItemLeftMargin)) - 10;
                            // Groups wrap only while rightAddWidth is below 4; the fifth group,
                            // index 4, keeps going down past row 50.
                            if (rightAddWidth < 4)
                            {
                                // Only the first cell of a row can see Hline at 50 or more,
                                // because Hline is set back to posHLine before the next cell is
                                // checked.
                                if (Hline >= 50)
                                {
                                    rightAddWidth++;
                                    Hline = posHLine;
                                    var rightMargin = Convert.ToInt32((KapadCol * rightAddWidth) + lineItemLeftMargin)-5;
                                    lineItemStartLM = rightMargin;
                                    // A separator at the new group's left edge runs from the top
                                    // of the roll rows down to y 169, which is row 51 (832 -
                                    // 51*13) where the totals rule is drawn; its bottom end is
                                    // shifted left by the group index.
                                    DrawLine(rightMargin-2, rollsTop, rightMargin - 2 - rightAddWidth, 832 - 663, cb);
                                    // x is worked out again for the cell that now goes into the
                                    // new group.
                                    lineItemStartLM = Convert.ToInt32((KapadCol * rightAddWidth) + lineItemLeftMargin)-10;
                                }
                            }

                            PropertyInfo info = roll.GetType().GetProperty(temp.PropName);
                            var xValue = info != null ? info.GetValue(roll) : string.Empty;
                            if (xValue == null) xValue = string.Empty;
                            if (!string.IsNullOrWhiteSpace(temp.Mask))
                            {
                                double dblValue = Convert.ToDouble(xValue);
                                // Masked values are right-aligned at the column's right edge,
                                // start plus width; unmasked left-aligned values start at the
                                // column's left edge in 9 point f_cn.
                                if (temp.IsRight)
                                    cb.ShowTextAligned(Element.ALIGN_RIGHT, dblValue.ToString(temp.Mask), lineItemStartLM + temp.colWidth, top_mrg, 0);
                                else
                                    writeText(cb, dblValue.ToString(temp.Mask), lineItemStartLM + temp.colWidth, top_mrg, f_cn, 9);
                                // Meter and Weight are summed only when their column has a Mask,
                                // into the sums of the current group.
                                if (temp.PropName == "Meter")
                                {
                                    if (rightAddWidth == 0)
                                        tKapad1 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 1)
                                        tKapad2 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 2)
                                        tKapad3 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 3)
                                        tKapad4 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 4)
                                        tKapad5 += Convert.ToDouble(xValue);
                                }
                                else if (temp.PropName == "Weight")
                                {
                                    if (rightAddWidth == 0)
                                        tWeight1 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 1)
                                        tWeight2 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 2)
                                        tWeight3 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 3)
                                        tWeight4 += Convert.ToDouble(xValue);
                                    if (rightAddWidth == 4)
                                        tWeight5 += Convert.ToDouble(xValue);
                                }
                            }
                            else
                            {
                                if (temp.IsRight)
                                    cb.ShowTextAligned(Element.ALIGN_RIGHT, xValue.ToString(), lineItemStartLM + temp.colWidth, top_mrg, 0);
                                else
                                    writeText(cb, xValue.ToString(), lineItemStartLM, top_mrg, f_cn, 9);
                            }
                            lineItemLeftMargin = lineItemLeftMargin + temp.colWidth;
                        }
                        // One row per roll; Hline moves down within the current group.
                        Hline++;
                    }
                }

                // Only rows past row 51 move the totals to a new page; with wrapping at row 50
                // this happens when the fifth group runs past it.
                if (Hline > 51)
                {
                    InvoicePageBreak(cb, document, model);
                    Hline = 1;
                    DrawPageBorder(cb);
                    DrawChnPageHeader(cb, model, comp);
                    DrawChnTableHeaderAuto(cb, Left_margin, temps, model);
                    cb.AddTemplate(PdfFooter(cb), 30, 1);
                }
                // Totals are always drawn at row 51 (y 169), the same y where the group separators
                // end.
                Hline = 51;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                Hline++;
                if (model.TableBody != null && model.TableBody.Count > 0)
                {
                    int lineItemLeftMargin = Left_margin;
                    foreach (TableTempModel temp in temps)
                    {
                        // Each group's meter total is right-aligned at that group's Meter column
                        // edge, using the same x formula as the rows; a group whose total is zero
                        // gets no figure.
                        if (temp.PropName == "Meter")
                        {
                            int lineItemStartLM = 0;
                            if (tKapad1 > 0)
                            {
                                lineItemStartLM = Convert.ToInt32((KapadCol * 0) + lineItemLeftMargin)-10;
                                writeTextRight(cb, tKapad1.ToString("0.00"), lineItemStartLM + temp.colWidth, top_mrg, f_cn, 10);
                            }
                            if (tKapad2 > 0)
                            {
                                lineItemStartLM = Convert.ToInt32((KapadCol * 1) + lineItemLeftMargin) - 10;
                                writeTextRight(cb, tKapad2.ToString("0.00"), lineItemStartLM + temp.colWidth, top_mrg, f_cn, 10);
                            }
                            if (tKapad3 > 0)
                            {
                                lineItemStartLM = Convert.ToInt32((KapadCol * 2) + lineItemLeftMargin) - 10;
                                writeTextRight(cb, tKapad3.ToString("0.00"), lineItemStartLM + temp.colWidth, top_mrg, f_cn, 10);
                            }
                            if (tKapad4 > 0)
                            {
                                lineItemStartLM = Convert.ToInt32((KapadCol * 3) + lineItemLeftMargin) - 10;
                                writeTextRight(cb, tKapad4.ToString("0.00"), lineItemStartLM + temp.colWidth, top_mrg, f_cn, 10);
                            }
                            if (tKapad5 > 0)
                            {
                                lineItemStartLM = Convert.ToInt32((KapadCol * 4) + lineItemLeftMargin) - 10;
                                writeTextRight(cb, tKapad5.ToString("0.00"), lineItemStartLM + temp.colWidth, top_mrg, f_cn, 10);
                            }
                        }
                        else if (temp.PropName == "Weight")
                        {
                            // The weight total is the sum of all five groups.
                            if (temp.IsRight)
                                writeTextRight(cb, (tWeight1 + tWeight2 + tWeight3 + tWeight4 + tWeight5).ToString("0.00"), lineItemLeftMargin, top_mrg, f_cn, 12);
                            else
                                writeText(cb, (tWeight1 + tWeight2 + tWeight3 + tWeight4 + tWeight5).ToString("0.00"), lineItemLeftMargin, top_mrg, f_cn, 10);
                        }
                        // Column x grows by each width, so the weight total lands at the Weight
                        // column of the first group.
                        lineItemLeftMargin = lineItemLeftMargin + temp.colWidth;
                    }
                }
                Hline++;
                DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
                Hline++;
                // Total Taka is the number of rolls and Total Meters the sum of the five group
                // totals; two groups of 100.00 and 50.50 meters give 150.50.
                writeText(cb, $"Total Taka : {model.TableBody.Count}, Total Meters : {(tKapad1 + tKapad2 + tKapad3 + tKapad4 + tKapad5).ToString("0.00")}", 35, top_mrg, f_Bold, 10);

                Hline++;
                writeText(cb, "Terms & Conditions :", 35, top_mrg, f_Bold, 10);

                writeTextRight(cb, "For " + comp.CompanyName, _pageRight - 20, top_mrg, f_Bold, 12);
                Hline++;

                writeText(cb, "No Dying Guarantee. ", 35, top_mrg, f_Bold, 10);
                Hline++;
                Hline++;
                writeTextRight(cb, "Authorised Signatory", _pageRight - 20, top_mrg, f_cn, 12);

                Hline++;
                Hline++;
                // Centred at (578 - 22 - 22) / 2 = 267.
                writeTextCenter(cb, "       ------------------------- : SUBJECT TO SURAT JURISDICTION : -------------------------", (_pageRight-_pageLeftMargin-_pageLeftMargin)/ 2, top_mrg, f_cn, 12);

                cb.EndText();
                document.Close();
                writer.Close();
                fileStream.Close();
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Same layout as DrawInvPageHeader but titled DELIVERY CHALLAN, with the challan number
        /// and date from model.challan in the third column and a shortened broker name. It also
        /// replaces a null DelParty with a new Party on the model, and its Trim and Length calls
        /// need non-null company and party fields.
        /// </summary>
        private void DrawChnPageHeader<T>(PdfContentByte cb, HtmlTempModel<T> _model, Company comp)
        {
            Hline++;
            writeTextCenter(cb, "!! SHREE GANESHAY NAMAH !!", 297, top_mrg, f_Bold, 8);
            Hline = Hline + 1.5;
            writeTextCenter(cb, comp.CompanyName, 297, top_mrg, f_Bold, 18);
            Hline = Hline + 1.5;

            if (comp.Address.Trim().Length > 80)
            {
                List<string> _lstValue = comp.Address.Trim().SplitInParts(80).ToList();
                foreach (string addrLine in _lstValue)
                {
                    writeTextCenter(cb, addrLine.Trim() ?? "", 297, top_mrg, f_cn, 12);
                    Hline++;
                }
                Hline = Hline + 0.5;
            }
            else
            {
                writeTextCenter(cb, comp.Address.Trim() ?? "", 297, top_mrg, f_cn, 12);
                Hline = Hline + 1.5;
            }
            writeTextCenter(cb, comp.MobNo.Trim() ?? "", 297, top_mrg, f_cn, 12);
            Hline++;
            if (comp.Email.Trim().Length > 0)
            {
                writeTextCenter(cb, comp.Email.Trim() ?? "", 297, top_mrg, f_cn, 12);
                Hline++;
            }

            writeText(cb, "GSTIN : " + comp.GSTIN.Trim(), 35, top_mrg, f_Bold, 12);
            if (comp.PAN.Trim().Length > 0)
            {
                writeTextRight(cb, "PAN : " + comp.PAN.Trim(), 560, top_mrg, f_Bold, 12);
            }
            Hline++;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
            Hline++;

            writeTextCenter(cb, "#  DELIVERY CHALLAN  #", 297, top_mrg, f_Bold, 12);
            Hline = Hline + 0.5;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);

            int partyBlockTop = top_mrg;
            Hline++;
            int lbl2ndColumn = 235;

            writeText(cb, "Details of Receiver :", 35, top_mrg, f_Bold, 10);
            writeText(cb, "Details of Consignee :", lbl2ndColumn, top_mrg, f_Bold, 10);
            writeText(cb, "Challan Detail :", 435, top_mrg, f_Bold, 10);
            Hline++;
            // The billed-to name is sized by its length: over 33 characters 8 point, over 26
            // characters 10 point, else 12 point; the consignee name below uses the same size.
            if (_model.Party.PartyName.Length > 33)
                writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 8);

            else if (_model.Party.PartyName.Length > 26)
                writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 10);
            else
                writeText(cb, _model.Party.PartyName ?? "", 35, top_mrg, f_cn, 12);
            if (_model.DelParty == null)
                _model.DelParty = new Party();
            if (_model.Party.PartyName.Length > 33)
                writeText(cb, _model.DelParty.PartyName ?? "", lbl2ndColumn, top_mrg, f_cn, 8);
            else if (_model.Party.PartyName.Length > 26)
                writeText(cb, _model.DelParty.PartyName ?? "", lbl2ndColumn, top_mrg, f_cn, 10);
            else
                writeText(cb, _model.DelParty.PartyName ?? "", lbl2ndColumn, top_mrg, f_cn, 12);
            writeText(cb, "Challan No   : ", 435, top_mrg, f_Bold, 12);
            writeTextRight(cb, _model.challan.ChnNo ?? "", 560, top_mrg, f_Bold, 14);

            Hline++;
            writeText(cb, "Challan Date : ", 435, top_mrg, f_cn, 12);
            writeTextRight(cb, _model.challan.DisplayChnDate ?? "", 560, top_mrg, f_cn, 12);

            // Addresses over 36 characters are drawn side by side in SplitInParts(36) parts at 9
            // point for as many rows as the longer list; otherwise both stay on one row at 8
            // point.
            if (_model.Party.Address.Trim().Length > 36 || (_model.DelParty.Address.Trim().Length > 36))
            {
                List<string> _lstValue = _model.Party.Address.Trim().SplitInParts(36).ToList();

                if (_model.DelParty != null)
                {
                    List<string> _delPartyList = _model.DelParty.Address.Trim().SplitInParts(36).ToList();
                    var largestCount = (_lstValue.Count >= _delPartyList.Count) ? _lstValue.Count : _delPartyList.Count;
                    for (int i = 0, l = largestCount; i < l; i++)
                    {
                        if (_lstValue.Count >= i + 1)
                            writeText(cb, _lstValue[i] ?? "", 35, top_mrg, f_cn, 9);
                        if (_delPartyList.Count >= i + 1)
                            writeText(cb, _delPartyList[i] ?? "", lbl2ndColumn, top_mrg, f_cn, 9);
                        Hline++;
                    }
                }
            }
            else
            {
                writeText(cb, _model.Party.Address ?? "", 35, top_mrg, f_cn, 8);
                if (_model.DelParty != null)
                    writeText(cb, _model.DelParty.Address ?? "", lbl2ndColumn, top_mrg, f_cn, 8);

                Hline++;
            }

            writeText(cb, _model.Party.PhoneNum ?? "", 35, top_mrg, f_cn, 12);
            if (_model.DelParty != null)
                writeText(cb, _model.DelParty.PhoneNum ?? "", lbl2ndColumn, top_mrg, f_cn, 12);

            Hline++;
            writeText(cb, "GSTIN : " + _model.Party.Gstin, 35, top_mrg, f_cn, 12);
            if (_model.DelParty != null)
                writeText(cb, "GSTIN : " + _model.DelParty.Gstin, lbl2ndColumn, top_mrg, f_cn, 12);

            // A broker name of 20 characters or more is cut to its first 19, so 25 characters
            // become 19; with no challan it is empty. BrokerName must not be null when challan is
            // set.
            var broker = _model.challan != null ? _model.challan.BrokerName : string.Empty;
            if (broker.Length >= 20)
                broker = broker.Substring(0, 19);
            writeText(cb, "Broker : " + broker, 435, top_mrg, f_cn, 9);

            Hline++;

            // Dividers at x 230 and 430 run from the rule above the party block to the last row,
            // matching the block's real height.
            DrawLine(lbl2ndColumn - 5, partyBlockTop, lbl2ndColumn - 5, top_mrg, cb);
            DrawLine(lbl2ndColumn - 5, partyBlockTop, lbl2ndColumn - 5, top_mrg, cb);
            DrawLine(430, partyBlockTop, 430, top_mrg, cb);
        }

        /// <summary>
        /// Draws a rule, the column captions five times side by side and a closing rule half a row
        /// lower, moving Hline on by one and a half rows. lblLeftCol is not reset between the five
        /// loops, so group g's captions start at left_margin plus g times the total column width,
        /// the same offset ChallanToPdf gives its rolls. Right-aligned captions end at the column's
        /// x + width - 10, where masked roll values end. With an empty TableBody only the two rules
        /// are drawn.
        /// </summary>
        private void DrawChnTableHeaderAuto<T>(PdfContentByte cb, int left_margin, List<TableTempModel> tableProp, HtmlTempModel<T> model)
        {
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
            Hline++;
            if (model.TableBody != null && model.TableBody.Count > 0)
            {
                int lblLeftCol = left_margin;
                foreach (TableTempModel temp in tableProp)
                {
                    if (temp.IsRight)
                        cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol + temp.colWidth - 10, top_mrg, 0);
                    else
                        writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);

                    lblLeftCol = lblLeftCol + temp.colWidth;
                }
                foreach (TableTempModel temp in tableProp)
                {
                    if (temp.IsRight)
                        cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol + temp.colWidth - 10, top_mrg, 0);
                    else
                        writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);

                    lblLeftCol = lblLeftCol + temp.colWidth;
                }
                foreach (TableTempModel temp in tableProp)
                {
                    if (temp.IsRight)
                        cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol + temp.colWidth - 10, top_mrg, 0);
                    else
                        writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);

                    lblLeftCol = lblLeftCol + temp.colWidth;
                }
                foreach (TableTempModel temp in tableProp)
                {
                    if (temp.IsRight)
                        cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol + temp.colWidth - 10, top_mrg, 0);
                    else
                        writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);

                    lblLeftCol = lblLeftCol + temp.colWidth;
                }
                foreach (TableTempModel temp in tableProp)
                {
                    if (temp.IsRight)
                        cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol + temp.colWidth - 10, top_mrg, 0);
                    else
                        writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);

                    lblLeftCol = lblLeftCol + temp.colWidth;
                }
            }
            Hline = Hline + 0.5;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
        }
        /// <summary>
        /// Fixed-position column header for the report methods: a rule at y 755, captions at y 746
        /// in 10 point f_cn, and a rule at y 740. The top_margin argument is overwritten with 746.
        /// Captions follow the same x and alignment rules as the rows, and the Interest caption
        /// appears only when IsInterest is set.
        /// </summary>
        private void DrawTableHeader<T>(PdfContentByte cb, int top_margin, int left_margin, List<TableTempModel> tableProp, HtmlTempModel<T> model)
        {
            DrawLine(_pageLeftMargin, 755, _pageRight, 755, cb);
            DrawLine(_pageLeftMargin, 755, _pageRight, 755, cb);
            top_margin = 746;
            if (model.TableBody != null && model.TableBody.Count > 0)
            {
                int lblLeftCol = left_margin;
                foreach (TableTempModel temp in tableProp)
                {
                    if (temp.AliasName == "Interest")
                    {
                        if (model.IsInterest)
                        {
                            if (temp.IsRight)
                                cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol, top_margin, 0);
                            else
                                writeText(cb, temp.AliasName, lblLeftCol, top_margin, f_cn, 10);
                        }
                    }
                    else
                    {
                        if (temp.IsRight)
                            cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol, top_margin, 0);
                        else
                            writeText(cb, temp.AliasName, lblLeftCol, top_margin, f_cn, 10);
                    }
                    lblLeftCol = lblLeftCol + temp.colWidth;
                }
            }
            DrawHorizontalLine(cb, 740);
        }

        /// <summary>
        /// Draws the invoice column header at the current Hline: a rule, captions one row lower,
        /// then a rule half a row further down, so Hline ends one and a half rows after where it
        /// began. It also draws every column separator from the top rule down to row roof, once per
        /// page before any rows. ItemDesc is skipped without moving x, and only the rules are drawn
        /// when TableBody is empty.
        /// </summary>
        private void DrawTableHeaderAuto<T>(PdfContentByte cb, int left_margin, List<TableTempModel> tableProp, HtmlTempModel<T> model)
        {
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
            Hline++;
            if (model.TableBody != null && model.TableBody.Count > 0)
            {
                int lblLeftCol = left_margin;
                bool isFirst = true;
                foreach (TableTempModel temp in tableProp)
                {

                    if (temp.AliasName == "Interest")
                    {
                        if (model.IsInterest)
                        {
                            if (temp.IsRight)
                                cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol, top_mrg, 0);
                            else
                                writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);
                        }
                    }
                    else
                    {
                        if (temp.PropName == "ItemDesc")
                        {
                            continue;
                        }
                        // roof is the row where the separators stop: 44 (y 260), or 26 (y 494) for
                        // the one ClientID compared here, matching the row where each invoice
                        // starts its totals.
                        var roof = detailSecLines;
                        if (Constant.ClientID == "76O003")
                            roof = ZENVALIAInvoiceLineCount;
                        // A right-aligned column's separator sits colWidth - 5 left of its x, and
                        // a left-aligned one's 5 left of its x. A left-aligned first column gets
                        // none, so the page border serves there.
                        if (temp.IsRight)
                        {
                            cb.ShowTextAligned(Element.ALIGN_RIGHT, temp.AliasName, lblLeftCol, top_mrg, 0);
                            if (!isFirst)
                                DrawLine(lblLeftCol - temp.colWidth + 5, top_mrg+13, lblLeftCol - temp.colWidth + 5, 832 - (roof * 13), cb);
                            DrawLine(lblLeftCol - temp.colWidth + 5, top_mrg + 13, lblLeftCol - temp.colWidth + 5, 832 - (roof * 13), cb);
                        }
                        else
                        {
                            if (!isFirst)
                                DrawLine(lblLeftCol - 5, top_mrg + 13, lblLeftCol - 5, 832 - (roof * 13), cb);
                            writeText(cb, temp.AliasName, lblLeftCol, top_mrg, f_Bold, 10);
                        }
                    }
                    lblLeftCol = lblLeftCol + temp.colWidth;
                    isFirst = false;

                }
            }
            Hline = Hline + 0.5;
            DrawLine(_pageLeftMargin, top_mrg, _pageRight, top_mrg, cb);
        }

        /// <summary>
        /// Left-aligned text at (X, Y). When a colour is given it is set first and the fill is put
        /// back to black afterwards, so the text that follows is black. The font and size stay set
        /// on cb after the call.
        /// </summary>
        private void writeGroupHeader(PdfContentByte cb, string Text, int X, int Y, BaseFont font, int Size, iTextSharp.text.BaseColor clr = null)
        {
            if(clr != null)
                    cb.SetColorFill(clr);
            cb.SetFontAndSize(font, Size);
            cb.ShowTextAligned(Element.ALIGN_LEFT, Text, X, Y, 0);
            if (clr != null)
                cb.SetColorFill(iTextSharp.text.BaseColor.Black);
        }

        /// <summary>
        /// Creates a 580 by 70 template and returns it for the caller to place at (30, 1). The
        /// footer text itself is written straight onto cb, centred at x 280, y 10, in 10 point, on
        /// the page that is current.
        /// </summary>
        private PdfTemplate PdfInvoiceFooter(PdfContentByte cb)
        {
            PdfTemplate footer = cb.CreateTemplate(580, 70);
            writeTextCenter(cb, "This invoice is generated by JALBEVEX SOFTWARE Mobile Application(Android).", 280, 10, f_cn, 10);
            return footer;
        }

        /// <summary>
        /// Like PdfInvoiceFooter, but it also reads logo.png from the app's assets and adds it to
        /// cb, scaled to fit 50 by 50 points with its lower left corner at (525, 25).
        /// </summary>
        private PdfTemplate PdfFooter(PdfContentByte cb)
        {
            PdfTemplate footer = cb.CreateTemplate(580, 70);
            Stream inputStream = Application.Context.Assets.Open("logo.png");
            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(inputStream);
            image.ScaleToFit(50, 50);
            image.SetAbsolutePosition(525, 25);
            image.SpacingBefore = 10f;
            image.SpacingAfter = 1f;
            image.Alignment = Element.ALIGN_RIGHT;
            cb.AddImage(image);
            writeTextCenter(cb, "This is computer generated document Created by JALBEVEX SOFTWARE Mobile Application.", 280, 10, f_cn, 10);
            return footer;
        }

        /// <summary>
        /// Draws the page frame from (22, 20) to (578, 830): two full-width lines and the two
        /// sides.
        /// </summary>
        private void DrawPageBorder(PdfContentByte cb)
        {
            // outer border
            DrawHorizontalLine(cb, _pageTopMargin);
            DrawHorizontalLine(cb, _pageBottom);
            DrawLine(_pageLeftMargin, _pageTopMargin, _pageLeftMargin, _pageBottom, cb);
            DrawLine(_pageRight, _pageTopMargin, _pageRight, _pageBottom, cb);
        }
        /// <summary>
        /// Ends the open text block, starts a new page and opens a new text block, so the caller's
        /// text goes on on the new page; it draws nothing else.
        /// </summary>
        private void InvoicePageBreak<T>(PdfContentByte cb, iTextSharp.text.Document document, HtmlTempModel<T> model)
        {
            cb.EndText();
            document.NewPage();
            cb.BeginText();
        }
        /// <summary>
        /// Strokes one straight line. Width 0 is the thinnest line the output device can show, as
        /// PDF defines it.
        /// </summary>
        private void DrawLine(int StPtX, int StPtY, int EndPtX, int EndPtY, PdfContentByte cb)
        {
            cb.SetLineWidth(0.0f);
            cb.MoveTo(StPtX, StPtY);
            cb.LineTo(EndPtX, EndPtY);
            cb.Stroke();
        }

        /// <summary>
        /// Full-width line between the side borders at the given y.
        /// </summary>
        private void DrawHorizontalLine(PdfContentByte cb, int top_margin)
        {
            cb.SetLineWidth(0.0f);
            cb.MoveTo(_pageLeftMargin, top_margin);
            cb.LineTo(_pageRight, top_margin);
            cb.Stroke();
        }

        /// <summary>
        /// Page break for the report methods: closes and reopens the text block around the new
        /// page, then draws the border, the watermark and the DrawOSPageHeader header. The table
        /// header and the row y are left to the caller.
        /// </summary>
        private void PageBreak<T>(PdfContentByte cb, iTextSharp.text.Document document, HtmlTempModel<T> model)
        {
            cb.EndText();
            document.NewPage();
            cb.BeginText();
            DrawPageBorder(cb);
            DrawWaterMark(document, "WaterMark.png");
            DrawOSPageHeader(cb, model);
        }

        /// <summary>
        /// Left-aligned text at (X, Y), with the same colour handling as writeGroupHeader. The
        /// write helpers also set the font and size that later bare ShowTextAligned calls on cb
        /// use.
        /// </summary>
        private void writeText(PdfContentByte cb, string Text, int X, int Y, BaseFont font, int Size, iTextSharp.text.BaseColor clr = null)
        {
            if (clr != null)
                cb.SetColorFill(clr);
            cb.SetFontAndSize(font, Size);
            cb.ShowTextAligned(Element.ALIGN_LEFT, Text, X, Y, 0);
            if (clr != null)
                cb.SetColorFill(iTextSharp.text.BaseColor.Black);
        }

        /// <summary>
        /// Sets the PDF's author, creator, keywords and title on the document.
        /// </summary>
        private void AddMetadata(iTextSharp.text.Document document)
        {
            document.AddAuthor("Jalbevex Software");
            document.AddCreator("Jalbevex Software");
            document.AddKeywords("Accounting Software");
            document.AddTitle("Jalbevex Soft Reporting");
        }

        /// <summary>
        /// Same as writeText, but the text ends at X.
        /// </summary>
        private void writeTextRight(PdfContentByte cb, string Text, int X, int Y, BaseFont font, int Size, iTextSharp.text.BaseColor clr = null)
        {
            if (clr != null)
                cb.SetColorFill(clr);
            cb.SetFontAndSize(font, Size);
            cb.ShowTextAligned(Element.ALIGN_RIGHT, Text, X, Y, 0);
            if (clr != null)
                cb.SetColorFill(iTextSharp.text.BaseColor.Black);
        }

        /// <summary>
        /// Same as writeText, but the text is centred on X.
        /// </summary>
        private void writeTextCenter(PdfContentByte cb, string Text, int X, int Y, BaseFont font, int Size, iTextSharp.text.BaseColor clr = null)
        {
            if (clr != null)
                cb.SetColorFill(clr);
            cb.SetFontAndSize(font, Size);
            cb.ShowTextAligned(Element.ALIGN_CENTER, Text, X, Y, 0);
            if (clr != null)
                cb.SetColorFill(iTextSharp.text.BaseColor.Black);
        }

        /// <summary>
        /// Loads WaterMark.png from the Android assets, scales it to fit 300 by 300 points and adds
        /// it through document with its lower left corner at (150, 300).
        /// </summary>
        private void DrawWaterMark(iTextSharp.text.Document document, string imageName)
        {
            Stream inputStream = Application.Context.Assets.Open("WaterMark.png");
            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(inputStream);
            image.ScaleToFit(300, 300);
            image.SetAbsolutePosition(150, 300);
            image.SpacingBefore = 10f;
            image.SpacingAfter = 1f;
            image.Alignment = Element.ALIGN_RIGHT;
            document.Add(image);
        }
    }
}
