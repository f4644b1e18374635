/*
 * A query-condition dialog. Pressing OK closes it only once CreateQueryConditionString succeeds,
 * and Default restores the inputs through InputControlResume. The list form reads QueryCondition
 * after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Chhs
{
	/// <summary>
	/// 查询条件界面
	/// </summary>
	public class Chhs_StartInputBillQc : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

        public Chhs_StartInputBillQc()
        {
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
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.Visible = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // DefaultButton
            // 
            this.DefaultButton.Visible = true;
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            // 
            // Chhs_StartInputBillQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.OkButton,
                                                                          this.DefaultButton});
            this.InputControlsStylesCode = "Chhs_StartInputBillQc";
            this.Name = "Chhs_StartInputBillQc";
            this.ResumeLayout(false);

		}

        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            InputControlResume();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // When building the condition fails, the dialog stays open so the inputs can be
            // corrected.
            if(CreateQueryConditionString())
                this.Close();
        }
		#endregion

	}
}
