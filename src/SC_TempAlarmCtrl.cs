/*
 * A WinForms control that reads three temperature-alarm settings from a device through AIProtocol
 * calls on a shared CIO handle and shows them in text boxes. The constructor builds the layout,
 * then runs one read per setting. Clicking Set writes each parsed value back in turn, and each
 * successful write is followed by that setting's read, so the box shows what the device now holds.
 * Every call gets its own CmdDebug named for the step, passed by reference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Protocol;

namespace LANNOTRA {
	public class SC_TempAlarmCtrl : System.Windows.Forms.UserControl {
		private System.Windows.Forms.Button btnTempAlarm;
		private System.Windows.Forms.Label lbTAlarm;
		private System.Windows.Forms.TextBox txtAlarmLimit;
		private System.Windows.Forms.TextBox txtAlarmRange;
		private System.Windows.Forms.Label lbThreshold;
		private System.Windows.Forms.TextBox txtDelayTime;
		private System.Windows.Forms.Label lbRelayProtect;
		private System.Windows.Forms.Label lbLimitRange;
		private System.Windows.Forms.Label lbThresholdRange;
		private System.Windows.Forms.Label lbDelayRange;
		
		/// <summary>
		/// assemName and assemVer are filled from the executing assembly in the constructor.
		/// </summary>
		public String assemName = String.Empty;
		public String assemVer = String.Empty;
		public String protoVer = String.Empty;

		/// <summary>
		/// Device handle from the constructor, passed to every Get and Set call in this control.
		/// </summary>
		private CIO gIO;
		private bool OffLineFlag = false;
		private System.Drawing.Color offColor;
		private System.Drawing.Color onColor;
		private System.Drawing.Color offForeColor;
		private System.Drawing.Color onForeColor;
		private bool actived = false;
		
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// 設計工具支援所必須的方法 - 不要使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent() {
            btnTempAlarm = new Button();
            lbTAlarm = new Label();
            txtAlarmLimit = new TextBox();
            txtAlarmRange = new TextBox();
            lbThreshold = new Label();
            txtDelayTime = new TextBox();
            lbRelayProtect = new Label();
            lbLimitRange = new Label();
            lbThresholdRange = new Label();
            lbDelayRange = new Label();
            SuspendLayout();
            // 
            // btnTempAlarm
            // 
            btnTempAlarm.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            btnTempAlarm.Location = new Point(505, 52);
            btnTempAlarm.Name = "btnTempAlarm";
            btnTempAlarm.Size = new Size(87, 27);
            btnTempAlarm.TabIndex = 0;
            btnTempAlarm.Text = "Set";
            btnTempAlarm.Click += btnTempAlarm_Click;
            // 
            // lbTAlarm
            // 
            lbTAlarm.Location = new Point(13, 6);
            lbTAlarm.Name = "lbTAlarm";
            lbTAlarm.Size = new Size(162, 17);
            lbTAlarm.Text = "Temperature Alarm Limit";
            // 
            // txtAlarmLimit
            // 
            txtAlarmLimit.Location = new Point(216, 4);
            txtAlarmLimit.Name = "txtAlarmLimit";
            txtAlarmLimit.Size = new Size(103, 23);
            txtAlarmLimit.TabIndex = 2;
            // 
            // txtAlarmRange
            // 
            txtAlarmRange.Location = new Point(216, 33);
            txtAlarmRange.Name = "txtAlarmRange";
            txtAlarmRange.Size = new Size(103, 23);
            txtAlarmRange.TabIndex = 4;
            // 
            // lbThreshold
            // 
            lbThreshold.Location = new Point(13, 35);
            lbThreshold.Name = "lbThreshold";
            lbThreshold.Size = new Size(175, 17);
            lbThreshold.Text = "+/- Temperature Threshold";
            // 
            // txtDelayTime
            // 
            txtDelayTime.Location = new Point(216, 62);
            txtDelayTime.Name = "txtDelayTime";
            txtDelayTime.Size = new Size(103, 23);
            txtDelayTime.TabIndex = 7;
            // 
            // lbRelayProtect
            // 
            lbRelayProtect.Location = new Point(13, 62);
            lbRelayProtect.Name = "lbRelayProtect";
            lbRelayProtect.Size = new Size(175, 17);
            lbRelayProtect.Text = "Relay Delay Protection Time";
            // 
            // lbLimitRange
            // 
            lbLimitRange.Location = new Point(360, 4);
            lbLimitRange.Name = "lbLimitRange";
            lbLimitRange.Size = new Size(156, 23);
            lbLimitRange.Text = "-40 ~ 80 Degree C";
            // 
            // lbThresholdRange
            // 
            lbThresholdRange.Location = new Point(360, 32);
            lbThresholdRange.Name = "lbThresholdRange";
            lbThresholdRange.Size = new Size(139, 23);
            lbThresholdRange.Text = "0 ~ 60  Degree C";
            // 
            // lbDelayRange
            // 
            lbDelayRange.Location = new Point(360, 62);
            lbDelayRange.Name = "lbDelayRange";
            lbDelayRange.Size = new Size(112, 23);
            lbDelayRange.Text = "10 ~ 120 Sec";
            // 
            // SC_TempAlarmCtrl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(lbDelayRange);
            Controls.Add(lbThresholdRange);
            Controls.Add(lbLimitRange);
            Controls.Add(txtDelayTime);
            Controls.Add(lbRelayProtect);
            Controls.Add(txtAlarmRange);
            Controls.Add(lbThreshold);
            Controls.Add(txtAlarmLimit);
            Controls.Add(lbTAlarm);
            Controls.Add(btnTempAlarm);
            Name = "SC_TempAlarmCtrl";
            Size = new Size(647, 90);
            ResumeLayout(false);
        }

        #region 疜ګ皜遻
        /// <summary> 
        /// 疜傩隅遻脲滇匕隅訐
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary>
		/// ifOffline is stored in OffLineFlag, and the device reads still run.
		/// </summary>
		public SC_TempAlarmCtrl(CIO io, bool ifOffline)
		{
			
			Assembly asm = Assembly.GetExecutingAssembly();
			AssemblyName asmName=asm.GetName();
			assemName=asmName.Name;
			assemVer = asmName.Version.ToString();
			
			gIO = io;
			OffLineFlag = ifOffline;

			//
			// Windows Form 詢計工具支援所必須的
			//
			InitializeComponent();

			// Reads each value from the device once at construction. This runs after
			// InitializeComponent because the reads fill the text boxes it creates.
			GetTemperatureAlarmLimit();
			GetTemperatureRange();
			GetDelayProtectTime();
		}
		
		private void GetTemperatureAlarmLimit()
		{
		float input=0;
		CmdDebug dbg=new CmdDebug("GetTemperatureAlarmLimit");
		// A result of 0 means success, and the value arrives through input.
		short result=AIProtocol.Get_SC_TemperatureAlarmLimit(this.gIO,ref dbg,1,ref input);
		// A non-zero result leaves the box unchanged, so it shows either the designer default or
		// the last value read.
		if(result==0)
			txtAlarmLimit.Text=String.Format("{0:0.0}",input);
		}
		
		private void GetTemperatureRange()
		{
		float input=0;
		CmdDebug dbg=new CmdDebug("GetTemperatureRange");
		short result=AIProtocol.Get_SC_TemperatureAlarmRange(this.gIO,ref dbg,ref input);
		// The {0:0.0} format rounds to one decimal place, so 25.37 is shown as "25.4".
		if(result==0)
			txtAlarmRange.Text=String.Format("{0:0.0}",input);
		}
		
		private void GetDelayProtectTime()
		{
		// The delay comes back as a whole short, so it is shown without a decimal format, for
		// example 30 rather than 30.0.
		short input=0;
		CmdDebug dbg=new CmdDebug("GetDelayProtectTime");
		short result=AIProtocol.Get_SC_Relay_DelayProtect(this.gIO,ref dbg,ref input);
		if(result==0)
			txtDelayTime.Text=input.ToString();
		}
		
		/// <summary>
		/// Writes the three values in a fixed order. Each one is refreshed only when the device
		/// returns 0, so a rejected value stays as typed. Empty or non-numeric text skips that
		/// write alone and stays as typed too.
		/// </summary>
		private void btnTempAlarm_Click(object sender, System.EventArgs e)
		{
		CmdDebug dbg;
		short result;
		float limit;
		// float.TryParse uses the current culture, so the decimal separator follows the user's
		// locale.
		if(float.TryParse(txtAlarmLimit.Text,out limit))
		{
			// Same index 1 as the read in GetTemperatureAlarmLimit, so the refresh reads back the
			// limit just written.
			dbg=new CmdDebug("SetTemperatureAlarmLimit");
			// The ranges printed in the labels are not checked here; only the device's result code
			// decides whether the refresh runs.
			result=AIProtocol.Set_SC_TemperatureAlarmLimit(this.gIO,ref dbg,1,limit);
			if(result==0) GetTemperatureAlarmLimit();
		}

		float range;
		// Parsed apart from the limit, so a bad limit does not stop this write.
		if(float.TryParse(txtAlarmRange.Text,out range))
		{
			dbg=new CmdDebug("SetTemperatureRange");
			result=AIProtocol.Set_SC_TemperatureAlarmRange(this.gIO,ref dbg,range);
			if(result==0) GetTemperatureRange();
		}
		
		// short.TryParse rejects decimals such as "10.5", while the two float fields accept them.
		short delayTime;
		if(short.TryParse(txtDelayTime.Text,out delayTime))
		{
			dbg=new CmdDebug("SetDelayProtectTime");
			// The delay is sent as a short, so a value such as 30 goes to the device unchanged.
			result=AIProtocol.Set_SC_Relay_DelayProtect(this.gIO,ref dbg,delayTime);
			if(result==0) GetDelayProtectTime();
		}
		}
	}
}
