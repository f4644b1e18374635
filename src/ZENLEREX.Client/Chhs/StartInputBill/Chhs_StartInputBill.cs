/*
 * Maintains opening-balance inbound bills on a FrmBill base. Toolbar clicks and shortcut keys pass
 * through SecurityOperation and then to per-action methods. Most of those methods either call a
 * server operation or change OperationState. The server operation codes are set in
 * InitializeComponent. OperationStateChange then refreshes the toolbar through ToolState, and
 * through ToolStateData when a bill is only being shown; in insert state it also fetches a new
 * bill number. Grid edits recompute the amount or price cells of the edited row in
 * ChangeGridRowCol.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Client.Chhs
{
	/// <summary>
	/// 期初入库单维护。
	/// </summary>
	public class Chhs_StartInputBill : ZENLEREX.Win.Frm.FrmBill
	{
		#region 声明变量
		/// <summary>
		/// Each button's Tag string is the key that toolBarBase_ButtonClick and SecurityOperation
		/// switch on, so changing a Tag without changing those switches leaves the button with no
		/// action.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		/// <summary>
		/// The three separator buttons have no Tag, so the null-Tag guard in
		/// toolBarBase_ButtonClick ignores them.
		/// </summary>
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton HeadRowButton;
		private System.Windows.Forms.ToolBarButton TopRowButton;
		private System.Windows.Forms.ToolBarButton DownRowButton;
		private System.Windows.Forms.ToolBarButton EndRowButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton AbandonCheckButton;
		private System.Windows.Forms.ToolBarButton CheckButton;
        /// <summary>
        /// This button has no operation method; its click is turned into an F1 keystroke.
        /// </summary>
        private ToolBarButton SysHelpButton;

		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region 构造函数
		/// <summary>
		/// 期初入库单维护构造函数。
		/// </summary>
		public Chhs_StartInputBill()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		#endregion

		#region 清理所有正在使用的资源
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose; the base cleanup runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Chhs_StartInputBill));
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.UpdateButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.SaveButton = new System.Windows.Forms.ToolBarButton();
			this.QuitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.HeadRowButton = new System.Windows.Forms.ToolBarButton();
			this.TopRowButton = new System.Windows.Forms.ToolBarButton();
			this.DownRowButton = new System.Windows.Forms.ToolBarButton();
			this.EndRowButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.AbandonCheckButton = new System.Windows.Forms.ToolBarButton();
			this.CheckButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.AddButton,
																							this.UpdateButton,
																							this.DelButton,
																							this.SaveButton,
																							this.QuitButton,
																							this.toolBarButton3,
																							this.CheckButton,
																							this.AbandonCheckButton,
																							this.toolBarButton1,
																							this.HeadRowButton,
																							this.TopRowButton,
																							this.DownRowButton,
																							this.EndRowButton,
																							this.toolBarButton2,
																							this.SysHelpButton,
																							this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(678, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 0;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// UpdateButton
			// 
			this.UpdateButton.ImageIndex = 1;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前单据(F3)";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 3;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			// 
			// SaveButton
			// 
			this.SaveButton.ImageIndex = 2;
			this.SaveButton.Tag = "SaveButton";
			this.SaveButton.Text = "保存";
			this.SaveButton.ToolTipText = "保存单据(F6)";
			// 
			// QuitButton
			// 
			this.QuitButton.ImageIndex = 4;
			this.QuitButton.Tag = "QuitButton";
			this.QuitButton.Text = "放弃";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Pushed = true;
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// HeadRowButton
			// 
			this.HeadRowButton.ImageIndex = 8;
			this.HeadRowButton.Tag = "HeadRowButton";
			this.HeadRowButton.Text = "首张";
			this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
			// 
			// TopRowButton
			// 
			this.TopRowButton.ImageIndex = 9;
			this.TopRowButton.Tag = "TopRowButton";
			this.TopRowButton.Text = "上张";
			this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
			// 
			// DownRowButton
			// 
			this.DownRowButton.ImageIndex = 10;
			this.DownRowButton.Tag = "DownRowButton";
			this.DownRowButton.Text = "下张";
			this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
			// 
			// EndRowButton
			// 
			this.EndRowButton.ImageIndex = 11;
			this.EndRowButton.Tag = "EndRowButton";
			this.EndRowButton.Text = "末张";
			this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Pushed = true;
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 13;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// AbandonCheckButton
			// 
			this.AbandonCheckButton.ImageIndex = 6;
			this.AbandonCheckButton.Tag = "AbandonCheckButton";
			this.AbandonCheckButton.Text = "弃审";
			// 
			// CheckButton
			// 
			this.CheckButton.ImageIndex = 5;
			this.CheckButton.Tag = "CheckButton";
			this.CheckButton.Text = "审核";
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// Chhs_StartInputBill
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1300";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Chhs_StartInputBill";
			this.Name = "Chhs_StartInputBill";
			this.QueryConditionObjectCode = "InOutMainID";
			this.ServerAbandonCheckOperationObjectCode = "Chhs_StartInputBill_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Chhs_StartInputBill_Check";
			this.ServerDelOperationObjectCode = "Chhs_StartInputBill_Delete";
			this.ServerInsertOperationObjectCode = "Chhs_StartInputBill_Insert";
			this.ServerQueryOperationObjectCode = "Chhs_StartInputBill_QueryOne";
			this.ServerUpdateOperationObjectCode = "Chhs_StartInputBill_Update";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.Chhs_StartInputBill_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Chhs_StartInputBill_KeyDown);
			this.OperationStateChange += new System.EventHandler(this.Chhs_StartInputBill_OperationStateChange);
			this.Load += new System.EventHandler(this.Chhs_StartInputBill_Load);

		}
		#endregion

		#region 自定义函数
		/// <summary>
		/// 根据OperationState修改工具条按钮状态
		/// </summary>
		private void ToolState()
		{
			// Insert and update states lock navigation, add, delete and check, leaving only save
			// and quit. Show state enables everything, and ToolStateData then narrows the check
			// buttons. Any other state leaves the buttons as they were.
			switch (OperationState)
			{
				case (int)BaseClassFrm.enumOperationState.InsertState:	// 新增状态
					AddButton.Enabled = false;UpdateButton.Enabled = false;DelButton.Enabled = false;
					SaveButton.Enabled = true;QuitButton.Enabled = true;
					HeadRowButton.Enabled = false;TopRowButton.Enabled = false;DownRowButton.Enabled = false;EndRowButton.Enabled = false;
					CheckButton.Enabled = false;AbandonCheckButton.Enabled = false;
					break;
				case (int)BaseClassFrm.enumOperationState.UpdateState:	// 修改状态
					AddButton.Enabled = false;UpdateButton.Enabled = false;DelButton.Enabled = false;
					SaveButton.Enabled = true;QuitButton.Enabled = true;
					HeadRowButton.Enabled = false;TopRowButton.Enabled = false;DownRowButton.Enabled = false;EndRowButton.Enabled = false;
					CheckButton.Enabled = false;AbandonCheckButton.Enabled = false;
					break;
				case (int)BaseClassFrm.enumOperationState.ShowOnlyOneState:	// 显示状态
					AddButton.Enabled = true;UpdateButton.Enabled = true;DelButton.Enabled = true;
					SaveButton.Enabled = false;QuitButton.Enabled = false;
					HeadRowButton.Enabled = true;TopRowButton.Enabled = true;DownRowButton.Enabled = true;EndRowButton.Enabled = true;
					CheckButton.Enabled = true;AbandonCheckButton.Enabled = true;
					break;
            }
		}

		/// <summary>
		/// 根据显示数据修改工具条按钮状态
		/// </summary>
		private void ToolStateData()
		{
			// A bill counts as checked when the checker field, trimmed, is neither empty nor the
			// literal text "null". For example, a value of "  " trims to "" and counts as
			// unchecked. DelButtonOperation and UpdateButtonOperation apply the same test.
			if((FindControl(CheckObjectCode).Text.Trim() != "") && (FindControl(CheckObjectCode).Text.Trim() != "null"))
			{
				CheckButton.Enabled = false;AbandonCheckButton.Enabled = true;
			}
			else
			{
				CheckButton.Enabled = true;AbandonCheckButton.Enabled = false;
			}
		}

		/// <summary>
		/// 浏览单据对象
		/// </summary>
		private void BrowseOperation()
		{
			DataSet ds;
			// Loads the bill selected by the current query condition into the header and grid
			// controls.
			if (QueryOperation(ServerQueryOperationObjectCode, out ds))
			{
				BillBrowseData(ds, false);
                // While the form is opening a copied bill, the check buttons are not set from the
                // loaded data; Load clears Copy once this first browse is done.
                if (!Copy) ToolStateData();
            }
			else
			{
				// On a failed query in show state, the input controls are reset so stale data is
				// not left on screen. A null result set means there is no server message to show.
				if (OperationState==(int)BaseClassFrm.enumOperationState.ShowOnlyOneState) BillInputControlResume();
				if (ds!=null) MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// 保存按钮操作
		/// </summary>
		private void SaveButtonOperation()
		{
			// Validation runs first, so an invalid bill never reaches the server.
			if (!BillDataValidity()) return;

			DataSet ds;
			DataSet dsPara=GetBillData;

			// Only insert and update states save; in any other state this method does nothing.
			switch (OperationState)
			{
                case (int)BaseClassFrm.enumOperationState.InsertState:// 新增保存
					if (SaveOperation(this.ServerInsertOperationObjectCode,dsPara,out ds))
                    {
                        // Returning to show state after a successful save is what re-enables
                        // navigation and the check buttons through the OperationStateChange
                        // handler.
                        OperationState = (int)BaseClassFrm.enumOperationState.ShowOnlyOneState;
                    }
					else MessageWindow.Show(ds.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error); 
					break;
                case (int)BaseClassFrm.enumOperationState.UpdateState:// 修改保存
					if (SaveOperation(this.ServerUpdateOperationObjectCode,dsPara,out ds))
                    {
                        OperationState = (int)BaseClassFrm.enumOperationState.ShowOnlyOneState;
                    }
					else MessageWindow.Show(ds.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error); 
					break;
			}
		}

		/// <summary>
		/// 删除按钮操作
		/// </summary>
		private void DelButtonOperation()
		{
            DataSet ds;
            // The guards run in order: first that a bill is loaded, then that it is unchecked, and
            // only then is the user asked to confirm.
            if (FindControl(QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
			else if((FindControl(CheckObjectCode).Text.Trim() != "") && (FindControl(CheckObjectCode).Text.Trim() != "null"))
			{
				MessageWindow.Show("当前单据已审核,不能删除！", StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				// With no query condition there is nothing to delete, so the method returns
				// without a message.
				if (QueryCondition==null) return;
				if (MessageWindow.Show("是否删除当前单据？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No) return;
				if (DeleteOperation(ServerDelOperationObjectCode,out ds))
				{
					// Clears the deleted bill from the controls, and browses again only if a query
					// condition still exists after the delete.
					BillInputControlResume();
				
					if (QueryCondition!=null) BrowseOperation();
				}
				else MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error); 
			}
		}

		/// <summary>
		/// 修改按钮操作
		/// </summary>
		private void UpdateButtonOperation()
		{
            // Editing is refused when no bill is loaded, when the bill is checked, or when it is
            // posted. The posting test applies only if a ChalkItUpMain control exists, so a layout
            // without that field skips the rule.
            if (FindControl(QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
			else if((FindControl(CheckObjectCode).Text.Trim() != "") && (FindControl(CheckObjectCode).Text.Trim() != "null"))
			{
				MessageWindow.Show("当前单据已审核,不能修改！", StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else if((FindControl("ChalkItUpMain")!=null)  && (FindControl("ChalkItUpMain").Text.Trim() != "") && (FindControl("ChalkItUpMain").Text.Trim() != "null"))
			{
				MessageWindow.Show("当前单据已记帐,不能修改！", StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				OperationState = (int)BaseClassFrm.enumOperationState.UpdateState;
			}
		}

		/// <summary>
		/// 退出按钮操作
		/// </summary>
		private void QuitButtonOperation()
		{
            // Discards unsaved edits by resetting the controls and reloading the current bill from
            // the server.
            OperationState = (int)BaseClassFrm.enumOperationState.ShowOnlyOneState;
			BillInputControlResume();
			
			if (QueryCondition!=null) BrowseOperation();
		}

		/// <summary>
		/// 审核按钮操作
		/// </summary>
		private void CheckButtonOperation()
		{
            DataSet ds;
            if (FindControl(QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

			// The condition table is copied so that the added Checker and CheckDate rows go only
			// to the check call and never into the shared QueryCondition. Each row is a Name/Value
			// pair.
			DataTable thisQueryCondition=QueryCondition.Copy();
			DataRow dr=thisQueryCondition.NewRow();
			dr["Name"]="Checker";
			dr["Value"]=StaticVariable.OperationUserCode;
			thisQueryCondition.Rows.Add(dr);
			dr=thisQueryCondition.NewRow();
			dr["Name"]="CheckDate";
			dr["Value"]=StaticVariable.NewDateTime.ToString();
			thisQueryCondition.Rows.Add(dr);

			if (CheckOperation(ServerCheckOperationObjectCode,thisQueryCondition,out ds))
			{
				// On success the checker fields are updated locally rather than re-queried, and
				// ToolStateData then swaps which check button is enabled.
				FindControl(CheckObjectCode).Text = StaticVariable.OperationUserCode;
				FindControl("CheckerName").Text = StaticVariable.OperationUserName;
				FindControl("CheckDate").Text=StaticVariable.NewDateTime.ToString();
				ToolStateData();
			}
			else MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error); 
		}

		/// <summary>
		/// 弃审按钮操作
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
            DataSet ds;
            if (FindControl(QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

			// Uncheck sends the condition unchanged, with no user or date rows; on success the
			// three checker fields are blanked so ToolStateData re-enables checking.
			DataTable thisQueryCondition=QueryCondition.Copy();
			if (CheckOperation(ServerAbandonCheckOperationObjectCode,thisQueryCondition,out ds)) 
			{
				FindControl(CheckObjectCode).Text = "";
				FindControl("CheckerName").Text = "";
				FindControl("CheckDate").Text="";
				ToolStateData();
			}
			else MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error); 
			if (ds!=null) ds.Dispose();
		}

		/// <summary>
		/// 首张按钮操作
		/// </summary>
		private void HeadRowButtonOperation()
		{
			// Each navigation method browses only when the base paging call reports that it moved.
			if (HeadPage()) BrowseOperation();
		}

		/// <summary>
		/// 末张按钮操作
		/// </summary>
		private void EndRowButtonOperation()
		{
			if (EndPage()) BrowseOperation();
		}

		/// <summary>
		/// 上张按钮操作
		/// </summary>
		private void TopRowButtonOperation()
		{
			// When the previous bill cannot be reached, this falls back to the first bill and
			// browses it.
			if (TopPage()) BrowseOperation();
			else if (HeadPage()) BrowseOperation();
		}

		/// <summary>
		/// 下张按钮操作
		/// </summary>
		private void DownRowButtonOperation()
		{
			// When the next bill cannot be reached, this falls back to the last bill and browses
			// it.
			if (DownPage()) BrowseOperation();
			else if (EndPage()) BrowseOperation();
		}


		/// <summary>
		/// 取得单据号
		/// </summary>
		private void GetBillIdCodeOperation()
		{
			// The bill number depends on the selected company and the BillDate text; with no
			// company selected, the ID and code fields are left untouched.
			InputComboBox companyInput = (InputComboBox)FindControl("CompanyID");
			if (companyInput.SelectedValue==null) return;
			string newBillID,newBillCode;
			if (GetBillIdCode(companyInput.SelectedValue.ToString(), BillIdNumberCode, FindControl("BillDate").Text, "", false, out newBillID, out newBillCode))
			{
				FindControl(BillCodeObjectCode).Text=newBillCode;
				FindControl(BillIDObjectCode).Text=newBillID;
			}
		}
		#endregion

		#region 事件函数
		/// <summary>
		/// 单据录入页面工具条操作 
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
            // The Tag check comes first, and the permission check runs before any dispatch, so a
            // denied action has no side effects.
            if (e.Button.Tag == null) return;
            if (!SecurityOperation(sender, e.Button.Tag.ToString())) return;

			switch(e.Button.Tag.ToString()) 
			{
				// Add only switches state; the OperationStateChange handler then fetches a fresh
				// bill ID and code.
				case "AddButton":
					OperationState = (int)BaseClassFrm.enumOperationState.InsertState;
					break;
				case "UpdateButton":
					UpdateButtonOperation();
					break;
				case "QuitButton":
					QuitButtonOperation();
					break;
				case "SaveButton":
					SaveButtonOperation();
					break;
				case "DelButton":
					DelButtonOperation();
					break;
				case "CheckButton":
					CheckButtonOperation();
					break;
				case "AbandonCheckButton":
					AbandonCheckButtonOperation();
					break;
				case "HeadRowButton":
					HeadRowButtonOperation();
					break;
				case "EndRowButton":
					EndRowButtonOperation();
					break;
				case "TopRowButton":
					TopRowButtonOperation();
					break;
				case "DownRowButton":
					DownRowButtonOperation();
					break;
				case "SysHelpButton":
					// Help is delegated by sending an F1 keystroke rather than calling a help
					// routine directly.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					Close();
					break;
			}
		}

		/// <summary>
		/// 单据录入页面加载事件
		/// </summary>
		private void Chhs_StartInputBill_Load(object sender, System.EventArgs e)
		{
			//工具条按钮状态
			ToolState();

            // The toolbar is set up before any data is loaded. A bill is browsed on open either
            // when the form starts in show state or when it opens a copy. Copy is reset afterwards
            // so later browses update the check buttons.
            if (OperationState == (int)BaseClassFrm.enumOperationState.ShowOnlyOneState || Copy)
            {
                BrowseOperation();
                Copy = false;
            }

			// The year/period date field code is cleared only after the initial load and browse
			// have run.
			GetKyYearPeriodDateObjectCode="";
		}
		
		private void Chhs_StartInputBill_InputGridCellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			GridInput gi=(GridInput)sender;
			string sPriceMode="";
			if ((FindControl("PriceMode").Text!="") && (FindControl("PriceMode").Text!=null)) sPriceMode=FindControl("PriceMode").Text.Trim();
			// An edit with no column name triggers no recalculation.
			if (e.ColumnName!="") ChangeGridRowCol(gi, e.Row, e.ColumnName);
		}

		private void Chhs_StartInputBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F5 and F3 repeat the toolbar's enabled-state and permission checks. F6 checks only
			// that Save is enabled.
			switch (e.KeyCode) 
			{
				case Keys.F5:	// ADDNEW
					if (AddButton.Enabled)
					{
						if (!SecurityOperation(sender,AddButton.Tag.ToString())) return;
                        OperationState = (int)BaseClassFrm.enumOperationState.InsertState;
					}
					break;

				case Keys.F3:	// EDIT
					if (UpdateButton.Enabled)
					{
						if (!SecurityOperation(sender,UpdateButton.Tag.ToString())) return;
						UpdateButtonOperation();
					}
					break;
				case Keys.F6:	// Save
					if(SaveButton.Enabled) SaveButtonOperation();
					break;
				case Keys.Next:		//下张
					// The paging keys act only with Ctrl held and only when the matching
					// navigation button is enabled.
					if (((Control.ModifierKeys&Keys.Control)==Keys.Control) && DownRowButton.Enabled) DownRowButtonOperation();
					break;
				case Keys.Prior:		//上张
					if (((Control.ModifierKeys&Keys.Control)==Keys.Control) && TopRowButton.Enabled) TopRowButtonOperation();
					break;
				case Keys.Home:			//首张
					if (((Control.ModifierKeys&Keys.Control)==Keys.Control) && HeadRowButton.Enabled) HeadRowButtonOperation();
					break;
				case Keys.End:		//末张
					if (((Control.ModifierKeys&Keys.Control)==Keys.Control) && EndRowButton.Enabled) EndRowButtonOperation();
					break;
			}
		}
		/// <summary>
		/// 工具条按钮功能权限
		/// </summary>
		private bool SecurityOperation(object sender,string KeyString)
		{
			// An empty key is allowed. Add, update and delete need the edit permission, and check
			// and uncheck need the check permission. Every other tag, such as save, quit,
			// navigation, help and exit, is always allowed.
			if (KeyString.Trim()=="") return true;
			//底层对应权限控制
			string securId="Chhs_StartInput_Edit";
			string check="Chhs_StartInput_Check";
			switch (KeyString)
			{
				case "AddButton":
					return CommonFunction.Security(securId);
				case "UpdateButton":
					return CommonFunction.Security(securId);
				case "DelButton":
					return CommonFunction.Security(securId);
				case "CheckButton":
					return CommonFunction.Security(check);
				case "AbandonCheckButton":
					return CommonFunction.Security(check);
			}
			return true;
		}

		/// <summary>
		/// 单据录入页面操作状态改变 
		/// </summary>
		private void Chhs_StartInputBill_OperationStateChange(object sender, System.EventArgs e)
		{
			//根据OperationState改变工具条状态
			ToolState();
            // Entering insert state is the only point where a new bill ID and code are requested.
            if (OperationState == (int)BaseClassFrm.enumOperationState.InsertState)
            {
                GetBillIdCodeOperation();
            }
            // In show state this runs after ToolState so that the checked status overrides
            // ToolState's enabling of both check buttons.
            if (OperationState == (int)BaseClassFrm.enumOperationState.ShowOnlyOneState) ToolStateData();
		}
	
		/// <summary>
		/// 根据字段名称判断是否直接执行赋值语句
		/// </summary>
		/// <param name="iRow"></param>
		/// <param name="sColName"></param>
		private void ChangeGridRowCol(GridInput _GridInput, int iRow, string sColName) 
		{
			// Each cell value must parse as a decimal, and a null cell counts as zero. A quantity
			// edit recomputes both FactInMoney (quantity times FactPrice) and PlanMoney (quantity
			// times PlanPrice), rounded by MoneyDeci. For example, 10 at 2.5 gives 25 before
			// rounding. A zero result blanks the cell rather than storing 0.
			if (sColName=="FactInQuantity") 
			{
				decimal dQuantity=0;
				if (_GridInput[iRow,"FactInQuantity"] != null) dQuantity=decimal.Parse(_GridInput[iRow,"FactInQuantity"].ToString());
				decimal dFactPrice=0;
				if (_GridInput[iRow,"FactPrice"] != null) dFactPrice=decimal.Parse(_GridInput[iRow,"FactPrice"].ToString());

				decimal dPlanPrice=0;
				if (_GridInput[iRow,"PlanPrice"] != null) dPlanPrice=decimal.Parse(_GridInput[iRow,"PlanPrice"].ToString());

				//实入金额
				decimal dMoney = CommonFunction.MoneyDeci(dQuantity * dFactPrice);
				if (dMoney != 0) _GridInput[iRow, "FactInMoney"] = dMoney; 
				else _GridInput[iRow, "FactInMoney"] = null;

				//计划金额
				decimal dPlanMoney = CommonFunction.MoneyDeci(dQuantity * dPlanPrice);
				if (dPlanMoney != 0) _GridInput[iRow, "PlanMoney"] = dPlanMoney; 
				else _GridInput[iRow, "PlanMoney"] = null;
			}
			// A price edit changes only the actual amount; the plan amount does not depend on
			// FactPrice.
			if (sColName=="FactPrice") 
			{
				decimal dQuantity=0;
				if (_GridInput[iRow,"FactInQuantity"] != null) dQuantity=decimal.Parse(_GridInput[iRow,"FactInQuantity"].ToString());
				decimal dFactPrice=0;
				if (_GridInput[iRow,"FactPrice"] != null) dFactPrice=decimal.Parse(_GridInput[iRow,"FactPrice"].ToString());
				
				//实入金额
				decimal dMoney = CommonFunction.MoneyDeci(dQuantity * dFactPrice);
				if (dMoney != 0) _GridInput[iRow, "FactInMoney"] = dMoney; 
				else _GridInput[iRow, "FactInMoney"] = null;
			}

			// An amount edit back-computes the unit price as amount divided by quantity, rounded
			// by UnitPriceDeci; for example, 25 over 10 gives 2.5. A zero quantity blanks the
			// price, so no division by zero occurs.
			if (sColName=="FactInMoney") 
			{
				decimal dQuantity=0;
				if (_GridInput[iRow,"FactInQuantity"] != null) dQuantity=decimal.Parse(_GridInput[iRow,"FactInQuantity"].ToString());
				decimal dFactMoney=0;
				if (_GridInput[iRow,"FactInMoney"] != null) dFactMoney=decimal.Parse(_GridInput[iRow,"FactInMoney"].ToString());

				//实入单价
				if (dQuantity == 0) _GridInput[iRow, "FactPrice"] = null;
				else 
				{
					decimal dPrice = CommonFunction.UnitPriceDeci(dFactMoney / dQuantity);
					if (dPrice != 0) _GridInput[iRow, "FactPrice"] = dPrice; 
					else _GridInput[iRow, "FactPrice"] = null;
				}
			}

			// After a material change, a zero PlanPrice is blanked and PlanMoney is recomputed
			// from the existing quantity. FactInMoney is left unchanged.
			if (sColName=="MaterialCode")
			{
				//计划单价
				decimal dPlanPrice=0;
				if (_GridInput[iRow,"PlanPrice"] != null) dPlanPrice=decimal.Parse(_GridInput[iRow,"PlanPrice"].ToString());
				if(dPlanPrice==0) _GridInput[iRow,"PlanPrice"]=null;
				
				decimal dQuantity=0;
				if (_GridInput[iRow,"FactInQuantity"] != null) dQuantity=decimal.Parse(_GridInput[iRow,"FactInQuantity"].ToString());
				
				//计划金额
				decimal dPlanMoney = CommonFunction.MoneyDeci(dQuantity * dPlanPrice);
				if (dPlanMoney != 0) _GridInput[iRow, "PlanMoney"] = dPlanMoney; 
				else _GridInput[iRow, "PlanMoney"] = null;
			}
		}
		#endregion
	}
}
