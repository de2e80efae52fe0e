/*
 * One settings dialog serves several module types: each subclass only passes its arguments to
 * frmModule, so all show the same temperature alarm control and OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// A module's settings dialog: the temperature alarm settings and an OK button.
    /// </summary>
    public class frmModule : Form
    {
        public frmModule(CIO io, bool ifOffline)
        {
            // For example, ID "DL302" and firmware "B1.00" give "DL302 [B1.00]". A query the
            // module did not answer leaves its part empty.
            Text = io.module.ID + " [" + io.module.Firmware + "]";
            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(565, 100);
            Controls.Add(new SC_TempAlarmCtrl(io, ifOffline));
            Controls.Add(btnOK);
            // Enter closes the dialog with DialogResult.OK, just as a click on the button does.
            AcceptButton = btnOK;
            ClientSize = new Size(650, 135);
        }
    }

    public class frm752N : frmModule
    {
        public frm752N(CIO io, bool ifOffline) : base(io, ifOffline) { }
    }

    public class frmCL212 : frmModule
    {
        public frmCL212(CIO io, bool ifOffline) : base(io, ifOffline) { }
    }

    public class frmDL10 : frmModule
    {
        public frmDL10(CIO io, bool ifOffline) : base(io, ifOffline) { }
    }

    public class frmDL110 : frmModule
    {
        public frmDL110(CIO io, bool ifOffline) : base(io, ifOffline) { }
    }

    public class frmCL204 : frmModule
    {
        public frmCL204(CIO io, bool ifOffline) : base(io, ifOffline) { }
    }

    public class frmDL302 : frmModule
    {
        public frmDL302(CIO io, bool ifOffline) : base(io, ifOffline) { }
    }
}
