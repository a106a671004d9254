/*
 * Holds the start and end row and column of a range as four public integers, set by the
 * constructor.
 */
using System.Windows.Forms;

namespace PrjCalvaRia
{
	public class Rangekoordinaten
	{
		public int m_AnfangZeile;
		public int m_AnfangSpalte;
		public int m_EndeZeile;
		public int m_EndeSpalte;
		
		public Rangekoordinaten(int AnfangZeile, int AnfangSpalte, int EndeZeile, int EndeSpalte)
		{
			m_AnfangZeile	= AnfangZeile;
			m_AnfangSpalte	= AnfangSpalte;
			m_EndeZeile		= EndeZeile;
			m_EndeSpalte	= EndeSpalte;
		}
	}
}
