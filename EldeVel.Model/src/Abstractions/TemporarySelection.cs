/*
 * An empty subclass of BaseContainerObject that adds no members of its own.
 */
namespace EldeVel.Model.Abstractions
{
    public class TemporarySelection : BaseContainerObject
    {
    }
}
