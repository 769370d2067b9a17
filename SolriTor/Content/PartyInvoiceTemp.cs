/*
 * Fills an HTML report template by reflection: GetHtml replaces each #Name# marker with the value
 * of the model's public instance property of that name, then GetTable swaps #TableNM# for a table
 * whose columns come from TableTempModel.GetOSTableTemp(). Each column's PropName is read off
 * every row object, and its IsRight flag sets the alignment of header and cells alike. Because the
 * table goes in last, cell text is never scanned for markers.
 */
using System;
using System.Collections.Generic;
using SolriTor.Models.TempModel;

namespace SolriTor.Content
{
    public class PartyInvoiceTemp
    {
        static string htmlstr = @"<!DOCTYPE html><html><head></head><body><p style=""text-align:center;line-height: 25px;""><span style=""font-size:22px;""><b>#CompNM#</b></span><br /><span style=""font-size:18px;"">#TitleNM#</span><br /><span style=""font-size:16px;"">#DtlNM#</span><br /><br /></p>#TableNM#<footer><h3 style=""text-align:right"">#AuthBy#</h3></footer></body></html>";

        static string tablestr = @"<table style=""font-family:arial,sans-serif;border-collapse:collapse;width: 100%;""><tr>#TableTH#</tr>#TableTD#</table>";
        public static string GetHtml<T>(HtmlTempModel<T> model)
        {
            var html = htmlstr;
            // Uses the runtime type, so properties of a derived model fill markers too; markers
            // with no matching property stay in the output.
            var properties = model.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var item in properties)
            {
                string name = "#" + item.Name + "#";
                var value = item.GetValue(model);
                // A null value becomes empty text, so its marker is still removed.
                if (value == null) value = "";
                html = html.Replace(name, value.ToString());
            }
            html = GetTable(html, model.TableBody);
            return html;
        }

        public static string GetTable<T>(string htmlstr, List<T> tableBD)
        {
            var TableList = TableTempModel.GetOSTableTemp();
            // With no columns the table is skipped and the #TableNM# marker is returned unchanged.
            if (TableList != null && TableList.Count > 0)
            {
                var table = tablestr;
                var OSTableTH = string.Empty;
                foreach (var item in TableList)
                    OSTableTH += "<th style=\"text-align:" + (item.IsRight ? "right" : "left") + ";padding:8px;font-size: 12px;\"><b>" + item.AliasName + "</b></th>";

                table = table.Replace("#TableTH#", OSTableTH);
                var OSTableTD = string.Empty;
                if (tableBD != null && tableBD.Count > 0)
                {
                    foreach (var item in tableBD)
                    {
                        OSTableTD += "<tr>";
                        foreach (var xItem in TableList)
                        {
                            // A PropName that is not a property of the row type gives an empty
                            // cell; IsRight true gives text-align:right.
                            var td = item.GetType().GetProperty(xItem.PropName);
                            var value = td != null ? td.GetValue(item) : string.Empty;
                            OSTableTD += string.Format(@"<td style=""text-align:{0};padding:8px;font-size: 12px;"">{1}</td>", xItem.IsRight ? "right" : "left", value);
                        }
                        OSTableTD += "</tr>";
                    }
                }
                table = table.Replace("#TableTD#", OSTableTD);

                htmlstr = htmlstr.Replace("#TableNM#", table);
            }

            return htmlstr;
        }
    }
}
