/*
 * Writes DataSets built by TableManager into Word .doc files through Aspose.Words, one file per
 * object kind, under a folder given at construction. Each Generate method creates an A4 portrait
 * document and starts a progress run. It then passes the tables to FillContent, or for packages to
 * FillPackageContent once per package. These call CreateMyTable for every DataTable and report one
 * progress step per table. CreateMyTable draws a bordered table with a subtitle row, a caption row
 * and one row per data row, sized by GetColumnWidth. A false result from a progress call makes the
 * running method return early, and FillContent then skips saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using Aspose.Words;
using MELNEMEX.CodeGenerator.Strings;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.Windows.Forms;
using Aspose.Words.Tables;

namespace DatabaseDocument
{
    /// <summary>
    /// 用新的文档组件来生成数据库文档
    /// </summary>
    public class NewDocumentManager
    {
        /// <summary>
        /// 有表的文件名称
        /// </summary>
        private const string dbfileName = "Table.doc";
        /// <summary>
        /// 带视图的文档的文件名称
        /// </summary>
        private const string viewfileName = "View.doc";
        /// <summary>
        /// 存储过程文档的文件名称
        /// </summary>
        private const string procfileName = "Procedure.doc";
        /// <summary>
        /// 打包函数文档的文件名称
        /// </summary>
        private const string packfileName = "Package.doc";
        /// <summary>
        /// Shared by every Generate and Fill call; each of them calls StartProgress with its own
        /// total.
        /// </summary>
        private IProgressCallback progress;
        /// <summary>
        /// Replaced by the constructor argument; the file names above are combined with it.
        /// </summary>
        private string savedFilePath = "c:\\output";
        public NewDocumentManager(string savedFilePath, IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();
            this.savedFilePath = savedFilePath;
            this.progress = progress;
        }
        public void GenerateTableDocument(DataSet dataSet)
        {
            int n = 0;
            int total = 1;
            string msg = CodeGenDocumentNew.GetString();
            // Total 1: this run only covers opening the document, and FillContent starts a second
            // run sized to the table count. A false result returns before any document is created.
            if (!ProgressBarHelper.StartProgress(progress, msg, total, ref n))
            {
                return;
            }

            string newFileName = Path.Combine(savedFilePath, dbfileName);

            // Created and last-saved times are both set to the current time before any content is
            // added.
            Document doc = new Document();
            doc.BuiltInDocumentProperties.CreatedTime = DateTime.Now;
            doc.BuiltInDocumentProperties.LastSavedTime = DateTime.Now;
            DocumentBuilder builder = new DocumentBuilder(doc);
            builder.PageSetup.PaperSize = PaperSize.A4;
            builder.PageSetup.Orientation = Orientation.Portrait;
            // A blank leading paragraph; CreateMyTable also starts each table with its own
            // paragraph.
            builder.InsertParagraph();

            // groupCount 1 gives every table its name as title and the field-list caption as
            // subtitle.
            FillContent(doc, builder, dataSet, CodeGenFieldList.GetString(), 1, newFileName);
        }
		/// <summary>
		/// 填充文档内容并保存
		/// </summary>
		/// <param name="doc"></param>
        /// <param name="builder"></param>
		/// <param name="dataSet"></param>
		/// <param name="tableTitle">为所有表指定的Title说明，如字段列表、参数列表。</param>
        /// <param name="groupCount"></param>
        /// <param name="filePath"></param>
		private void FillContent(Document doc, DocumentBuilder builder, DataSet dataSet, string tableTitle, int groupCount, string filePath)
        {
            int n = 0;
            // One progress step per DataTable; the count includes script tables.
            int total = dataSet.Tables.Count;
            string msg = CodeGenDocumentFill.GetString();
            string progressMessage = string.Empty;
            if (!ProgressBarHelper.StartProgress(progress, msg, total, ref n))
            {
                return;
            }

            int tableCount = 1;
            foreach (DataTable dataTable in dataSet.Tables)
            {
                progressMessage = CodeGenDocumentTable.GetString(dataTable.TableName);
                // If progress reports a stop, the method returns before Save, so nothing is
                // written for this document.
                if (!ProgressBarHelper.IncrProgress(progress, progressMessage, ref n))
                {
                    return;
                }
                // tableCount starts at 1 and advances once per table, so with groupCount 2 only
                // the 2nd, 4th and later even tables are titled. For views A and B the reversed
                // set is [B script, B, A script, A], so B and A get their name and the list
                // caption, and the script tables get neither. groupCount must be positive because
                // it is a divisor.
                if ((tableCount++) % groupCount == 0)
                    CreateMyTable(doc, builder, dataTable.TableName, tableTitle, dataTable);
                else
                    CreateMyTable(doc, builder, "", "", dataTable);
            }
            // Saved in the binary Word .doc format under the fixed file name for this document
            // kind.
            doc.Save(filePath, SaveFormat.Doc);

               
        }
        /// <summary>
        /// 生成文档的表格内容
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="builder"></param>
        /// <param name="title">所有表格的统一格式</param>
        /// <param name="subtitle">所有表格的统一格式</param>
        /// <param name="dataTable"></param>
        private void CreateMyTable(Document doc,DocumentBuilder builder,string title, string subtitle, DataTable dataTable)
        {
            try
            {
                // Titled tables start with a bold 10-point line of title text; untitled ones get
                // only the empty paragraph.
                builder.InsertParagraph();
                // Build table
                if (!string.IsNullOrEmpty(title))
                {
                    builder.Font.Size = 10;
                    builder.Font.Bold = true;
                    builder.Write(title);
                }
                builder.StartTable();
                // The title and column header rows repeat at the top of each page when the table
                // spans pages.
                builder.RowFormat.HeadingFormat = true;
                builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;

                // Calculate total width
                int totalWidth = GetTotalWidth(dataTable);

                // First row: a single grey cell as wide as all columns together, holding the
                // subtitle. A table document with all six optional columns sums to
                // 50+150+150+80+50+80+100 = 660; a procedure table sums to 50+150+80+50 = 330.
                builder.InsertCell();
                builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                builder.CellFormat.Borders.Color = Color.Black;
                builder.CellFormat.Width = totalWidth;
                builder.Font.Size = 9;
                builder.Font.Bold = true;
                builder.CellFormat.Shading.BackgroundPatternColor = Color.LightGray;
                builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                builder.CellFormat.VerticalMerge = CellMerge.None;
                // An empty subtitle still produces this row, left blank.
                builder.Write(subtitle);
                builder.EndRow();

                // Add header columns
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    // Header cells keep the bold 9-point font and grey shading set for the
                    // subtitle row, because builder formatting carries over to each new cell.
                    builder.InsertCell();
                    string colName = dataTable.Columns[i].ColumnName;
                    int colWidth = GetColumnWidth(colName);
                    // The sql column does not take the default 50 that GetColumnWidth would
                    // return; it gets 660 with wrapping turned on.
                    if (colName == "sql")
                    {
                        colWidth = 660;
                        builder.CellFormat.WrapText = true;
                    }
                    builder.CellFormat.Width = colWidth;
                    builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                    builder.Write(dataTable.Columns[i].Caption);
                }
                builder.EndRow();
                // Only the two rows above repeat; the data rows are ordinary rows.
                builder.RowFormat.HeadingFormat = false;

                // Add data
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    for (int j = 0; j < dataTable.Columns.Count; j++)
                    {
                        string colName = dataTable.Columns[j].ColumnName;
                        // Values are written with ToString, so a field never assigned (DBNull)
                        // appears as an empty string.
                        String cellData = dataTable.Rows[i][j].ToString();

                        builder.InsertCell();
                        // Each data cell resets bold, shading and alignment because the header row
                        // left them bold, grey and centered on the builder.
                        builder.Font.Bold = false;
                        builder.CellFormat.Shading.BackgroundPatternColor = Color.White;
                        builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                        
                        int colWidth = GetColumnWidth(colName);
                        if (colName == "sql")
                        {
                            colWidth = 660;
                            builder.CellFormat.WrapText = true;
                        }
                        builder.CellFormat.Width = colWidth;
                        builder.Write(cellData);
                    }
                    builder.EndRow();
                }
                
                builder.EndTable();
                builder.InsertParagraph();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so FillContent moves on to the next table and
                // still reaches Save.
                LogHelper.Error(ex);
            }
        }
        /// <summary>
        /// 生成带视图的文档
        /// </summary>
        /// <param name="dataSet"></param>
        public void GenerateViewDocument(DataSet dataSet)
        {
            int n = 0;
            int total = 1;
            string msg = CodeGenDocumentNew.GetString();
            if (!ProgressBarHelper.StartProgress(progress, msg, total, ref n))
            {
                return;
            }

            string newFileName = Path.Combine(savedFilePath, viewfileName);
            Document doc = new Document();
            doc.BuiltInDocumentProperties.CreatedTime = DateTime.Now;
            doc.BuiltInDocumentProperties.LastSavedTime = DateTime.Now;
            DocumentBuilder builder = new DocumentBuilder(doc);
            builder.PageSetup.PaperSize = PaperSize.A4;
            builder.PageSetup.Orientation = Orientation.Portrait;
            builder.InsertParagraph();

            // Same setup as the table document but with groupCount 2, so only the column table of
            // each view and script pair is titled.
            FillContent(doc, builder, dataSet, CodeGenFieldList.GetString(), 2,newFileName);
        }
        /// <summary>
        /// 生成存储过程的文档
        /// </summary>
        /// <param name="dataSet"></param>
        public void GenerateProcedureDocument(DataSet dataSet)
        {
            int n = 0;
            int total = 1;
            string msg = CodeGenDocumentNew.GetString();
            if (!ProgressBarHelper.StartProgress(progress, msg, total, ref n))
            {
                return;
            }

            string newFileName = Path.Combine(savedFilePath, procfileName);
            Document doc = new Document();
            doc.BuiltInDocumentProperties.CreatedTime = DateTime.Now;
            doc.BuiltInDocumentProperties.LastSavedTime = DateTime.Now;
            DocumentBuilder builder = new DocumentBuilder(doc);
            builder.PageSetup.PaperSize = PaperSize.A4;
            builder.PageSetup.Orientation = Orientation.Portrait;
            builder.InsertParagraph();

            // Procedures pair parameter and script tables like views, and use the parameter-list
            // caption as subtitle.
            FillContent(doc, builder, dataSet, CodeGenParameterList.GetString(), 2,newFileName);
        }
        /// <summary>
        /// 生成打包函数的文档
        /// </summary>
        /// <param name="packageSet"></param>
        public void GeneratePackageDocument(Dictionary<string, DataSet> packageSet)
        {
            int n = 0;
            int total = 1;
            string msg = CodeGenDocumentNew.GetString();
            if (!ProgressBarHelper.StartProgress(progress, msg, total, ref n))
            {
                return;
            }
            string newFileName = Path.Combine(savedFilePath, packfileName);

            // All packages go into this one document, which is saved once after the loop.
            Document doc = new Document();
            doc.BuiltInDocumentProperties.CreatedTime = DateTime.Now;
            doc.BuiltInDocumentProperties.LastSavedTime = DateTime.Now;
            DocumentBuilder builder = new DocumentBuilder(doc);
            builder.PageSetup.PaperSize = PaperSize.A4;
            builder.PageSetup.Orientation = Orientation.Portrait;
            builder.InsertParagraph();

            // Each package starts its own progress run inside FillPackageContent, sized to that
            // package's table count.
            foreach (string packageName in packageSet.Keys)
            {
                FillPackageContent(doc, builder, packageSet[packageName], CodeGenParameterList.GetString(), 2, packageName, newFileName);
                // A cancel while a package is filled stops the whole document, which is not saved.
                if (progress != null && progress.IsAborting)
                {
                    return;
                }
            }

            // Reached only when no abort was seen after any package, so a complete run writes
            // Package.doc in one save.
            doc.Save(newFileName, SaveFormat.Doc);
        }
        /// <summary>
        /// 生成打包函数的文档内容部分
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="builder"></param>
        /// <param name="dataSet"></param>
        /// <param name="tableTitle"></param>
        /// <param name="groupCount"></param>
        /// <param name="packageName"></param>
        /// <param name="filePath"></param>
        private void FillPackageContent(Document doc, DocumentBuilder builder, DataSet dataSet, string tableTitle, int groupCount, string packageName, object filePath)
        {
            // Unlike FillContent, every table here gets its own name as title, and the method
            // never saves; the caller saves once for all packages.
            int n = 0;
            int total = dataSet.Tables.Count;
            string msg = CodeGenDocumentFill.GetString();
            string progressMessage = string.Empty;
            if (!ProgressBarHelper.StartProgress(progress, msg, total, ref n))
            {
                return;
            }

            foreach (DataTable dataTable in dataSet.Tables)
            {
                progressMessage = CodeGenDocumentTable.GetString(dataTable.TableName);
                if (!ProgressBarHelper.IncrProgress(progress, progressMessage, ref n))
                {
                    return;
                }

                // the sql script table is marked in ExtendedProperties
                if (dataTable.ExtendedProperties["sql"] != null)
                {
                    // The script table is titled with its name but gets an empty subtitle row;
                    // function tables get the parameter-list caption as subtitle.
                    CreateMyTable(doc, builder, dataTable.TableName, "", dataTable);
                }
                else
                {
                    CreateMyTable(doc, builder, dataTable.TableName, tableTitle, dataTable);
                }
            }
        }

        /// <summary>
        /// 计算表格单元格的总宽度
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private int GetTotalWidth(DataTable dataTable)
        {
            // Sums the fixed widths of the column names, e.g. a view table gives
            // 50+150+150+80+50+80 = 560. A sql column counts as the default 50 here.
            int totalWidth = 0;
            string colName;
            foreach (DataColumn col in dataTable.Columns)
            {
                colName = col.ColumnName;
                totalWidth += GetColumnWidth(colName);
            }

            return totalWidth;
        }
        /// <summary>
        /// 生成列的宽度
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        private int GetColumnWidth(string colName)
        {
            // Unknown names, sql included, fall back to 50. The values are Aspose cell widths in
            // points.
            int colWidth = 50;
            if (colName == "Ordinal")
            {
                colWidth = 50;
            }
            else if (colName == "ColumnName")
            {
                colWidth = 150;
            }
            else if (colName == "Description")
            {
                colWidth = 150;
            }
            else if (colName == "DataType")
            {
                colWidth = 80;
            }
            else if (colName == "AllowNull")
            {
                colWidth = 50;
            }
            else if (colName == "DefaultValue")
            {
                colWidth = 80;
            }
            else if (colName == "Constrains")
            {
                colWidth = 100;
            }
            else if (colName == "Direction")
            {
                colWidth = 50;
            }

            return colWidth;
        }

    }
}
