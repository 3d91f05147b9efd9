/*
 * Builds sample INSERT scripts for one table and measures how deep its chain of foreign-key
 * references runs. GetInsertString emits a batch of rows whose values come from GetDefaultValue,
 * numbered by a row counter so key values differ between rows. GetTableLength follows foreign keys
 * through the table's parent database, using searchPath as a stack of the tables on the current
 * chain. SqlManager sorts the scripts by that depth.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;

namespace TestSqlScript
{
   public sealed class ColumnHelper
    {
       private TableInfo tableInfo;

       private int sqlLength = 1;

       /// <summary>
       /// The tables on the chain of references being followed, so that a cycle ends.
       /// </summary>
       private List<TableInfo> searchPath = new List<TableInfo>();

       public ColumnHelper(TableInfo tableInfo)
       {
           this.tableInfo = tableInfo;
       }

       /// <summary>
       /// Returns length rows, each a full Insert statement followed by GO. For length 0 or less
       /// the loop does not run and the result is an empty string. Example: for table T with an int
       /// Id and a non-key string Name, row 2 gives Insert into dbo.T(Id, Name) Values(2, 'Name').
       /// </summary>
       public string GetInsertString(int length)
       {
           if (length > 1)
           {
               sqlLength = length;
           }
           string insertSql = string.Empty;
           bool identity = false;
           for (int i = 1; i <= length; i++)
           {
               string part1 = string.Empty;
               string part2 = string.Empty;

               int seq = 0;//用于判断是不是最后一个，加上最后的标识符
               foreach (ColumnInfo column in tableInfo.ColumnList.Values)
               {
                   part1 += column.Name.Name;
                   part2 += GetDefaultValue(column, i);
                   seq++;
                   // The separator is skipped after the last column, so the lists read a, b, c
                   // with no trailing comma.
                   if (seq < tableInfo.ColumnList.Count)
                   {
                       part1 += ", ";
                       part2 += ", ";
                   }
                   if (column.AutoIncrement)
                   {
                       identity = true;
                   }

               }
               insertSql += string.Format("Insert into dbo.{0}({1}) Values({2}) \r\n GO \r\n",tableInfo.Name.Name,part1,part2);
           }
               // If any column is auto-increment, the whole batch is wrapped in SET
               // IDENTITY_INSERT ON and OFF so explicit values can be written to the identity
               // column.
               if (identity)
               {
                   string temp1 = string.Format("SET IDENTITY_INSERT {0} ON \r\n GO \r\n", tableInfo.Name.Name); 
                   string temp2 = string.Format("SET IDENTITY_INSERT {0} OFF \r\n GO \r\n", tableInfo.Name.Name); 
                   insertSql = temp1 + insertSql + temp2;
               }
                return insertSql;
       }
       
       /// <summary>
       /// A column's own DefaultValue is returned verbatim. Otherwise the value is chosen by the
       /// lower-cased type name and the row counter. For counter 3 this gives 3 for int, 3.3 for
       /// decimal, double and float, and 0x03 for byte arrays; any unlisted type gives '1'.
       /// </summary>
       private string GetDefaultValue(ColumnInfo columnInfo,int identity)
       {
           string defaltValue=string.Format("'{0}'",identity);
           if (string.IsNullOrEmpty(columnInfo.DefaultValue))
           {
               switch (columnInfo.NetType.Name.ToLower())
               {
                   case "system.string":
                        // Key string columns get test plus the counter so each row's key differs.
                        // Other string columns get the column name in quotes, the same on every
                        // row.
                        defaltValue = string.Format("'test{0}'", identity);
                        if (columnInfo.IsKey)
                        {
                        }
                        else
                        {
                            defaltValue = string.Format("'{0}'", columnInfo.Name.Name);
                        }
                       break;
                   case "system.int32":
                       defaltValue = string.Format("{0}", identity);
                       break;
                   case "system.boolean":
                       defaltValue = "1";
                       break;
                   case "system.decimal":
                       defaltValue = string.Format("{0}.{0}", identity);
                       break;
                   case "system.double":
                       defaltValue = string.Format("{0}.{0}", identity);
                       break;
                   case "system.float":
                       defaltValue = string.Format("{0}.{0}", identity);
                       break;
                   case "system.byte[]":
                       defaltValue = string.Format("0x0{0}", identity);
                       break;
                   case "system.datetime":
                       // Uses the current date in the current culture's short format, so every row
                       // gets the same value.
                       defaltValue = string.Format("'{0}'", DateTime.Now.ToShortDateString());
                       break;
                   case "system.guid":
                       defaltValue = string.Format("'{{38ECD040-E717-4936-A6BC-E538EEF5{0:X4}}}'", identity);
                       // Key Guid columns take the fixed pattern with the counter as the last four
                       // hex digits, so each row up to 65535 gets its own valid GUID; other Guid
                       // columns get a new random value.
                       if (columnInfo.IsKey)
                       {
                       }
                       else
                       {
                           defaltValue = string.Format("'{{{0}}}'", Guid.NewGuid().ToString());
                       }                     
                       break;
                   default:
                       defaltValue = "'1'";
                       break;
               }
           }
           else
           {
               defaltValue = columnInfo.DefaultValue;
           }
           return defaltValue;
       }

       public int GetTableLength()
       {
           return SearchTableDeep(this.tableInfo);
       }

       /// <summary>
       /// Returns the longest number of foreign-key hops from this table. A table without foreign
       /// keys gives 0; for A referencing B referencing C, C gives 0, B gives 1 and A gives 2.
       /// </summary>
       private int SearchTableDeep(TableInfo tableInfo)
       {
           int length = 0;
           searchPath.Add(tableInfo);
           foreach (ColumnInfo col in tableInfo.ColumnList.Values)
           {
               if (col.IsForeignKey)
               {
                   string fkTableName = col.FKReference.TableName.ToString();

                   TableInfo tempTableInfo = tableInfo.ParentDatabase.TableList[fkTableName];
                   // A table already on the chain is skipped, so a self-reference or a cycle
                   // across two or more tables adds nothing and ends the search.
                   if(!searchPath.Contains(tempTableInfo))
                   {
                       int lengthTemp = SearchTableDeep(tempTableInfo)+1;
                       if (lengthTemp > length)
                       {
                           length = lengthTemp;
                       }
                   }
               }
           }
           // Removing the table on the way back lets another branch reach it again; only tables on
           // the current chain are excluded.
           searchPath.Remove(tableInfo);
           if (length <= 0)
           {
               return 0;
           }
           return length;
       }
    }
}
