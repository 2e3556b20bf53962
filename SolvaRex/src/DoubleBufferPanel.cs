/*
 * Panel that paints itself through an off-screen buffer so that redraws don't flicker.
 */
using System.Windows.Forms;

namespace SolvaRex
{
	internal class DoubleBufferPanel : Panel
	{
		public DoubleBufferPanel()
		{
			SetStyle(ControlStyles.UserPaint
				| ControlStyles.DoubleBuffer
				| ControlStyles.AllPaintingInWmPaint, true);
      
			UpdateStyles();
		}
		
	}
}
