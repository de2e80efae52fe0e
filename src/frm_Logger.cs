using System.Windows.Forms;

namespace LANNOTRA
{
    public class frm_Logger : Form
    {
    }
}
