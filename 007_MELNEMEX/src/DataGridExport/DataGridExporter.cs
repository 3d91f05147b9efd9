/*
 * Sends a DataGrid to the browser as an HTML table that Excel opens as a downloaded spreadsheet.
 * ExportGrid sets the response headers and hides some columns. It then calls BuildGridText to
 * render the visible columns and RewriteLinks to turn relative href and src values into absolute
 * ones based on the current request's URL. Columns are hidden by setting Visible on the grid's own
 * columns, which BuildGridText then reads, so the grid is changed in place. The output is written
 * in one piece and the response is then ended.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace DataGridExport
{
    internal sealed class DataGridExporter
    {
        public static void ExportGrid(DataGrid wg)
        {
            // The file name is the current time as a Windows file time, a count of 100-nanosecond
            // ticks since 1601 UTC, followed by .xls, so each export gets a numeric name.
            string titleStr = DateTime.Now.ToFileTime().ToString() + ".xls";
            //设置编码格式
            HttpResponse response = HttpContext.Current.Response;
            response.Charset = "UTF-8";
            response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
            // The ms-excel content type and the attachment disposition make the browser offer the
            // HTML as an Excel file to save or open.
            response.ContentType = "application/ms-excel";
            response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(titleStr));
            StringWriter stringWrite = new StringWriter();
            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
            htmlWrite.WriteLine(@" <!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd""> ");
            //遍历所有列，隐藏按钮、编辑和超链接列。
            foreach (DataGridColumn dgc in wg.Columns)
            {
                if (dgc is ButtonColumn || dgc is EditCommandColumn || dgc is HyperLinkColumn)
                {
                    dgc.Visible = false;
                }
            }
            //隐藏所有列LinkButton
            if (wg.Items.Count > 0)
            {
                // Only the first data row is checked, and each cell's index j is used as the
                // column index. Label, literal, HTML and data-bound literal controls are passed
                // over, and so is a HyperLink unless its text equals one of two fixed captions;
                // any other control hides the whole column.
                TableCellCollection cellCollection = wg.Items[0].Cells;
                for (int j = 0; j < cellCollection.Count; j++)
                {
                    foreach (Control c in cellCollection[j].Controls)
                    {
                        //超链接列不能用switch的情况
                        if (c is Label || c is LiteralControl || c is HtmlControl || c is DataBoundLiteralControl || c is HyperLink)
                        {
                            HyperLink hpl = c as HyperLink;
                            if (hpl != null)
                            {
                                if (hpl.Text == "详细" || hpl.Text == "查看更多") //有影响，应尽量避免改写与删除
                                {
                                    wg.Columns[j].Visible = false;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                //系统内置控件保持可见性
                                continue;
                            }
                        }
                        // This line is reached for a control of any other type, or for a hyperlink
                        // with one of the two captions; break stops checking that cell once its
                        // column is hidden.
                        wg.Columns[j].Visible = false;
                        break;
                    }
                }
            }
            // Links are rewritten after rendering, so the regexes scan only the finished table
            // text.
            string frm = BuildGridText(wg);
            frm = RewriteLinks(frm);
            htmlWrite.WriteLine(frm);
            response.Write(stringWrite.ToString());
            response.End();

        }
        /// <summary>
        /// 输出DataGrid内容
        /// </summary>
        public static string BuildGridText(DataGrid wg)
        {
            // This template is used for every header and body cell; mso-number-format set to @
            // tells Excel to keep the content as text, so values such as codes with leading zeros
            // are not turned into numbers.
            string strData = "<td style='background-color: Maroon; color: White;mso-number-format:\\'\\@\\'' >{0}</td>";
            StringBuilder stringAppend = new StringBuilder();
            //DataGrid columns
            string strColumns = "";
            // Header cells come only from the visible entries of Columns.
            for (int i = 0; i < wg.Columns.Count; i++)
                if (wg.Columns[i].Visible)
                    strColumns += string.Format(strData, wg.Columns[i].HeaderText) + "\r\n";
            stringAppend.Append(string.Format(@"<tr>{0}</tr> ", strColumns));
            //DataGrid items

            for (int r = 0; r < wg.Items.Count; r++)
            {
                TableCellCollection cellArray = wg.Items[r].Cells;
                ITextControl cellControl = null;
                string strItems = "";
                for (int c = 0; c < cellArray.Count; c++)
                {
                    // Cells are matched to columns by index; cells past the Columns collection
                    // belong to automatically generated columns, which are always shown.
                    if (c >= wg.Columns.Count || wg.Columns[c].Visible)
                    {
                        string strText = "";
                        foreach (Control cell in cellArray[c].Controls)
                        {
                            //Controls不能用switch来判断否则不能输出可能要输出的信息
                            if (cell.Visible && (cell.GetType().ToString() == "System.Web.UI.WebControls.Label" || cell.GetType().ToString() == "System.Web.UI.LiteralControl" || cell.GetType().ToString() == "System.Web.UI.WebControls.HyperLink"))
                            {
                                cellControl = cell as ITextControl;
                                if (cellControl != null)
                                {
                                    strText += cellControl.Text + " ";
                                }
                                else
                                {
                                    HyperLink hpl = cell as HyperLink;
                                    if (hpl != null)
                                    {
                                        strText += hpl.Text + " ";
                                    }
                                }
                            }
                        }
                        // A bound or generated column's cell holds its value as text, not controls.
                        if (cellArray[c].Controls.Count == 0)
                        {
                            // This replaces strText, which is still empty here because the cell
                            // has no controls.
                            strText = cellArray[c].Text;
                        }
                        strItems += string.Format(strData, strText) + "\r\n";
                    }
                }
                // A row that produces no cells, because all its columns are hidden, adds no tr.
                if (!string.IsNullOrEmpty(strItems))
                    stringAppend.Append(string.Format(@"<tr>{0}</tr> ", strItems));
            }
            string retStr = string.Format(@"<table borderColor='#DEB887' cellSpacing='1' borderStyle='Solid' borderWidth='1px' >{0}</table> ", stringAppend.ToString());
            return retStr;
        }

        #region 替换导出地址
        /// <summary>
        /// 替换导出地址
        /// </summary>
        /// <param name="strHTML">导出的HTML内容</param>
        public static string RewriteLinks(string strHTML)
        {
            // Each pattern matches only the value after href= or src=, with any opening quote left
            // outside the match, and stops at a quote, whitespace or >.
            Regex PatternAHREF = new Regex(@"(?<=\bhref\s*=\s*['""]?)([^'""\s>]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Regex PatternSRC = new Regex(@"(?<=\bsrc\s*=\s*['""]?)([^'""\s>]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Regex PatternIMG = new Regex(@"((?:[\w]:)(//)|(//))([^\s]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Only link addresses, the values of href= and src= attributes, are passed to
            // ResolveFilename and may be rewritten; the cells' text and styles stay as they are.
            strHTML = PatternAHREF.Replace(strHTML, new MatchEvaluator(ResolveFilename));
            strHTML = PatternSRC.Replace(strHTML, new MatchEvaluator(ResolveFilename));
            return strHTML;
        }

        private static string ResolveFilename(Match m)
        {
            //取得URL
            string strURL = HttpContext.Current.Request.Url.ToString();
            // The base is the request URL up to, but not including, its last slash. For a request
            // ending in /app/list.aspx, the value detail.aspx becomes the URL up to /app followed
            // by /detail.aspx.
            string strBaseURL = strURL.Substring(0, strURL.LastIndexOf("/"));
            string strURLmatch = m.Groups[1].Value;
            string strFileName;
            if (strURLmatch.ToLower().IndexOf("http://") < 0)
            {
                //	在路径前插入网站的URL路径
                string strRepl = string.Format("{0}/{1}", strBaseURL, strURLmatch);
                strFileName = m.Value.Replace(strURLmatch, strRepl);
            }
            else
            {
                strFileName = strURLmatch;
            }
            return strFileName;
        }
        #endregion
    }
}
