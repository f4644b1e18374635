/*
 * A list form for start-input bills that routes toolbar clicks, grid double-clicks and keyboard
 * shortcuts into three operations: adding, browsing or copying a bill, and querying. Add and copy
 * first pass SecurityOperation. Adding, browsing and copying hand a new Chhs_StartInputBill form
 * the base list form's BrowseRowQueryCondition and QueryReturnTable, opened as an MDI child when
 * this list has an MDI parent and as a modal dialog otherwise. Querying stores the condition from
 * the Chhs_StartInputBillQc dialog and reruns QueryOperation; refresh reruns it only when a
 * condition is already set.
 */
#region 系统引用命名空间
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;
using C1.Win.C1FlexGrid;
#endregion
namespace ZENLEREX.Client.Chhs
{
	/// <summary>
	/// Chhs_StartInputBillList 的摘要说明。
	/// </summary>
	public class Chhs_StartInputBillList : FrmList
	{
		
		private ToolBarButton AddButton;
		private ToolBarButton ExitButton;
		private ToolBarButton CopyButton;
		private ToolBarButton RefreshButton;
		private ToolBarButton SysHelpButton;
		private ToolBarButton toolBarButton5;
		private ToolBarButton toolBarButton4;
		private ToolBarButton BrowseButton;
		private ToolBarButton QueryButton;
	
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
				
		public Chhs_StartInputBillList()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Chhs_StartInputBillList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																																									 this.BrowseButton,
																																									 this.CopyButton,
																																									 this.AddButton,
																																									 this.toolBarButton5,
																																									 this.QueryButton,
																																									 this.RefreshButton,
																																									 this.toolBarButton4,
																																									 this.SysHelpButton,
																																									 this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1176, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前单据内容来新增一张单据(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Pushed = true;
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.ToolTipText = "刷新当前表格内容";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// BrowseButton
			// 
			this.BrowseButton.ImageIndex = 6;
			this.BrowseButton.Tag = "BrowseButton";
			this.BrowseButton.Text = "浏览";
			this.BrowseButton.ToolTipText = "浏览当前单据详细内容";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "查询(Ctrl+F)";
			// 
			// Chhs_StartInputBillList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BrowseQueryConditionColmnsCode = "InOutMainID";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Chhs_StartInputBillList";
			this.Name = "Chhs_StartInputBillList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Chhs_StartInputBill_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Chhs_StartInputBillList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();

		}
		#endregion
 
		/// <summary>
		/// Unlike BrowseRowOperation, this needs no selected grid row; the bill form opens in
		/// insert state with the current condition and result table.
		/// </summary>
		private void AddRowOperation()
		{
			/// <summary>
			/// 新增操作
			/// </summary>
			/// 
			base.UpdateBrowseRowQueryCondition();

			Chhs_StartInputBill FormBill = new Chhs_StartInputBill();
		
			FormBill.QueryCondition	= BrowseRowQueryCondition;
			FormBill.QueryData		= QueryReturnTable;
			FormBill.OperationState	= (int)BaseClassFrm.enumOperationState.InsertState;

			// With an MDI parent, Show returns at once and this list stays usable; without one,
			// ShowDialog blocks until the bill form closes.
			if( MdiParent != null )
			{
				FormBill.MdiParent	= MdiParent;
				FormBill.Show( );
			}
			else
			{
				FormBill.ShowDialog();
			}

		}



		/// <summary>
		/// The Copy flag is true only on the Copy button and Ctrl+C path, which pairs it with
		/// InsertState, so a new bill starts from the selected one.
		/// </summary>
		private void BrowseRowOperation( int OperationState, bool Copy)
		{
			/// <summary>
			/// 修改和浏览操作
			/// </summary>
			/// <param name="OperationState">入参；操作状态号:0为新增，1为修改，2为浏览</param>
			/// 

			if( gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed -1)
			{
				// Leave when the grid has only fixed rows or the cursor is on the last fixed
				// header row, since no data row is selected.
				return;
			}

			// The key column is InOutMainID, set through BrowseQueryConditionColmnsCode; a null
			// cell or the text "0" means there is no bill to open.
			if (gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode] == null || gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode].ToString().Trim() == "0")
			{
				return;
			}

			// Runs only after both row checks pass, so an early return leaves the browse condition
			// untouched.
			base.UpdateBrowseRowQueryCondition();
			Chhs_StartInputBill FormBill	= new Chhs_StartInputBill();

			FormBill.Copy = Copy;
			FormBill.QueryCondition			= BrowseRowQueryCondition;
			FormBill.OperationState			= OperationState;
			FormBill.QueryData				= QueryReturnTable;

			if( MdiParent != null )
			{
				FormBill.MdiParent	= MdiParent;
				FormBill.Show();
			}
			else
			{
				FormBill.ShowDialog();
			}
		}

		private void QueryButtonOperation(bool bShowDialog)
		{
			//查询时用户不想输入查询条件直接退出或什么都不做直接回归的情况
			if (bShowDialog)
			{
				Chhs_StartInputBillQc QueryConditionInput=new Chhs_StartInputBillQc();
				QueryConditionInput.ShowDialog();
				if (QueryConditionInput.QueryCondition!=null)
				{	
					//将用户所输入的查询条件拷贝给浏览查询条件
					QueryCondition=QueryConditionInput.QueryCondition;
					// The dialog's title text is written into TitleBar before the query runs.
					new CommonProcess().BrowseRowData(TitleBar, "QueryCondition", QueryConditionInput.TitleCondition);
					if (QueryCondition!=null)
					{
						//如果带着查询条件所进行的一次查询
						QueryOperation();
					}

				}
				else
				{
					//当什么都不做或不想查询任何数据时只需直接返回不做任何操作
					return;
				}

			}
			else if (QueryCondition!=null)
			{
				//在一般操作过后只要查询条件不为空均可直接进行数据刷新
				QueryOperation();
			}

		}

		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			BrowseRowOperation((int)BaseClassFrm.enumOperationState.ShowOnlyOneState,false);

		}

		/// <summary>
		/// Separator buttons have no Tag and are skipped. Each case matches a Tag string set in
		/// InitializeComponent, and SecurityOperation switches on the same strings, so renaming a
		/// Tag means changing all three places.
		/// </summary>
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if( e.Button.Tag == null )
				return;

			/// <summary>
			/// 工具条单击事件
			/// </summary>
			if( !SecurityOperation(sender, e.Button.Tag.ToString()) )
			{
				return;
			}



			switch( e.Button.Tag.ToString() )
			{
				case "CopyButton" :
					/// <summary>
					/// 新增单据(根据当前单据操作)
					/// </summary>					
					BrowseRowOperation((int)BaseClassFrm.enumOperationState.InsertState,true);
					break;

				case "AddButton" :
					AddRowOperation();
					break;
				case "BrowseButton" :
					BrowseRowOperation((int)BaseClassFrm.enumOperationState.ShowOnlyOneState,false);
					break;
				case "RefreshButton":
					/// <summary>
					/// 数据刷新
					/// </summary>					
					QueryButtonOperation(false);
					break;
				// Help is raised by sending an F1 keystroke rather than by calling a help method.
				case "SysHelpButton":
					/// <summary>
					/// 系统帮助
					/// </summary>
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					/// <summary>
					/// 关闭
					/// </summary>
					Close();
					break;
				case "QueryButton":
					/// <summary>
					/// 条件查询
					/// </summary>
					QueryButtonOperation(true);
					break;
				default :
					break;
			}
		}

		/// <summary>
		/// 系统快捷操作
		/// </summary>
		/// <param name="sender">入参；Object型；引发事件的对象</param>
		/// <param name="e">入参；KeyEventArgs型；按键属性</param>
		private void Chhs_StartInputBillList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F5 and Ctrl+C repeat the toolbar's Enabled and permission checks before acting.
			// Ctrl+F is gated by BrowseButton.Enabled and runs no permission check.
			switch( e.KeyCode )
			{
					/// <summary>
					/// 新增单据(F5)
					/// </summary>
				case Keys.F5:
					if( AddButton.Enabled )
					{
						if( !SecurityOperation(sender, AddButton.Tag.ToString()) )
						{
							return;
						}
						AddRowOperation();
					}
					break;

					/// <summary>
					/// 条件查询(Ctrl+F)
					/// </summary>
				case Keys.F:
					// ModifierKeys reads the live modifier state, so F counts only while Ctrl is
					// held.
					if( (Control.ModifierKeys & Keys.Control) == Keys.Control )
					{
						if( BrowseButton.Enabled )
							QueryButtonOperation(true);
					}
					break;

					/// <summary>
					/// 拷贝单据(Ctrl+C)
					/// </summary>
				case Keys.C:
					if( (Control.ModifierKeys & Keys.Control) == Keys.Control )
					{
						if( CopyButton.Enabled )
						{
							if( !SecurityOperation(sender, CopyButton.Tag.ToString()) )
							{
								return;
							}
							/// 拷贝单据
							BrowseRowOperation((int)BaseClassFrm.enumOperationState.InsertState,true);
						}
					}
					break;
			}

		}

		/// <summary>
		/// An empty key passes. CopyButton and AddButton both require the "Chhs_StartInput_Edit"
		/// right through CommonFunction.Security, and every other tag returns true.
		/// </summary>
		private bool SecurityOperation(object sender, string KeyString)
		{
			/// <summary>
			/// 组件权限操作
			/// </summary>
			/// 

			if( KeyString == "" )
				return true;

			string securId = "Chhs_StartInput_Edit";

			switch( KeyString )
			{
				case "CopyButton" :
				{
					/// <summary>
					/// 组件拷贝权限
					/// </summary>					
					return CommonFunction.Security( securId );
				}
				case "AddButton" :
				{
					/// <summary>
					/// 增加权限
					/// </summary>
					return CommonFunction.Security( securId );
				}
			}

			return true;

		}


	}
}
