namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  using EldeVel.Model.Drawn;

  /// <summary>
  /// Построитель группы.
  /// </summary>
  internal sealed class GroupXMLBuilder : BaseContainerObjectXMLBuilder<Group>
  {
  }
}
