/*
 * A Windows Forms window for entering income or expense records and viewing the running balance,
 * today's income and a detail grid. Save parses the amount, hands the record and the current
 * balance to Service, and rebuilds the remark list from Service's reply. RefreshAccount then
 * re-reads both labels and the grid. The detail delegate holds the range the grid shows, so every
 * later refresh keeps the range last chosen. The two check boxes write their flags into
 * Program.AppCfg and save it through Modules at once.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using BraviLix;

namespace Accounts
{
    /// <summary>
    /// 记账主窗口：收入/支出、余额、今日收入、明细、导出Excel及快捷方式设置
    /// </summary>
    public class FormAddPayment : Form
    {
        private TextBox txtNumber = new TextBox();
        private RadioButton rbIn = new RadioButton { Text = "收入", Checked = true, AutoSize = true };
        private RadioButton rbOut = new RadioButton { Text = "支出", AutoSize = true };
        private TextBox txtPayment = new TextBox { MaxLength = 50 };
        private ComboBox cmbRemark = new ComboBox { MaxLength = 50, Width = 160 };
        private Label lblCount = new Label { AutoSize = true };
        private Label lblTodayIn = new Label { AutoSize = true };
        private Label lblMessage = new Label { AutoSize = true, ForeColor = Color.Red };
        private CheckBox chkDesktop = new CheckBox { Text = "桌面快捷方式", AutoSize = true };
        private CheckBox chkStartup = new CheckBox { Text = "开机启动", AutoSize = true };
        private DataGridView gridDetail = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        // 明细表格当前显示的内容：今天、昨天或全部
        private Func<DataTable> detail = Service.GetDetailToday;

        public FormAddPayment()
        {
            Text = Modules.AppNameCN;
            Size = new Size(800, 560);

            // Made before the rows so the same button can sit in the input row and also become
            // AcceptButton, which lets Enter in any box run Save.
            Button btnSave = NewButton("保存", Save);
            // 停靠时后加入的控件排在上面
            Controls.Add(gridDetail);
            // With the grid added first as Fill, it takes whatever space the three Top rows leave.
            // The input row, added last, ends up uppermost, then the labels, then these buttons.
            Controls.Add(NewRow(NewButton("今天", (s, e) => ShowDetail(Service.GetDetailToday)),
                NewButton("昨天", (s, e) => ShowDetail(Service.GetDetailYesterday)),
                NewButton("全部", (s, e) => ShowDetail(Service.GetDetailAll)),
                NewButton("导出Excel", Export), chkDesktop, chkStartup));
            Controls.Add(NewRow(lblCount, lblTodayIn, lblMessage));
            Controls.Add(NewRow(NewLabel("金额"), txtNumber, rbIn, rbOut, NewLabel("支付方式"), txtPayment,
                NewLabel("备注"), cmbRemark, btnSave));
            AcceptButton = btnSave;

            // Set before the handlers below are attached, so loading the saved values neither
            // rewrites the config nor deletes the startup shortcut.
            chkDesktop.Checked = Program.AppCfg._desktop;
            chkStartup.Checked = Program.AppCfg._startup;
            chkDesktop.CheckedChanged += (s, e) =>
            {
                Program.AppCfg._desktop = chkDesktop.Checked;
                Modules.SaveConfig(Program.AppCfg);
            };
            chkStartup.CheckedChanged += (s, e) =>
            {
                Program.AppCfg._startup = chkStartup.Checked;
                Modules.SaveConfig(Program.AppCfg);
                // Only unchecking the startup box removes a shortcut; checking either box just
                // stores the flag.
                if (!chkStartup.Checked)
                    Modules.DeleteStartupLnk();
            };

            cmbRemark.Items.AddRange(Service.GetRemarkList());
            RefreshAccount();
        }

        private void Save(object sender, EventArgs e)
        {
            decimal number;
            // Trimmed text such as 12.5 parses. Empty or non-numeric text shows the error and
            // saves nothing, leaving every field as typed.
            if (!decimal.TryParse(txtNumber.Text.Trim(), out number))
            {
                lblMessage.Text = "请输入正确的金额";
                return;
            }

            string remark = cmbRemark.Text.Trim();
            // The current balance goes in as the base, so from 150.5 an expense of 30 leaves
            // 120.5.
            if (rbIn.Checked)
                Service.AddCheckInRecord(number, remark, Service.GetLastCount(), txtPayment.Text.Trim());
            else
                Service.AddCheckOutRecord(number, remark, Service.GetLastCount(), txtPayment.Text.Trim());

            // UpdateRemark returns the whole list with this remark once, at the top, so the items
            // are replaced rather than added to.
            cmbRemark.Items.Clear();
            cmbRemark.Items.AddRange(Service.UpdateRemark(remark));
            // Only the amount and remark are cleared for the next entry; the payment method and
            // the in/out choice stay.
            cmbRemark.Text = "";
            txtNumber.Clear();
            lblMessage.Text = "已保存";
            RefreshAccount();
        }

        private void Export(object sender, EventArgs e)
        {
            Service.ExportAllToExcel();
            lblMessage.Text = "已导出到程序目录";
        }

        private void ShowDetail(Func<DataTable> getDetail)
        {
            // Kept so that RefreshAccount, run after each Save, re-queries the same range.
            detail = getDetail;
            gridDetail.DataSource = detail();
        }

        /// <summary>
        /// 刷新余额、今日收入和明细
        /// </summary>
        private void RefreshAccount()
        {
            lblCount.Text = "余额：" + Service.GetLastCount();
            lblTodayIn.Text = "今日收入：" + Service.GetTodayCheckIn();
            gridDetail.DataSource = detail();
        }

        private static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        private static Label NewLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
        }

        private static FlowLayoutPanel NewRow(params Control[] controls)
        {
            FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            row.Controls.AddRange(controls);
            return row;
        }
    }
}
