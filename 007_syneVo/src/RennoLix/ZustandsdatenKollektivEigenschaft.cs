/*
 * Plain field holder: a Kennung, its RegelwerksTyp, and three flags for which kinds of data exist.
 */
namespace RennoLix
{
	internal class ZustandsdatenKollektivEigenschaft
	{
		public string Kennung;

		public RegelwerksTyp Regelwerk;

		public bool InspektionsdatenVorhanden;

		public bool DichtheitspruefungenVorhanden;

		public bool ZustandsfilmeVorhanden;
	}
}
