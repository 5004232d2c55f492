namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
  using EldeVel.Model.Drawn;

  /// <summary>
  /// Построитель группы.
  /// </summary>
  internal sealed class GroupBuilder : BaseContainerObjectBuilder<Group>
  {
  }
}
