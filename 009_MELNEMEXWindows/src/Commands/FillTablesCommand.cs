/*
 * Rebuilds a TreeView from the database list of a DbInstanceInfo: one root per database, each
 * holding Tables, Views and Procedures folder nodes, plus a Packages folder when the instance's
 * assembly short name is "oracle". Every node is tagged with a Constants value so handlers can
 * tell roots, folders and leaves apart, and the two image-index arguments set its icon. After the
 * tree is built it is collapsed, and the root whose text equals the selected database name is
 * selected and expanded. Any exception is logged and shown in an error box, and the finally block
 * restores the cursor and ends the batched update.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.OrderWater.Commons;


namespace MELNEMEX.Windows.Commands
{
	public class FillTablesCommand : AbstractGUICommand
	{
		TreeView	tablesTreeView;
		DbInstanceInfo dbInstance;
		string selectedDatabaseName = "";


		#region Constructor
		public FillTablesCommand(IWin32Window owner, DbInstanceInfo dbInstance, TreeView tablesTreeView, string selectedDatabaseName): base(owner)
		{
			this.dbInstance = dbInstance;
			this.tablesTreeView = tablesTreeView;
			this.selectedDatabaseName = selectedDatabaseName;
		}
		#endregion

		#region Metodos
		override public void Execute()
		{
			try
			{
				tablesTreeView.Nodes.Clear();
				IDictionary<string, DatabaseInfo> databases = this.dbInstance.DatabaseList;
				// BeginUpdate suspends repainting while hundreds of nodes may be added; its
				// matching EndUpdate sits in the finally block so the tree repaints even when
				// building fails.
				tablesTreeView.BeginUpdate();
				Cursor.Current = Cursors.WaitCursor;
				foreach (System.Collections.Generic.KeyValuePair<string, DatabaseInfo> dbi in databases)
				{
					
					// The root's text is the database name, and it is later compared with
					// selectedDatabaseName to pick the node to expand, so the two must be written
					// the same way.
					TreeNode node1 = new TreeNode( dbi.Value.Name.Name.ToString() ,1 ,1);
					node1.Tag = Constants.Database_Tag;
					TreeNode node2 = new TreeNode("Tables",2 ,2);
					node2.Tag = Constants.Tables_Folder;
					foreach (System.Collections.Generic.KeyValuePair<string, TableInfo> ti in dbi.Value.TableList)
					{
						TreeNode node = new TreeNode( ti.Value.Name.Name.ToString() , 3,3);
						node.Tag = Constants.Table_Tag;
						node2.Nodes.Add( node);
					}
					TreeNode node3 = new TreeNode("Views", 2, 2);
					node3.Tag = Constants.Views_Folder;
					foreach (System.Collections.Generic.KeyValuePair<string, ViewInfo> vi in dbi.Value.ViewList)
					{
						TreeNode node = new TreeNode( vi.Value.Name.Name.ToString() , 4, 4);
						node.Tag = Constants.View_Tag;
						node3.Nodes.Add( node);
					}
					TreeNode node4 = new TreeNode("Procedures", 2, 2);
					node4.Tag = Constants.Procedures_Folder;
					foreach (System.Collections.Generic.KeyValuePair<string, ProcedureInfo> proc in dbi.Value.ProcedureList)
					{
						TreeNode node = new TreeNode(proc.Value.Name.Name.ToString() , 5, 5);
						node.Tag = Constants.Procedure_Tag;
						node4.Nodes.Add( node);
					}

					//Solo añadimos package de momento para oracle
                    LogHelper.Debug("List Oracle");
					// The comparison is exact and case-sensitive, so "Oracle" would fall to the
					// else branch and get no Packages folder.
					if ( this.dbInstance.AssemblyTypeShortName == "oracle" )
					{
					    LogHelper.Debug( this.dbInstance.DatabaseType);
			
						TreeNode node5 = new TreeNode("Packages", 2, 2);
						node5.Tag = Constants.Package_Folder;
						foreach (System.Collections.Generic.KeyValuePair<string, PackageInfo> package in dbi.Value.PackageList)
						{
							TreeNode node = new TreeNode(package.Value.Name.Name.ToString() , 5, 5);
							node.Tag = Constants.Package_Tag;
							node5.Nodes.Add(node);

					}

						// Folder order under each root is Tables, Views, Procedures and then
						// Packages, whichever branch runs.
						node1.Nodes.AddRange(new TreeNode[]{node2, node3, node4, node5});
						tablesTreeView.Nodes.Add(node1);
					}
					else
					{
						node1.Nodes.AddRange(new TreeNode[]{node2, node3, node4});
						tablesTreeView.Nodes.Add(node1);
					}
				}


				tablesTreeView.CollapseAll();
				// Every root is checked, so if two databases share the selected name both are
				// expanded and the later one ends up selected; with no match nothing is selected
				// and all stay collapsed.
				foreach (TreeNode nodeItem in tablesTreeView.Nodes )
				{
					if (nodeItem.Text == this.selectedDatabaseName)
					{
						tablesTreeView.SelectedNode = nodeItem;
						nodeItem.Expand();
					}
				}
	
			}
			catch(Exception e)
			{
				LogHelper.Error(e);
				System.Windows.Forms.MessageBox.Show(e.Message,"Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			} 
			finally
			{
				// The tree repaints and the cursor comes back whether or not the nodes were built.
				Cursor.Current = Cursors.Default;
				tablesTreeView.EndUpdate();
			}
		}
		#endregion



	}
}
