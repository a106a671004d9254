using System.Windows.Forms;

namespace syneVo
{
	/// <summary>
	/// Has no fields or methods beyond an empty constructor.
	/// </summary>
	public class RUEVKontrollen
	{
		
		
		public RUEVKontrollen()
		{
			
		}

	} // end class RUEVKontrollen
} // end namespace
