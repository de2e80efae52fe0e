/*
 * Picks a configuration form by matching the module ID, shows it modally with a title built from
 * ID and firmware, then disposes it. Checks run in order and the first match wins; an ID matching
 * none gets frmDL302. Errors while building or showing a form are reported through EventCenter
 * instead of propagating.
 */
using System;

namespace LANNOTRA
{
    public class DL_302 : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // Substring match, so an ID like "XCL21A" lands here ahead of every later check.
                if (io.module.ID.IndexOf("CL21") >= 0)
                {
                    frmCL212 frm = new frmCL212(io, ifOffline);
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                    // ShowDialog blocks until the user closes the form, so Dispose runs only
                    // afterwards.
                    frm.ShowDialog();
                    frm.Dispose();
                }
                else if (io.module.ID == "DL10")
                {
                    frmDL10 frm = new frmDL10(io, ifOffline);
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                    frm.ShowDialog();
                    frm.Dispose();
                }
                else if (io.module.ID == "DL110" || io.module.ID =="DL110E" || io.module.ID == "DL120" || io.module.ID == "DL120E" || io.module.ID.IndexOf("iSN301") >=0)
                {
                    // DL110/DL120 variants need exact IDs, while any ID containing "iSN301"
                    // matches.
                    frmDL110 frm = new frmDL110(io, ifOffline);
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                    frm.ShowDialog();
                    frm.Dispose();
                }
                else if (io.module.ID.IndexOf("CL204") >= 0 || io.module.ID.IndexOf("CL207") >= 0 || io.module.ID.IndexOf("CL208") >=0 )
                {
                    frmCL204 frm = new frmCL204(io, ifOffline);
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                    frm.ShowDialog();
                    frm.Dispose(); 
                }
                else
                {
                    frmDL302 frm = new frmDL302(io, ifOffline);
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                    frm.ShowDialog();
                    frm.Dispose();
                }
            }
            catch (Exception err)
            {
                // The ID is joined directly to the text, e.g. "DL10Load Form Failed".
                EventCenter.Raise(io.module.ID + "Load Form Failed", err.Message);
            }

        }
    }
}
