namespace RennoLix
{
  /// <summary>
  /// Regelwerk, nach dem die Zustandsdaten eines Kollektivs vorliegen (ZustandsdatenKollektivEigenschaft).
  /// </summary>
  internal enum RegelwerksTyp
  {
  }
}
